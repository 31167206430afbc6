// Stand-in for Unity: Collider and its kinds, PhysicMaterial; each collider is its world-space shape (no mesh detail).
using System;

namespace UnityEngine
{
    public enum PhysicMaterialCombine { Average, Multiply, Minimum, Maximum }

    // Bounce and friction act where a body hits a surface (see Physics). Unlike Unity's default material, friction is 0
    // unless a material sets it, so surfaces slide freely as they always did in the stand-in.
    public class PhysicMaterial : Object
    {
        public float bounciness { get; set; }
        public float dynamicFriction { get; set; }
        public PhysicMaterialCombine bounceCombine { get; set; }
        public PhysicMaterialCombine frictionCombine { get; set; }

        internal static float Bounce(PhysicMaterial a, PhysicMaterial b)
        {
            return Combine(a != null ? a.bounciness : 0, b != null ? b.bounciness : 0, a != null ? a.bounceCombine : 0, b != null ? b.bounceCombine : 0);
        }

        internal static float Friction(PhysicMaterial a, PhysicMaterial b)
        {
            return Combine(a != null ? a.dynamicFriction : 0, b != null ? b.dynamicFriction : 0, a != null ? a.frictionCombine : 0, b != null ? b.frictionCombine : 0);
        }

        // Of the two modes the one ranked higher wins: Average < Minimum < Multiply < Maximum.
        static float Combine(float x, float y, PhysicMaterialCombine a, PhysicMaterialCombine b)
        {
            int[] rank = { 0, 2, 1, 3 }; // mode -> rank, and rank -> mode
            PhysicMaterialCombine m = (PhysicMaterialCombine)rank[Math.Max(rank[(int)a], rank[(int)b])];
            return m == PhysicMaterialCombine.Average ? (x + y) / 2 : m == PhysicMaterialCombine.Minimum ? Math.Min(x, y) : m == PhysicMaterialCombine.Multiply ? x * y : Math.Max(x, y);
        }
    }

