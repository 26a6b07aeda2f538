/*
 * On start, finds the block-layer tile below this object with a downward raycast and gives that
 * tile's Track the same portal list as the Track on this object.
 */
using UnityEngine;

namespace Pipemania
{
    public class Bridge : MonoBehaviour
    {
        // Use this for initialization
        void Start()
        {
            RaycastHit hit;
            if (Physics.Raycast(transform.position + new Vector3(0f, 1f, 0f), Vector3.down, out hit, 100f, 1 << LayerMask.NameToLayer("block")))
            {
                Track newFloor = hit.transform.GetComponent<Track>();
                newFloor.portals = GetComponent<Track>().portals;
            }
        }

        // Update is called once per frame
        void Update()
        {

        }
    }
}
