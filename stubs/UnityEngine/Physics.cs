// Stand-in for the Unity engine's physics (written for this project, not Unity's code): box
// colliders aligned to the world axes, rigid bodies moved under gravity and pushed out of solid
// boxes, trigger and collision enter messages, layer ignoring and ray casts.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public enum ForceMode
    {
        Force,
        Acceleration,
        Impulse,
        VelocityChange
    }

    [Flags]
    public enum RigidbodyConstraints
    {
        None = 0,
        FreezePositionX = 2,
        FreezePositionY = 4,
        FreezePositionZ = 8,
        FreezeRotationX = 16,
        FreezeRotationY = 32,
        FreezeRotationZ = 64,
        FreezePosition = 14,
        FreezeRotation = 112,
        FreezeAll = 126
    }

    public class Collider : Component
    {
        bool _enabled = true;

        public bool isTrigger;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }

        /// <summary>The Rigidbody on this collider's GameObject, else on the nearest parent that has one.</summary>
        public Rigidbody attachedRigidbody
        {
            get { return GetComponentInParent<Rigidbody>(); }
        }

        /// <summary>The collider's box in world space, aligned to the world axes.</summary>
        internal virtual void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            min = max = transform.position;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        /// <summary>
        /// The box stays aligned to the world axes and ignores the transform's rotation. Unity's
        /// BoxCollider turns with its object, but here a rotated object still collides, and is hit
        /// by rays, as an unrotated box of its scaled size.
        /// </summary>
        internal override void GetWorldBox(out Vector3 min, out Vector3 max)
        {
            Vector3 worldCenter = transform.TransformPoint(center);
            Vector3 scale = transform.lossyScale;
            Vector3 half = new Vector3(
                Mathf.Abs(size.x * scale.x) * 0.5f,
                Mathf.Abs(size.y * scale.y) * 0.5f,
                Mathf.Abs(size.z * scale.z) * 0.5f);
            min = worldCenter - half;
            max = worldCenter + half;
        }
    }

    public class Rigidbody : Component
    {
        Vector3 _velocity;
        Vector3 _angularVelocity;
        Vector3 _force;
        Vector3 _acceleration;
        Vector3 _impulse;
        Vector3 _velocityChange;

        public bool isKinematic;
        public bool useGravity = true;
        public float mass = 1f;
        public RigidbodyConstraints constraints = RigidbodyConstraints.None;

        public Vector3 velocity
        {
            get { return _velocity; }
            set { _velocity = value; }
        }

        /// <summary>Stored only: nothing here rotates a body.</summary>
        public Vector3 angularVelocity
        {
            get { return _angularVelocity; }
            set { _angularVelocity = value; }
        }

        /// <summary>Accumulates a force; it acts at the next physics step.</summary>
        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            switch (mode)
            {
                case ForceMode.Force:
                    _force += force;
                    break;
                case ForceMode.Acceleration:
                    _acceleration += force;
                    break;
                case ForceMode.Impulse:
                    _impulse += force;
                    break;
                case ForceMode.VelocityChange:
                    _velocityChange += force;
                    break;
            }
        }

        /// <summary>A force given in the body's own space, turned by its rotation.</summary>
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            AddForce(transform.rotation * force, mode);
        }

        internal override void OnCloned()
        {
            ClearForces();
        }

        internal void ClearForces()
        {
            _force = _acceleration = _impulse = _velocityChange = Vector3.zero;
        }

        internal void ApplyForces(float dt)
        {
            float m = mass > 0f ? mass : 1f;
            _velocity += (_force / m + _acceleration) * dt + _impulse / m + _velocityChange;
            ClearForces();
        }

        internal void ApplyConstraints()
        {
            if ((constraints & RigidbodyConstraints.FreezePositionX) != 0)
            {
                _velocity.x = 0f;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionY) != 0)
            {
                _velocity.y = 0f;
            }
            if ((constraints & RigidbodyConstraints.FreezePositionZ) != 0)
            {
                _velocity.z = 0f;
            }
        }
    }

    /// <summary>
    /// Only the other collider is carried, with the object, transform and body read from it.
    /// Unity's Collision also reports contact points, impulse and relative velocity, which this
    /// stub does not provide.
    /// </summary>
    public class Collision
    {
        /// <summary>The other collider.</summary>
        public Collider collider;

        public GameObject gameObject
        {
            get { return collider ? collider.gameObject : null; }
        }

        public Transform transform
        {
            get { return collider ? collider.transform : null; }
        }

        public Rigidbody rigidbody
        {
            get { return collider ? collider.attachedRigidbody : null; }
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }

        public Transform transform
        {
            get { return collider ? collider.transform : null; }
        }
    }

    public static class Physics
    {
        static readonly Vector3 DefaultGravity = new Vector3(0f, -9.81f, 0f);
        const float ContactMargin = 0.01f;
        const int PushPasses = 8;

        static Vector3 _gravity = DefaultGravity;
        static readonly bool[,] _ignore = new bool[32, 32];
        static HashSet<Pair> _contacts = new HashSet<Pair>();

        /// <summary>Two colliders, unordered, compared by reference.</summary>
        struct Pair : IEquatable<Pair>
        {
            public readonly Collider a;
            public readonly Collider b;

            public Pair(Collider a, Collider b)
            {
                this.a = a;
                this.b = b;
            }

            public bool Equals(Pair other)
            {
                return (ReferenceEquals(a, other.a) && ReferenceEquals(b, other.b))
                    || (ReferenceEquals(a, other.b) && ReferenceEquals(b, other.a));
            }

            public override bool Equals(object obj)
            {
                return obj is Pair other && Equals(other);
            }

            public override int GetHashCode()
            {
                return RuntimeHelpers.GetHashCode(a) ^ RuntimeHelpers.GetHashCode(b);
            }
        }

        /// <summary>A live collider with its body and layer, taken once a step.</summary>
        class Entry
        {
            public Collider collider;
            public Rigidbody body;
            public int layer;
        }

        public static Vector3 gravity
        {
            get { return _gravity; }
            set { _gravity = value; }
        }

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            if (!ValidLayer(layer1) || !ValidLayer(layer2))
            {
                Debug.LogError("IgnoreLayerCollision: layer numbers must be between 0 and 31");
                return;
            }
            _ignore[layer1, layer2] = ignore;
            _ignore[layer2, layer1] = ignore;
        }

        static bool ValidLayer(int layer)
        {
            return layer >= 0 && layer < 32;
        }

        static bool Ignored(int layer1, int layer2)
        {
            return ValidLayer(layer1) && ValidLayer(layer2) && _ignore[layer1, layer2];
        }

        static float Get(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        static Vector3 With(Vector3 v, int axis, float value)
        {
            if (axis == 0)
            {
                v.x = value;
            }
            else if (axis == 1)
            {
                v.y = value;
            }
            else
            {
                v.z = value;
            }
            return v;
        }

        /// <summary>
        /// Casts a ray against every enabled collider of an active object, triggers included, and
        /// reports the nearest; a collider whose box holds the origin is skipped.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
        {
            hitInfo = new RaycastHit();
            float length = direction.magnitude;
            if (length <= 1e-6f || maxDistance < 0f)
            {
                return false;
            }
            Vector3 dir = direction / length;
            Collider best = null;
            float bestDistance = maxDistance;
            foreach (Collider c in LiveColliders())
            {
                c.GetWorldBox(out Vector3 min, out Vector3 max);
                if (Contains(min, max, origin))
                {
                    continue;
                }
                if (RayBox(origin, dir, min, max, out float distance) && distance <= bestDistance)
                {
                    if (best == null || distance < bestDistance)
                    {
                        best = c;
                        bestDistance = distance;
                    }
                }
            }
            if (best == null)
            {
                return false;
            }
            hitInfo.collider = best;
            hitInfo.distance = bestDistance;
            hitInfo.point = origin + dir * bestDistance;
            return true;
        }

        /// <summary>Runs after each round of FixedUpdate: moves the bodies, then reports new contacts.</summary>
        internal static void Step(float dt)
        {
            List<Rigidbody> bodies = new List<Rigidbody>();
            foreach (Component c in Host.LiveComponents())
            {
                if (c is Rigidbody body)
                {
                    if (body.gameObject.activeInHierarchy && !body.isKinematic)
                    {
                        bodies.Add(body);
                    }
                    else
                    {
                        body.ClearForces();
                    }
                }
            }

            List<Entry> colliders = Snapshot();
            foreach (Rigidbody body in bodies)
            {
                if (!body || body.isKinematic || !body.gameObject.activeInHierarchy)
                {
                    continue;
                }
                body.ApplyForces(dt);
                if (body.useGravity)
                {
                    body.velocity += _gravity * dt;
                }
                body.ApplyConstraints();
                body.transform.position += body.velocity * dt;
                PushOut(body, colliders);
            }

            // No script runs between the push-out and here, so the same snapshot still holds.
            FindContacts(colliders);
        }

        /// <summary>Gravity back to default, the ignore matrix cleared, contacts forgotten.</summary>
        internal static void ResetWorld()
        {
            _gravity = DefaultGravity;
            Array.Clear(_ignore, 0, _ignore.Length);
            _contacts = new HashSet<Pair>();
        }

        static IEnumerable<Collider> LiveColliders()
        {
            foreach (Component c in Host.LiveComponents())
            {
                if (c is Collider collider && collider.enabled && collider.gameObject.activeInHierarchy)
                {
                    yield return collider;
                }
            }
        }

        static List<Entry> Snapshot()
        {
            List<Entry> entries = new List<Entry>();
            foreach (Collider c in LiveColliders())
            {
                entries.Add(new Entry { collider = c, body = c.attachedRigidbody, layer = c.gameObject.layer });
            }
            return entries;
        }

        static bool Usable(Entry e)
        {
            return e.collider && e.collider.enabled && e.collider.gameObject.activeInHierarchy;
        }

        /// <summary>
        /// Moves the body out of the solid colliders it overlaps, along the axis of shallowest
        /// penetration. The overlap that goes deepest on its shallowest axis is resolved first, so
        /// that a body resting on two boxes that meet is lifted rather than pushed back at the seam.
        /// </summary>
        static void PushOut(Rigidbody body, List<Entry> colliders)
        {
            List<Entry> own = new List<Entry>();
            List<Entry> others = new List<Entry>();
            foreach (Entry e in colliders)
            {
                if (e.collider.isTrigger)
                {
                    continue;
                }
                if (ReferenceEquals(e.body, body))
                {
                    own.Add(e);
                }
                else
                {
                    others.Add(e);
                }
            }
            if (own.Count == 0)
            {
                return;
            }

            for (int pass = 0; pass < PushPasses; pass++)
            {
                float bestDepth = 0f;
                int bestAxis = -1;
                float bestSign = 0f;
                foreach (Entry mine in own)
                {
                    if (!Usable(mine))
                    {
                        continue;
                    }
                    mine.collider.GetWorldBox(out Vector3 aMin, out Vector3 aMax);
                    foreach (Entry other in others)
                    {
                        if (Ignored(mine.layer, other.layer) || !Usable(other))
                        {
                            continue;
                        }
                        other.collider.GetWorldBox(out Vector3 bMin, out Vector3 bMax);
                        if (!Penetration(aMin, aMax, bMin, bMax, out int axis, out float depth, out float sign))
                        {
                            continue;
                        }
                        if (depth > bestDepth)
                        {
                            bestDepth = depth;
                            bestAxis = axis;
                            bestSign = sign;
                        }
                    }
                }
                if (bestAxis < 0)
                {
                    return;
                }
                Vector3 move = Vector3.zero;
                move = With(move, bestAxis, bestSign * bestDepth);
                body.transform.position += move;
                Vector3 v = body.velocity;
                if (Get(v, bestAxis) * bestSign < 0f)
                {
                    v = With(v, bestAxis, 0f);
                }
                if (bestAxis == 1 && bestSign > 0f)
                {
                    // Resting on a surface: friction slows a sliding body.
                    v = new Vector3(v.x * 0.9f, v.y, v.z * 0.9f);
                }
                body.velocity = v;
            }
        }

        /// <summary>
        /// When the boxes overlap, the axis of shallowest penetration, its depth and the direction
        /// (+1 or -1) that moves box A out of box B.
        /// </summary>
        static bool Penetration(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax, out int axis, out float depth, out float sign)
        {
            axis = -1;
            depth = float.MaxValue;
            sign = 0f;
            for (int i = 0; i < 3; i++)
            {
                float overlap = Mathf.Min(Get(aMax, i), Get(bMax, i)) - Mathf.Max(Get(aMin, i), Get(bMin, i));
                if (overlap <= 0f)
                {
                    return false;
                }
                if (overlap < depth)
                {
                    depth = overlap;
                    axis = i;
                    float aCentre = (Get(aMin, i) + Get(aMax, i)) * 0.5f;
                    float bCentre = (Get(bMin, i) + Get(bMax, i)) * 0.5f;
                    sign = aCentre >= bCentre ? 1f : -1f;
                }
            }
            return true;
        }

        static bool Touching(Vector3 aMin, Vector3 aMax, Vector3 bMin, Vector3 bMax)
        {
            for (int i = 0; i < 3; i++)
            {
                if (Get(aMin, i) - ContactMargin > Get(bMax, i) || Get(bMin, i) - ContactMargin > Get(aMax, i))
                {
                    return false;
                }
            }
            return true;
        }

        static bool Contains(Vector3 min, Vector3 max, Vector3 p)
        {
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y && p.z >= min.z && p.z <= max.z;
        }

        /// <summary>Slab method: the distance along the ray (dir of unit length) to the box, if it is hit ahead.</summary>
        static bool RayBox(Vector3 origin, Vector3 dir, Vector3 min, Vector3 max, out float distance)
        {
            float tNear = 0f;
            float tFar = float.PositiveInfinity;
            distance = 0f;
            for (int i = 0; i < 3; i++)
            {
                float o = Get(origin, i);
                float d = Get(dir, i);
                if (Mathf.Abs(d) < 1e-9f)
                {
                    if (o < Get(min, i) || o > Get(max, i))
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (Get(min, i) - o) / d;
                float t2 = (Get(max, i) - o) / d;
                if (t1 > t2)
                {
                    float swap = t1;
                    t1 = t2;
                    t2 = swap;
                }
                tNear = Mathf.Max(tNear, t1);
                tFar = Mathf.Min(tFar, t2);
                if (tNear > tFar)
                {
                    return false;
                }
            }
            distance = tNear;
            return true;
        }

        /// <summary>
        /// Tests each pair where at least one side has a body; pairs that touch now and did not at
        /// the last step get OnTriggerEnter or OnCollisionEnter, sent to both sides.
        /// </summary>
        static void FindContacts(List<Entry> colliders)
        {
            HashSet<Pair> now = new HashSet<Pair>();
            List<Pair> fresh = new List<Pair>();
            Dictionary<Collider, (Vector3, Vector3)> boxes = new Dictionary<Collider, (Vector3, Vector3)>(ReferenceEqualityComparer.Instance);
            foreach (Entry e in colliders)
            {
                e.collider.GetWorldBox(out Vector3 min, out Vector3 max);
                boxes[e.collider] = (min, max);
            }

            foreach (Entry a in colliders)
            {
                if (ReferenceEquals(a.body, null))
                {
                    continue;
                }
                (Vector3 aMin, Vector3 aMax) = boxes[a.collider];
                foreach (Entry b in colliders)
                {
                    if (ReferenceEquals(a.collider, b.collider) || ReferenceEquals(a.body, b.body) || Ignored(a.layer, b.layer))
                    {
                        continue;
                    }
                    (Vector3 bMin, Vector3 bMax) = boxes[b.collider];
                    if (!Touching(aMin, aMax, bMin, bMax))
                    {
                        continue;
                    }
                    Pair pair = new Pair(a.collider, b.collider);
                    if (now.Add(pair) && !_contacts.Contains(pair))
                    {
                        fresh.Add(pair);
                    }
                }
            }
            _contacts = now;

            foreach (Pair pair in fresh)
            {
                Collider a = pair.a;
                Collider b = pair.b;
                if (!a || !b || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy)
                {
                    _contacts.Remove(pair);
                    continue;
                }
                if (a.isTrigger || b.isTrigger)
                {
                    a.gameObject.SendMessage("OnTriggerEnter", b);
                    if (b && b.gameObject)
                    {
                        b.gameObject.SendMessage("OnTriggerEnter", a);
                    }
                }
                else
                {
                    a.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = b });
                    if (b && b.gameObject)
                    {
                        b.gameObject.SendMessage("OnCollisionEnter", new Collision { collider = a });
                    }
                }
            }
        }
    }
}
