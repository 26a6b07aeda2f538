/*
 * Keeps the object's local Y scale equal to length, both in the editor and in play, and fills it
 * with evenly spaced beam instances. Whenever length differs from the scale the beams were last
 * built for, every child is destroyed and the beams are rebuilt.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class Rails : MonoBehaviour
{
    public float length = 1f;
    public GameObject beamPrefab;
    private float scaleCache;

    // Use this for initialization
    void Start()
    {
        // Beams saved as children are left to Update, which replaces them.
        if (transform.childCount == 0)
        {
            BuildBeams();
        }
    }

    void BuildBeams()
    {
        float scale = transform.localScale.y;
        // Two beams per unit of scale, each centered in an equal slot. Scale 2 gives 4 beams at
        // local y -0.375, -0.125, 0.125 and 0.375, and below 0.5 no beam is made. The 1/scale Y
        // scale cancels the parent's stretch.
        int count = Mathf.FloorToInt(2 * scale);
        float step = 1f / count;
        for (int i = 0; i < count; i++)
        {
            GameObject beam = Instantiate(beamPrefab);
            beam.transform.SetParent(transform, true);
            beam.transform.localPosition = new Vector3(0, -0.5f + 0.5f * step + i * step, 0);
            beam.transform.localScale = new Vector3(1, 1 / scale, 1);
            beam.transform.rotation = transform.rotation;
        }
        scaleCache = scale;
    }

    // Update is called once per frame
    void Update()
    {
        if (transform.localScale.y != length)
        {
            Vector3 scale = transform.localScale;
            scale.y = length;
            transform.localScale = scale;
        }
        if (length != scaleCache)
        {
            // In edit mode the children are gathered first, because DestroyImmediate removes them
            // at once and would shift the child list mid-loop. In play mode Destroy waits until
            // the end of the frame.
            if (Application.isEditor && !Application.isPlaying)
            {
                List<GameObject> children = new List<GameObject>();
                foreach (Transform child in transform)
                {
                    children.Add(child.gameObject);
                }
                foreach (var child in children)
                {
                    DestroyImmediate(child);
                }
            }
            else
            {
                foreach (Transform child in transform)
                {
                    Destroy(child.gameObject);
                }
            }
            BuildBeams();
        }
    }
}
