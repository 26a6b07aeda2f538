/*
 * Creates one tile sensor per board tile, centred in its cell under this object, and stores each
 * sensor's Coords in coordsMap indexed [x][z]. Tile counts come from BoardMesh and physical size
 * from the board renderer's bounds. It therefore needs an object tagged board_mesh whose mesh is
 * already built.
 */
using System.Collections.Generic;
using UnityEngine;

public class Grid : MonoBehaviour {
    public GameObject tileSensorPrefab;
    Vector3[,] nodes;
    public List<List<Coords>> coordsMap = new List<List<Coords>>();

	// Use this for initialization
	void Start () {
        var board = GameObject.FindGameObjectWithTag("board_mesh");

        var boardWidth = board.GetComponent<Renderer>().bounds.size.x;
        var boardHeight = board.GetComponent<Renderer>().bounds.size.z;

        var nodeCountX = board.GetComponent<BoardMesh>().width;
        var nodeCountY = board.GetComponent<BoardMesh>().height;

        transform.position = board.transform.position;

        Vector2 nodeSize;
        // Bounds 10 wide with width 5 give 2-unit cells, so column 0 is centred at 1 and column 4
        // at 9.
        nodeSize = new Vector2(boardWidth / nodeCountX, boardHeight / nodeCountY);

        nodes = new Vector3[nodeCountX, nodeCountY];
        for(var x = 0; x < nodeCountX; x++)
        {
            coordsMap.Add(new List<Coords>());
            for(var z = 0; z < nodeCountY; z++)
            {
                nodes[x, z] = new Vector3((x + 0.5f) * nodeSize.x, 0, (z + 0.5f) * nodeSize.y);
                var tileSensor = Instantiate(tileSensorPrefab, gameObject.transform, false);
                tileSensor.transform.localScale = new Vector3(nodeSize.x, nodeSize.y, 1);
                tileSensor.transform.localPosition = nodes[x, z];
                var tileCoords = tileSensor.AddComponent<Coords>();
                tileCoords.point.x = x;
                tileCoords.point.y = z;
                coordsMap[x].Add(tileCoords);
            }
        }
    }
	
	// Update is called once per frame
	void Update () {
		
	}
}
