using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using Random = UnityEngine.Random;

namespace SolvaVo.VirtualCamera
{
    /// <summary>
    /// <para>
    /// Component that allows to manage many virtual cameras (<c>MassVirtualCamera</c>) in a scene.
    /// </para>
    /// </summary>
    [ExecuteInEditMode]
    [RequireComponent(typeof(Camera))]
    public class MassVirtualCameraTarget : MonoBehaviour
    {
        private Camera cameraTarget_;
        private static Camera gameplayCamera_;
        private static MassVirtualCameraTarget instance_;

        public Camera cameraTarget
        {
            get
            {
                if (cameraTarget_ == null)
                {
                    cameraTarget_ = GetComponent<Camera>();
                }
                return cameraTarget_;
            }
        }

        public static Camera gameplayCamera
        {
            get
            {
                if (gameplayCamera_ == null)
                {
                    MassVirtualCameraTarget instance__ = instance;
                    if (instance__ != null)
                    {
                        gameplayCamera_ = instance__.cameraTarget;
                    }
                }
                return gameplayCamera_;
            }
        }

        public static MassVirtualCameraTarget instance
        {
            get
            {
                if (instance_ == null)
                {
                    instance_ = FindObjectOfType<MassVirtualCameraTarget>();
                }
                return instance_;
            }
        }

        private List<MassVirtualCamera> virtualCameras = new List<MassVirtualCamera>();
        private List<MassVirtualCameraEffect> virtualCameraEffects = new List<MassVirtualCameraEffect>();

        private static Action<MassVirtualCamera> addVirtualCameraAction;
        private static Action<MassVirtualCamera> removeVirtualCameraAction;

        private static Action<MassVirtualCameraEffect> addVirtualCameraEffectAction;
        private static Action<MassVirtualCameraEffect> removeVirtualCameraEffectAction;

        [System.NonSerialized]
        public float viewportXMinCurrent = 0;
        [System.NonSerialized]
        public float viewportYMinCurrent = 0;
        [System.NonSerialized]
        public float viewportXMaxCurrent = 1f;
        [System.NonSerialized]
        public float viewportYMaxCurrent = 1f;

        //------------------------------------------------------

        public static void AddVirtualCamera(MassVirtualCamera target)
        {
            addVirtualCameraAction?.Invoke(target);
        }

        private void _AddVirtualCamera(MassVirtualCamera target)
        {
            virtualCameras.Add(target);
        }

        public void AddExistingVirtualCamera(MassVirtualCamera target)
        {
            virtualCameras.Add(target);
        }

        public static void RemoveVirtualCamera(MassVirtualCamera target)
        {
            removeVirtualCameraAction?.Invoke(target);
        }

        private void _RemoveVirtualCamera(MassVirtualCamera target)
        {
            virtualCameras.Remove(target);
        }

        //------------------------------------------------------

        public static void AddVirtualCameraEffect(MassVirtualCameraEffect target)
        {
            addVirtualCameraEffectAction?.Invoke(target);
        }

        private void _AddVirtualCameraEffect(MassVirtualCameraEffect target)
        {
            for (int i = 0; i < virtualCameraEffects.Count; i++)
            {
                if (target.priority <= virtualCameraEffects[i].priority)
                {
                    //Using priority insertation to avoid unnecessary list sorting every frame
                    //(similar to automatic sorting of virtual cameras)
                    virtualCameraEffects.Insert(i, target);
                    return;
                }
            }
            virtualCameraEffects.Add(target);
        }

        public static void RemoveVirtualCameraEffect(MassVirtualCameraEffect target)
        {
            removeVirtualCameraEffectAction?.Invoke(target);
        }

        private void _RemoveVirtualCameraEffect(MassVirtualCameraEffect target)
        {
            if (target != null)
            {
                target.Finish();
                virtualCameraEffects.Remove(target);
            }
        }

        //------------------------------------------------------

