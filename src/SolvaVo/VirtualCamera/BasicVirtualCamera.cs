/*
 * Supplies fixed lens settings from its own fields and position, scale and rotation from its
 * transform, ignoring the values passed in, whereas the base class returns those values unchanged.
 * Weight, priority, viewport and registration come from MassVirtualCamera.
 */
using UnityEngine;

namespace SolvaVo.VirtualCamera
{
    public class BasicVirtualCamera : MassVirtualCamera
    {
        /// <summary>
        /// Range only limits the inspector slider to 1 to 179 degrees; values set from code are not
        /// clamped.
        /// </summary>
        [Range(1, 179)]
        public float fieldOfView;
        public float nearClipPlane;
        public float farClipPlane;


        public override float FieldOfView(float fieldOfView)
        {
            return this.fieldOfView;
        }

        public override float NearClipPlane(float nearClipPlane)
        {
            return this.nearClipPlane;
        }

        public override float FarClipPlane(float farClipPlane)
        {
            return this.farClipPlane;
        }

        public override Vector3 Position(Vector3 position)
        {
            return transform.position;
        }

        public override Vector3 Scale(Vector3 scale)
        {
            return transform.localScale;
        }

        public override Vector3 RotationEulers(Vector3 rotationEulers)
        {
            return transform.rotation.eulerAngles;
        }
    }
}
