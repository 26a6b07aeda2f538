/*
 * Lets the player click a thumbnail to drop a queued track. Update casts a ray from the second
 * camera in Camera.allCameras through the mouse onto the UI layer. On a left click it removes the
 * queue entry whose index matches the clicked thumbnail's index in trackThumbnails.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Pipemania
{
    public class TileQueue : MonoBehaviour
    {
        public List<GameObject> trackThumbnails;
        public GlobalLevelVariables variables;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            RaycastHit hit;
            Camera camera = Camera.allCameras[1];
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            if (Physics.Raycast(ray, out hit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("UI")))
            {
                if (Input.GetMouseButtonDown(0))
                {
                    variables.trackQueue.RemoveAt(trackThumbnails.IndexOf(hit.transform.gameObject));
                }
            }
        }
    }
}
