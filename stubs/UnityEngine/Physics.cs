// Stand-in for the Unity engine's physics: box colliders, raycasts against them by layer, and
// OnTriggerEnter when a trigger starts to overlap another collider and either has a Rigidbody.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual bool Raycast(Ray ray, out float distance) { distance = 0; return false; }
        internal virtual Bounds WorldBounds => new Bounds();
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Slab test in the box's own space; a ray that starts inside the box does not hit it.
        /// </summary>
        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = 0;
            Vector3 origin = transform.InverseTransformPoint(ray.origin);
            Vector3 direction = transform.InverseTransformPoint(ray.origin + ray.direction) - origin;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float min = center[i] - size[i] / 2, max = center[i] + size[i] / 2;
                if (Math.Abs(direction[i]) < 1e-9f)
                {
                    if (origin[i] < min || origin[i] > max) return false;
                    continue;
                }
                float t1 = (min - origin[i]) / direction[i], t2 = (max - origin[i]) / direction[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            if (near > far || near < 0) return false;
            distance = near;
            return true;
        }

        internal override Bounds WorldBounds
        {
            get
            {
                var bounds = new Bounds { min = Vector3.one * float.MaxValue, max = Vector3.one * float.MinValue };
                for (int i = 0; i < 8; i++)
                {
                    var corner = center + Vector3.Scale(new Vector3((i & 1) - 0.5f, ((i >> 1) & 1) - 0.5f, ((i >> 2) & 1) - 0.5f), size);
                    var world = transform.TransformPoint(corner);
                    bounds.min = Vector3.Min(bounds.min, world);
                    bounds.max = Vector3.Max(bounds.max, world);
                }
                return bounds;
            }
        }
    }

    public class Rigidbody : Component { }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int> { { "Default", 0 }, { "UI", 5 } };

        /// <summary>
        /// Each name gets one layer number, the first time it is asked for.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            // An unknown name gets a new layer from 8 up in this stub. Unity instead returns -1
            // for a name with no layer.
            if (!layers.TryGetValue(layerName, out var layer))
            {
                layer = Math.Max(8, layers.Values.Max() + 1);
                layers[layerName] = layer;
            }
            return layer;
        }
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Colliders => EngineLoop.objects.Where(o => o.activeInHierarchy)
            .SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (var collider in Colliders)
            {
                if ((layerMask & (1 << collider.gameObject.layer)) != 0 && collider.Raycast(ray, out var distance) &&
                    distance <= maxDistance && distance < hitInfo.distance)
                {
                    hitInfo = new RaycastHit { distance = distance, collider = collider, point = ray.origin + ray.direction * distance };
                }
            }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) =>
            Raycast(new Ray(origin, direction), out _, maxDistance, layerMask);

        /// <summary>
        /// Sends OnTriggerEnter to both objects of each pair that has started to overlap.
        /// </summary>
        internal static void SendTriggers()
        {
            var colliders = Colliders;
            var bounds = colliders.ToDictionary(c => c, c => c.WorldBounds);
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Overlap uses each box's world-aligned bounds, so rotated boxes may touch
                    // earlier here than in Unity, which tests the boxes themselves.
                    if ((a.isTrigger || b.isTrigger) && (a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>()) &&
                        bounds[a].Intersects(bounds[b]))
                    {
                        now.Add((a, b));
                        if (touching.Contains((a, b))) continue;
                        // Only OnTriggerEnter is sent here. Unity also sends OnTriggerStay and
                        // OnTriggerExit.
                        foreach (var behaviour in a.gameObject.components.OfType<MonoBehaviour>().ToList()) behaviour.Send("OnTriggerEnter", b);
                        foreach (var behaviour in b.gameObject.components.OfType<MonoBehaviour>().ToList()) behaviour.Send("OnTriggerEnter", a);
                    }
                }
            }
            touching = now;
        }
    }
}
