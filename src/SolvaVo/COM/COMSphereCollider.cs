using UnityEngine;
using UnityEngine.Assertions;

namespace SolvaVo.COM
{
    [RequireComponent(typeof(SphereCollider))]
    public class COMSphereCollider : COMNode
    {
        public SphereCollider sphereCollider { get { return GetComponent<SphereCollider>(); } }

        public Vector3 center { get { return sphereCollider.center; } }
        public float radius { get { return sphereCollider.radius; } }

        public override Vector3 CenterOfMass()
        {
            return transform.TransformPoint(center);
        }

        /// <summary>
        /// Sphere volume 4/3·π·r³. Example: r=1 and density 1 give about 4.19. The volume is then
        /// multiplied by the lossy scale of each axis, as the box nodes scale their size.
        /// </summary>
        public override float Mass()
        {
            float volumeSum = 0f;
            float radius = this.radius;
            volumeSum += 4 / 3f * Mathf.PI * radius * radius * radius;
            Vector3 scale = transform.lossyScale;
            return density * volumeSum * (scale.x * scale.y * scale.z);
        }

        public override void DrawGizmos()
        {
        }
    }
}
