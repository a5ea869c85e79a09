// Stand-in for UnityEngine.Physics (Unity engine): queries against the world bounds of the scene's enabled colliders and the trigger messages of each step; no simulation.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Physics
    {
        public const int IgnoreRaycastLayer = 4;
        public const int DefaultRaycastLayers = -5;
        public const int AllLayers = -1;

        private static readonly HashSet<(int, int)> _ignoredPairs = new HashSet<(int, int)>();

        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);

        public static bool queriesHitTriggers { get; set; } = true;

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : new RaycastHit();
            return hits.Length > 0;
        }

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return RaycastAll(new Ray(origin, direction), maxDistance, layerMask);
        }

        // Hits sorted nearest first (Unity leaves the order unspecified).
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider collider in Colliders(layerMask))
            {
                RaycastHit hit;
                if (RaycastCollider(collider, ray, maxDistance, out hit))
                {
                    hits.Add(hit);
                }
            }
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return CapsuleCast(origin, origin, radius, direction, out hitInfo, maxDistance, layerMask);
        }

        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return CapsuleCast(point1, point2, radius, direction, out hit, maxDistance, layerMask);
        }

        public static bool CapsuleCast(Vector3 point1, Vector3 point2, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = new RaycastHit();
            bool found = false;
            foreach (RaycastHit hit in Sweep(point1, point2, radius, direction, maxDistance, layerMask))
            {
                // A single cast ignores colliders that the capsule overlaps where it starts.
                if (hit.distance > 0f && (!found || hit.distance < hitInfo.distance))
                {
                    hitInfo = hit;
                    found = true;
                }
            }
            return found;
        }

        public static RaycastHit[] CapsuleCastAll(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = Sweep(point1, point2, radius, direction, maxDistance, layerMask);
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            return CapsuleCastAll(origin, origin, radius, direction, maxDistance, layerMask);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider collider in Colliders(layerMask))
            {
                if (collider.bounds.SqrDistance(position) <= radius * radius)
                {
                    result.Add(collider);
                }
            }
            return result.ToArray();
        }

        public static bool CheckSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers)
        {
            return OverlapSphere(position, radius, layerMask).Length > 0;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null)
            {
                return;
            }
            var pair = PairKey(collider1, collider2);
            if (ignore)
            {
                _ignoredPairs.Add(pair);
            }
            else
            {
                _ignoredPairs.Remove(pair);
            }
        }

        public static bool GetIgnoreCollision(Collider collider1, Collider collider2)
        {
            return collider1 != null && collider2 != null && _ignoredPairs.Contains(PairKey(collider1, collider2));
        }

        /// <summary>
        /// Does nothing here, whereas Unity records the layer pair so that its physics stops those
        /// layers from colliding.
        /// </summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
        }

        // A ray that starts inside a collider's bounds does not hit it, as in Unity.
        internal static bool RaycastCollider(Collider collider, Ray ray, float maxDistance, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            Bounds bounds = collider.bounds;
            float distance;
            if (bounds.Contains(ray.origin) || !bounds.IntersectRay(ray, out distance) || distance > maxDistance)
            {
                return false;
            }
            Vector3 point = ray.GetPoint(distance);
            hitInfo = new RaycastHit(collider, point, FaceNormal(bounds, point), distance);
            return true;
        }

        private static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

        // A trigger and a collider of another object whose bounds start (stop) overlapping get
        // OnTriggerEnter (OnTriggerExit) with each other.
        internal static void SendTriggerMessages()
        {
            // Unlike Unity, neither object needs a Rigidbody, no OnTriggerStay is ever sent, and
            // pairs set apart with IgnoreCollision still get messages.
            List<Collider> colliders = Colliders(AllLayers);
            HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
            foreach (Collider trigger in colliders.FindAll(collider => collider.isTrigger))
            {
                foreach (Collider other in colliders)
                {
                    if (other.gameObject != trigger.gameObject && trigger.bounds.Intersects(other.bounds))
                    {
                        touching.Add((trigger, other));
                    }
                }
            }
            foreach ((Collider trigger, Collider other) in touching)
            {
                if (!_touching.Contains((trigger, other)))
                {
                    SendTrigger("OnTriggerEnter", trigger, other);
                }
            }
            foreach ((Collider trigger, Collider other) in _touching)
            {
                if (!touching.Contains((trigger, other)) && trigger != null && other != null)
                {
                    SendTrigger("OnTriggerExit", trigger, other);
                }
            }
            _touching = touching;
        }

        private static void SendTrigger(string message, Collider trigger, Collider other)
        {
            trigger.gameObject.SendMessage(message, other, SendMessageOptions.DontRequireReceiver);
            other.gameObject.SendMessage(message, trigger, SendMessageOptions.DontRequireReceiver);
        }

        private static (int, int) PairKey(Collider a, Collider b)
        {
            int ia = a.GetInstanceID();
            int ib = b.GetInstanceID();
            return ia < ib ? (ia, ib) : (ib, ia);
        }

        private static List<Collider> Colliders(int layerMask)
        {
            List<Collider> result = new List<Collider>();
            foreach (Collider collider in Object.FindObjectsOfType<Collider>())
            {
                if (collider.enabled && (!collider.isTrigger || queriesHitTriggers) && (layerMask & (1 << collider.gameObject.layer)) != 0)
                {
                    result.Add(collider);
                }
            }
            return result;
        }

        // Sweeps the capsule by casting rays from points along its axis against each box grown by the radius.
        private static List<RaycastHit> Sweep(Vector3 point1, Vector3 point2, float radius, Vector3 direction, float maxDistance, int layerMask)
        {
            // Only nine points along the axis cast rays, and the grown box keeps square edges.
            // Near a box edge a hit therefore comes sooner than in Unity's rounded sweep. A
            // collider can also pass between points set farther apart than the grown box is wide.
            const int Samples = 8;
            List<RaycastHit> hits = new List<RaycastHit>();
            Vector3 dir = direction.normalized;
            foreach (Collider collider in Colliders(layerMask))
            {
                Bounds bounds = collider.bounds;
                Bounds grown = bounds;
                grown.Expand(radius * 2f);
                bool overlapping = false;
                bool found = false;
                float best = float.PositiveInfinity;
                Vector3 bestPoint = Vector3.zero;
                for (int i = 0; i <= Samples; i++)
                {
                    Vector3 origin = Vector3.Lerp(point1, point2, i / (float)Samples);
                    if (bounds.SqrDistance(origin) <= radius * radius)
                    {
                        overlapping = true;
                        break;
                    }
                    float distance;
                    if (grown.IntersectRay(new Ray(origin, dir), out distance) && distance <= maxDistance && distance < best)
                    {
                        best = distance;
                        bestPoint = origin + dir * distance;
                        found = true;
                    }
                }
                if (overlapping)
                {
                    hits.Add(new RaycastHit(collider, Vector3.zero, -dir, 0f));
                }
                else if (found)
                {
                    hits.Add(new RaycastHit(collider, bounds.ClosestPoint(bestPoint), FaceNormal(grown, bestPoint), best));
                }
            }
            return hits;
        }

        /// <summary>
        /// Gives the normal of the box face nearest the point, measured as a share of each
        /// half-size, not the normal of the collider's real surface as in Unity; with extents (1,
        /// 2, 1) and the point at (0.5, 2, 0) from the center, the shares 0.5, 1 and 0 give (0, 1,
        /// 0).
        /// </summary>
        private static Vector3 FaceNormal(Bounds bounds, Vector3 point)
        {
            Vector3 local = point - bounds.center;
            Vector3 extents = bounds.extents;
            int axis = 0;
            float bestRatio = -1f;
            for (int i = 0; i < 3; i++)
            {
                float ratio = extents[i] > 0f ? Mathf.Abs(local[i]) / extents[i] : 1f;
                if (ratio > bestRatio)
                {
                    bestRatio = ratio;
                    axis = i;
                }
            }
            Vector3 normal = Vector3.zero;
            normal[axis] = local[axis] >= 0f ? 1f : -1f;
            return normal;
        }
    }
}