        private void OnEnable()
        {
            RefreshInternalVirtualCamera();
            virtualCameras.Clear();
            MassVirtualCamera.RefreshVirtualCamera(this);

            addVirtualCameraAction -= _AddVirtualCamera;
            addVirtualCameraAction += _AddVirtualCamera;

            removeVirtualCameraAction -= _RemoveVirtualCamera;
            removeVirtualCameraAction += _RemoveVirtualCamera;

            for (int i = virtualCameraEffects.Count - 1; i >= 0; i--)
            {
                virtualCameraEffects[i].Finish();
            }
            virtualCameraEffects.Clear();

            addVirtualCameraEffectAction -= _AddVirtualCameraEffect;
            addVirtualCameraEffectAction += _AddVirtualCameraEffect;

            removeVirtualCameraEffectAction -= _RemoveVirtualCameraEffect;
            removeVirtualCameraEffectAction += _RemoveVirtualCameraEffect;

            forceRefreshCameraAction -= _ForceRefreshCameraAction;
            forceRefreshCameraAction += _ForceRefreshCameraAction;

            //Set viewport
            viewportXMinCurrent = 0;
            viewportYMinCurrent = 0;
            viewportXMaxCurrent = 1;
            viewportYMaxCurrent = 1;
            ViewportChanged(viewportXMinCurrent, viewportYMinCurrent, viewportXMaxCurrent, viewportYMaxCurrent);
            cameraTarget.useOcclusionCulling = false;
        }

        private void OnDisable()
        {
            addVirtualCameraAction -= _AddVirtualCamera;
            removeVirtualCameraAction -= _RemoveVirtualCamera;
            virtualCameras.Clear();

            for (int i = virtualCameraEffects.Count - 1; i >= 0; i--)
            {
                virtualCameraEffects[i].Finish();
            }
            virtualCameraEffects.Clear();

            addVirtualCameraEffectAction -= _AddVirtualCameraEffect;
            removeVirtualCameraEffectAction -= _RemoveVirtualCameraEffect;

            forceRefreshCameraAction -= _ForceRefreshCameraAction;
        }


        private void LateUpdate()
        {
#if UNITY_EDITOR
            if (!Application.isPlaying)
            {
                return;
            }
#endif
            RefreshVirtualCameras(Time.smoothDeltaTime);
        }

        private void RefreshVirtualCameras(float time)
        {
            //Sort virtual cameras if any of priorities changed
            bool needSorting = false;
            for (int i = 1, cnt = virtualCameras.Count; i < cnt; i++)
            {
                if (virtualCameras[i].CompareTo(virtualCameras[i - 1]) < 0)
                {
                    needSorting = true;
                    break;
                }
            }
            if (needSorting)
            {
                virtualCameras.Sort();
            }

            //Refresh virtual cameras
            int allVirtualCamerasCount = virtualCameras.Count;
            int virtualCamerasCount = 0;
            if (allVirtualCamerasCount > 0)
            {
                virtualCamerasCount = 1;
            }
            for (int i = 1; i < allVirtualCamerasCount; i++)
            {
                if (virtualCameras[i].priority == virtualCameras[0].priority)
                {
                    virtualCamerasCount++;
                }
            }
            for (int i = 0; i < allVirtualCamerasCount; i++)
            {
                virtualCameras[i].DoLateUpdate(time);
            }
            UseVirtualCameras(virtualCameras, virtualCamerasCount, time);
            UseVirtualCameraEffects(virtualCameraEffects, time);
        }

        public static Vector3 NormalizeEulerVectors(Vector3 eulerVector, Vector3 previousAngle)
        {
            if (eulerVector.x - previousAngle.x > 180f)
            {
                eulerVector.x -= 360f;
            }
            else if (eulerVector.x - previousAngle.x < -180f)
            {
                eulerVector.x += 360f;
            }

            if (eulerVector.y - previousAngle.y > 180f)
            {
                eulerVector.y -= 360f;
            }
            else if (eulerVector.y - previousAngle.y < -180f)
            {
                eulerVector.y += 360f;
            }

            if (eulerVector.z - previousAngle.z > 180f)
            {
                eulerVector.z -= 360f;
            }
            else if (eulerVector.z - previousAngle.z < -180f)
            {
                eulerVector.z += 360f;
            }

            return eulerVector;
        }

