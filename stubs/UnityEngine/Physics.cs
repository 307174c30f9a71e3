// Stand-in for the Unity engine's physics (Rigidbody, colliders, Physics queries, triggers and
// collisions), written from what src/ calls. No solver: bodies fall and move by their velocity, a
// body that sinks into solid ground is set on top of it, and colliders are boxes along the axes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Impulse
    }

    public struct LayerMask
    {
    }

    public class PhysicMaterial : Object
    {
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Rigidbody : Component
    {
        [field: SerializeField]
        public float mass { get; set; } = 1f;
        [field: SerializeField]
        public bool useGravity { get; set; } = true;
        [field: SerializeField]
        public bool isKinematic { get; set; }

        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }

        public Quaternion rotation
        {
            get { return transform.rotation; }
            set { transform.rotation = value; }
        }

        /// <summary>Force: force / mass over one fixed step. Impulse: force / mass at once.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            velocity += force / mass * (mode == ForceMode.Force ? Time.fixedDeltaTime : 1f);
        }

        /// <summary>Pushes away from position, less with distance, nothing beyond radius.</summary>
        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius)
        {
            Vector3 away = transform.position - explosionPosition;
            float distance = away.magnitude;
            if (distance <= explosionRadius)
            {
                Vector3 direction = distance > 0 ? away / distance : Vector3.up;
                AddForce(direction * explosionForce * (1f - distance / explosionRadius));
            }
        }

        public void MovePosition(Vector3 position)
        {
            // The transform moves at once; in Unity the move takes effect at the next physics
            // step.
            transform.position = position;
        }

        public void MoveRotation(Quaternion rot)
        {
            transform.rotation = rot;
        }
    }

    public class Collider : Component
    {
        [field: SerializeField]
        public bool isTrigger { get; set; }
        [field: SerializeField]
        public PhysicMaterial material { get; set; }
        [field: SerializeField]
        public Vector3 center { get; set; }

        internal virtual Vector3 extents => Vector3.zero;

        /// <summary>
        /// These bounds ignore the transform's rotation and scale, unlike Unity's colliders, which
        /// turn and scale with their object.
        /// </summary>
        internal Vector3 min => transform.position + center - extents;
        internal Vector3 max => transform.position + center + extents;

        internal Rigidbody attachedRigidbody => gameObject.GetComponentInParent<Rigidbody>();

        internal Vector3 ClosestPoint(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return new Vector3(Math.Clamp(point.x, lo.x, hi.x), Math.Clamp(point.y, lo.y, hi.y), Math.Clamp(point.z, lo.z, hi.z));
        }

        internal bool Overlaps(Collider other)
        {
            Vector3 a = min, b = max, c = other.min, d = other.max;
            return a.x < d.x && c.x < b.x && a.y < d.y && c.y < b.y && a.z < d.z && c.z < b.z;
        }
    }

    public class BoxCollider : Collider
    {
        [field: SerializeField]
        public Vector3 size { get; set; } = new Vector3(1, 1, 1);

        internal override Vector3 extents => size / 2f;
    }

    public class CapsuleCollider : Collider
    {
        [field: SerializeField]
        public float radius { get; set; } = 0.5f;
        [field: SerializeField]
        public float height { get; set; } = 2f;

        internal override Vector3 extents => new Vector3(radius, Math.Max(height / 2f, radius), radius);
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);

        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Reset()
        {
            gravity = new Vector3(0, -9.81f, 0);
            touching.Clear();
        }

        static List<Collider> Colliders()
        {
            var all = new List<Collider>();
            foreach (GameObject go in Engine.objects)
            {
                if (go.inScene && go.activeInHierarchy)
                {
                    foreach (Component c in go.components)
                    {
                        if (c is Collider collider && !c.destroyed)
                        {
                            all.Add(collider);
                        }
                    }
                }
            }
            return all;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius)
        {
            return Colliders().FindAll(c => Vector3.Distance(c.ClosestPoint(position), position) <= radius).ToArray();
        }

        /// <summary>Hits a collider's box within maxDistance; colliders that hold the origin are left out.</summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
        {
            Vector3 d = direction.normalized;
            foreach (Collider c in Colliders())
            {
                if (Vector3.Distance(c.ClosestPoint(origin), origin) == 0)
                {
                    continue;
                }
                float near = 0, far = maxDistance;
                float[] o = { origin.x, origin.y, origin.z }, v = { d.x, d.y, d.z };
                float[] lo = { c.min.x, c.min.y, c.min.z }, hi = { c.max.x, c.max.y, c.max.z };
                for (int axis = 0; axis < 3 && near <= far; axis++)
                {
                    if (v[axis] == 0)
                    {
                        far = o[axis] < lo[axis] || o[axis] > hi[axis] ? -1 : far;
                        continue;
                    }
                    float t1 = (lo[axis] - o[axis]) / v[axis], t2 = (hi[axis] - o[axis]) / v[axis];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (near <= far)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One fixed step: gravity and velocity move each body; a body that then overlaps solid
        /// ground (no Rigidbody, no trigger) is set on top of it and loses its downward velocity;
        /// colliders that start to overlap get OnTriggerEnter or OnCollisionEnter.
        /// </summary>
        internal static void Step(float dt)
        {
            foreach (GameObject go in Engine.objects.ToArray())
            {
                Rigidbody rb = go.GetComponent<Rigidbody>();
                if (rb != null && !rb.isKinematic && go.inScene && go.activeInHierarchy)
                {
                    rb.velocity += rb.useGravity ? gravity * dt : Vector3.zero;
                    rb.transform.position += rb.velocity * dt;
                }
            }

            List<Collider> colliders = Colliders();
            Rigidbody[] bodies = colliders.ConvertAll(c => c.attachedRigidbody).ToArray();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    if ((bodies[i] != null || bodies[j] != null) && bodies[i] != bodies[j] && a.Overlaps(b))
                    {
                        now.Add(a.id < b.id ? (a, b) : (b, a));
                    }
                }
            }
            foreach (var (a, b) in now)
            {
                Land(a, b);
                Land(b, a);
            }
            var started = new List<(Collider, Collider)>(now);
            started.RemoveAll(pair => touching.Contains(pair));
            touching = now;
            // Only the enter messages are sent here; Unity also sends OnTriggerStay,
            // OnTriggerExit, OnCollisionStay and OnCollisionExit.
            foreach (var (a, b) in started)
            {
                if (a.isTrigger || b.isTrigger)
                {
                    Notify(a, "OnTriggerEnter", b);
                    Notify(b, "OnTriggerEnter", a);
                }
                else if (a.attachedRigidbody != null || b.attachedRigidbody != null)
                {
                    Notify(a, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
                    Notify(b, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
                }
            }
        }

        static void Land(Collider body, Collider ground)
        {
            Rigidbody rb = body.attachedRigidbody;
            if (rb != null && !rb.isKinematic && !body.isTrigger && !ground.isTrigger && ground.attachedRigidbody == null && body.Overlaps(ground))
            {
                rb.transform.position += new Vector3(0, ground.max.y - body.min.y, 0);
                if (rb.velocity.y < 0)
                {
                    rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z);
                }
            }
        }

        static void Notify(Collider target, string message, object argument)
        {
            foreach (Component c in target.gameObject.components.ToArray())
            {
                // Disabled behaviours get nothing here, while Unity sends trigger and collision
                // messages to disabled MonoBehaviours too; only the collider's own object is told,
                // not also the object of its Rigidbody as in Unity.
                if (c is MonoBehaviour b && b.enabled && !b.destroyed && target.gameObject.activeInHierarchy)
                {
                    Engine.Send(b, message, argument);
                }
            }
        }
    }
}
