/*
 * Shows a hover marker on the unlocked board tile under the mouse. On a left click it sets that
 * tile's Track to the next piece from the randomizer and spawns a dust effect on the tile.
 */
using UnityEngine;

namespace Pipemania
{
    public class TileSelector : MonoBehaviour
    {
        public GameObject prefab;
        public TileRandomizer randomizer;
        public GameObject dustPrefab;
        private GameObject instance;

        // Use this for initialization
        void Start()
        {
            if (prefab != null && instance == null)
            {
                instance = Instantiate(prefab);
            }
        }

        // Update is called once per frame
        void Update()
        {
            RaycastHit hit;
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // The ray only hits the block layer, and a locked tile, such as one under an Obstacle,
            // hides the marker just as empty space does.
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("block")) && !hit.transform.gameObject.GetComponent<Track>().locked)
            {
                instance.SetActive(true);
                // Parenting with worldPositionStays false and then zeroing the local position
                // centres the marker on the hovered tile.
                instance.transform.SetParent(hit.transform, false);
                instance.transform.localPosition = Vector3.zero;
                if (Input.GetMouseButtonDown(0))
                {
                    Track track = hit.transform.gameObject.GetComponent<Track>();
                    track.Setup(randomizer.nextTrack());
                    GameObject dustInstance = Instantiate(dustPrefab);
                    dustInstance.transform.SetParent(hit.transform);
                    dustInstance.transform.localPosition = Vector3.zero;
                }
            }
            else
            {
                instance.SetActive(false);
            }
        }
    }
}
