/*
 * Generates random track pieces into the shared queue and shows the first entries on the
 * presentation Tracks. Start adds one entry per slot, and Update tops the queue back up after
 * entries are removed elsewhere. nextTrack pops the head for placement and adds a fresh entry, and
 * each of these paths refreshes the display.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Pipemania
{
    public class TileRandomizer : MonoBehaviour
    {
        [SerializeField] private List<Track> trackPresentations;
        [SerializeField] public GlobalLevelVariables variables;
        private Vector2 lastTrack = Vector2.right;

        // Use this for initialization
        void Start()
        {
            for (int i = 0; i < trackPresentations.Count; i++)
            {
                populateQueue();
            }

            RefreshPresentation();
        }

        private void RefreshPresentation()
        {
            for (int i = 0; i < trackPresentations.Count; i++)
            {
                // Slot i shows queue entry i, so the queue must hold at least as many entries as
                // there are slots.
                trackPresentations[i].Setup(variables.trackQueue[i]);
            }
        }

        // Update is called once per frame
        void Update()
        {
            bool refresh = false;

            while (variables.trackQueue.Count < trackPresentations.Count)
            {
                refresh = true;
                populateQueue();
            }

            if (refresh)
            {
                RefreshPresentation();
            }
        }

        private void populateQueue()
        {
            List<Vector2> directions = new List<Vector2>();
            directions.Add(Vector2.left);
            directions.Add(Vector2.right);
            directions.Add(Vector2.up);
            directions.Add(Vector2.down);

            List<Vector2> exits = new List<Vector2>();

            //Exit is seleted here.
            for (int j = 0; j < 2; j++)
            {
                // Two different directions are drawn, since each pick is removed from the list
                // before the next one.
                Vector2 exit = directions[Random.Range(0, directions.Count)];
                exits.Add(exit);
                directions.Remove(exit);
            }

            // About one entry in five becomes an empty list, a piece with no exits, even though
            // two exits were already drawn.
            if (Random.Range(0f, 1f) < 0.2)
            {
                variables.trackQueue.Add(new List<Vector2>());
                return;
            }

            variables.trackQueue.Add(exits);
        }

        public List<Vector2> nextTrack()
        {
            var output = variables.trackQueue[0];
            variables.trackQueue.RemoveAt(0);
            populateQueue();
            RefreshPresentation();
            return output;
        }
    }
}
