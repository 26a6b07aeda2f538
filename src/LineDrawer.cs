using UnityEngine;
using System.Collections.Generic;
 
[ExecuteInEditMode]

public class LineDrawer : MonoBehaviour 
{
	public Vector2[] points;
	public float width = 1;
	public int roundness = 2;
	public Color32 color;

	private Vector3 currentPosition = new Vector3();
 
	/// <summary>
	/// Adds any missing renderer parts, then builds the mesh; the material is hidden and not saved
	/// with the scene.
	/// </summary>
	void Start () 
	{
		if( GetComponent<MeshRenderer>() == null )
		{
			gameObject.AddComponent<MeshRenderer>();
		}
		Material material = new Material(Shader.Find("Unlit/VertexColorUnlit"));
		material.hideFlags = HideFlags.HideAndDontSave;
		GetComponent<MeshRenderer>().material = material;

		if( GetComponent<MeshFilter>() == null )
		{
			gameObject.AddComponent<MeshFilter>();
		}
		GenerateMesh();
	}

	/// <summary>
	/// Replaces the points with a simplified path that ends with an axis-aligned segment towards
	/// pos (pos.z is used as the 2D y).
	/// </summary>
	public void SetPoints(List<Vector2> points, Vector3 pos)
	{
		currentPosition = pos;

		List<Vector2> list = new List<Vector2>(points);

		//Calc and remove in between points to reduce the amount of vertices
		for(int i = 0; i+2 < list.Count; )
		{
			//Vector mindset
			Vector2 a = list[i+2] - list[i+1];
			Vector2 b = list[i+1] - list[i];

			//For some reason the crossproduct calc does not work on 2d vectors
			float product = b.x * a.y - b.y * a.x;

			//If the product is zero then both vectors point in the same direction
			if(product == 0)
			{
				//Removes the second of the two vectors and redos the check
				list.RemoveAt(i+1);
			}
			else //Else continue to next set of points
			{
				i++;
			}
		}

		if(list.Count > 0)
		{
			//Calculate quarter of last vector
			Vector2 vector = list[list.Count-1];
			float angle = Mathf.Atan2(pos.z - vector.y, pos.x - vector.x);
			int quarter = GetQuarter(angle);

			if(list.Count > 1)
			{
				//Calculate quarter of vector before last
				Vector2 vectorBack = list[list.Count-2];
				float angleBack = Mathf.Atan2(vectorBack.y - vector.y, vectorBack.x - vector.x);
				int quarterBack = GetQuarter(angleBack);

				//If the back and current vector are both horizontal/vertical
				if((quarter + quarterBack)%2 == 0)
				{
					//Remove the current endpoint (the vector will be readded at the end)
					list.RemoveAt(list.Count-1);
				}
			}
			// The added end point keeps one coordinate of the last point so the final segment
			// stays horizontal or vertical.
			if(quarter%2 == 0)
			{
				//end horizontal
				list.Add(new Vector2(pos.x, vector.y));
			}
			else
			{
				//end vertical
				list.Add(new Vector2(vector.x, pos.z));	
			}
		}

		this.points = list.ToArray();
		GenerateMesh ();
	}

	/// <summary>
	/// Maps an angle in radians to a 90° sector centred on an axis: 0 right, 1 up, 2 left, 3 down;
	/// at exactly ±3π/4 it returns 3.
	/// </summary>
	private int GetQuarter(float angle)
	{
		if(Mathf.Abs(angle) <= (Mathf.PI/2)/2)
		{
			return 0; //right
		}
		if(angle > (Mathf.PI/2)/2 && angle <= (Mathf.PI/2)/2 + (Mathf.PI/2))
		{
			return 1; //up
		}
		if(Mathf.Abs(angle) > (Mathf.PI/2)/2 + (Mathf.PI/2))
		{
			return 2; //left
		}
		return 3; //down
	}
 
