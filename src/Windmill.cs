/*
 * Spins the object around its local z axis at speed degrees per second.
 */
using UnityEngine;

public class Windmill : MonoBehaviour
{
    public float speed = 1.0f;

	void Start () {
	}

	void Update(){
        transform.Rotate(0, 0, speed * Time.deltaTime);
	}
}
