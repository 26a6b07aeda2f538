/*
 * Base for objects that travel from tile to tile over the Board along Track portals. MakeMove
 * moves toward the head of the target queue and, by a downward raycast, tracks the current tile
 * and the history of tiles left. MoveForward queues the next connected tile or calls Stop, and
 * MoveBackward retraces the last tile in the history.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace Pipemania
{
    public abstract class Moveable : MonoBehaviour
    {
        public float speed;
        public Board board;

        protected GameObject currentTile;
        protected List<GameObject> previousTiles = new List<GameObject>();
        protected Queue<Vector3> targets = new Queue<Vector3>();
        private bool backward = false;

        public bool requiresTrack = true;

        protected void MoveBackward()
        {
            // Needs at least one previous tile; the backward flag keeps MakeMove from pushing the
            // tile being left back onto the history.
            targets.Enqueue(previousTiles.Last().transform.position);
            previousTiles.RemoveAt(previousTiles.Count - 1);
            backward = true;
        }

        protected void MoveForward()
        {
            backward = false;

            List<GameObject> neighbours = new List<GameObject>();
            Track currentTrack = currentTile.GetComponent<Track>();

            for (int n = 0; n < currentTrack.portals.Count; n++)
            {
                Vector2 neighbour = currentTrack.portals[n];
                GameObject neighbour_tile = board.getTile(currentTrack.column + (int)neighbour.x, currentTrack.row + (int)neighbour.y);
                Track neighbour_track = neighbour_tile != null ? neighbour_tile.GetComponent<Track>() : null;
                // A neighbour qualifies when it is on the board, isn't the tile just left and has
                // no Obstacle. When a track is required it also needs a portal back here, e.g.
                // portal (1,0) needs (-1,0) on the neighbour.
                if (neighbour_tile != null &&
                    (previousTiles.Count == 0 || neighbour_tile != previousTiles.Last()) &&
                    neighbour_tile.GetComponent<Obstacle>() == null &&
                    (!requiresTrack || (neighbour_tile.GetComponent<Track>() != null && neighbour_track.portals.Contains(-neighbour))))
                {
                    neighbours.Add(neighbour_tile);
                }
            }
            if (neighbours.Count == 0)
            {
                Stop();
                return;
            }

            // Only the first candidate is used; if it has a single portal, the object turns to
            // face it and stops instead of entering it.
            if (neighbours[0].GetComponent<Track>().portals.Count == 1)
            {
                Vector3 direction = (neighbours[0].transform.position - transform.position).normalized * speed * Time.deltaTime;
                Quaternion rotation = Quaternion.LookRotation(direction);
                transform.rotation = rotation;

                Stop();
            }
            else
            {
                targets.Enqueue(neighbours.First().transform.position);
            }
        }

        protected abstract void Stop();

        protected bool MakeMove()
        {
            RaycastHit hit;
            bool active = false;
            if (Physics.Raycast(transform.position + new Vector3(0f, 1f, 0f), Vector3.down, out hit, 100f, 1 << LayerMask.NameToLayer("block")))
            {
                GameObject newTile = hit.transform.gameObject;
                // The history grows only on forward moves into a new tile; on a backward move
                // MoveBackward has already popped that tile.
                if (newTile != currentTile)
                {
                    if (!backward)
                    {
                        previousTiles.Add(currentTile);
                    }
                    currentTile = newTile;
                }
            }

            if (targets.Count != 0 && !object.Equals(transform.position, targets.Peek()))
            {
                active = true;

                //Move the ball
                Vector3 direction = (targets.Peek() - transform.position).normalized * speed * Time.deltaTime;
                // If this frame's step reaches or passes the target, the object snaps onto it and
                // dequeues it, so it never overshoots. E.g. speed 2 at 0.02 s moves 0.04 units, so
                // a target 0.03 away is snapped onto.
                if (speed * Time.deltaTime >= (targets.Peek() - transform.position).magnitude)
                {
                    transform.position = targets.Dequeue();
                    if (targets.Count == 0)
                    {
                        active = false;
                    }
                }
                else
                {
                    Quaternion rotation = Quaternion.LookRotation(direction);
                    transform.rotation = rotation;

                    transform.position += direction;
                }
            }
            else
            {
                active = false;
            }

            return active;
        }
    }
};