	/// <summary>
	/// Builds quads along each segment, rounded fans at inner corners and half-disc caps at both
	/// ends, all flat at y = 0.
	/// </summary>
	private void GenerateMesh()
	{
		int vertexCount = 0;
		List<Vector3> vertices = new List<Vector3>();
		List<int> indices = new List<int>();
		List<Color32> colors = new List<Color32>();

		//Build a square part of the line for all 4 points of each sequence of 2 points
		for(int i = 0; i+1 < points.Length; i++)
		{
			Vector2 p1 = points[i];
			Vector2 p2 = points[i+1];

			Vector2 n = p2 - p1;
			Vector2 perpen = new Vector2(n.y, -n.x);
			perpen.Normalize();
			// Half a width along the segment, used to pull quad ends in or out so corners and caps
			// join up.
			Vector2 parallel = n.normalized/2*width;

			//Define corners of square
			Vector2 bl = p1 - perpen*width/2 + parallel;
			Vector2 tl = p1 + perpen*width/2 + parallel;
			Vector2 br = p2 - perpen*width/2;
			Vector2 tr = p2 + perpen*width/2;

			//Increase size at end of line
			if(i+2 < points.Length)
			{
				br -= parallel;
				tr -= parallel;
			}
			if(i == 0)
			{
				bl -= parallel;
				tl -= parallel;
			}

			//Put vertices in inspector order
			vertices.Add(new Vector3(br.x, 0, br.y));
			vertices.Add(new Vector3(tr.x, 0, tr.y));
			vertices.Add(new Vector3(tl.x, 0, tl.y));
			vertices.Add(new Vector3(bl.x, 0, bl.y));
			for(int c = 0; c < 4; c++)
			{
				colors.Add(color);
			}

			//Connect vertices to 2 triangles
			indices.Add(vertexCount+0); 
			indices.Add(vertexCount+1); 
			indices.Add(vertexCount+2);
			indices.Add(vertexCount+0); 
			indices.Add(vertexCount+2); 
			indices.Add(vertexCount+3);

			vertexCount += 4;

			//Draw angled corners
			if(i+2 < points.Length)
			{
				Vector2 p3 = points[i+2];

				//Vector mindset
				Vector2 a = p3 - p2;
				Vector2 b = p2 - p1;

				//For some reason the crossproduct calc does not work on 2d vectors
				float product = a.x * b.y - a.y * b.x;

				Vector2 direction;
				Vector2 connection;

				//If there is a left turn
				if(product < 0)
				{
					vertices.Add(new Vector3(br.x, 0, br.y));
					direction = tr - br;
					connection = br;
				}
				else
				{
					vertices.Add(new Vector3(tr.x, 0, tr.y));
					direction = br - tr;
					connection = tr;
				}
					
				colors.Add(color);

				//Rotate a corner around angle degrees with directional vector direction
				for(int c = 0; c < roundness; c++)
				{
					// Sweeps the corner over 90° in roundness steps; roundness must be at least 2,
					// since 1 divides by zero.
					float value = -(Mathf.Sign(product))*c*Mathf.PI/(2*(roundness-1));

					float x = Mathf.Cos(value)*direction.x - Mathf.Sin(value)*direction.y;
					float y = Mathf.Sin(value)*direction.x + Mathf.Cos(value)*direction.y;

					vertices.Add(new Vector3(connection.x + x, 0, connection.y + y));
					colors.Add(color);

					if(c > 0)
					{
						if(product < 0)
						{
							// Winding is flipped by turn direction so triangles keep facing the
							// same way.
							indices.Add(vertexCount); 
							indices.Add(vertexCount + c + 1); 
							indices.Add(vertexCount + c);
						}
						else
						{
							indices.Add(vertexCount); 
							indices.Add(vertexCount + c); 
							indices.Add(vertexCount + c + 1);
						}
					}
				}

				// One pivot vertex plus roundness fan vertices were added.
				vertexCount += 1 + roundness;
			}
		}

		// With fewer than two points the mesh is left unchanged, so the previous line stays
		// visible.
		if(points.Length <= 1)
		{
			return;
		}

		AddRoundEnd(points.Length-1, points.Length - 2, vertices, indices, colors, vertexCount);
		vertexCount += 2*roundness + 1;
		AddRoundEnd(0, 1, vertices, indices, colors, vertexCount);
		vertexCount += 2*roundness + 1;

		Mesh mesh = new Mesh();
		mesh.SetVertices(vertices);
		mesh.SetTriangles(indices, 0);
		mesh.SetColors(colors);
		GetComponent<MeshFilter>().mesh = mesh;
	}

	/// <summary>
	/// Adds a half-disc cap at points[i1], facing away from points[i2], with 2*roundness rim
	/// vertices spread over π.
	/// </summary>
	private void AddRoundEnd(int i1, int i2, List<Vector3> vertices, List<int> indices, List<Color32> colors, int vertexCount)
	{
		Vector2 dirBase = points[i1];
		Vector2 dirAngle = dirBase - points[i2];
		dirAngle = new Vector2(dirAngle.y, -dirAngle.x);
		dirAngle.Normalize();
		dirAngle *= width/2;

		vertices.Add(new Vector3(dirBase.x, 0, dirBase.y));
		colors.Add(color);

		//Rotate a corner around angle degrees with directional vector direction
		for(int c = 0; c < roundness*2; c++)
		{
			float value = c*Mathf.PI/(2*roundness-1);

			float x = Mathf.Cos(value)*dirAngle.x - Mathf.Sin(value)*dirAngle.y;
			float y = Mathf.Sin(value)*dirAngle.x + Mathf.Cos(value)*dirAngle.y;

			vertices.Add(new Vector3(dirBase.x + x, 0, dirBase.y + y));
			colors.Add(color);

			if(c > 0)
			{
				indices.Add(vertexCount); 
				indices.Add(vertexCount + c + 1); 
				indices.Add(vertexCount + c);
			}
		}
	}

	private void OnValidate()
	{
		//In edit mode the line is drawn when a change is made
		GenerateMesh();
	}

	public void Clear()
	{
		GetComponent<MeshFilter>().mesh = new Mesh();
	}
 
	void Update ()
	{
	}
}
