using System.Collections;
using UnityEngine;

/// <summary>
/// Keeps the rail piece it sits on hidden until delay seconds have passed, so the pieces of a
/// route appear one after another.
/// </summary>
public class RailEffect : MonoBehaviour
{
    public float delay;

    // Use this for initialization
    void Start()
    {
        StartCoroutine(Appear());
    }

    IEnumerator Appear()
    {
        foreach (var part in GetComponentsInChildren<Renderer>())
        {
            part.enabled = false;
        }
        yield return new WaitForSeconds(delay);
        foreach (var part in GetComponentsInChildren<Renderer>())
        {
            part.enabled = true;
        }
    }
}
