/*
 * Places a second sky mesh for the water reflection camera. LateUpdate casts that camera's forward
 * ray onto the plane x = -Xposition, scales this object to the frustum height, widened by aspect
 * and ScaleOffset, and caches its matrix in a static. Render draws sharedMesh with that matrix on
 * layer 1 for the reflection camera only. When Static is set, the current transform is cached
 * without moving.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Skybox
{
    [ExecuteInEditMode]
    public class UiSkyboxReflection : MonoBehaviour
    {
        public Vector3 ScaleOffset = Vector3.one;
        public float Xposition = 70;

        public Mesh sharedMesh;
        public Material sharedMaterial;
        public Vector3 PositionOffset;
        public bool Static;

        Plane SkyboxPlane;
        float LastFarClip;
        /// <summary>
        /// Most recently enabled instance; OnDisable clears it only if the disabling instance is
        /// still the current one.
        /// </summary>
        static UiSkyboxReflection RelfectionSkybox;

        /// <summary>
        /// Shared by all instances and written in LateUpdate, so Render uses whatever matrix was
        /// written last.
        /// </summary>
        static Matrix4x4 localToWorldMatrix;

        public static void Render()
        {
            if (RelfectionSkybox != null)
            {
                // Graphics.DrawMesh queues the mesh for the current frame only, so Render has to
                // be called every frame the sky should appear in the reflection.
                Graphics.DrawMesh(RelfectionSkybox.sharedMesh, localToWorldMatrix, RelfectionSkybox.sharedMaterial, 1, FX.WaterReflectionRenderer.Current.reflectionCamera);
            }
        }

        void OnEnable()
        {
            RelfectionSkybox = this;
            // LastFarClip still starts at 0, so LateUpdate rebuilds this plane once unless
            // Xposition is 0.
            this.SkyboxPlane = new Plane(Vector3.right, Vector3.left * Xposition);
        }
        void OnDisable()
        {
            if (RelfectionSkybox == this)
                RelfectionSkybox = null;
        }

        void LateUpdate()
        {
            if (FX.WaterReflectionRenderer.Current == null)
                return;

            if (Static)
            {
                localToWorldMatrix = this.transform.localToWorldMatrix;
                return;
            }

            if (LastFarClip != Xposition)
            {
                this.SkyboxPlane = new Plane(Vector3.right, Vector3.left * Xposition);
                LastFarClip = Xposition;
            }

            float distance = 0.0f;
            Ray ray = new Ray(FX.WaterReflectionRenderer.Current.reflectionCamera.transform.position, FX.WaterReflectionRenderer.Current.reflectionCamera.transform.forward);
            
            if (SkyboxPlane.Raycast(ray, out distance))
            {
                // The height uses the main skybox camera's field of view, but the pixel padding
                // uses the reflection camera's height. For example, d 70 with fov 60 gives h ≈
                // 80.8.
                var h = 2.0f * distance * Mathf.Tan(UiSkyboxCamera.SkyboxCamera.Cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                var dh = 2.0f / FX.WaterReflectionRenderer.Current.reflectionCamera.pixelHeight;
                var scale = Vector3.one * (h * (1 + dh));
                // The x scale is widened here by the main camera's aspect, because this mesh is
                // scaled directly.
                scale.x *= ScaleOffset.x * UiSkyboxCamera.SkyboxCamera.Cam.aspect; scale.y *= ScaleOffset.y; scale.z *= ScaleOffset.z;
                transform.localScale = scale;

                var q = ray.GetPoint(distance);
                // PositionOffset moves only the transform; the published position q stays on the
                // plane.
                transform.position = ray.GetPoint(distance) + PositionOffset;
                transform.localRotation = FX.WaterReflectionRenderer.Current.reflectionCamera.transform.rotation;

                // This is the same global UiSkybox sets, so whichever LateUpdate runs later in the
                // frame wins.
                Shader.SetGlobalVector("SkyboxWPosition", new Vector4(q.x, q.y, q.z, h));

                localToWorldMatrix = this.transform.localToWorldMatrix;
            }
        }
    }
}
