/*
 * Feeds a MassVirtualCamera with fixed lens values and a position set back from a target. The
 * camera sits targetDistance behind the target plus an offset, measured along this object's
 * forward. Its rotation and scale are this object's own.
 */
namespace SolvaVo.VirtualCamera
{
    using UnityEngine;

    public class TargetVirtualCamera : MassVirtualCamera
    {
        [Range(1f, 179f)]
        public float fieldOfView = 60;

        public float nearClipPlane = 0.1f;
        public float farClipPlane = 100f;

        ///<summary>
        ///Target na którego patrzy kamera
        ///</summary>
        [Tooltip("Target na którego patrzy kamera")]
        public Transform target;

        ///<summary>
        ///O tyle przesunąć kamerę od targetu
        ///</summary>
        [Tooltip("O tyle przesunąć kamerę od targetu")]
        public Vector3 targetOffset = Vector3.zero;

        ///<summary>
        ///Odległośc kamery od targetu
        ///</summary>
        [Tooltip("Odległośc kamery od targetu")]
        public float targetDistance = 5f;

        /// <summary>
        /// The current values passed in are ignored, and the fields are returned as they stand.
        /// </summary>
        public override float FieldOfView(float fieldOfView) { return this.fieldOfView; }
        public override float NearClipPlane(float nearClipPlane) { return this.nearClipPlane; }
        public override float FarClipPlane(float farClipPlane) { return this.farClipPlane; }

        /// <summary>
        /// Example: target at the origin, offset (0,1,0), distance 5 and forward (0,0,1) give
        /// (0,1,-5).
        /// </summary>
        public override Vector3 Position(Vector3 position)
        {
            Vector3 pos = targetOffset;
            // With no target the offset is used as a world point, so the camera still gets a
            // position.
            if (target != null)
                pos += target.position;
            pos -= targetDistance * transform.forward;
            return pos;
        }

        public override Vector3 Scale(Vector3 scale) { return transform.localScale; }
        public override Vector3 RotationEulers(Vector3 rotationEulers) { return transform.rotation.eulerAngles; }

    }
}
