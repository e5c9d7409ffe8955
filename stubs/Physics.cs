// Stand-in for Unity's physics queries: Raycast, CheckBox and BoxCast against active, enabled box
// and sphere colliders (axis-aligned at their world position), by layer mask, nearest hit first.
// No simulation: Rigidbody and Cloth are fields.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public class Collider : Component
    {
        bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public bool isTrigger;
        /// <summary>World-space axis-aligned bounds.</summary>
        internal virtual (Vector3 min, Vector3 max) Bounds() => (transform.position, transform.position);
        internal virtual bool Raycast(Ray ray, out float distance)
        {
            var (min, max) = Bounds();
            float tmin = 0, tmax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(ray.direction[i]) < 1e-8f)
                {
                    if (ray.origin[i] < min[i] || ray.origin[i] > max[i]) { distance = 0; return false; }
                    continue;
                }
                float t1 = (min[i] - ray.origin[i]) / ray.direction[i], t2 = (max[i] - ray.origin[i]) / ray.direction[i];
                tmin = Math.Max(tmin, Math.Min(t1, t2));
                tmax = Math.Min(tmax, Math.Max(t1, t2));
            }
            distance = tmin;
            return tmin <= tmax;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        internal override (Vector3, Vector3) Bounds()
        {
            Vector3 s = transform.lossyScale, half = Vector3.Scale(size, s) * 0.5f;
            Vector3 c = transform.position + Vector3.Scale(center, s);
            half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
            return (c - half, c + half);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;
        Vector3 WorldCenter => transform.position + Vector3.Scale(center, transform.lossyScale);
        float WorldRadius => radius * Math.Abs(transform.lossyScale.x);
        internal override (Vector3, Vector3) Bounds() => (WorldCenter - Vector3.one * WorldRadius, WorldCenter + Vector3.one * WorldRadius);
        internal override bool Raycast(Ray ray, out float distance)
        {
            Vector3 oc = ray.origin - WorldCenter;
            float b = Vector3.Dot(oc, ray.direction), c = oc.sqrMagnitude - WorldRadius * WorldRadius, d = b * b - c;
            distance = 0;
            if (d < 0) return false;
            float s = (float)Math.Sqrt(d);
            distance = -b - s >= 0 ? -b - s : -b + s;
            return distance >= 0;
        }
    }

    public class MeshCollider : Collider { }
    public class CapsuleCollider : Collider { }

    public class Rigidbody : Component
    {
        public bool isKinematic;
        public Vector3 velocity;
    }

    public class Cloth : Component
    {
        bool _enabled = true;
        public bool enabled { get => _enabled; set => _enabled = value; }
        public Vector3 randomAcceleration;
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        static Collider[] Colliders(int layerMask) => Object.FindObjectsOfType<Collider>()
            .Where(c => c.enabled && (c is BoxCollider || c is SphereCollider) && ((1 << c.gameObject.layer) & layerMask) != 0).ToArray();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default;
            float best = float.MaxValue;
            foreach (Collider c in Colliders(layerMask))
                if (c.Raycast(ray, out float d) && d <= maxDistance && d < best)
                {
                    best = d;
                    hitInfo = new RaycastHit { collider = c };
                }
            return hitInfo.collider != null;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

        static bool Overlap((Vector3 min, Vector3 max) a, Vector3 center, Vector3 half)
        {
            for (int i = 0; i < 3; i++)
                if (a.max[i] < center[i] - Math.Abs(half[i]) || a.min[i] > center[i] + Math.Abs(half[i])) return false;
            return true;
        }

        public static bool CheckBox(Vector3 center, Vector3 halfExtents, Quaternion orientation = default, int layerMask = DefaultRaycastLayers) =>
            Colliders(layerMask).Any(c => Overlap(c.Bounds(), center, halfExtents));

        /// <summary>Sweeps the box along direction in small steps.</summary>
        public static bool BoxCast(Vector3 center, Vector3 halfExtents, Vector3 direction, Quaternion orientation = default, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            Vector3 dir = direction.normalized;
            float step = Math.Max(0.01f, Math.Min(Math.Abs(halfExtents.x), Math.Min(Math.Abs(halfExtents.y), Math.Abs(halfExtents.z))));
            float limit = float.IsInfinity(maxDistance) ? 1000f : maxDistance;
            for (float d = 0; d <= limit; d += step)
                if (CheckBox(center + dir * d, halfExtents, orientation, layerMask)) return true;
            return false;
        }
    }
}
