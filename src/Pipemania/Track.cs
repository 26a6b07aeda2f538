/*
 * Places one rail model under a board tile, chosen from the set of directions held in portals.
 * Start fills two lookup tables keyed by direction sets: one gives the prefab (straight, curve or
 * stop) and one gives its rotation about the vertical axis. Setup, or any code that writes portals
 * and sets updateTrack, asks for a rebuild. The next Update then destroys the old rail and
 * instantiates the matching one as a child of the tile.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pipemania {
    public class Track : MonoBehaviour {
        [SerializeField]
        public GameObject block;

        public GameObject fence;

        [SerializeField]
        bool collisionInCenter;

        public GameObject railStop;
        public GameObject curveRail;
        public GameObject straightRail;
        [SerializeField]
        public bool updateTrack = false;

        public int column;
        public int row;

        public bool locked;

        /// <summary>
        /// Keys are compared by ListComparer, so a portals list matches a key with the same
        /// directions in any order; a list like right, left finds the left, right entry.
        /// </summary>
        Dictionary<List<Vector2>, Quaternion> railsRotations;
        Dictionary<List<Vector2>, GameObject> railsPrefabs;
        [SerializeField]
        public List<Vector2> portals; // left, right, top, bottom

        public GameObject rail;

        /// <summary>
        /// Stores the caller's list itself rather than a copy, so later edits to that list are seen
        /// by the next rebuild.
        /// </summary>
        public void Setup(List<Vector2> rails)
        {
            updateTrack = true;
            portals = rails;
        }

        void Start() {
            // Two-direction keys map to straight or curved pieces, and one-direction keys map to a
            // stop piece; for example, left and down gives curveRail turned 270 degrees about Y.
            railsRotations = new Dictionary<List<Vector2>, Quaternion>(new ListComparer<Vector2>());
            railsRotations.Add(new List<Vector2>{ Vector2.left, Vector2.right}, Quaternion.Euler(0,90,0));
            railsRotations.Add(new List<Vector2>{ Vector2.up, Vector2.down}, Quaternion.identity);
            railsRotations.Add(new List<Vector2>{ Vector2.left, Vector2.up}, Quaternion.Euler(0,0,0));
            railsRotations.Add(new List<Vector2>{ Vector2.left, Vector2.down}, Quaternion.Euler(0,270,0));
            railsRotations.Add(new List<Vector2>{ Vector2.right, Vector2.up}, Quaternion.Euler(0,90,0));
            railsRotations.Add(new List<Vector2>{ Vector2.right, Vector2.down}, Quaternion.Euler(0,180,0));
            railsRotations.Add(new List<Vector2>{ Vector2.left }, Quaternion.Euler(0,90,0));
            railsRotations.Add(new List<Vector2>{ Vector2.right }, Quaternion.Euler(0,270,0));
            railsRotations.Add(new List<Vector2>{ Vector2.down }, Quaternion.identity);
            railsRotations.Add(new List<Vector2>{ Vector2.up }, Quaternion.Euler(0,180,0));

            railsPrefabs = new Dictionary<List<Vector2>, GameObject>(new ListComparer<Vector2>());
            railsPrefabs.Add(new List<Vector2>{ Vector2.left, Vector2.right}, straightRail);
            railsPrefabs.Add(new List<Vector2>{ Vector2.up, Vector2.down}, straightRail);
            railsPrefabs.Add(new List<Vector2>{ Vector2.left, Vector2.up}, curveRail);
            railsPrefabs.Add(new List<Vector2>{ Vector2.right, Vector2.down}, curveRail);
            railsPrefabs.Add(new List<Vector2>{ Vector2.left, Vector2.down}, curveRail);
            railsPrefabs.Add(new List<Vector2>{ Vector2.right, Vector2.up}, curveRail);
            railsPrefabs.Add(new List<Vector2>{ Vector2.left }, railStop);
            railsPrefabs.Add(new List<Vector2>{ Vector2.right }, railStop);
            railsPrefabs.Add(new List<Vector2>{ Vector2.up }, railStop);
            railsPrefabs.Add(new List<Vector2>{ Vector2.down }, railStop);
            if(GetComponent<GUITile>()) {
                return;
            }
        }
        // Update is called once per frame
        public void Update() {
            if(!updateTrack)
                return;
            // Cleared first, so each request leads to exactly one rebuild, even when no rail
            // matches.
            updateTrack = false;
            // The old rail is removed before portals is checked, so an empty list, or a direction
            // set with no table entry, leaves the tile bare.
            if(rail != null) {
                DestroyImmediate(rail);
                rail = null;
            }

            if(portals.Count == 0) {
                return;
            }
            // Builds the tables here when Start has not run yet, since both lookups below need
            // them.
            if(railsPrefabs == null)
                Start();

            if(railsPrefabs.ContainsKey(portals)) {
                // The rotation is given in world space at Instantiate, and SetParent with false
                // keeps it as the local rotation, so the rail sits at the tile's origin, turned
                // relative to the tile.
                rail = Object.Instantiate(railsPrefabs[portals], Vector3.zero, railsRotations[portals]);
                rail.transform.SetParent(gameObject.transform, false);
            }
        }
    }

}
