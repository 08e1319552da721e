// Stand-in for Unity's physics (UnityEngine.Physics, Collider, BoxCollider, Rigidbody, CharacterController,
// ControllerColliderHit, RaycastHit): every collider is an axis-aligned box on its object, bodies move by
// their velocity with no gravity, and triggers fire when two boxes start to overlap, swept along the
// step's motion so that a fast bullet still meets a box in its path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Each step first moves the bodies that are not kinematic by their velocity and records that
    /// motion in stepMotion. It then tests every pair in which one collider is a trigger, using the
    /// recorded motions for the swept test. OnTriggerEnter goes only to pairs that are not in the
    /// previous step's touching set, and Step then replaces that set.
    /// </summary>
    public enum ForceMode { Force, Impulse }

    public class Collider : Component
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public bool isTrigger;

        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();

        /// <summary>
        /// Unlike Unity, whose bounds enclose the rotated box, this box applies lossyScale but
        /// ignores the object's rotation.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 s = Vector3.Scale(transform.lossyScale, size);
                return new Bounds(transform.position + Vector3.Scale(transform.lossyScale, center),
                    new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
            }
        }
    }

    public class BoxCollider : Collider { }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public float mass = 1;
        public bool isKinematic;
        internal Vector3 force, stepMotion;

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (mode == ForceMode.Impulse) velocity += force / mass;
            else this.force += force;
        }
    }

    public struct ControllerColliderHit
    {
        public Collider collider;
        public Vector3 moveDirection;
    }

    public class CharacterController : Collider
    {
        public Vector3 velocity { get; private set; }

        /// <summary>Moves the object and reports each solid box it then touches.</summary>
        public void Move(Vector3 motion)
        {
            // Unlike Unity's CharacterController, which stops and slides at solid colliders and
            // returns CollisionFlags, this applies the whole motion and only reports the overlaps
            // that result.
            transform.position += motion;
            velocity = motion / Time.deltaTime;
            foreach (Collider other in Physics.Colliders().ToList())
                if (other != this && !other.isTrigger && Physics.Collide(this, other) && Physics.Overlap(bounds, other.bounds))
                    Engine.Send(gameObject, "OnControllerColliderHit", new ControllerColliderHit { collider = other, moveDirection = motion.normalized });
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
        public Transform transform => collider.transform;
    }

    public static class Physics
    {
        static readonly bool[,] ignored = new bool[32, 32];
        static HashSet<(int, int)> touching = new HashSet<(int, int)>();

        internal static void Reset()
        {
            Array.Clear(ignored);
            touching.Clear();
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true) =>
            ignored[layer1, layer2] = ignored[layer2, layer1] = ignore;

        internal static bool Collide(Collider a, Collider b) => !ignored[a.gameObject.layer, b.gameObject.layer];

        internal static IEnumerable<Collider> Colliders() => Object.FindObjectsOfType<Collider>();

        internal static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y && a.min.z <= b.max.z && a.max.z >= b.min.z;

        /// <summary>The nearest box that the ray meets within the distance and mask, skipping one it starts in.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -1)
        {
            hitInfo = default;
            bool found = false;
            foreach (Collider c in Colliders())
            {
                if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
                Bounds b = c.bounds;
                if (Overlap(new Bounds(ray.origin, Vector3.zero), b)) continue;
                if (Enter(ray.origin, ray.direction, b, out float distance) && distance <= maxDistance)
                {
                    maxDistance = distance;
                    hitInfo = new RaycastHit { point = ray.GetPoint(distance), distance = distance, collider = c };
                    found = true;
                }
            }
            return found;
        }

        /// <summary>Whether any box on the mask comes within the radius of the position.</summary>
        public static bool CheckSphere(Vector3 position, float radius, int layerMask = -1) =>
            Colliders().Any(c => (layerMask & (1 << c.gameObject.layer)) != 0 && Vector3.Distance(Closest(c.bounds, position), position) <= radius);

        static Vector3 Closest(Bounds b, Vector3 p) =>
            new Vector3(Math.Clamp(p.x, b.min.x, b.max.x), Math.Clamp(p.y, b.min.y, b.max.y), Math.Clamp(p.z, b.min.z, b.max.z));

        /// <summary>Slab test: the distance along the direction at which the line enters the box.</summary>
        static bool Enter(Vector3 origin, Vector3 direction, Bounds b, out float distance)
        {
            float near = 0, far = float.PositiveInfinity;
            float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
            float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-8f)
                {
                    if (o[i] < min[i] || o[i] > max[i]) { distance = 0; return false; }
                    continue;
                }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            distance = near;
            return near <= far;
        }

        /// <summary>One physics step: bodies move, then boxes that start to overlap send OnTriggerEnter.</summary>
        internal static void Step(float dt)
        {
            foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>())
            {
                body.stepMotion = Vector3.zero;
                if (body.isKinematic) { body.force = Vector3.zero; continue; }
                body.velocity += body.force / body.mass * dt;
                body.force = Vector3.zero;
                body.stepMotion = body.velocity * dt;
                body.transform.position += body.stepMotion;
            }

            List<Collider> colliders = Colliders().ToList();
            List<Rigidbody> bodies = colliders.Select(c => c.attachedRigidbody).ToList();
            List<Bounds> boxes = colliders.Select(c => c.bounds).ToList();
            var now = new HashSet<(int, int)>();
            for (int i = 0; i < colliders.Count; i++)
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    // Unity sends trigger messages only when one of the pair has a Rigidbody or
                    // CharacterController, but this stub also fires for two objects that have
                    // neither, since a null body never matches the same-body test.
                    if (!(a.isTrigger || b.isTrigger) || !Collide(a, b) || bodies[i] != null && bodies[i] == bodies[j]) continue;
                    // Swept: the path of a's centre, relative to b, against b grown by a's half size.
                    Vector3 motion = (bodies[i]?.stepMotion ?? Vector3.zero) - (bodies[j]?.stepMotion ?? Vector3.zero);
                    bool touch = Overlap(boxes[i], boxes[j]) || motion.magnitude > 0
                        && Enter(boxes[i].center - motion, motion, new Bounds(boxes[j].center, boxes[j].size + boxes[i].size), out float t) && t <= 1;
                    if (!touch) continue;
                    now.Add((a.id, b.id));
                    if (touching.Contains((a.id, b.id))) continue;
                    Engine.Send(a.gameObject, "OnTriggerEnter", b);
                    Engine.Send(b.gameObject, "OnTriggerEnter", a);
                }
            touching = now;
        }
    }
}
