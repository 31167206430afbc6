// Stand-in for Unity: Physics queries, Rigidbody, contacts; real queries and trigger/collision messages, rigidbodies moved by their velocity and stopped at surfaces, bouncing and rubbing by their PhysicMaterial; a movable body in the way is pushed, momentum kept (no solver); the layer collision matrix.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotationX = 16,
        FreezeRotationY = 32, FreezeRotationZ = 64, FreezePosition = 14, FreezeRotation = 112, FreezeAll = 126
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
        public Transform transform => rigidbody != null ? rigidbody.transform : collider != null ? collider.transform : null;
    }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
        public Collider thisCollider { get; internal set; }
        public Collider otherCollider { get; internal set; }
    }

    public class Collision
    {
        public Collider collider { get; internal set; }
        public Rigidbody rigidbody { get; internal set; }
        public Vector3 relativeVelocity { get; internal set; }
        public ContactPoint[] contacts { get; internal set; }
        public GameObject gameObject => rigidbody != null ? rigidbody.gameObject : collider.gameObject;
        public Transform transform => gameObject.transform;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public Vector3 centerOfMass { get; set; }
        /// <summary>
        /// Reading and writing go straight to the transform, so a new position shows at once;
        /// Unity's Rigidbody.position setter updates the transform only after the next physics
        /// step.
        /// </summary>
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        // Forces wait for the next fixed step, as in Unity; hitVelocity is the velocity before this step's stops.
        internal Vector3 pendingVelocity, pendingAngular, hitVelocity;

        Vector3 Change(Vector3 v, ForceMode mode, float inertia)
        {
            float dt = Time.fixedDeltaTime;
            return mode == ForceMode.Force ? v * (dt / inertia) : mode == ForceMode.Acceleration ? v * dt
                : mode == ForceMode.Impulse ? v / inertia : v;
        }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) { pendingVelocity += Change(force, mode, mass); }
        public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) { AddForce(new Vector3(x, y, z), mode); }
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) { AddForce(transform.TransformDirection(force), mode); }
        // The moment of inertia is taken as the mass (no shape-based inertia tensor).
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) { pendingAngular += Change(torque, mode, mass); }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            AddForce(force, mode);
            AddTorque(Vector3.Cross(position - transform.TransformPoint(centerOfMass), force), mode);
        }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force)
        {
            Vector3 c = transform.TransformPoint(centerOfMass);
            float dist = Vector3.Distance(c, explosionPosition);
            if (explosionRadius > 0 && dist > explosionRadius) return;
            float scale = explosionRadius > 0 ? 1 - dist / explosionRadius : 1;
            AddForce((c - (explosionPosition - Vector3.up * upwardsModifier)).normalized * (explosionForce * scale), mode);
        }

        public void MoveRotation(Quaternion rot) { transform.rotation = rot; }

        internal bool Counts => gameObject.activeInHierarchy && !gameObject.isAsset;

        protected internal override void OnEngineAttached() { Physics.bodies.Add(this); }
        protected internal override void OnEngineDestroy() { Physics.bodies.Remove(this); }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2, DefaultRaycastLayers = ~IgnoreRaycastLayer, AllLayers = ~0;
        const float Skin = 0.01f, ContactOffset = 0.02f, MaxAngularVelocity = 7, Cell = 16;

        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static float bounceThreshold { get; set; } = 2;

        internal static readonly List<Collider> colliders = new List<Collider>();
        internal static readonly List<Rigidbody> bodies = new List<Rigidbody>();
        static readonly HashSet<(Collider, Collider)> ignored = new HashSet<(Collider, Collider)>();
        // The pairs where one body pushed the other this step: they touch, though the pushed one has moved on.
        static readonly HashSet<(Collider, Collider)> pushed = new HashSet<(Collider, Collider)>();
        static Dictionary<(int, int, bool), Contact> touching = new Dictionary<(int, int, bool), Contact>();

        internal static void Init()
        {
            Engine.FixedStepped += Step;
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (ignore) { ignored.Add((collider1, collider2)); ignored.Add((collider2, collider1)); }
            else { ignored.Remove((collider1, collider2)); ignored.Remove((collider2, collider1)); }
        }

        // The project's layer collision matrix: pairs of layers whose colliders neither stop nor touch each other.
        static readonly bool[,] ignoredLayers = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignoredLayers[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignoredLayers[layer1, layer2]; }

        static bool Ignored(Collider a, Collider b) { return ignored.Contains((a, b)) || ignoredLayers[a.gameObject.layer, b.gameObject.layer]; }

        // ---- queries: they read the transforms as they are now

        static bool Hits(Collider c, int layerMask, QueryTriggerInteraction q)
        {
            // UseGlobal hits triggers here, as Collide does; Unity reads the global
            // queriesHitTriggers setting instead, which is true by default.
            return (layerMask & (1 << c.gameObject.layer)) != 0 && !(c.isTrigger && q == QueryTriggerInteraction.Ignore) && c.Counts;
        }

        static bool Cast(Vector3 origin, Vector3 direction, float radius, out RaycastHit hitInfo, float maxDistance, int layerMask, QueryTriggerInteraction q)
        {
            hitInfo = default;
            Vector3 dir = direction.normalized;
            float best = maxDistance;
            bool found = false;
            foreach (Collider c in colliders)
            {
                if (!Hits(c, layerMask, q) || !c.GetShape().Ray(origin, dir, radius, out float t, out Vector3 n) || t > best) continue;
                best = t;
                found = true;
                hitInfo = new RaycastHit { point = origin + dir * t - n * radius, normal = n, distance = t, collider = c };
            }
            return found;
        }

        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, 0, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, 0, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, 0, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(origin, direction, 0, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        // A sphere cast is a ray against the shapes grown by the radius (boxes grown as boxes).
        public static bool SphereCast(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, radius, out _, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static bool SphereCast(Ray ray, float radius, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            return Cast(ray.origin, ray.direction, radius, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            List<Collider> found = new List<Collider>();
            Shape sphere = Shape.Sphere(position, radius);
            foreach (Collider c in colliders)
                if (Hits(c, layerMask, queryTriggerInteraction) && Shape.Distance(sphere, c.GetShape(), out _, out _, out _) <= 0) found.Add(c);
            return found.ToArray();
        }

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Collider[] found = OverlapSphere(position, radius, layerMask, queryTriggerInteraction);
            int n = Math.Min(found.Length, results.Length);
            Array.Copy(found, results, n);
            return n;
        }

        // ---- the fixed step: move bodies, then find touching pairs and send the messages

        class Entry
        {
            public Collider c;
            public Rigidbody rb;
            public Shape s;
            public Vector3 min, max;
            public int mark, index;
            public void Refresh() { s = c.GetShape(); s.Bounds(out min, out max); }
        }

        class Contact
        {
            public Collider a, b;
            public Rigidbody ra, rb;
            public bool trigger;
            public Vector3 point, normal; // normal points from b toward a
        }

        static readonly Dictionary<(int, int), List<Entry>> grid = new Dictionary<(int, int), List<Entry>>();
        static readonly List<Entry> big = new List<Entry>(), moving = new List<Entry>(), near = new List<Entry>();
        static int mark;

        static int CellOf(float v) { return (int)Math.Floor(v / Cell); }

        static bool Huge(Vector3 min, Vector3 max) { return ((max.x - min.x) / Cell + 1) * ((max.z - min.z) / Cell + 1) > 64; }

        static void Insert(Entry e)
        {
            if (Huge(e.min, e.max)) { big.Add(e); return; }
            for (int x = CellOf(e.min.x); x <= CellOf(e.max.x); x++)
                for (int z = CellOf(e.min.z); z <= CellOf(e.max.z); z++)
                {
                    if (!grid.TryGetValue((x, z), out List<Entry> list)) grid[(x, z)] = list = new List<Entry>();
                    list.Add(e);
                }
        }

        static bool Overlaps(Entry e, Vector3 min, Vector3 max)
        {
            return e.min.x <= max.x && e.max.x >= min.x && e.min.y <= max.y && e.max.y >= min.y && e.min.z <= max.z && e.max.z >= min.z;
        }

        // Fills `near` with the entries whose bounds meet min..max: static ones from the grid, and every moving one.
        static void Near(Vector3 min, Vector3 max)
        {
            near.Clear();
            mark++;
            foreach (Entry e in big) if (Overlaps(e, min, max)) near.Add(e);
            if (Huge(min, max))
                foreach (List<Entry> list in grid.Values) Add(list, min, max);
            else
                for (int x = CellOf(min.x); x <= CellOf(max.x); x++)
                    for (int z = CellOf(min.z); z <= CellOf(max.z); z++)
                        if (grid.TryGetValue((x, z), out List<Entry> list)) Add(list, min, max);
            Add(moving, min, max);
        }

        static void Add(List<Entry> list, Vector3 min, Vector3 max)
        {
            foreach (Entry e in list)
                if (e.mark != mark && Overlaps(e, min, max)) { e.mark = mark; near.Add(e); }
        }

        static bool Within(Transform t, Transform root)
        {
            for (; t != null; t = t.parent) if (t == root) return true;
            return false;
        }

        static void Step()
        {
            Dictionary<Collider, Rigidbody> own = new Dictionary<Collider, Rigidbody>(ReferenceEqualityComparer.Instance);
            List<Rigidbody> active = new List<Rigidbody>();
            foreach (Rigidbody rb in bodies)
            {
                if (!rb.Counts) continue;
                active.Add(rb);
                foreach (Collider c in rb.GetComponentsInChildren<Collider>()) if (c.attachedRigidbody == rb) own[c] = rb;
            }
            foreach (List<Entry> list in grid.Values) list.Clear();
            big.Clear();
            moving.Clear();
            if (active.Count > 0)
                foreach (Collider c in colliders)
                {
                    if (!c.Counts) continue;
                    own.TryGetValue(c, out Rigidbody rb);
                    Entry e = new Entry { c = c, rb = rb };
                    e.Refresh();
                    if (rb == null) Insert(e);
                    else { e.index = moving.Count; moving.Add(e); }
                }

            pushed.Clear();
            foreach (Rigidbody rb in active)
                if (!rb.isKinematic) Move(rb, Time.fixedDeltaTime);
                else rb.pendingVelocity = rb.pendingAngular = Vector3.zero;

            Dictionary<(int, int, bool), Contact> now = new Dictionary<(int, int, bool), Contact>();
            for (int i = 0; i < moving.Count; i++)
            {
                Entry e = moving[i];
                Near(e.min - Vector3.one * ContactOffset, e.max + Vector3.one * ContactOffset);
                foreach (Entry o in near)
                {
                    if (o.rb == e.rb || (o.rb != null && o.index < i) || Ignored(e.c, o.c)) continue;
                    bool trigger = e.c.isTrigger || o.c.isTrigger;
                    if (!trigger && e.rb.isKinematic && (o.rb == null || o.rb.isKinematic)) continue;
                    if (Shape.Distance(e.s, o.s, out Vector3 p, out Vector3 q, out Vector3 n) > ContactOffset) continue;
                    int ia = e.c.GetInstanceID(), ib = o.c.GetInstanceID();
                    now[(Math.Min(ia, ib), Math.Max(ia, ib), trigger)] = new Contact
                    {
                        a = e.c, b = o.c, ra = e.rb, rb = o.rb, trigger = trigger, normal = n,
                        point = (p - n * e.s.r + q + n * o.s.r) * 0.5f
                    };
                }
            }

            foreach ((Collider a, Collider b) in pushed)
            {
                Entry e = moving.Find(x => x.c == a), o = moving.Find(x => x.c == b);
                int ia = a.GetInstanceID(), ib = b.GetInstanceID();
                if (e == null || o == null || now.ContainsKey((Math.Min(ia, ib), Math.Max(ia, ib), false))) continue;
                Shape.Distance(e.s, o.s, out Vector3 p, out Vector3 q, out Vector3 n);
                now[(Math.Min(ia, ib), Math.Max(ia, ib), false)] = new Contact
                {
                    a = e.c, b = o.c, ra = e.rb, rb = o.rb, trigger = false, normal = n,
                    point = (p - n * e.s.r + q + n * o.s.r) * 0.5f
                };
            }

            Dictionary<(int, int, bool), Contact> before = touching;
            touching = now;
            foreach (var pair in now) Send(pair.Value, before.ContainsKey(pair.Key) ? "Stay" : "Enter");
            foreach (var pair in before) if (!now.ContainsKey(pair.Key)) Send(pair.Value, "Exit");
        }

        static void Move(Rigidbody body, float dt)
        {
            RigidbodyConstraints f = body.constraints;
            Vector3 v = body.velocity + body.pendingVelocity, w = body.angularVelocity + body.pendingAngular;
            body.pendingVelocity = body.pendingAngular = Vector3.zero;
            if (body.useGravity) v += gravity * dt;
            v *= Math.Max(0, 1 - body.drag * dt);
            w *= Math.Max(0, 1 - body.angularDrag * dt);
            v = new Vector3((f & RigidbodyConstraints.FreezePositionX) != 0 ? 0 : v.x, (f & RigidbodyConstraints.FreezePositionY) != 0 ? 0 : v.y, (f & RigidbodyConstraints.FreezePositionZ) != 0 ? 0 : v.z);
            w = new Vector3((f & RigidbodyConstraints.FreezeRotationX) != 0 ? 0 : w.x, (f & RigidbodyConstraints.FreezeRotationY) != 0 ? 0 : w.y, (f & RigidbodyConstraints.FreezeRotationZ) != 0 ? 0 : w.z);
            if (w.magnitude > MaxAngularVelocity) w = w.normalized * MaxAngularVelocity;
            body.hitVelocity = v;

            Transform root = body.transform;
            List<Entry> mine = moving.FindAll(e => e.rb == body);
            Vector3 move = v * dt, done = Vector3.zero;
            // A body handles at most three contacts per step: whatever move is left after the
            // third waits for the next step. TimeOfImpact stops a body about Skin short of a
            // surface, not flush against it as Unity's solver would.
            for (int k = 0; k < 3 && move.sqrMagnitude > 1e-12f; k++)
            {
                float first = 1, bounce = 0, friction = 0;
                Vector3 normal = Vector3.zero;
                Rigidbody against = null;
                Collider hitMine = null, hitOther = null;
                foreach (Entry e in mine)
                {
                    if (e.c.isTrigger) continue;
                    Shape s = e.s.Moved(done);
                    s.Bounds(out Vector3 min, out Vector3 max);
                    Vector3 grow = Vector3.one * (Skin * 2);
                    Near(Vector3.Min(min, min + move) - grow, Vector3.Max(max, max + move) + grow);
                    foreach (Entry o in near)
                    {
                        if (o.c.isTrigger || o.rb == body || Ignored(e.c, o.c) || Within(o.c.transform, root)) continue;
                        float t = TimeOfImpact(s, o.s, move, out Vector3 n);
                        if (t < first) { first = t; normal = n; against = o.rb; hitMine = e.c; hitOther = o.c; bounce = PhysicMaterial.Bounce(e.c.material, o.c.material); friction = PhysicMaterial.Friction(e.c.material, o.c.material); }
                    }
                }
                done += move * first;
                if (first >= 1) break;
                // Contacts change only linear velocity, of this body and of a pushed one;
                // angularVelocity is never touched, whereas in Unity an off-centre hit or friction
                // also turns a body.
                if (against != null && !against.isKinematic)
                {
                    // A body that can move is pushed: both go on at one speed along the normal, momentum kept.
                    float closing = Math.Min(0, Vector3.Dot(v - against.velocity, normal)), total = body.mass + against.mass;
                    // The pushed body's new velocity is used when that body is moved: later in
                    // this step if it comes after this one in `active`, otherwise on the next
                    // step. Unity solves all of a step's contacts together.
                    against.velocity += normal * (closing * body.mass / total);
                    v -= normal * (closing * against.mass / total);
                    pushed.Add((hitMine, hitOther));
                }
                else
                {
                    // The surface takes the speed into it (and gives back bounce of it above the threshold); friction
                    // takes off sideways speed up to friction times that change.
                    float into = Math.Min(0, Vector3.Dot(v, normal)), change = -into * (into < -bounceThreshold ? 1 + bounce : 1);
                    v += normal * change;
                    Vector3 side = v - normal * Vector3.Dot(v, normal);
                    if (friction > 0 && side.magnitude > 0) v -= side * Math.Min(1, friction * change / side.magnitude);
                }
                move *= 1 - first;
                move -= normal * Math.Min(0, Vector3.Dot(move, normal));
            }
            body.velocity = v;
            body.angularVelocity = w;
            root.position += done;
            // The turn is applied after the sweep and is not tested against any collider, so a
            // rotating body can end up inside others; Unity's solver keeps rotating bodies out of
            // them.
            if (w.sqrMagnitude > 0) root.rotation = Quaternion.AngleAxis(w.magnitude * dt * Mathf.Rad2Deg, w.normalized) * root.rotation;
            foreach (Entry e in mine) e.Refresh();
        }

        // Fraction of `move` after which s comes within Skin of o (1: it doesn't); n points from o toward s.
        // Already touching and not moving into o does not count. Conservative advancement.
        static float TimeOfImpact(Shape s, Shape o, Vector3 move, out Vector3 n)
        {
            float len = move.magnitude, t = 0;
            n = Vector3.zero;
            for (int i = 0; i < 24; i++)
            {
                float d = Shape.Distance(s.Moved(move * t), o, out _, out _, out n);
                if (d <= Skin * 1.1f) return i == 0 && Vector3.Dot(move, n) >= 0 ? 1 : t;
                t += (d - Skin) / len;
                if (t >= 1) return 1;
            }
            return t;
        }

        static void Send(Contact k, string phase)
        {
            if (k.trigger)
            {
                Trigger(k.a, k.ra, k.b, "OnTrigger" + phase);
                Trigger(k.b, k.rb, k.a, "OnTrigger" + phase);
                return;
            }
            Hit(k.a, k.ra, k.b, k.rb, k.normal, k.point, "OnCollision" + phase);
            Hit(k.b, k.rb, k.a, k.ra, -k.normal, k.point, "OnCollision" + phase);
        }

        static void Trigger(Collider c, Rigidbody rb, Collider other, string message)
        {
            if (c == null) return;
            Engine.SendMessageTo(c.gameObject, message, other);
            if (rb != null && rb.gameObject != c.gameObject) Engine.SendMessageTo(rb.gameObject, message, other);
        }

        static Vector3 VelocityOf(Rigidbody rb) { return rb == null || rb.isKinematic ? Vector3.zero : rb.hitVelocity; }

        static void Hit(Collider c, Rigidbody rb, Collider other, Rigidbody otherRb, Vector3 normal, Vector3 point, string message)
        {
            if (c == null || (!ReferenceEquals(rb, null) && rb == null)) return; // this side is destroyed
            // The message goes to the rigidbody's object when there is one, otherwise to the
            // collider's. It carries a single contact, midway between the two closest surface
            // points, where Unity may report several.
            Engine.SendMessageTo(rb != null ? rb.gameObject : c.gameObject, message, new Collision
            {
                collider = other, rigidbody = otherRb, relativeVelocity = VelocityOf(otherRb) - VelocityOf(rb),
                contacts = new[] { new ContactPoint { point = point, normal = normal, thisCollider = c, otherCollider = other } }
            });
        }
    }
}
