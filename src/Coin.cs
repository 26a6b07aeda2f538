using UnityEngine;

public class Coin : MonoBehaviour {
    public System.Action collected;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    /// <summary>
    /// Any collider entering the trigger collects the coin; Destroy only takes effect at frame end.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        Destroy(gameObject);
        if(collected != null)
        {
            collected();
        }
    }

}