    public abstract class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }

        public Rigidbody attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                {
                    Rigidbody rb = t.GetComponent<Rigidbody>();
                    if (rb != null) return rb;
                }
                return null;
            }
        }

        public Bounds bounds
        {
            get
            {
                GetShape().Bounds(out Vector3 min, out Vector3 max);
                return new Bounds((min + max) * 0.5f, max - min);
            }
        }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 dir = ray.direction.normalized;
            if (!GetShape().Ray(ray.origin, dir, 0, out float t, out Vector3 n) || t > maxDistance) return false;
            hitInfo = new RaycastHit { point = ray.origin + dir * t, normal = n, distance = t, collider = this };
            return true;
        }

        // A collider scaled to nothing (e.g. a destroyed ATM hidden at scale 0) is no obstacle, as in Unity.
        internal virtual bool Counts => enabled && gameObject.activeInHierarchy && !gameObject.isAsset && transform.lossyScale != Vector3.zero;

        internal abstract Shape GetShape();

        internal static Shape Box(Transform t, Vector3 center, Vector3 size)
        {
            return Shape.Box(t.TransformPoint(center), t.rotation, Shape.Abs(Vector3.Scale(size, t.lossyScale)) * 0.5f);
        }

        protected internal override void OnEngineAttached() { Physics.colliders.Add(this); }
        protected internal override void OnEngineDestroy() { Physics.colliders.Remove(this); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Shape GetShape() { return Box(transform, center, size); }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override Shape GetShape()
        {
            Vector3 s = Shape.Abs(transform.lossyScale);
            return Shape.Sphere(transform.TransformPoint(center), radius * Math.Max(s.x, Math.Max(s.y, s.z)));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2;
        public int direction { get; set; } = 1;

        internal override Shape GetShape()
        {
            Vector3 s = Shape.Abs(transform.lossyScale);
            Vector3 axis = direction == 0 ? Vector3.right : direction == 1 ? Vector3.up : Vector3.forward;
            float along = direction == 0 ? s.x : direction == 1 ? s.y : s.z;
            float across = direction == 0 ? Math.Max(s.y, s.z) : direction == 1 ? Math.Max(s.x, s.z) : Math.Max(s.x, s.y);
            float r = radius * across, half = Math.Max(height * along * 0.5f - r, 0);
            Vector3 c = transform.TransformPoint(center), a = transform.rotation * axis * half;
            return Shape.Capsule(c - a, c + a, r);
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }
        public bool convex { get; set; }

        internal override Shape GetShape()
        {
            // Unity's MeshCollider tests the mesh's own triangles and, with no mesh, collides with
            // nothing. This stub uses the box of the mesh's bounds instead, and with no mesh it
            // uses a flat 1 by 1 square; convex makes no difference here.
            if (sharedMesh == null) return Box(transform, Vector3.zero, new Vector3(1, 0, 1));
            Bounds b = sharedMesh.bounds;
            return Box(transform, b.center, b.size);
        }

        protected internal override void OnEngineAttached()
        {
            base.OnEngineAttached();
            MeshFilter filter = GetComponent<MeshFilter>();
            if (filter != null) sharedMesh = filter.sharedMesh;
        }
    }

    // Only a type for the vehicle code: it takes part in no query or contact.
    public class WheelCollider : Collider
    {
        internal override bool Counts => false;
        internal override Shape GetShape() { return Shape.Sphere(transform.position, 0); }
    }

    // A collider's world-space shape: a core (kind 0 the point a, 1 the segment a-b, 2 the box at a turned by rot
    // with half extents half) grown by the radius r.
    internal struct Shape
    {
        public int kind;
        public Vector3 a, b, half;
        public Quaternion rot;
        public float r;

        public static Shape Sphere(Vector3 c, float r) { return new Shape { kind = 0, a = c, b = c, r = r, rot = Quaternion.identity }; }
        public static Shape Capsule(Vector3 a, Vector3 b, float r) { return new Shape { kind = 1, a = a, b = b, r = r, rot = Quaternion.identity }; }
        public static Shape Box(Vector3 c, Quaternion rot, Vector3 half) { return new Shape { kind = 2, a = c, b = c, rot = rot, half = half }; }

        public static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }

        public Vector3 Center => (a + b) * 0.5f;

        public Shape Moved(Vector3 d)
        {
            Shape s = this;
            s.a += d;
            s.b += d;
            return s;
        }

        // The point of the core nearest to p.
        public Vector3 Core(Vector3 p)
        {
            if (kind == 0) return a;
            if (kind == 1)
            {
                Vector3 ab = b - a;
                float len2 = Vector3.Dot(ab, ab);
                return len2 > 0 ? a + ab * Math.Clamp(Vector3.Dot(p - a, ab) / len2, 0, 1) : a;
            }
            Vector3 l = Quaternion.Inverse(rot) * (p - a);
            return a + rot * new Vector3(Math.Clamp(l.x, -half.x, half.x), Math.Clamp(l.y, -half.y, half.y), Math.Clamp(l.z, -half.z, half.z));
        }

        // The outward direction of the shape at p; inside a box, the normal of its nearest face.
        public Vector3 Outward(Vector3 p)
        {
            Vector3 d = p - Core(p);
            if (d.sqrMagnitude > 1e-10f) return d.normalized;
            if (kind != 2) return Vector3.up;
            Vector3 l = Quaternion.Inverse(rot) * (p - a), gap = half - Abs(l);
            if (gap.x <= gap.y && gap.x <= gap.z) return rot * new Vector3(l.x < 0 ? -1 : 1, 0, 0);
            if (gap.y <= gap.z) return rot * new Vector3(0, l.y < 0 ? -1 : 1, 0);
            return rot * new Vector3(0, 0, l.z < 0 ? -1 : 1);
        }

        public void Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 e = kind == 2
                ? Abs(rot * new Vector3(half.x, 0, 0)) + Abs(rot * new Vector3(0, half.y, 0)) + Abs(rot * new Vector3(0, 0, half.z))
                : new Vector3(r, r, r);
            min = Vector3.Min(a, b) - e;
            max = Vector3.Max(a, b) + e;
        }

        // First hit of the ray o + d*t (d unit length) on the shape grown by grow; a ray starting inside misses.
        public bool Ray(Vector3 o, Vector3 d, float grow, out float t, out Vector3 n)
        {
            t = 0;
            n = Vector3.zero;
            if (kind == 0) return SphereRay(a, r + grow, o, d, out t, out n);
            if (kind == 1)
            {
                float R = r + grow;
                if ((o - Core(o)).sqrMagnitude <= R * R) return false;
                t = float.PositiveInfinity;
                if (SphereRay(a, R, o, d, out float ta, out Vector3 na)) { t = ta; n = na; }
                if (SphereRay(b, R, o, d, out float tb, out Vector3 nb) && tb < t) { t = tb; n = nb; }
                Vector3 u = (b - a).normalized, oa = o - a;
                Vector3 dp = d - u * Vector3.Dot(d, u), op = oa - u * Vector3.Dot(oa, u);
                float A = Vector3.Dot(dp, dp), B = Vector3.Dot(op, dp), C = Vector3.Dot(op, op) - R * R, disc = B * B - A * C;
                if (A > 1e-12f && disc >= 0)
                {
                    float tc = (-B - (float)Math.Sqrt(disc)) / A, along = Vector3.Dot(oa + d * tc, u);
                    if (tc >= 0 && tc < t && along >= 0 && along <= (b - a).magnitude) { t = tc; n = (op + dp * tc) / R; }
                }
                return t < float.PositiveInfinity;
            }
            Quaternion inv = Quaternion.Inverse(rot);
            Vector3 lo = inv * (o - a), ld = inv * d, h = half + new Vector3(grow, grow, grow);
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            Vector3 ln = Vector3.zero;
            if (!Slab(lo.x, ld.x, h.x, Vector3.right, ref tmin, ref tmax, ref ln)) return false;
            if (!Slab(lo.y, ld.y, h.y, Vector3.up, ref tmin, ref tmax, ref ln)) return false;
            if (!Slab(lo.z, ld.z, h.z, Vector3.forward, ref tmin, ref tmax, ref ln)) return false;
            if (tmin > tmax || tmin < 0) return false;
            t = tmin;
            n = rot * ln;
            return true;
        }

        static bool Slab(float o, float d, float h, Vector3 axis, ref float tmin, ref float tmax, ref Vector3 n)
        {
            if (Math.Abs(d) < 1e-9f) return Math.Abs(o) <= h;
            float t1 = (-h - o) / d, t2 = (h - o) / d;
            if (t1 > t2) (t1, t2) = (t2, t1);
            if (t1 > tmin) { tmin = t1; n = d > 0 ? -axis : axis; }
            tmax = Math.Min(tmax, t2);
            return true;
        }

        static bool SphereRay(Vector3 c, float R, Vector3 o, Vector3 d, out float t, out Vector3 n)
        {
            t = 0;
            n = Vector3.zero;
            Vector3 oc = o - c;
            float B = Vector3.Dot(oc, d), C = Vector3.Dot(oc, oc) - R * R, disc = B * B - C;
            if (C <= 0 || disc < 0) return false;
            t = -B - (float)Math.Sqrt(disc);
            if (t < 0) return false;
            n = (oc + d * t) / R;
            return true;
        }

        // Gap between the surfaces of s and o (negative or zero when they overlap); p and q are the nearest points of
        // their cores, n points from o toward s. Alternating projection between the two convex cores.
        public static float Distance(Shape s, Shape o, out Vector3 p, out Vector3 q, out Vector3 n)
        {
            p = s.Center;
            q = o.Core(p);
            for (int i = 0; i < 20; i++)
            {
                Vector3 p2 = s.Core(q), q2 = o.Core(p2);
                bool done = (p2 - p).sqrMagnitude + (q2 - q).sqrMagnitude < 1e-12f;
                p = p2;
                q = q2;
                if (done) break;
            }
            Vector3 d = p - q;
            float m = d.magnitude;
            n = m > 1e-5f ? d / m : o.Outward(p);
            return m - s.r - o.r;
        }
    }
}