        public void UseVirtualCameras(List<MassVirtualCamera> virtualCameras, float virtualCamerasCount, float time)
        {
            if (virtualCamerasCount == 0)
            {
                return;
            }

            Camera cam = cameraTarget;
            int count = virtualCameras.Count;
            float fieldOfViewTan = cam.fieldOfView;
            float newFieldOfView = 0, weight, weightSummary = 0, oldNearClipPlane = cam.nearClipPlane, newNearClipPlane = 0, oldFarClipPlane = cam.farClipPlane, newFarClipPlane = 0, borderWeightSum = 0;
            Vector3 oldPosition = cam.transform.position, newPosition = Vector3.zero, oldScale = cam.transform.localScale, newScale = Vector3.zero, startRotationEulers = cam.transform.rotation.eulerAngles, newRotationEulers = Vector3.zero;
            float newViewportXMin = 0, newViewportYMin = 0, newViewportXMax = 0, newViewportYMax = 0;
            int realVirtualCamerasCount = 0;

            Vector3 previousAngle = Vector3.zero;
            for (int i = 0; i < count; i++)
            {
                weight = virtualCameras[i].Weight();
                if (weight <= 0)
                {
                    virtualCameras[i].SetTargetWeight(0);
                    virtualCameras[i].DoUpdateForCamera(cam, time);
                    continue;
                }

                if (i >= virtualCamerasCount)
                {
                    if (weightSummary >= 1)
                    {
                        virtualCameras[i].SetTargetWeight(0);
                        virtualCameras[i].DoUpdateForCamera(cam, time);
                        continue;
                    }
                    if (weight + weightSummary >= 1)
                    {
                        weight = 1 - weightSummary;
                    }
                }

                virtualCameras[i].SetTargetWeight(weight);
                virtualCameras[i].DoUpdateForCamera(cam, time);

                if (virtualCameras[i].IsBorderCamera())
                {
                    borderWeightSum += weight;
                }

                newFieldOfView += Mathf.Atan(virtualCameras[i].FieldOfView(fieldOfViewTan)) * weight;
                newNearClipPlane += virtualCameras[i].NearClipPlane(oldNearClipPlane) * weight;
                newFarClipPlane += virtualCameras[i].FarClipPlane(oldFarClipPlane) * weight;
                newPosition += virtualCameras[i].Position(oldPosition) * weight;
                newScale += virtualCameras[i].Scale(oldScale) * weight;
                previousAngle = NormalizeEulerVectors(virtualCameras[i].RotationEulers(startRotationEulers), previousAngle);
                newRotationEulers += previousAngle * weight;
                newViewportXMin += virtualCameras[i].ViewportXMin(viewportXMinCurrent) * weight;
                newViewportYMin += virtualCameras[i].ViewportYMin(viewportYMinCurrent) * weight;
                newViewportXMax += virtualCameras[i].ViewportXMax(viewportXMaxCurrent) * weight;
                newViewportYMax += virtualCameras[i].ViewportYMax(viewportYMaxCurrent) * weight;

                realVirtualCamerasCount++;
                weightSummary += weight;
            }

            //Refresh values if any of virtual cameras is used
            if (weightSummary <= 0)
            {
                return;
            }

            if (weightSummary < 1)
            {
                weight = 1 - weightSummary;
                newFieldOfView += Mathf.Atan(internalVirtualCamera.FieldOfView(fieldOfViewTan)) * weight;
                newNearClipPlane += internalVirtualCamera.NearClipPlane(oldNearClipPlane) * weight;
                newFarClipPlane += internalVirtualCamera.FarClipPlane(oldFarClipPlane) * weight;
                newPosition += internalVirtualCamera.Position(oldPosition) * weight;
                newScale += internalVirtualCamera.Scale(oldScale) * weight;
                previousAngle = NormalizeEulerVectors(internalVirtualCamera.RotationEulers(startRotationEulers), previousAngle);
                newRotationEulers += previousAngle * weight;
                newViewportXMin += internalVirtualCamera.ViewportXMin(viewportXMinCurrent) * weight;
                newViewportYMin += internalVirtualCamera.ViewportYMin(viewportYMinCurrent) * weight;
                newViewportXMax += internalVirtualCamera.ViewportXMax(viewportXMaxCurrent) * weight;
                newViewportYMax += internalVirtualCamera.ViewportYMax(viewportYMaxCurrent) * weight;
                weightSummary = 1;
            }

            if (weightSummary > 0)
            {
                newFieldOfView /= weightSummary;
                newNearClipPlane /= weightSummary;
                newFarClipPlane /= weightSummary;
                newPosition /= weightSummary;
                newScale /= weightSummary;
                newRotationEulers /= weightSummary;
                newViewportXMin /= weightSummary;
                newViewportYMin /= weightSummary;
                newViewportXMax /= weightSummary;
                newViewportYMax /= weightSummary;
            }

            if (newPosition != oldPosition)
            {
                cam.transform.position = newPosition;
            }

            if (newScale != oldScale)
            {
                cam.transform.localScale = newScale;
            }

            if (newRotationEulers != startRotationEulers)
            {
                cam.transform.rotation = Quaternion.Euler(newRotationEulers);
            }

            if (newFieldOfView != fieldOfViewTan)
            {
                cam.fieldOfView = Mathf.Tan(newFieldOfView);
            }

            if (newNearClipPlane != oldNearClipPlane)
            {
                cam.nearClipPlane = newNearClipPlane;
            }

            if (newFarClipPlane != oldFarClipPlane)
            {
                cam.farClipPlane = newFarClipPlane;
            }

            if (newViewportXMin != viewportXMinCurrent || newViewportYMin != viewportYMinCurrent || newViewportXMax != viewportXMaxCurrent || newViewportYMax != viewportYMaxCurrent)
            {
                viewportXMinCurrent = newViewportXMin;
                viewportYMinCurrent = newViewportYMin;
                viewportXMaxCurrent = newViewportXMax;
                viewportYMaxCurrent = newViewportYMax;
                ViewportChanged(viewportXMinCurrent, viewportYMinCurrent, viewportXMaxCurrent, viewportYMaxCurrent);
            }

            if (weightSummary >= 1)
            {
                RefreshInternalVirtualCamera();
            }

            RefreshBorders(borderWeightSum);
        }

