/*
 * Instantiates progress bars under this object, each yOffset above the previous one, hands each
 * the shared clock and registers it with IncreaseCount. E.g. with yOffset 30 the bars sit at y 0,
 * 30, 60.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pipemania
{
    public class ProgressBarSlot : MonoBehaviour
    {
        public GameObject progressBarPrefab;
        public int yOffset;

        public GUIClock clock;
        private int i = 0;

        public TimeProgress addNewProgressBar()
        {
            GameObject instance = Instantiate(progressBarPrefab);
            instance.transform.SetParent(transform, false);
            instance.transform.localPosition = new Vector3(0f, i * yOffset, 0f);

            i++;
            instance.GetComponent<TimeProgress>().clock = clock;
            clock.IncreaseCount();
            return instance.GetComponent<TimeProgress>();
        }
    }
}
