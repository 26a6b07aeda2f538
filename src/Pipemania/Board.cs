/*
 * Keeps the grid of tile objects and rebuilds the portal directions of each tile's Track.
 * MakePortals raycasts down from each object tagged editor_track to find the tile beneath it and
 * destroys the marker. It then gives each marked tile a portal toward every marked neighbour and
 * refreshes each Track. DestroyPortals clears the portals of the tile under each object tagged
 * negative_track, then destroys that object.
 */
using UnityEngine;

namespace Pipemania
{
    public class Board : MonoBehaviour
    {
        public int width;
        public int height;
        public float tileScale;
        public GameObject tilePrefab;
        public System.Collections.Generic.List<GameObject> tiles;

        public GameObject getTile(int column, int row)
        {
            if (row < 0 || column < 0 || row >= height || column >= width)
            {
                return null;
            }

            // Tiles are stored column by column, so with height 5 the tile at column 2, row 3 is
            // at index 2*5+3 = 13; coordinates outside the grid return null instead.
            return tiles[column * height + row];
        }

        // Use this for initialization
        void Start()
        {
        }

        public void DestroyPortals()
        {
            //Destroy all portal objects from previous track placement.
            GameObject[] portals = GameObject.FindGameObjectsWithTag("negative_track");
            foreach (GameObject portal in portals)
            {
                //Update the track on which the portal does reside.
                RaycastHit hit;
                // The ray starts one unit above the marker and only hits the block layer, so it
                // finds the board tile beneath it.
                if (Physics.Raycast(portal.transform.position + new Vector3(0f,1f,0f), Vector3.down, out hit, 100f, 1 << LayerMask.NameToLayer("block")))
                {
                    GameObject instance = hit.transform.gameObject;
                    Track track = instance.GetComponent<Track>();
                    track.portals.Clear();
                    track.updateTrack = true;
                    track.Update();
                }

                DestroyImmediate(portal);
            }
        }

        public void MakePortals()
        {
            System.Collections.Generic.List<Vector2> directions = new System.Collections.Generic.List<Vector2>();
            directions.Add(Vector2.left);
            directions.Add(Vector2.right);
            directions.Add(Vector2.up);
            directions.Add(Vector2.down);

            GameObject[] portals = GameObject.FindGameObjectsWithTag("editor_track");
            // Marks which cells had a marker; unmarked cells end with no portals at all after the
            // loop below.
            bool[,] placedTracks = new bool[width,height];

            foreach (GameObject portal in portals)
            {
                RaycastHit hit;
                if (Physics.Raycast(portal.transform.position + new Vector3(0f, 1f, 0f), Vector3.down, out hit, 100f, 1 << LayerMask.NameToLayer("block")))
                {
                    GameObject instance = hit.transform.gameObject;
                    placedTracks[instance.GetComponent<Track>().column, instance.GetComponent<Track>().row] = true;
                }
                DestroyImmediate(portal);
            }

            for (int c = 0; c < width; c++)
            {
                for (int r = 0; r < height; r++)
                {
                    Track track = getTile(c, r).GetComponent<Track>();

                    track.portals.Clear();
                    track.updateTrack = true;

                    foreach (Vector2 d in directions)
                    {
                        // A direction is added only if this cell and the neighbour in that
                        // direction were both marked and the neighbour lies inside the grid.
                        if (placedTracks[c,r] &&
                            c + d.x < width && 
                            r + d.y < height &&
                            c + d.x >= 0 &&
                            r + d.y >= 0 &&
                            placedTracks[(int)(c + d.x), (int)(r + d.y)])
                        {
                            track.portals.Add(d);
                        }
                    }
                    track.Update();
                }
            }

        }

        // Update is called once per frame
        void Update()
        {
        }
    }
}