        private void ViewportChanged(float xmin, float ymin, float xmax, float ymax)
        {
            ViewportChangedAction(xmin, ymin, xmax, ymax);
        }

        private static Action<float, float, float, float> viewportChangedAction_;

        static void ViewportChangedAction(float xmin, float ymin, float xmax, float ymax)
        {
            viewportChangedAction_?.Invoke(xmin, ymin, xmax, ymax);
        }

        public static void RegisterViewportChangedAction(Action<float, float, float, float> _event)
        {
            viewportChangedAction_ -= _event;
            viewportChangedAction_ += _event;
        }

        public static void UnregisterViewportChangedAction(Action<float, float, float, float> _event)
        {
            viewportChangedAction_ -= _event;
        }

        public void UseVirtualCameraEffects(List<MassVirtualCameraEffect> virtualCameraEffects, float time)
        {
            int count = virtualCameraEffects.Count;
            if (count <= 0)
            {
                return;
            }

            Camera cam = cameraTarget;
            for (int i = 0; i < count; i++)
            {
                virtualCameraEffects[i].DoUpdateForCamera(cam, time);
            }
            for (int i = count - 1; i >= 0; i--)
            {
                if (virtualCameraEffects[i].IsFinished())
                {
                    virtualCameraEffects.RemoveAt(i);
                }
            }
        }

        public GameObject leftBorderObject;
        public GameObject rightBorderObject;
        public GameObject leftBorderOneWayTrigger;
        public GameObject rightBorderOneWayTrigger;

        public Vector3 borderObjectSize;

