// Stand-in for the Unity engine's cameras, meshes, renderers, materials, Animator and Canvas.
// Nothing is drawn: these keep the values the game sets and reads.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main => allCameras.FirstOrDefault(c => c.tag == "MainCamera");

        public static Camera[] allCameras => Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray();

        /// <summary>
        /// For an orthographic camera filling the screen: the ray starts on the camera's plane and
        /// points where the camera looks.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float halfHeight = orthographicSize, halfWidth = orthographicSize * Screen.width / Screen.height;
            Vector3 origin = transform.position
                + transform.right * ((pos.x / Screen.width * 2 - 1) * halfWidth)
                + transform.up * ((pos.y / Screen.height * 2 - 1) * halfHeight);
            return new Ray(origin, transform.forward);
        }
    }

    public class Mesh : Object
    {
        internal readonly List<Vector3> vertices = new List<Vector3>();
        internal readonly List<int> triangles = new List<int>();
        internal readonly List<Color32> colors = new List<Color32>();

        public void SetVertices(List<Vector3> inVertices) { vertices.Clear(); vertices.AddRange(inVertices); }
        public void SetTriangles(List<int> inTriangles, int submesh) { triangles.Clear(); triangles.AddRange(inTriangles); }
        public void SetColors(List<Color32> inColors) { colors.Clear(); colors.AddRange(inColors); }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Shader : Object
    {
        public static Shader Find(string name) => new Shader { name = name };
    }

    public class Material : Object
    {
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material material;

        /// <summary>
        /// The world box around the mesh of the object's MeshFilter.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.mesh;
                if (mesh == null || mesh.vertices.Count == 0) return new Bounds { min = transform.position, max = transform.position };
                var points = mesh.vertices.Select(transform.TransformPoint).ToList();
                return new Bounds { min = points.Aggregate(Vector3.Min), max = points.Aggregate(Vector3.Max) };
            }
        }
    }

    public class MeshRenderer : Renderer { }

    public class Animator : Behaviour
    {
        // The stand-in's own: the last trigger set, which the host shows.
        public string lastTrigger { get; private set; }

        public void SetTrigger(string name) { lastTrigger = name; }
    }

    public class Canvas : Behaviour { }
}
