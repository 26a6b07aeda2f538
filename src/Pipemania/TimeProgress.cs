using UnityEngine;

namespace Pipemania
{
    /// <summary>
    /// A timer bar: counts time seconds down, shrinks its bar to the share of time left and tells
    /// its clock, where it has one, once the time has run out.
    /// </summary>
    public class TimeProgress : MonoBehaviour
    {
        public float time;
        public GUIClock clock;
        public Transform bar;

        private float elapsed = 0;
        private bool finished = false;

        public float GetTimeLeft()
        {
            return time - elapsed;
        }

        // Update is called once per frame
        void Update()
        {
            if (finished)
                return;

            elapsed += Time.deltaTime;
            bar.localScale = new Vector3(Mathf.Max(0f, GetTimeLeft() / time), 1f, 1f);
            if (GetTimeLeft() <= 0)
            {
                finished = true;
                if (clock != null)
                    clock.DecreaseCount();
            }
        }
    }
}
