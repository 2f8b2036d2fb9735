/*
 * Reads center and size from the BoxCollider on the same object and reports them as one weighted
 * part of a center-of-mass sum. Its mass is density times the box volume after lossy scale.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace SolvaVo.COM
{
    [RequireComponent(typeof(BoxCollider))]
    public class COMBoxCollider : COMNode
    {
        /// <summary>
        /// GetComponent runs on every access and no reference is cached.
        /// </summary>
        public BoxCollider boxCollider { get { return GetComponent<BoxCollider>(); } }

        public Vector3 center { get { return boxCollider.center; } }
        public Vector3 size { get { return boxCollider.size; } }

        public override Vector3 CenterOfMass()
        {
            // The collider center is transformed by position, rotation and scale, so this
            // point matches the collider's own world center.
            return transform.TransformPoint(center);
        }

        public override float Mass()
        {
            Vector3 actualSize = Vector3.Scale(transform.lossyScale, size);
            // Example: collider size (1,2,1), lossy scale (1,1,3) and density 0.5 give 0.5 × 6 =
            // 3.
            return density * (actualSize.x * actualSize.y * actualSize.z);
        }

        public override void DrawGizmos()
        {
            Gizmos.color = Color.blue;
            DrawCube(CenterOfMass(), transform.rotation, Vector3.Scale(transform.lossyScale, size));
        }
        public static void DrawCube(Vector3 position, Quaternion rotation, Vector3 scale)
        {
            Matrix4x4 transPos = Matrix4x4.TRS(position, rotation, scale);
            Matrix4x4 oldGizmosMatrix = Gizmos.matrix;
            // Multiplying onto the current matrix keeps any outer gizmo transform, and the unit
            // cube at the origin then takes the given position, rotation and scale.
            Gizmos.matrix *= transPos;
            Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
            Gizmos.matrix = oldGizmosMatrix;
        }
    }
}
