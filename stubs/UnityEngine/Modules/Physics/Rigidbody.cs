// Stand-in for Unity's Rigidbody and Cloth (not the engine): nothing is simulated; velocity, forces (applied as one fixed step would), constraints and sleep state kept, pose moves go to the transform.
namespace UnityEngine
{
    public class Rigidbody : Component
    {
        Vector3 v, w;
        bool sleeping;

        public Vector3 velocity { get { return v; } set { v = value; sleeping = false; } }
        public Vector3 angularVelocity { get { return w; } set { w = value; sleeping = false; } }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool useGravity { get; set; } = true;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public float maxDepenetrationVelocity { get; set; } = 1e32f;
        public float sleepThreshold { get; set; } = 0.005f;
        public Vector3 centerOfMass { get; set; }
        public Vector3 worldCenterOfMass { get { return transform.TransformPoint(centerOfMass); } }
        public Vector3 position { get { return transform.position; } set { transform.position = value; } }

        /// <summary>
        /// Unity moves the body during the next physics step; here the transform is set at once.
        /// </summary>
        public void MovePosition(Vector3 position) { transform.position = position; }
        public void ResetCenterOfMass() { centerOfMass = Vector3.zero; }
        public void Sleep() { v = Vector3.zero; w = Vector3.zero; sleeping = true; }
        public void WakeUp() { sleeping = false; }
        public bool IsSleeping() { return sleeping; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            switch (mode)
            {
                // Unity queues the force and applies it at the next physics step; here the
                // velocity changes during the call, so it reads back at once.
                case ForceMode.Force: velocity += force / mass * Time.fixedDeltaTime; break;
                case ForceMode.Acceleration: velocity += force * Time.fixedDeltaTime; break;
                case ForceMode.Impulse: velocity += force / mass; break;
                default: velocity += force; break;
            }
        }

        // The torque part needs an inertia tensor, which is not modelled: only the linear part is applied.
        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force) { AddForce(force, mode); }

        public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0f, ForceMode mode = ForceMode.Force)
        {
            Vector3 d = worldCenterOfMass - (explosionPosition - Vector3.up * upwardsModifier);
            float dist = d.magnitude;
            if (explosionRadius > 0f && dist > explosionRadius) return;
            float scale = explosionRadius > 0f ? 1f - dist / explosionRadius : 1f;
            AddForce((dist > 0f ? d / dist : Vector3.up) * explosionForce * scale, mode);
        }
    }

    public class Cloth : Component
    {
        public bool enabled { get; set; } = true;
        /// <summary>
        /// Unity returns the simulated cloth positions; this returns the mesh's stored vertices.
        /// </summary>
        public Vector3[] vertices
        {
            get { var r = GetComponent<SkinnedMeshRenderer>(); return r != null && r.sharedMesh != null ? r.sharedMesh.vertices : new Vector3[0]; }
        }
        public void ClearTransformMotion() { }
    }

    public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

    [System.Flags]
    public enum RigidbodyConstraints
    {
        None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
        FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
    }
}
