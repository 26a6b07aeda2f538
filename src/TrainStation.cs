/*
 * Each station finds the tile beneath it: one frame after Start, it casts a ray down against the
 * tile_sensor layer and keeps that collider's Coords. GetStations collects all active stations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrainStation : MonoBehaviour
{
    public Coords coords;
    #region MonoMethods

    private void Start()
    {
        StartCoroutine(LateStart());
    }

    private void Update()
    {
    }

    #endregion

    #region Methods

    public static List<TrainStation> GetStations()
    {
        return new List<TrainStation>(FindObjectsOfType<TrainStation>());
    }

    #endregion
    IEnumerator LateStart()
    {
        // Waiting one frame lets Start run on the other objects present this frame.
        yield return null;
        RaycastHit hit;
        if (Physics.Raycast(transform.position, Vector3.down, out hit, float.MaxValue, 1 << LayerMask.NameToLayer("tile_sensor")))
        {
            // If nothing is hit, coords keep their earlier value.
            coords = hit.collider.gameObject.GetComponent<Coords>();
        }
    }
}
