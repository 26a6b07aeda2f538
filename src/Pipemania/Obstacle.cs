/*
 * On start, finds the block-layer tile beneath it by raycast and sets that tile's Track to locked,
 * so TileSelector won't place tracks on it.
 */
using UnityEngine;

namespace Pipemania
{
    public class Obstacle : MonoBehaviour
    {
        // Use this for initialization
        [ExecuteInEditMode]
        void Start()
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position + new Vector3(0f,1f,0f), Vector3.down, out hit, 100f, 1 << LayerMask.NameToLayer("block")))
            {
                GameObject instance = hit.transform.gameObject;
                instance.GetComponent<Track>().locked = true;
            }
        }
    }
}
