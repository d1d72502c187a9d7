// Stand-in for Unity's engine: physics as plain state. Rigidbodies move by their velocity each fixed
// step; queries and trigger/collision callbacks use the colliders' world bounds.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float mass = 1f;
        public float drag;
        public float angularDrag = 0.05f;
        public bool isKinematic;
        public RigidbodyConstraints constraints;
        private bool sleeping;

        public Rigidbody() { Physics.Hook(); }

        public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }

        public void AddForce(Vector3 force, ForceMode mode) { velocity += Change(force, mode); }
        public void AddTorque(Vector3 torque, ForceMode mode) { angularVelocity += Change(torque, mode); }

        private Vector3 Change(Vector3 v, ForceMode mode)
        {
            sleeping = false;
            float m = mass > 0f ? mass : 1f;
            switch (mode)
            {
                case ForceMode.Force: return v * (Time.fixedDeltaTime / m);
                case ForceMode.Acceleration: return v * Time.fixedDeltaTime;
                case ForceMode.Impulse: return v / m;
                default: return v;
            }
        }

        public void Sleep() { sleeping = true; velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { sleeping = false; }

        /// <summary>
        /// No gravity is applied here, unlike Unity, where a rigidbody with useGravity (on by
        /// default) falls; angularVelocity never turns the transform either.
        /// </summary>
        internal void Step(float dt)
        {
            if (isKinematic || sleeping) return;
            velocity *= Mathf.Clamp01(1f - drag * dt);
            angularVelocity *= Mathf.Clamp01(1f - angularDrag * dt);
            Vector3 v = velocity;
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0) v.x = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) v.y = 0f;
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0) v.z = 0f;
            if (v != Vector3.zero) transform.position += v * dt;
        }
    }

    public class Collider : Component
    {
        public bool isTrigger;
        private bool enabledField = true;

        public Collider() { Physics.Hook(); }

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
        public virtual Bounds bounds { get { return WorldBounds(Vector3.zero, Vector3.one); } }

        // Axis-aligned world bounds of a local box, rotated and scaled with the transform.
        protected Bounds WorldBounds(Vector3 center, Vector3 size)
        {
            Transform t = transform;
            Vector3 e = Vector3.Scale(size * 0.5f, t.lossyScale);
            Quaternion q = t.rotation;
            Vector3 ax = q * new Vector3(e.x, 0f, 0f), ay = q * new Vector3(0f, e.y, 0f), az = q * new Vector3(0f, 0f, e.z);
            Vector3 ext = new Vector3(Mathf.Abs(ax.x) + Mathf.Abs(ay.x) + Mathf.Abs(az.x),
                Mathf.Abs(ax.y) + Mathf.Abs(ay.y) + Mathf.Abs(az.y), Mathf.Abs(ax.z) + Mathf.Abs(ay.z) + Mathf.Abs(az.z));
            return new Bounds(t.TransformPoint(center), ext * 2f);
        }

        internal bool Active { get { return enabledField && !destroyed && gameObject != null && gameObject.activeInHierarchy; } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        public override Bounds bounds { get { return WorldBounds(center, size); } }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
                return new Bounds(transform.TransformPoint(center), Vector3.one * (2f * r));
            }
        }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = ~(1 << 2);

        // Overlapping pairs of the last step: true for a trigger pair, false for a collision.
        private static Dictionary<(Collider, Collider), bool> contacts = new Dictionary<(Collider, Collider), bool>();

        // Idempotent, so it is safe after EngineLoop.Reset cleared the event.
        internal static void Hook()
        {
            EngineLoop.FixedStep -= Step;
            EngineLoop.FixedStep += Step;
        }

        private static Collider[] ActiveColliders(int layerMask)
        {
            return Object.FindObjectsOfType<Collider>().Where(c => c.Active && (layerMask & (1 << c.gameObject.layer)) != 0).ToArray();
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit[] hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.Length > 0 ? hits[0] : default(RaycastHit);
            return hits.Length > 0;
        }

        // Nearest first (Unity leaves the order open).
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            foreach (Collider c in ActiveColliders(layerMask))
            {
                // Each collider is tested by its axis-aligned world bounds, so a sphere or a
                // rotated box is hit as that box, unlike Unity, which tests the true shape.
                Bounds b = c.bounds;
                float d;
                // As in Unity, a ray starting inside a collider does not hit it.
                if (!b.Contains(ray.origin) && b.IntersectRay(ray, out d) && d <= maxDistance)
                {
                    Vector3 p = ray.GetPoint(d);
                    hits.Add(new RaycastHit { point = p, normal = Normal(b, p, ray.direction), distance = d, collider = c });
                }
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        // The face of the box the point lies on, facing the ray.
        private static Vector3 Normal(Bounds b, Vector3 p, Vector3 dir)
        {
            Vector3 lo = b.min, hi = b.max;
            if (Mathf.Abs(p.x - lo.x) < 1e-4f && dir.x > 0f) return Vector3.left;
            if (Mathf.Abs(p.x - hi.x) < 1e-4f && dir.x < 0f) return Vector3.right;
            if (Mathf.Abs(p.y - lo.y) < 1e-4f && dir.y > 0f) return Vector3.down;
            if (Mathf.Abs(p.y - hi.y) < 1e-4f && dir.y < 0f) return Vector3.up;
            if (Mathf.Abs(p.z - lo.z) < 1e-4f && dir.z > 0f) return Vector3.back;
            if (Mathf.Abs(p.z - hi.z) < 1e-4f && dir.z < 0f) return Vector3.forward;
            return -dir;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = -1)
        {
            // Overlap uses the same bounds boxes, so a sphere collider counts by its box corners
            // too.
            return ActiveColliders(layerMask).Where(c => (c.bounds.ClosestPoint(position) - position).sqrMagnitude <= radius * radius).ToArray();
        }

        private static void Step()
        {
            float dt = Time.fixedDeltaTime;
            foreach (Rigidbody rb in Object.FindObjectsOfType<Rigidbody>())
            {
                rb.Step(dt);
            }

            Collider[] all = ActiveColliders(-1);
            Bounds[] bounds = all.Select(c => c.bounds).ToArray();
            Rigidbody[] bodies = all.Select(c => c.attachedRigidbody).ToArray();
            Dictionary<(Collider, Collider), bool> now = new Dictionary<(Collider, Collider), bool>();
            // Overlapping bodies are never pushed apart as Unity would; a solid pair only gets
            // OnCollision messages, and a pair of two kinematic bodies still gets them, which
            // Unity does not send.
            for (int i = 0; i < all.Length; i++)
            {
                if ((object)bodies[i] == null) continue;
                for (int j = 0; j < all.Length; j++)
                {
                    // As in Unity, a pair needs a rigidbody, and colliders of one body never meet;
                    // a pair of two bodies is taken once.
                    if (j == i || ((object)bodies[j] != null && j < i) || ReferenceEquals(bodies[i], bodies[j]) || !bounds[i].Intersects(bounds[j])) continue;
                    Collider a = all[i], b = all[j];
                    if (a.GetInstanceID() > b.GetInstanceID()) { Collider t = a; a = b; b = t; }
                    now[(a, b)] = a.isTrigger || b.isTrigger;
                }
            }

            Dictionary<(Collider, Collider), bool> before = contacts;
            contacts = now;
            foreach (KeyValuePair<(Collider, Collider), bool> p in now)
            {
                bool stay = before.ContainsKey(p.Key);
                Send(p.Key.Item1, p.Key.Item2, p.Value, p.Value ? (stay ? "OnTriggerStay" : "OnTriggerEnter") : (stay ? "OnCollisionStay" : "OnCollisionEnter"));
            }
            foreach (KeyValuePair<(Collider, Collider), bool> p in before)
            {
                if (!now.ContainsKey(p.Key) && p.Key.Item1 && p.Key.Item2)
                {
                    Send(p.Key.Item1, p.Key.Item2, p.Value, p.Value ? "OnTriggerExit" : "OnCollisionExit");
                }
            }
        }

        private static void Send(Collider a, Collider b, bool trigger, string message)
        {
            SendTo(a, trigger ? (object)b : new Collision { collider = b }, message);
            SendTo(b, trigger ? (object)a : new Collision { collider = a }, message);
        }

        // To the collider's object, and to its rigidbody's object when that is another one.
        private static void SendTo(Collider self, object arg, string message)
        {
            if (!self || !self.gameObject.activeInHierarchy) return;
            self.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            Rigidbody rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject)
            {
                rb.gameObject.SendMessage(message, arg, SendMessageOptions.DontRequireReceiver);
            }
        }
    }
}
