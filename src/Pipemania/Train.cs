/*
 * Drives one car of a train and spawns the cars behind it, one per car.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace Pipemania {
    public class Train : Moveable {
        public int toSpawn = 0;

        public List<Train> trainPrefabs;

        public Train child;

        private bool locked = false;

        void Update () {
            if (locked) return;
            if (!MakeMove ()) {
                MoveForward ();
                GameObject last = previousTiles.LastOrDefault ();
                // Each car hands toSpawn minus one to its single child and keeps zero, so toSpawn
                // 2 yields a chain of three cars.
                if (last != null && toSpawn > 0) {
                    child = Object.Instantiate (trainPrefabs[Random.Range(0, trainPrefabs.Count)], last.transform.position, Quaternion.identity);
                    child.toSpawn = toSpawn - 1;
                    toSpawn = 0;
                    child.currentTile = last;
                    child.board = board;
                }
            }
        }

        /// <summary>
        /// Locks this car and passes Stop down the chain of children.
        /// </summary>
        protected override void Stop()
        {
            locked = true;
            if (child != null) child.Stop ();
        }
    }
}
