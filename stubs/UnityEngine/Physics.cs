// Stand-in for Unity's physics (UnityEngine.Physics, Collider, BoxCollider, Rigidbody, Ray,
// RaycastHit): no simulation, only world-aligned boxes (centre, size, lossy scale; rotation ignored)
// for trigger enters and raycasts. A Rigidbody keeps its settings but never moves by itself.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; }
        public Vector3 direction { get; }

        public Vector3 GetPoint(float distance)
        {
            return origin + direction * distance;
        }
    }

    /// <summary>
    /// Only point and normal are kept here, while Unity's RaycastHit also carries the collider,
    /// distance, transform and more.
    /// </summary>
    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
    }

    public class Collider : Component
    {
        [SerializeField]
        private bool m_IsTrigger;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (var t = transform; t != null; t = t.m_Parent)
                {
                    var rb = t.m_GameObject.GetComponent<Rigidbody>();
                    if (rb != null)
                    {
                        return rb;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A collider type that does not override this gives no box, so trigger checks and raycasts
        /// skip it. In Unity, sphere, capsule and mesh colliders take part as well.
        /// </summary>
        internal virtual bool GetWorldBox(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        [SerializeField]
        private Vector3 m_Center = Vector3.zero;
        [SerializeField]
        private Vector3 m_Size = Vector3.one;

        public Vector3 center
        {
            get { return m_Center; }
            set { m_Center = value; }
        }

        public Vector3 size
        {
            get { return m_Size; }
            set { m_Size = value; }
        }

        internal override bool GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 c = transform.TransformPoint(m_Center);
            Vector3 s = Vector3.Scale(m_Size, transform.lossyScale);
            Vector3 half = new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f;
            min = c - half;
            max = c + half;
            return true;
        }
    }

    public class Rigidbody : Component
    {
        [SerializeField]
        private bool m_UseGravity = true;
        [SerializeField]
        private RigidbodyConstraints m_Constraints;

        public bool useGravity
        {
            get { return m_UseGravity; }
            set { m_UseGravity = value; }
        }

        public RigidbodyConstraints constraints
        {
            get { return m_Constraints; }
            set { m_Constraints = value; }
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        private struct Box
        {
            public Collider collider;
            public Rigidbody body;
            public Vector3 min;
            public Vector3 max;
        }

        private static HashSet<long> s_Overlaps = new HashSet<long>();

        private static List<Box> ActiveBoxes(bool withBodies)
        {
            var boxes = new List<Box>();
            foreach (var go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                foreach (var c in go.m_Components)
                {
                    if (c is Collider col && !col.m_Destroyed && col.GetWorldBox(out var min, out var max))
                    {
                        boxes.Add(new Box { collider = col, body = withBodies ? col.attachedRigidbody : null, min = min, max = max });
                    }
                }
            }
            return boxes;
        }

        private static bool Overlaps(Box a, Box b)
        {
            return a.min.x < b.max.x && a.max.x > b.min.x
                && a.min.y < b.max.y && a.max.y > b.min.y
                && a.min.z < b.max.z && a.max.z > b.min.z;
        }

        /// <summary>Sent to both objects of a new trigger overlap, and to each Rigidbody's object.</summary>
        internal static void DetectTriggers()
        {
            // Only new overlaps raise OnTriggerEnter. Unity also sends OnTriggerStay while an
            // overlap lasts and OnTriggerExit when it ends, and this stub never sends either.
            var boxes = ActiveBoxes(true);
            var now = new HashSet<long>();
            var enters = new List<(Box, Box)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                var a = boxes[i];
                if (a.body == null)
                {
                    continue;
                }
                for (int j = 0; j < boxes.Count; j++)
                {
                    var b = boxes[j];
                    if (i == j || (b.body != null && j < i) || ReferenceEquals(a.body, b.body)
                        || !(a.collider.isTrigger || b.collider.isTrigger) || !Overlaps(a, b))
                    {
                        continue;
                    }
                    int ida = a.collider.GetInstanceID();
                    int idb = b.collider.GetInstanceID();
                    long key = ((long)Math.Min(ida, idb) << 32) | (uint)Math.Max(ida, idb);
                    now.Add(key);
                    if (!s_Overlaps.Contains(key))
                    {
                        enters.Add((a, b));
                    }
                }
            }
            s_Overlaps = now;
            foreach (var (a, b) in enters)
            {
                Notify(a, b.collider);
                Notify(b, a.collider);
            }
        }

        private static void Notify(Box self, Collider other)
        {
            if (Object.IsNull(self.collider) || Object.IsNull(other))
            {
                return;
            }
            var go = self.collider.gameObject;
            SendTriggerEnter(go, other);
            if (self.body != null && !ReferenceEquals(self.body.gameObject, go))
            {
                SendTriggerEnter(self.body.gameObject, other);
            }
        }

        private static void SendTriggerEnter(GameObject go, Collider other)
        {
            if (go.m_Destroyed || !go.activeInHierarchy)
            {
                return;
            }
            foreach (var c in go.m_Components.ToArray())
            {
                if (c is MonoBehaviour mb && mb.m_Awoken && mb.enabled && !mb.m_Destroyed)
                {
                    Messages.Send(mb, "OnTriggerEnter", other, typeof(Collider));
                }
            }
        }

        internal static void ResetState()
        {
            s_Overlaps = new HashSet<long>();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = DefaultRaycastLayers)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            float best = maxDistance;
            foreach (var box in ActiveBoxes(false))
            {
                if ((layerMask & (1 << box.collider.gameObject.layer)) == 0)
                {
                    continue;
                }
                if (Intersect(ray, box, out float distance, out Vector3 normal) && distance <= best)
                {
                    best = distance;
                    hit = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), normal = normal };
                }
            }
            return hit;
        }

        /// <summary>A ray that starts inside the box does not hit it (as in Unity).</summary>
        private static bool Intersect(Ray ray, Box box, out float distance, out Vector3 normal)
        {
            distance = 0f;
            normal = Vector3.zero;
            float enter = float.NegativeInfinity;
            float exit = float.PositiveInfinity;
            for (int k = 0; k < 3; k++)
            {
                float o = ray.origin[k];
                float d = ray.direction[k];
                if (Math.Abs(d) < 1e-9f)
                {
                    if (o < box.min[k] || o > box.max[k])
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (box.min[k] - o) / d;
                float t2 = (box.max[k] - o) / d;
                float near = Math.Min(t1, t2);
                float far = Math.Max(t1, t2);
                if (near > enter)
                {
                    enter = near;
                    normal = Vector3.zero;
                    normal[k] = d > 0f ? -1f : 1f;
                }
                exit = Math.Min(exit, far);
            }
            if (enter > exit || enter < 0f)
            {
                return false;
            }
            distance = enter;
            return true;
        }
    }
}
