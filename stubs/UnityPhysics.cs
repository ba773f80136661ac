// Stand-in for Unity's physics: sphere colliders (for triggers) and sphere casts against them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

    public class Collider : Component
    {
        static int nextId;
        internal readonly int id = ++nextId;

        public bool isTrigger;
        public bool enabled = true;

        public Collider() { Engine.colliders.Add(this); }

        internal bool Live { get { return !destroyed && enabled && gameObject != null && gameObject.activeInHierarchy; } }
        internal virtual Vector3 WorldCenter { get { return transform.position; } }
        /// <summary>
        /// Any collider other than a sphere acts as a point at its transform in this stub, unlike
        /// Unity, which uses the collider's real shape.
        /// </summary>
        internal virtual float WorldRadius { get { return 0f; } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        internal override Vector3 WorldCenter { get { return transform.position + transform.rotation * center; } }
        internal override float WorldRadius { get { return radius; } }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform { get { return collider != null ? collider.transform : null; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~4;

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, radius, direction.normalized, maxDistance, layerMask, queryTriggerInteraction, true).ToArray();
        }

        // The single cast, like the engine's, does not report colliders that the sphere overlaps at its start.
        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<RaycastHit> hits = Cast(ray.origin, radius, ray.direction, maxDistance, layerMask, queryTriggerInteraction, false)
                .OrderBy(h => h.distance).ToList();
            hitInfo = hits.FirstOrDefault();
            return hits.Count > 0;
        }

        static IEnumerable<RaycastHit> Cast(Vector3 origin, float radius, Vector3 dir, float maxDistance, int layerMask,
            QueryTriggerInteraction query, bool withStartOverlaps)
        {
            foreach (Collider c in Engine.colliders.Where(c => c.Live).ToList())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0 || (c.isTrigger && query == QueryTriggerInteraction.Ignore)) continue;
                // Solves |origin + dir * t - center| = radius + R for the first t.
                Vector3 m = origin - c.WorldCenter;
                float r = radius + c.WorldRadius;
                float b = Vector3.Dot(m, dir), cc = m.sqrMagnitude - r * r;
                if (cc <= 0f)
                {
                    // A hit overlapping at the start reports the cast origin as its point here,
                    // unlike Unity, which reports the zero vector.
                    if (withStartOverlaps) yield return new RaycastHit { collider = c, distance = 0f, point = origin };
                    continue;
                }
                float disc = b * b - cc;
                if (b > 0f || disc < 0f) continue;
                float t = -b - (float)Math.Sqrt(disc);
                if (t > maxDistance) continue;
                Vector3 at = origin + dir * t;
                yield return new RaycastHit { collider = c, distance = t, point = c.WorldCenter + (at - c.WorldCenter).normalized * c.WorldRadius };
            }
        }
    }
}
