// Stand-in for Unity's physics queries: box colliders on named layers, Physics.Raycast/RaycastAll, and a camera
// whose ScreenPointToRay maps a screen point (x, y) straight down onto the board cell (x, z).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// NameToLayer adds a name it has not seen to the layer list, up to 32 entries, and returns its
    /// new index, while Unity returns -1 for a layer name not set up in the project.
    /// </summary>
    public struct LayerMask
    {
        private static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;

        public static implicit operator LayerMask(int value) => new LayerMask { value = value };

        /// <summary>The project's layers are numbered in the order their names are first used.</summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
            {
                return -1;
            }
            int index = names.IndexOf(layerName);
            if (index < 0 && names.Count < 32)
            {
                names.Add(layerName);
                index = names.Count - 1;
            }
            return index;
        }

        public static string LayerToName(int layer) => layer >= 0 && layer < names.Count ? names[layer] : string.Empty;

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string layerName in layerNames ?? new string[0])
            {
                int layer = NameToLayer(layerName);
                if (layer >= 0)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public bool isTrigger { get; set; }

        internal virtual bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }

        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Intersect(Ray ray, out float distance)
        {
            distance = 0f;
            Vector3 origin = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 through = transform.InverseTransformPoint(ray.origin + ray.direction) - center;
            Vector3 direction = through - origin;
            Vector3 half = size / 2f;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { direction.x, direction.y, direction.z };
            float[] h = { half.x, half.y, half.z };
            for (int axis = 0; axis < 3; axis++)
            {
                if (Math.Abs(d[axis]) < 1e-9f)
                {
                    if (o[axis] < -h[axis] || o[axis] > h[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-h[axis] - o[axis]) / d[axis];
                float t2 = (h[axis] - o[axis]) / d[axis];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }
            // As in Unity, a ray that starts inside a collider does not hit it.
            if (enter > exit || enter < 0f)
            {
                return false;
            }
            distance = enter;
            return true;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }

        public Transform transform => collider == null ? null : collider.transform;

        public float distance { get; internal set; }

        public Vector3 point { get; internal set; }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
            => Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = RaycastAll(ray, maxDistance, layerMask).OrderBy(h => h.distance).FirstOrDefault();
            return hitInfo.collider != null;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = new List<RaycastHit>();
            if (ray.direction.sqrMagnitude < 1e-9f)
            {
                return hits.ToArray();
            }
            foreach (Collider collider in Engine.FindAll<Collider>())
            {
                if (collider.enabled && (layerMask & (1 << collider.gameObject.layer)) != 0
                    && collider.Intersect(ray, out float distance) && distance <= maxDistance)
                {
                    hits.Add(new RaycastHit { collider = collider, distance = distance, point = ray.GetPoint(distance) });
                }
            }
            return hits.ToArray();
        }
    }

    public class Camera : Behaviour
    {
        public const float ViewHeight = 100f;

        public static Camera main => Engine.FindAll<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public Ray ScreenPointToRay(Vector3 pos) => new Ray(new Vector3(pos.x, ViewHeight, pos.y), Vector3.down);
    }
}
