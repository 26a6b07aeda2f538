/*
 * Spawns a train at its own position once a countdown, shown by a progress bar above it, reaches
 * zero.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Pipemania {
    public class TrainScheduler : MonoBehaviour {
        [SerializeField]
        public Train trainPrefab;
        public Board board;
        public Direction moveDirection;

        public Canvas worldCanvas;
        public GameObject progressBarPrefab;
        TimeProgress timeProgress;
        public int timeToTrain;

        Train train;

        // Use this for initialization
        void Start () {
            // The board is found by its tag and handed to each spawned train.
            board = GameObject.FindGameObjectWithTag ("board").GetComponent<Board> ();
            GameObject bar = Instantiate(progressBarPrefab);
            bar.transform.SetParent (worldCanvas.transform, false);
            bar.transform.position = transform.position + new Vector3 (0, 1.2f, 0);
            timeProgress = bar.GetComponent<TimeProgress> ();
            // timeToTrain sets the bar's countdown length, and Update reads GetTimeLeft from the
            // bar every frame.
            timeProgress.time = timeToTrain;
        }

        void SpawnTrain() {
            train = Instantiate (trainPrefab, transform.position, Quaternion.identity);
            train.board = board;
        }
        // Update is called once per frame
        void Update () {
            // While the spawned train exists, no further train is spawned, so there is at most one
            // train from this scheduler at a time.
            if (train != null)
                return;
            if (timeProgress.GetTimeLeft() <= 0) {
                SpawnTrain ();
            }
        }
    }
}
