// Stand-in for UnityEngine.Collider, BoxCollider, SphereCollider and CapsuleCollider (Unity engine):
// plain shapes in world space. A sphere is tested as a sphere; a box or capsule by its world bounds (AABB).
// Disabling one leaves its contacts (see Physics).
using System;

namespace UnityEngine
{
    // World shape of a collider: an axis-aligned box, or a sphere (Min/Max then hold its bounds).
    internal struct PhysicsShape
    {
        public bool IsSphere;
        public Vector3 Min, Max, Center;
        public float Radius;

        public static PhysicsShape Box(Vector3 min, Vector3 max)
            => new PhysicsShape { Min = min, Max = max, Center = (min + max) * 0.5f };

        public static PhysicsShape Sphere(Vector3 center, float radius)
        {
            var r = new Vector3(radius, radius, radius);
            return new PhysicsShape { IsSphere = true, Center = center, Radius = radius, Min = center - r, Max = center + r };
        }

        public Vector3 ClosestPoint(Vector3 p)
        {
            if (IsSphere)
            {
                Vector3 d = p - Center;
                return d.magnitude <= Radius ? p : Center + d.normalized * Radius;
            }
            return Max3(Min, Min3(Max, p));
        }

        public bool OverlapsSphere(Vector3 center, float radius)
            => (ClosestPoint(center) - center).sqrMagnitude <= radius * radius;

        public bool Overlaps(PhysicsShape o)
        {
            if (IsSphere) return o.OverlapsSphere(Center, Radius);
            if (o.IsSphere) return OverlapsSphere(o.Center, o.Radius);
            return Min.x <= o.Max.x && Max.x >= o.Min.x && Min.y <= o.Max.y && Max.y >= o.Min.y
                && Min.z <= o.Max.z && Max.z >= o.Min.z;
        }

        // First hit of a ray (a sphere of radius inflate when sweeping) with this shape, at distance t >= 0.
        // Like Unity, a shape that already contains the start is not hit.
        public bool Ray(Vector3 o, Vector3 d, float inflate, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            if (IsSphere)
            {
                float r = Radius + inflate;
                Vector3 oc = o - Center;
                float b = Vector3.Dot(oc, d), c = Vector3.Dot(oc, oc) - r * r;
                float disc = b * b - c;
                if (c < 0f || disc < 0f) return false;
                t = -b - (float)Math.Sqrt(disc);
                if (t < 0f) return false;
                normal = (o + d * t - Center).normalized;
                return true;
            }
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            int axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float oi = Get(o, i), di = Get(d, i), lo = Get(Min, i) - inflate, hi = Get(Max, i) + inflate;
                if (Math.Abs(di) < 1e-8f)
                {
                    if (oi < lo || oi > hi) return false;
                    continue;
                }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) (t1, t2) = (t2, t1);
                if (t1 > tMin) { tMin = t1; axis = i; }
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax) return false;
            }
            if (axis < 0 || tMin < 0f) return false;
            t = tMin;
            float s = Get(d, axis) > 0f ? -1f : 1f;
            normal = new Vector3(axis == 0 ? s : 0f, axis == 1 ? s : 0f, axis == 2 ? s : 0f);
            return true;
        }

        public static Vector3 Min3(Vector3 a, Vector3 b) => new Vector3(Math.Min(a.x, b.x), Math.Min(a.y, b.y), Math.Min(a.z, b.z));
        public static Vector3 Max3(Vector3 a, Vector3 b) => new Vector3(Math.Max(a.x, b.x), Math.Max(a.y, b.y), Math.Max(a.z, b.z));

        private static float Get(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;
    }

    public abstract class Collider : Component
    {
        private bool _enabled = true;
        public bool enabled
        {
            get => _enabled;
            set
            {
                _enabled = value;
                if (!value) Physics.LeaveContacts(this);
            }
        }
        public bool isTrigger { get; set; }

        internal Rigidbody Body => gameObject.GetComponentInParent<Rigidbody>();

        // False for shapes that take no part in queries and contacts (WheelCollider).
        internal abstract bool GetShape(out PhysicsShape shape);

        internal static float MaxAbs(float a, float b) => Math.Max(Math.Abs(a), Math.Abs(b));

        // World AABB of the local box center +- half.
        internal PhysicsShape WorldBox(Vector3 center, Vector3 half)
        {
            var min = new Vector3(float.PositiveInfinity, float.PositiveInfinity, float.PositiveInfinity);
            var max = new Vector3(float.NegativeInfinity, float.NegativeInfinity, float.NegativeInfinity);
            for (int i = 0; i < 8; i++)
            {
                var corner = new Vector3((i & 1) == 0 ? -half.x : half.x, (i & 2) == 0 ? -half.y : half.y, (i & 4) == 0 ? -half.z : half.z);
                Vector3 p = transform.TransformPoint(center + corner);
                min = PhysicsShape.Min3(min, p);
                max = PhysicsShape.Max3(max, p);
            }
            return PhysicsShape.Box(min, max);
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool GetShape(out PhysicsShape shape)
        {
            shape = WorldBox(center, size * 0.5f);
            return true;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        internal override bool GetShape(out PhysicsShape shape)
        {
            Vector3 s = transform.lossyScale;
            shape = PhysicsShape.Sphere(transform.TransformPoint(center), radius * Math.Max(MaxAbs(s.x, s.y), Math.Abs(s.z)));
            return true;
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        /// <summary>
        /// The axis stays at Y in this stub, since it has no public direction property, unlike
        /// Unity's CapsuleCollider, where direction can be set to X, Y or Z.
        /// </summary>
        private int _direction = 1; // 0 = X, 1 = Y, 2 = Z, as in Unity

        internal override bool GetShape(out PhysicsShape shape)
        {
            Vector3 s = transform.lossyScale;
            float across = _direction == 0 ? MaxAbs(s.y, s.z) : _direction == 1 ? MaxAbs(s.x, s.z) : MaxAbs(s.x, s.y);
            float along = Math.Abs(_direction == 0 ? s.x : _direction == 1 ? s.y : s.z);
            float r = radius * across;
            var axis = new Vector3(_direction == 0 ? 1f : 0f, _direction == 1 ? 1f : 0f, _direction == 2 ? 1f : 0f);
            Vector3 half = transform.rotation * axis * Math.Max(0f, height * 0.5f * along - r);
            Vector3 c = transform.TransformPoint(center);
            var rr = new Vector3(r, r, r);
            shape = PhysicsShape.Box(PhysicsShape.Min3(c - half, c + half) - rr, PhysicsShape.Max3(c - half, c + half) + rr);
            return true;
        }
    }
}
