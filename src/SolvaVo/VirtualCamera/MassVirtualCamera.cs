/*
 * Base virtual camera that registers with MassVirtualCameraTarget while enabled, in edit mode as
 * well, and answers each camera query by taking the current value and returning the one it wants:
 * here the input unchanged, or a full viewport. Static refresh and reset actions broadcast to
 * every enabled instance, so one call reaches all cameras. CompareTo orders cameras by priority,
 * then by weight, both descending. The update, reset and target-weight hooks are empty virtual
 * methods for subclasses to fill.
 */
using System;
using UnityEngine;

namespace SolvaVo.VirtualCamera
{
    [ExecuteInEditMode]
    public class MassVirtualCamera : MonoBehaviour, IComparable<MassVirtualCamera>, IVirtualCamera
    {
        /// <summary>
        /// Range only limits the inspector slider to 0 to 1; the value serves as the tie-breaker
        /// between equal priorities in CompareTo.
        /// </summary>
        [Range(0, 1)]
        public float weight = 1;
        public int priority;


        public virtual float Weight()
        {
            return weight;
        }

        /// <summary>
        /// Unity calls these private messages, which forward to virtual methods so subclasses can
        /// extend registration.
        /// </summary>
        private void OnEnable()
        {
            DoOnEnable();
        }

        private void OnDisable()
        {
            DoOnDisable();
        }

        protected virtual void DoOnEnable()
        {
            MassVirtualCameraTarget.AddVirtualCamera(this);

            // Removing before adding keeps a single subscription even if enable runs twice without
            // a disable in between.
            refreshVirtualCameraAction -= _RefreshVirtualCamera;
            refreshVirtualCameraAction += _RefreshVirtualCamera;

            resetVirtualCameraAction -= _ResetVirtualCamera;
            resetVirtualCameraAction += _ResetVirtualCamera;
        }

        protected virtual void DoOnDisable()
        {
            MassVirtualCameraTarget.RemoveVirtualCamera(this);

            refreshVirtualCameraAction -= _RefreshVirtualCamera;

            resetVirtualCameraAction -= _ResetVirtualCamera;
        }

        static Action<MassVirtualCameraTarget> addVirtualCameraAction;
        static Action<MassVirtualCameraTarget> refreshVirtualCameraAction;
        /// <summary>
        /// Each enabled camera responds by passing itself to target.AddExistingVirtualCamera, so
        /// one call lets a target collect every currently enabled camera.
        /// </summary>
        public static void RefreshVirtualCamera(MassVirtualCameraTarget target)
        {
            if (refreshVirtualCameraAction != null)
            {
                refreshVirtualCameraAction(target);
            }
        }

        void _RefreshVirtualCamera(MassVirtualCameraTarget target)
        {
            target.AddExistingVirtualCamera(this);
        }

        static Action resetVirtualCameraAction;
        public static void ResetVirtualCamera()
        {
            // Runs _ResetVirtualCamera on every subscribed camera, and does nothing when no camera
            // is enabled.
            resetVirtualCameraAction?.Invoke();
        }

        protected virtual void _ResetVirtualCamera()
        { 
            
        }

        public virtual void DoLateUpdate(float time)
        { 
            
        }

        public virtual void DoUpdateForCamera(Camera camera, float time)
        { 
            
        }

        public virtual Camera FindPotentialVirtualCameraTarget()
        {
            return null;
        }

        /// <summary>
        /// Sorts higher priority first, then higher Weight(): priority 2 against 1 gives -1, and
        /// equal priorities with weights 0.8 against 0.5 also give -1. Equal priority and weight
        /// give 0, and other must not be null.
        /// </summary>
        public int CompareTo(MassVirtualCamera other)
        {
            if (priority == other.priority)
            {
                float weight = Weight();
                float otherWeight = other.Weight();
                if (weight > otherWeight)
                    return -1;

                if (weight < otherWeight)
                    return 1;

                return 0;
            }

            if (priority > other.priority)
            {
                return -1;
            }

            return 1;
        }


        public virtual float FieldOfView(float fieldOfView)
        {
            return fieldOfView;
        }

        public virtual float NearClipPlane(float nearClipPlane)
        {
            return nearClipPlane;
        }

        public virtual float FarClipPlane(float farClipPlane)
        {
            return farClipPlane;
        }

        public virtual Vector3 Position(Vector3 position)
        {
            return position;
        }

        public virtual Vector3 Scale(Vector3 scale)
        {
            return scale;
        }

        public virtual Vector3 RotationEulers(Vector3 rotationEulers)
        {
            return rotationEulers;
        }

        /// <summary>
        /// The viewport methods ignore their argument and return the full viewport, 0 to 1 on each
        /// axis.
        /// </summary>
        public virtual float ViewportXMin(float viewportXMin)
        {
            return 0f;
        }

        public virtual float ViewportYMin(float viewportYMin)
        {
            return 0f;
        }

        public virtual float ViewportXMax(float viewportXMax)
        {
            return 1f;
        }

        public virtual float ViewportYMax(float viewportYMax)
        {
            return 1f;
        }


        public virtual void SetTargetWeight(float weight)
        { 
            
        }

        public virtual bool IsBorderCamera()
        {
            return false;
        }
    }
}
