// Stand-in for Unity's physics, kept plain: box colliders as boxes on the object's position,
// raycasts, trigger enter and exit, collision enter, and rigidbodies that move by their velocity
// and fall under gravity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    public enum RigidbodyConstraints
    {
        None
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        internal virtual Vector3 Min { get { return transform.position; } }
        internal virtual Vector3 Max { get { return transform.position; } }

        internal bool Contains(Vector3 p)
        {
            Vector3 min = Min, max = Max;
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 a = Min, b = Max, c = other.Min, d = other.Max;
            return a.x <= d.x && b.x >= c.x && a.y <= d.y && b.y >= c.y && a.z <= d.z && b.z >= c.z;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// Min and Max give an axis-aligned box from position, center and size alone. Unity's
        /// BoxCollider turns and scales with its transform, so rotated or scaled boxes meet
        /// differently here.
        /// </summary>
        internal override Vector3 Min { get { return transform.position + center - size / 2f; } }
        internal override Vector3 Max { get { return transform.position + center + size / 2f; } }
    }

    public class Rigidbody : Component
    {
        public float mass = 1f;
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public bool isKinematic;
        public bool useGravity = true;
        public RigidbodyConstraints constraints;

        static Vector3 Change(Vector3 amount, ForceMode mode, float mass)
        {
            switch (mode)
            {
                case ForceMode.Force: return amount * Time.fixedDeltaTime / mass;
                case ForceMode.Acceleration: return amount * Time.fixedDeltaTime;
                case ForceMode.Impulse: return amount / mass;
                default: return amount;
            }
        }

        public void AddForce(Vector3 force, ForceMode mode)
        {
            velocity += Change(force, mode, mass);
        }

        public void AddTorque(Vector3 torque, ForceMode mode)
        {
            // Torque is divided by mass here, while Unity divides by the body's inertia tensor.
            angularVelocity += Change(torque, mode, mass);
        }

        internal void Step(float dt)
        {
            if (isKinematic)
                return;
            // Gravity is a fixed (0, -9.81, 0), and drag and constraints are never applied; Unity
            // reads Physics.gravity and applies both.
            if (useGravity)
                velocity += new Vector3(0f, -9.81f, 0f) * dt;
            transform.position += velocity * dt;
            Vector3 spin = angularVelocity * (float)(dt * 180.0 / Math.PI);
            transform.rotation = Quaternion.Euler(spin.x, spin.y, spin.z) * transform.rotation;
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Transform transform { get { return collider.transform; } }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public GameObject gameObject { get { return collider.gameObject; } }
        public Transform transform { get { return collider.transform; } }
    }

    public static class Physics
    {
        static readonly HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

        internal static IEnumerable<Collider> Colliders()
        {
            return Host.ActiveObjects().SelectMany(g => g.components).OfType<Collider>().Where(c => c.enabled && !c.destroyed);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            foreach (Collider c in Colliders().Where(c => !c.Contains(origin)))
            {
                float near = 0f, far = float.PositiveInfinity;
                float[] o = { origin.x, origin.y, origin.z }, d = { dir.x, dir.y, dir.z };
                float[] lo = { c.Min.x, c.Min.y, c.Min.z }, hi = { c.Max.x, c.Max.y, c.Max.z };
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    if (Math.Abs(d[i]) < 1e-8f)
                    {
                        if (o[i] < lo[i] || o[i] > hi[i])
                            near = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far && near <= best)
                {
                    best = near;
                    hitInfo = new RaycastHit { collider = c, point = origin + dir * near, distance = near };
                }
            }
            return hitInfo.collider != null;
        }

        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Host.ActiveObjects().SelectMany(g => g.components).OfType<Rigidbody>().ToList())
                body.Step(dt);
            List<Collider> colliders = Colliders().ToList();
            foreach (Collider a in colliders)
            {
                foreach (Collider b in colliders)
                {
                    if (a.gameObject == b.gameObject || (b.isTrigger && !a.isTrigger))
                        continue;
                    // A trigger counts as touched when it contains the other collider's position,
                    // not when the boxes overlap, and no Rigidbody is needed. Unity tests the
                    // volumes and needs a Rigidbody on one side.
                    bool now = a.isTrigger ? a.Contains(b.transform.position)
                        : a.Overlaps(b) && (a.GetComponent<Rigidbody>() != null || b.GetComponent<Rigidbody>() != null);
                    var key = Tuple.Create(a, b);
                    if (now && touching.Add(key))
                    {
                        // Only the trigger's own object gets OnTriggerEnter and OnTriggerExit,
                        // while Unity messages both objects. No Stay or collision-exit messages
                        // are sent, and overlapping bodies pass through each other.
                        if (a.isTrigger)
                            Host.Send(new[] { a.gameObject }, "OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
                        else
                            Host.Send(new[] { a.gameObject }, "OnCollisionEnter", new Collision { collider = b }, SendMessageOptions.DontRequireReceiver);
                    }
                    else if (!now && touching.Remove(key) && a.isTrigger)
                    {
                        Host.Send(new[] { a.gameObject }, "OnTriggerExit", b, SendMessageOptions.DontRequireReceiver);
                    }
                }
            }
            touching.RemoveWhere(k => !colliders.Contains(k.Item1) || !colliders.Contains(k.Item2));
        }

        internal static void Reset() { touching.Clear(); }
    }
}
