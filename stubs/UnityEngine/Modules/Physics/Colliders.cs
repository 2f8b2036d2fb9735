// Stand-in for Unity's colliders and physics data types (not the engine): sizes kept; bounds, ClosestPoint and Collider.Raycast computed on the one shape.
namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get { return material; } set { material = value; } }

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        public virtual Vector3 ClosestPoint(Vector3 position) { return bounds.ClosestPoint(position); }

        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            float t;
            Vector3 n;
            Vector3 dir = ray.direction.normalized;
            if (!enabled || !Intersect(ray.origin, dir, out t, out n) || t > maxDistance) return false;
            hitInfo.point = ray.origin + dir * t;
            hitInfo.normal = n;
            hitInfo.distance = t;
            // The hit's triangleIndex and barycentricCoordinate stay at zero, even for a
            // MeshCollider. Unity reports the hit triangle's index and coordinates for mesh
            // colliders, and -1 as the triangle index for other shapes.
            hitInfo.collider = this;
            return true;
        }

        // Nearest entry point of a world ray (unit direction) into the shape.
        internal virtual bool Intersect(Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
        {
            return BoxHit(Matrix4x4.TRS(bounds.center, Quaternion.identity, Vector3.one), bounds.size, origin, dir, out t, out normal);
        }

        internal static bool BoxHit(Matrix4x4 toWorld, Vector3 size, Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
        {
            Matrix4x4 toLocal = toWorld.inverse;
            Vector3 o = toLocal.MultiplyPoint3x4(origin), d = toLocal.MultiplyVector(dir), h = size * 0.5f;
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            int axis = 0;
            for (int i = 0; i < 3; i++)
            {
                if (Mathf.Abs(d[i]) < 1e-9f) { if (Mathf.Abs(o[i]) > h[i]) { t = 0f; normal = Vector3.zero; return false; } continue; }
                float a = (-h[i] - o[i]) / d[i], b = (h[i] - o[i]) / d[i];
                if (a > b) { float s = a; a = b; b = s; }
                if (a > near) { near = a; axis = i; }
                far = Mathf.Min(far, b);
            }
            normal = Vector3.zero;
            t = 0f;
            if (near > far || far < 0f || near < 0f) return false;
            Vector3 ln = Vector3.zero;
            ln[axis] = d[axis] > 0f ? -1f : 1f;
            normal = toWorld.MultiplyVector(ln).normalized;
            t = (toWorld.MultiplyPoint3x4(o + d * near) - origin).magnitude;
            return true;
        }

        internal static bool SphereHit(Vector3 c, float r, Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
        {
            Vector3 m = origin - c;
            float b = Vector3.Dot(m, dir), q = Vector3.Dot(m, m) - r * r, disc = b * b - q;
            t = -b - Mathf.Sqrt(Mathf.Max(0f, disc));
            normal = Vector3.zero;
            if (q <= 0f || disc < 0f || t < 0f) return false;
            normal = (origin + dir * t - c) / r;
            return true;
        }

        internal static Bounds WorldBox(Matrix4x4 m, Vector3 center, Vector3 size)
        {
            Vector3 c = m.MultiplyPoint3x4(center), h = size * 0.5f;
            Vector3 e = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = Vector3.zero;
                axis[i] = h[i];
                Vector3 a = m.MultiplyVector(axis);
                e += new Vector3(Mathf.Abs(a.x), Mathf.Abs(a.y), Mathf.Abs(a.z));
            }
            return new Bounds(c, e * 2f);
        }

        internal float MaxScale
        {
            get { Vector3 s = transform.lossyScale; return Mathf.Max(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds { get { return WorldBox(transform.localToWorldMatrix, center, size); } }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 p = transform.InverseTransformPoint(position) - center, h = size * 0.5f;
            p = Vector3.Max(-h, Vector3.Min(h, p));
            return transform.TransformPoint(p + center);
        }

        internal override bool Intersect(Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
        {
            return BoxHit(transform.localToWorldMatrix * Matrix4x4.Translate(center), size, origin, dir, out t, out normal);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;

        Vector3 worldCenter { get { return transform.TransformPoint(center); } }
        float worldRadius { get { return radius * MaxScale; } }

        public override Bounds bounds { get { return new Bounds(worldCenter, Vector3.one * worldRadius * 2f); } }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 d = position - worldCenter;
            return d.magnitude <= worldRadius ? position : worldCenter + d.normalized * worldRadius;
        }

        internal override bool Intersect(Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
        {
            return SphereHit(worldCenter, worldRadius, origin, dir, out t, out normal);
        }
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center { get; set; }
        public float radius { get; set; } = 0.5f;
        public float height { get; set; } = 2f;
        public int direction { get; set; } = 1;

        /// <summary>
        /// The radius is scaled by the largest of all three lossy scale components. Unity scales a
        /// capsule's radius by the larger of the two axes across its direction only, so a capsule
        /// stretched along its own axis comes out fatter here.
        /// </summary>
        float worldRadius { get { return radius * MaxScale; } }

        void Segment(out Vector3 a, out Vector3 b)
        {
            Vector3 axis = Vector3.zero;
            axis[direction] = 1f;
            float half = Mathf.Max(0f, height * 0.5f - radius);
            a = transform.TransformPoint(center - axis * half);
            b = transform.TransformPoint(center + axis * half);
        }

        Vector3 OnSegment(Vector3 p)
        {
            Vector3 a, b;
            Segment(out a, out b);
            Vector3 ab = b - a;
            float l = ab.sqrMagnitude;
            return l > 0f ? a + ab * Mathf.Clamp01(Vector3.Dot(p - a, ab) / l) : a;
        }

        public override Bounds bounds
        {
            get
            {
                Vector3 a, b;
                Segment(out a, out b);
                Bounds r = new Bounds(a, Vector3.one * worldRadius * 2f);
                r.Encapsulate(new Bounds(b, Vector3.one * worldRadius * 2f));
                return r;
            }
        }

        public override Vector3 ClosestPoint(Vector3 position)
        {
            Vector3 c = OnSegment(position), d = position - c;
            return d.magnitude <= worldRadius ? position : c + d.normalized * worldRadius;
        }

        // Marches along the ray to the first point within the radius of the axis segment.
        internal override bool Intersect(Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
        {
            normal = Vector3.zero;
            t = 0f;
            float r = worldRadius, far = (bounds.center - origin).magnitude + bounds.extents.magnitude;
            if ((origin - OnSegment(origin)).magnitude <= r) return false;
            for (float s = 0f; s <= far; )
            {
                Vector3 p = origin + dir * s;
                float d = (p - OnSegment(p)).magnitude - r;
                if (d < 1e-4f) { t = s; normal = (p - OnSegment(p)).normalized; return true; }
                s += d;
            }
            return false;
        }
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh { get; set; }

        public override Bounds bounds { get { return Renderer.MeshBounds(sharedMesh, transform.localToWorldMatrix); } }

        internal override bool Intersect(Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
        {
            t = float.PositiveInfinity;
            normal = Vector3.zero;
            if (sharedMesh == null) return false;
            Matrix4x4 m = transform.localToWorldMatrix;
            Vector3[] v = sharedMesh.vertices;
            for (int i = 0; i < v.Length; i++) v[i] = m.MultiplyPoint3x4(v[i]);
            int[] tri = sharedMesh.triangles;
            for (int i = 0; i + 2 < tri.Length; i += 3)
            {
                Vector3 a = v[tri[i]], e1 = v[tri[i + 1]] - a, e2 = v[tri[i + 2]] - a, p = Vector3.Cross(dir, e2);
                float det = Vector3.Dot(e1, p);
                if (Mathf.Abs(det) < 1e-9f) continue;
                Vector3 s = origin - a, q = Vector3.Cross(s, e1);
                float u = Vector3.Dot(s, p) / det, w = Vector3.Dot(dir, q) / det, d = Vector3.Dot(e2, q) / det;
                if (u < 0f || w < 0f || u + w > 1f || d < 0f || d >= t) continue;
                t = d;
                normal = Vector3.Cross(e1, e2).normalized;
            }
            return !float.IsPositiveInfinity(t);
        }
    }

    public sealed class PhysicMaterial : Object { }

    public class ControllerColliderHit { }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Vector3 barycentricCoordinate { get; set; }
        public int triangleIndex { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public struct ContactPoint
    {
        public ContactPoint(Vector3 point, Vector3 normal) { this.point = point; this.normal = normal; }
        public Vector3 point { get; }
        public Vector3 normal { get; }
    }

    // Built by whoever plays the physics engine's part (a test) and handed to OnCollisionEnter.
    public class Collision
    {
        public Collision(Collider collider, Vector3 relativeVelocity, params ContactPoint[] contacts)
        {
            this.collider = collider;
            this.relativeVelocity = relativeVelocity;
            this.contacts = contacts;
        }
        public Collider collider { get; }
        public Vector3 relativeVelocity { get; }
        public ContactPoint[] contacts { get; }
        public GameObject gameObject { get { return collider != null ? collider.gameObject : null; } }
    }

    public static class Physics
    {
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool autoSyncTransforms { get; set; }

        /// <summary>
        /// Every Physics.Raycast overload finds nothing and leaves hitInfo empty. Unity tests
        /// against the scene's colliders. Collider.Raycast above is the only ray test that does any
        /// geometry here.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = -5, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { return false; }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { hitInfo = new RaycastHit(); return false; }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = -5, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { return false; }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = -5, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal) { hitInfo = new RaycastHit(); return false; }

        /// <summary>
        /// This has no effect, since no collisions are simulated here. In Unity it stops the
        /// physics engine from generating contacts between the two colliders.
        /// </summary>
        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true) { }
    }

    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }
}