        public void RefreshBorders(float weightBorderSum)
        {
            if (weightBorderSum < 1)
            {
                MassUtils.SetActive(leftBorderObject, false);
                MassUtils.SetActive(rightBorderObject, false);
                return;// Without borders
            }

            MassUtils.SetActive(leftBorderObject, true);
            MassUtils.SetActive(rightBorderObject, true);

            float borderTriggerSize = 6f;
            float borderTriggerOffsetX = 0.05f;

            Camera cam = cameraTarget;
            Vector3 startPosition = cam.transform.position;

            if (leftBorderObject && leftBorderOneWayTrigger)
            {
                Ray ray = cam.ViewportPointToRay(new Vector3(viewportXMinCurrent, 0.5f, 0));
                float k = -ray.origin.x / ray.direction.x;
                Vector3 cross = ray.origin + k * ray.direction;

                leftBorderObject.transform.forward = cross - startPosition;
                leftBorderObject.transform.localScale = borderObjectSize;
                leftBorderObject.transform.position = cross;

                leftBorderOneWayTrigger.transform.forward = leftBorderObject.transform.forward;
                leftBorderOneWayTrigger.transform.localScale = new Vector3(borderTriggerSize * borderObjectSize.x, borderObjectSize.y, borderObjectSize.z);
                leftBorderOneWayTrigger.transform.position = cross - ((borderTriggerSize - 1) * 0.5f * borderObjectSize.x + borderTriggerOffsetX) * leftBorderOneWayTrigger.transform.right;
            }

            if (rightBorderObject && rightBorderOneWayTrigger)
            {
                Ray ray = cam.ViewportPointToRay(new Vector3(viewportXMaxCurrent, 0.5f, 0));
                float k = -ray.origin.x / ray.direction.x;
                Vector3 cross = ray.origin + k * ray.direction;

                rightBorderObject.transform.forward = cross - startPosition;
                rightBorderObject.transform.localScale = borderObjectSize;
                rightBorderObject.transform.position = cross;

                rightBorderOneWayTrigger.transform.forward = rightBorderObject.transform.forward;
                rightBorderOneWayTrigger.transform.localScale = new Vector3(borderTriggerSize * borderObjectSize.x, borderObjectSize.y, borderObjectSize.z);
                rightBorderOneWayTrigger.transform.position = cross + ((borderTriggerSize - 1) * 0.5f * borderObjectSize.x + borderTriggerOffsetX) * rightBorderOneWayTrigger.transform.right;
            }
        }
        //------------------------------------------------------

        private void RefreshInternalVirtualCamera()
        {
            internalVirtualCamera.Refresh(cameraTarget);
        }

        private InternalVirtualCamera internalVirtualCamera = new InternalVirtualCamera();

        public class InternalVirtualCamera : IVirtualCamera
        {
            private float fieldOfView;
            private float nearClipPlane;
            private float farClipPlane;
            private Vector3 position;
            private Vector3 scale;
            private Quaternion rotation;
            public void Refresh(Camera camera)
            {
                fieldOfView = camera.fieldOfView;
                nearClipPlane = camera.nearClipPlane;
                farClipPlane = camera.farClipPlane;
                position = camera.transform.position;
                scale = camera.transform.localScale;
                rotation = camera.transform.rotation;
            }

            public virtual float FieldOfView(float fieldOfView) { return this.fieldOfView; }
            public virtual float NearClipPlane(float nearClipPlane) { return this.nearClipPlane; }
            public virtual float FarClipPlane(float farClipPlane) { return this.farClipPlane; }
            public virtual Vector3 Position(Vector3 position) { return this.position; }
            public virtual Vector3 Scale(Vector3 scale) { return this.scale; }
            public virtual Vector3 RotationEulers(Vector3 rotationEulers) { return rotation.eulerAngles; }
            public virtual float ViewportXMin(float viewportXMin) { return 0; }
            public virtual float ViewportYMin(float viewportYMin) { return 0; }
            public virtual float ViewportXMax(float viewportXMax) { return 1; }
            public virtual float ViewportYMax(float viewportYMax) { return 1; }
        }

        //------------------------------------------------------

        public static void ForceRefreshCamera()
        {
            forceRefreshCameraAction?.Invoke();
        }

        private void _ForceRefreshCameraAction()
        {
            RefreshVirtualCameras(0);
        }

        private static Action forceRefreshCameraAction;
    }
}
