// Stand-in for Unity's physics, plainly: box bounds, raycasts, rigidbodies moved each fixed step, trigger and
// collision messages between overlapping bounds, with fast bodies tested along their whole step.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        [SerializeField] bool m_Enabled = true;
        public bool isTrigger;
        public bool enabled { get => m_Enabled; set => m_Enabled = value; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            if (!bounds.IntersectRay(ray, out var d) || d > maxDistance) return false;
            // The normal here is always the reverse of the ray direction, where Unity gives the
            // normal of the face that was hit. A ray that starts inside the box also hits here at
            // distance 0, while Unity's raycasts miss colliders that contain their origin.
            hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = this, normal = -ray.direction };
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>The world-space box around the eight transformed corners.</summary>
        public override Bounds bounds
        {
            get
            {
                var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
                for (int i = 0; i < 8; i++)
                {
                    var corner = new Vector3((i & 1) == 0 ? -0.5f : 0.5f, (i & 2) == 0 ? -0.5f : 0.5f, (i & 4) == 0 ? -0.5f : 0.5f);
                    b.Encapsulate(transform.TransformPoint(center + Vector3.Scale(size, corner)));
                }
                return b;
            }
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;
        public bool useGravity = true;

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0)
        {
            var dir = transform.position - explosionPosition + Vector3.up * upwardsModifier;
            float falloff = explosionRadius <= 0 ? 1 : Mathf.Clamp01(1 - dir.magnitude / explosionRadius);
            velocity += dir.normalized * explosionForce * falloff / mass * Time.fixedDeltaTime;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point, normal;
        public float distance;
        public Collider collider;
        public Transform transform => collider != null ? collider.transform : null;
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    }

    public class Collision
    {
        public Collider collider;
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
        public Rigidbody rigidbody => collider.attachedRigidbody;
    }

    public static class Physics
    {
        public static Vector3 gravity = new Vector3(0, -9.81f, 0);
        static HashSet<(Collider, Collider)> s_Contacts = new HashSet<(Collider, Collider)>();

        static Collider[] Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled).ToArray();

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity)
            => RaycastAll(new Ray(origin, direction), maxDistance);
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity)
        {
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders())
                if (c.Raycast(ray, out var hit, maxDistance)) hits.Add(hit);
            return hits.ToArray();
        }

        /// <summary>One fixed step: move the bodies, then send Enter/Stay/Exit for the pairs that touch.</summary>
        internal static void Step(float dt)
        {
            var moved = new Dictionary<Rigidbody, Vector3>();
            foreach (var rb in Object.FindObjectsOfType<Rigidbody>())
            {
                if (rb.isKinematic) continue;
                if (rb.useGravity) rb.velocity += gravity * dt;
                moved[rb] = rb.velocity * dt;
                rb.transform.position += moved[rb];
            }
            var all = Colliders();
            var bounds = all.ToDictionary(c => c, c => c.bounds);
            var bodies = all.ToDictionary(c => c, c => c.attachedRigidbody);
            var contacts = new HashSet<(Collider, Collider)>();
            foreach (var a in all)
            {
                var ra = bodies[a];
                if (ra == null) continue;
                foreach (var b in all)
                {
                    var rb = bodies[b];
                    if (rb == ra || (rb != null && b.m_Id < a.m_Id)) continue;
                    if (!Touch(bounds[a], bounds[b], moved.TryGetValue(ra, out var d) ? d : Vector3.zero)) continue;
                    var pair = (a, b);
                    contacts.Add(pair);
                    bool trigger = a.isTrigger || b.isTrigger;
                    // Only triggers get a Stay message here. Colliding pairs get OnCollisionEnter
                    // once and then nothing, neither Stay nor Exit, and the bodies are not pushed
                    // apart. Unity sends OnCollisionStay each step, sends OnCollisionExit when the
                    // pair separates, and resolves the overlap.
                    if (!s_Contacts.Contains(pair)) Message(pair, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger);
                    else if (trigger) Message(pair, "OnTriggerStay", true);
                }
            }
            foreach (var pair in s_Contacts)
                if (!contacts.Contains(pair) && pair.Item1 && pair.Item2 && pair.Item1.gameObject.activeInHierarchy
                    && pair.Item2.gameObject.activeInHierarchy && (pair.Item1.isTrigger || pair.Item2.isTrigger))
                    Message(pair, "OnTriggerExit", true);
            s_Contacts = contacts;
        }

        /// <summary>Overlap now, or anywhere along the step just moved (the box swept back to where it was).</summary>
        static bool Touch(Bounds a, Bounds b, Vector3 moved)
        {
            if (a.Intersects(b)) return true;
            if (moved.sqrMagnitude == 0) return false;
            var grown = new Bounds(b.center, b.size + a.size);
            var from = a.center - moved;
            return grown.IntersectRay(new Ray(from, moved), out var d) && d <= moved.magnitude;
        }

        static void Message((Collider a, Collider b) pair, string name, bool trigger)
        {
            Deliver(pair.a, name, trigger ? (object)pair.b : new Collision { collider = pair.b });
            Deliver(pair.b, name, trigger ? (object)pair.a : new Collision { collider = pair.a });
        }

        static void Deliver(Collider to, string name, object arg)
        {
            if (to && to.gameObject.activeInHierarchy) Engine.SendToBody(to.gameObject, name, arg);
        }
    }
}
