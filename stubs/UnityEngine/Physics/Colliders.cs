// Stand-in for the Unity engine: colliders, whose world bounds come from their transform and size. Not Unity's code.
using System;

namespace UnityEngine
{
    public abstract class Collider : Component
    {
        protected Collider() { Physics.Hook(); }

        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        /// <summary>
        /// Unity gives empty bounds for a disabled collider or an inactive GameObject, but this
        /// stub always computes them from the transform.
        /// </summary>
        public Bounds bounds { get { var b = WorldBox(); return new Bounds(b.center, b.max - b.min); } }

        internal abstract Aabb WorldBox();

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = default;
            Vector3 d = ray.direction.normalized;
            // Every kind of collider is hit as its world axis-aligned box, so spheres and capsules
            // are hit on box faces with axis normals, where Unity tests the exact shape.
            if (!WorldBox().Ray(ray.origin, d, maxDistance, out float t, out Vector3 n)) return false;
            hitInfo = new RaycastHit { m_Collider = this, point = ray.origin + d * t, normal = n, distance = t };
            return true;
        }

        // World AABB of a local box (centre, half extents) under this collider's transform.
        internal Aabb LocalBox(Vector3 center, Vector3 half)
        {
            var t = transform;
            Vector3 c = t.TransformPoint(center);
            Vector3 ex = t.TransformPoint(center + new Vector3(half.x, 0f, 0f)) - c;
            Vector3 ey = t.TransformPoint(center + new Vector3(0f, half.y, 0f)) - c;
            Vector3 ez = t.TransformPoint(center + new Vector3(0f, 0f, half.z)) - c;
            return Aabb.Around(c, new Vector3(Math.Abs(ex.x) + Math.Abs(ey.x) + Math.Abs(ez.x),
                Math.Abs(ex.y) + Math.Abs(ey.y) + Math.Abs(ez.y), Math.Abs(ex.z) + Math.Abs(ey.z) + Math.Abs(ez.z)));
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = new Vector3(1f, 1f, 1f);
        internal override Aabb WorldBox() => LocalBox(center, size * 0.5f);
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        internal override Aabb WorldBox()
        {
            // The radius scales with the largest axis scale.
            var t = transform; Vector3 c = t.TransformPoint(center);
            float s = Math.Max((t.TransformPoint(center + Vector3.right) - c).magnitude,
                Math.Max((t.TransformPoint(center + Vector3.up) - c).magnitude, (t.TransformPoint(center + Vector3.forward) - c).magnitude));
            float r = radius * s;
            return Aabb.Around(c, new Vector3(r, r, r));
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;
        internal override Aabb WorldBox()
        {
            float h = Math.Max(height * 0.5f, radius);
            return LocalBox(center, new Vector3(direction == 0 ? h : radius, direction == 1 ? h : radius, direction == 2 ? h : radius));
        }
    }
}
