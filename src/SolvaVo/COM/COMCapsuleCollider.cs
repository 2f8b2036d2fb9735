using UnityEngine;
using UnityEngine.Assertions;

namespace SolvaVo.COM
{
    [RequireComponent(typeof(CapsuleCollider))]
    public class COMCapsuleCollider : COMNode
    {
        public CapsuleCollider capsuleCollider { get { return GetComponent<CapsuleCollider>(); } }

        public Vector3 center { get { return capsuleCollider.center; } }
        public float radius { get { return capsuleCollider.radius; } }
        public float height { get { return capsuleCollider.height; } }

        public override Vector3 CenterOfMass()
        {
            return transform.TransformPoint(center);
        }

        /// <summary>
        /// Volume is a sphere plus a cylinder of the straight part. Example: radius 0.5, height 2
        /// gives about 0.524 + 0.785 = 1.309. The volume is then multiplied by the lossy scale of
        /// each axis, as the box nodes scale their size.
        /// </summary>
        public override float Mass()
        {
            float volumeSum = 0f;
            float radius = this.radius;
            float height = this.height;
            // A height below the diameter is treated as a plain sphere, so the cylinder term never
            // goes negative.
            if (height < 2 * radius)
            {
                height = 2 * radius;
            }
            volumeSum += 4 / 3f * Mathf.PI * radius * radius * radius;
            volumeSum += (height - 2 * radius) * (Mathf.PI * radius * radius);
            Vector3 scale = transform.lossyScale;
            return density * volumeSum * (scale.x * scale.y * scale.z);
        }

        public override void DrawGizmos()
        {
        }
    }
}
