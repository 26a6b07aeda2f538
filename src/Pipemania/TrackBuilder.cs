/*
 * Moves a builder across the board and lays queued track pieces onto tiles on a timer. A
 * world-space button above it calls Move, which goes backward from a tile without rails and
 * forward otherwise. When the timer runs out and MakeMove returns false, a pending piece is
 * written into the current tile's Track and removed from variables.trackQueue. The next piece is
 * then taken from the queue and placed 0.8 seconds later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

namespace Pipemania {

    public class TrackBuilder : Moveable {
        State state;
        public GameObject buttonPrefab;
        public Canvas worldCanvas;
        float timeToNextState = 0;
        List<Vector2> trackToBuild = null;
        GameObject button = null;
        public GlobalLevelVariables variables;

        void Start() {
            state = State.WAITING_FOR_NEXT_TRACK;
            button = Instantiate(buttonPrefab);
            button.transform.SetParent(worldCanvas.transform, false);
            button.GetComponent<Button>().onClick.AddListener(Move);

            MakeMove();
            Move();
        }

        void Update() {
            button.transform.position = transform.position + new Vector3 (0, 1.2f, 0);
            if (state == State.FINISHED)
                return;

            timeToNextState -= Time.deltaTime;
            if (timeToNextState > 0)
                return;

            if (MakeMove ())
                return;
            if (state == State.BUILDING) {
                currentTile.GetComponent<Track> ().portals = trackToBuild;
                currentTile.GetComponent<Track> ().updateTrack = true;
                variables.trackQueue.Remove (trackToBuild);
                trackToBuild = null;
            }
            state = State.WAITING_FOR_NEXT_TRACK;

            // After the assignment above, only trackToBuild decides. It is still set when the
            // timer ran out in another state, such as MOVING after a click, and the same piece
            // then gets a fresh wait.
            if (trackToBuild != null && state != State.BUILDING) {
                BuildTrack ();
            } else {
                ScheduleNextTrack ();
            }
        }

        void BuildTrack() {
            BuildTrack(.8f);
        }

        void BuildTrack(float timeout) {
            state = State.BUILDING;
            timeToNextState = timeout;
        }

        /// <summary>
        /// The queue must hold at least one entry, because Enumerable.First throws on an empty
        /// sequence; the piece stays queued until it is placed.
        /// </summary>
        void ScheduleNextTrack() {

            var nextTrack = variables.trackQueue.First();
            trackToBuild = nextTrack;
            BuildTrack ();
        }

        void Move() {
            state = State.MOVING;
            if (currentTile.GetComponent<Track> ().portals.Count == 0) {
                MoveBackward ();
            } else {
                MoveForward ();
            }
        }

        protected override void Stop() {
        }
    }
}
