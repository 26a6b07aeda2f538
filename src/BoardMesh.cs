/*
 * Builds a flat checkerboard mesh in the XZ plane, spanning 0 to 1 on each axis and split into
 * width by height tiles, and draws it with a vertex-colour material. Start tags the object so Grid
 * can find it, adds a renderer and filter if they are missing, then builds the mesh. OnValidate
 * rebuilds the mesh when inspector values change.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class BoardMesh : MonoBehaviour {
    public int width = 5;
    public int height = 5;
    public Color32 firstColor = new Color32(255, 255, 255, 255);
    public Color32 secondColor = new Color32(0, 0, 0, 255);

    private void Start()
    {
        gameObject.tag = "board_mesh";

        if(GetComponent<MeshRenderer>() == null)
        {
            gameObject.AddComponent<MeshRenderer>();
        }

        var material = new Material(Shader.Find("Unlit/VertexColorUnlit"));
        // Hidden and left out of scene saving; a new material is made on every Start.
        material.hideFlags = HideFlags.HideAndDontSave;
        GetComponent<MeshRenderer>().material = material;

        if (GetComponent<MeshFilter>() == null)
        {
            gameObject.AddComponent<MeshFilter>();
        }

        GenerateMesh();
    }

    private void GenerateMesh()
    {
        // Tiles divide the unit square, so width 5 gives tiles 0.2 wide; the board's real size
        // comes from the object's scale.
        var tileWidth = 1.0f / width;
        var tileHeight = 1.0f / height;

        List<Vector3> vertices = new List<Vector3>();
        List<int> triangles = new List<int>();
        List<Color32> colors = new List<Color32>();

        var vertexCounter = 0;

        for (int x = 0; x < width; x++)
        {
            for (int z = 0; z < height; z++)
            {
                var xPos = x * tileWidth;
                var zPos = z * tileHeight;

                // Each tile gets its own four corners instead of sharing them, so neighbouring
                // colours never blend; a 5 by 5 board has 100 vertices.
                vertices.Add(new Vector3(xPos, 0, zPos));
                vertices.Add(new Vector3(xPos + tileWidth, 0, zPos));
                vertices.Add(new Vector3(xPos + tileWidth, 0, zPos + tileHeight));
                vertices.Add(new Vector3(xPos, 0, zPos + tileHeight));

                for (int i = 0; i < 4; i++)
                {
                    // The parity of x + z alternates colours like a chessboard, and tile (0,0)
                    // gets firstColor.
                    if ((x + z) % 2 == 0)
                    {
                        colors.Add(firstColor);
                    }
                    else
                    {
                        colors.Add(secondColor);
                    }
                }

                // Corners 0,2,1 and 0,3,2 wind clockwise when seen from above, so the quad faces
                // upward.
                triangles.Add(vertexCounter);
                triangles.Add(vertexCounter + 2);
                triangles.Add(vertexCounter + 1);

                triangles.Add(vertexCounter);
                triangles.Add(vertexCounter + 3);
                triangles.Add(vertexCounter + 2);

                vertexCounter += 4;
            }
        }

        Mesh mesh = new Mesh();
        mesh.SetVertices(vertices);
        mesh.SetTriangles(triangles, 0);
        mesh.SetColors(colors);

        GetComponent<MeshFilter>().mesh = mesh;
    }

    void OnValidate()
    {
        // Before Start has added a MeshFilter, there is no mesh to rebuild yet.
        if (GetComponent<MeshFilter>() != null)
        {
            GenerateMesh();
        }
    }

	// Update is called once per frame
	void Update () {
		
	}
}
