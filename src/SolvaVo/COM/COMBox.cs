/*
 * Models a solid box as one part of a center-of-mass sum. Its center is an offset that turns with
 * the object, and its mass is density times the box volume after lossy scale.
 */
using UnityEngine;
using UnityEngine.Assertions;

namespace SolvaVo.COM
{
    public class COMBox : COMNode
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Vector3 CenterOfMass()
        {
            // The offset is rotated but not scaled, so a center of (1,0,0) on an object scaled by
            // 2 still lies one unit from the position.
            return transform.position + transform.rotation * center;
        }

        public override float Mass()
        {
            Vector3 actualSize = Vector3.Scale(transform.lossyScale, size);
            // Example: size (1,1,1), lossy scale (2,1,1) and density 1 give a mass of 2.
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
            Gizmos.matrix *= transPos;
            Gizmos.DrawWireCube(Vector3.zero, Vector3.one);
            // The old matrix is put back so that later gizmos are not drawn in this cube's space.
            Gizmos.matrix = oldGizmosMatrix;
        }
    }
}
