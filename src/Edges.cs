using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The level's fixed track links between tiles, each stored as an unordered pair.
/// </summary>
public class Edges : MonoBehaviour {
    public List<BoardEdge> edges;
	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
