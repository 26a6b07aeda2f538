/*
 * Counts registered users and hides its object once DecreaseCount drops the count to zero or
 * below.
 */
using UnityEngine;

namespace Pipemania
{
    public class GUIClock : MonoBehaviour
    {
        private int count = 0;

        public void IncreaseCount()
        {
            count++;
        }

        public void DecreaseCount()
        {
            --count;

            if (count <= 0)
            {
                gameObject.SetActive(false);
            }
        }
    }
}
