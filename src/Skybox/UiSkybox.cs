/*
 * Keeps this object on a vertical sky plane at x = -Xposition, sized to fill the skybox camera's
 * view, and fills the SkyQuad material. Each LateUpdate casts the forward ray of the static
 * UiSkyboxCamera.SkyboxCamera onto the plane, scales this object to the frustum height there and
 * publishes the hit point and height as the global SkyboxWPosition. UpdateMaterial runs on enable,
 * from UpdateSkyboxPlane and on resolution-change events registered with MassPack. It divides
 * every color by one shared exposure, then writes the colors, band heights and sun texture
 * transform to the quad's shared material. Both paths do nothing until an enabled UiSkyboxCamera
 * has set SkyboxCamera.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.Events;

namespace Skybox
{
    /// <summary>
    /// ExecuteInEditMode makes OnEnable, LateUpdate and the material updates run in the editor as
    /// well.
    /// </summary>
    [ExecuteInEditMode]
    public class UiSkybox : MonoBehaviour
    {
        public MeshRenderer SkyQuad;
        public Vector3 SunScale = Vector3.one;
        /// <summary>
        /// The plane passes through (-Xposition, 0, 0) with normal +x, so this value sets how far
        /// along negative x the sky sits.
        /// </summary>
        public float Xposition = 70;
        /// <summary>
        /// When true, LateUpdate leaves the transform where it is.
        /// </summary>
        public bool Stationary = false;

        private static readonly int SHADER_HORIZONWORLDY = Shader.PropertyToID("HorizonWorldY");
        private static readonly int SHADER_HORIZONPOSITION = Shader.PropertyToID("SkyboxWPosition");

        public static readonly int SHADER_SunColorLight = Shader.PropertyToID("_SunColorLight");
        public static readonly int SHADER_SunColorDark = Shader.PropertyToID("_SunColorDark");

        /// <summary>
        /// Indices are shifted by one: SkyColorN and HeigthN feed the shader's _Color(N+1) and
        /// _Height(N+1).
        /// </summary>
        public static readonly int SHADER_Color5 = Shader.PropertyToID("_Color5");
        public static readonly int SHADER_Color4 = Shader.PropertyToID("_Color4");
        public static readonly int SHADER_Color3 = Shader.PropertyToID("_Color3");
        public static readonly int SHADER_Color2 = Shader.PropertyToID("_Color2");
        public static readonly int SHADER_Color1 = Shader.PropertyToID("_Color1");

        public static readonly int SHADER_Height5 = Shader.PropertyToID("_Height5");
        public static readonly int SHADER_Height4 = Shader.PropertyToID("_Height4");
        public static readonly int SHADER_Height3 = Shader.PropertyToID("_Height3");
        public static readonly int SHADER_Height2 = Shader.PropertyToID("_Height2");
        public static readonly int SHADER_Height1 = Shader.PropertyToID("_Height1");

        public static readonly int SHADER_CloudsPersColorLight = Shader.PropertyToID("_CloudsPersColorLight");
        public static readonly int SHADER_CloudsPersColorDark = Shader.PropertyToID("_CloudsPersColorDark");

        public static readonly int SHADER_CloudsPers2ColorLight = Shader.PropertyToID("_CloudsPers2ColorLight");
        public static readonly int SHADER_CloudsPers2ColorDark = Shader.PropertyToID("_CloudsPers2ColorDark");

        public static readonly int SHADER_MountainsColorLight = Shader.PropertyToID("_MountainsColorLight");
        public static readonly int SHADER_MountainsColorDark = Shader.PropertyToID("_MountainsColorDark");

        public static readonly int SHADER_Exposure = Shader.PropertyToID("_Exposure");

        public static readonly int SHADER_SunTex = Shader.PropertyToID("_SunTex");


        /// <summary>
        /// HDR colors with no alpha picker. Any component above 1 raises the shared exposure in
        /// UpdateMaterial.
        /// </summary>
        [ColorUsage(false, true)]
        public Color SunColorLight;
        [ColorUsage(false, true)]
        public Color SunColorDark;

        [ColorUsage(false, true)]
        public Color SkyColor4;
        [ColorUsage(false, true)]
        public Color SkyColor3;
        [ColorUsage(false, true)]
        public Color SkyColor2;
        [ColorUsage(false, true)]
        public Color SkyColor1;
        [ColorUsage(false, true)]
        public Color SkyColor0;

        /// <summary>
        /// Band heights. UpdateSkyboxPlane keeps them ascending, and the gizmos draw height 0 at
        /// the quad's local y -0.5.
        /// </summary>
        [Range(0f, 1.5f)]
        public float Heigth4;
        [Range(0f, 1.5f)]
        public float Heigth3;
        [Range(0f, 1.5f)]
        public float Heigth2;
        [Range(0f, 1.5f)]
        public float Heigth1;
        [Range(0f, 1.5f)]
        public float Heigth0;

        [ColorUsage(false, true)]
        public Color CloudsPerspectiveColorLight;
        [ColorUsage(false, true)]
        public Color CloudsPerspectiveColorDark;

        [ColorUsage(false, true)]
        public Color CloudsPerspective2ColorLight;
        [ColorUsage(false, true)]
        public Color CloudsPerspective2ColorDark;

        [ColorUsage(false, true)]
        public Color MountainsColorLight;
        [ColorUsage(false, true)]
        public Color MountainsColorDark;

        /// <summary>
        /// Sun center in this object's local space; it is also where the red gizmo box is drawn.
        /// </summary>
        public Vector3 SunPosition;

        Plane SkyboxPlane;
        /// <summary>
        /// Xposition at the last plane rebuild. It starts at 0, so the first LateUpdate rebuilds
        /// the plane unless Xposition is 0.
        /// </summary>
        float LastFarClip;

        const float SunSize = 0.02f;

     
        void OnEnable()
        {
            UpdateSkyboxPlane();
            // Paired with the removal in OnDisable, so a disabled skybox stops reacting to
            // resolution changes.
            MassPack.AddEventResolutionChange(EventResolutionChange);
        }

        void OnDisable()
        {
            MassPack.RemoveEventResolutionChange(EventResolutionChange);
        }

        void EventResolutionChange()
        {
            UpdateMaterial();
        }

        public void UpdateSkyboxPlane()
        {
            // Each height is clamped between the one below it and 1.5 so bands cannot cross. For
            // example, Heigth0 0.4 with Heigth1 0.2 turns Heigth1 into 0.4; Heigth0 is limited
            // only by its Range.
            Heigth1 = Mathf.Clamp(Heigth1, Heigth0, 1.5f);
            Heigth2 = Mathf.Clamp(Heigth2, Heigth1, 1.5f);
            Heigth3 = Mathf.Clamp(Heigth3, Heigth2, 1.5f);
            Heigth4 = Mathf.Clamp(Heigth4, Heigth3, 1.5f);

            SkyboxPlane = new Plane(Vector3.right, Vector3.left * Xposition);
            UpdateMaterial();
        }

        void LateUpdate()
        {
            // With no camera registered, or when Stationary, the last transform is kept.
            if (UiSkyboxCamera.SkyboxCamera == null || Stationary)
                return;

            // Rebuilding only when Xposition changes avoids a new plane every frame.
            if (LastFarClip != Xposition)
            {
                this.SkyboxPlane = new Plane(Vector3.right, Vector3.left * Xposition);
                LastFarClip = Xposition;
            }

            float distance = 0.0f;
            Ray ray = new Ray(UiSkyboxCamera.SkyboxCamera.Tr.position, UiSkyboxCamera.SkyboxCamera.Tr.forward);
            
            // Raycast fails when the camera looks parallel to the plane or away from it; nothing
            // is updated that frame.
            if (SkyboxPlane.Raycast(ray, out distance))
            {
                // Full frustum height at the hit distance, 2·d·tan(fov/2). For example, d 70 with
                // fov 60 gives about 80.8.
                var h = 2.0f * distance * Mathf.Tan(UiSkyboxCamera.SkyboxCamera.Cam.fieldOfView * 0.5f * Mathf.Deg2Rad);
                // Two pixels as a fraction of screen height. At 1080 pixels, dh ≈ 0.00185, so the
                // size grows to about 80.95, roughly one pixel per edge.
                var dh = 2.0f / UiSkyboxCamera.SkyboxCamera.Cam.pixelHeight;
                // The scale is uniform. Horizontal fit comes from SkyQuad's own x scale, set to
                // the aspect in UpdateSkyboxScale.
                transform.localScale = Vector3.one * (h * (1 + dh));

                var q = ray.GetPoint(distance);
                transform.position = q;
                // Copying the camera rotation keeps the quad facing the camera.
                transform.localRotation = UiSkyboxCamera.SkyboxCamera.Tr.rotation;

                // The w component carries the frustum height h.
                Shader.SetGlobalVector(SHADER_HORIZONPOSITION, new Vector4(q.x, q.y, q.z, h));

                Vector2 horizonWorldY = Vector2.zero;

                horizonWorldY.x = q.y - h * 0.5f;
                horizonWorldY.x = q.y + h * 0.5f;
            }
        }

        void UpdateSkyboxScale()
        {
            if (SkyQuad == null || UiSkyboxCamera.SkyboxCamera == null)
                return;

            // Setting the x scale to the aspect makes a unit-height quad under this scaled parent
            // span the view width; 16:9 gives about 1.78.
            SkyQuad.transform.localScale = new Vector3(UiSkyboxCamera.SkyboxCamera.Cam.aspect, 1, 1);
        }

        public void UpdateMaterial()
        {
            if (SkyQuad == null || UiSkyboxCamera.SkyboxCamera == null)
                return;

            UpdateSkyboxScale();

            // The exposure is the largest component across all thirteen colors.
            var maxexpose = (new float[]
            {
                SunColorLight.maxColorComponent,SunColorDark.maxColorComponent,
                SkyColor4.maxColorComponent,SkyColor3.maxColorComponent,SkyColor2.maxColorComponent,SkyColor1.maxColorComponent,SkyColor0.maxColorComponent,
                CloudsPerspectiveColorLight.maxColorComponent,CloudsPerspectiveColorDark.maxColorComponent,
                CloudsPerspective2ColorLight.maxColorComponent,CloudsPerspective2ColorDark.maxColorComponent,
                MountainsColorLight.maxColorComponent,MountainsColorDark.maxColorComponent
            }).Max();

            // Values below 1 are raised to 1, so ordinary colors are not brightened; values above
            // 15 are capped at 15.
            var exposure = Mathf.Clamp(maxexpose, 1f, 15f);
            // sharedMaterial is edited directly, so every renderer using it changes, and in the
            // editor the material asset itself changes.
            var mat = SkyQuad.sharedMaterial;

            mat.SetColor(SHADER_SunColorLight, ClampColor(SunColorLight, exposure));
            mat.SetColor(SHADER_SunColorDark, ClampColor(SunColorDark, exposure));

            mat.SetColor(SHADER_Color5, ClampColor(SkyColor4, exposure));
            mat.SetColor(SHADER_Color4, ClampColor(SkyColor3, exposure));
            mat.SetColor(SHADER_Color3, ClampColor(SkyColor2, exposure));
            mat.SetColor(SHADER_Color2, ClampColor(SkyColor1, exposure));
            mat.SetColor(SHADER_Color1, ClampColor(SkyColor0, exposure));

            mat.SetFloat(SHADER_Height5, Heigth4);
            mat.SetFloat(SHADER_Height4, Heigth3);
            mat.SetFloat(SHADER_Height3, Heigth2);
            mat.SetFloat(SHADER_Height2, Heigth1);
            mat.SetFloat(SHADER_Height1, Heigth0);

            mat.SetColor(SHADER_CloudsPersColorLight, ClampColor(CloudsPerspectiveColorLight, exposure));
            mat.SetColor(SHADER_CloudsPersColorDark, ClampColor(CloudsPerspectiveColorDark, exposure));

            mat.SetColor(SHADER_CloudsPers2ColorLight, ClampColor(CloudsPerspective2ColorLight, exposure));
            mat.SetColor(SHADER_CloudsPers2ColorDark, ClampColor(CloudsPerspective2ColorDark, exposure));

            mat.SetColor(SHADER_MountainsColorLight, ClampColor(MountainsColorLight, exposure));
            mat.SetColor(SHADER_MountainsColorDark, ClampColor(MountainsColorDark, exposure));

            mat.SetFloat(SHADER_Exposure, exposure);



            // Sun size relative to the quad's scale; the tiling is its reciprocal. For example,
            // SunScale.x 0.1 with quad x scale 1.78 gives 0.056, so tiling is about 17.8.
            var scale = new Vector3(SunScale.x / SkyQuad.transform.localScale.x, SunScale.y / SkyQuad.transform.localScale.y, 1);
            mat.SetTextureScale(SHADER_SunTex, new Vector2(1f / scale.x, 1f / scale.y));

            var sunPos = transform.TransformPoint(SunPosition);
            // Sun center and size are taken to world space through this object's transform and
            // lossy scale.
            var sunScale = new Vector3(SunScale.x * transform.lossyScale.x, SunScale.y * transform.lossyScale.y, 1);

            // Steps back 1 along world x, half the height along y and half the width along z to
            // reach the sun's corner, then converts that point into quad-local space.
            var sunPos2 = SkyQuad.transform.InverseTransformPoint(sunPos - new Vector3(1, sunScale.y * 0.5f, sunScale.x * 0.5f));

            // The 0.5 shift moves the quad's centred local coordinate into 0..1, and dividing by
            // scale matches the tiling, so the texture origin lands on the sun's corner.
            mat.SetTextureOffset(SHADER_SunTex, new Vector2((-sunPos2.x - 0.5f) / scale.x, (-sunPos2.y - 0.5f) / scale.y));
            
        }
        /// <summary>
        /// Draws a red box for the sun in this object's space. It also draws an opaque cube in
        /// SkyQuad space at the left edge (x -0.5) for each band height, colored like its band.
        /// </summary>
        void OnDrawGizmos()
        {
            if (SkyQuad == null)
                return;

            var col = new Color(1f, 0, 0, 1f);

            Gizmos.matrix = this.transform.localToWorldMatrix;
            Gizmos.color = col;
            Gizmos.DrawWireCube(SunPosition, SunScale);




            Gizmos.matrix = SkyQuad.transform.localToWorldMatrix;
            Vector3 rectSize = new Vector3(0.1f, 0.005f, 0.005f);

            
            Gizmos.color = new Color(SkyColor0.r, SkyColor0.g, SkyColor0.b, 1f);
            var p = Vector3.up * (Heigth0 - 0.5f) + Vector3.left * 0.5f;
            Gizmos.DrawCube(p, rectSize);
            Gizmos.DrawWireCube(p, rectSize);
            
            Gizmos.color = new Color(SkyColor1.r, SkyColor1.g, SkyColor1.b, 1f);
            var p1 = Vector3.up * (Heigth1 - 0.5f) + Vector3.left * 0.5f;
            Gizmos.DrawCube(p1, rectSize);
            Gizmos.DrawWireCube(p1, rectSize);
            
            Gizmos.color = new Color(SkyColor2.r, SkyColor2.g, SkyColor2.b, 1f);
            var p2 = Vector3.up * (Heigth2 - 0.5f) + Vector3.left * 0.5f;
            Gizmos.DrawCube(p2, rectSize);
            Gizmos.DrawWireCube(p2, rectSize);

            Gizmos.color = new Color(SkyColor3.r, SkyColor3.g, SkyColor3.b, 1f);
            var p3 = Vector3.up * (Heigth3 - 0.5f) + Vector3.left * 0.5f;
            Gizmos.DrawCube(p3, rectSize);
            Gizmos.DrawWireCube(p3, rectSize);

            Gizmos.color = new Color(SkyColor4.r, SkyColor4.g, SkyColor4.b, 1f);
            var p4 = Vector3.up * (Heigth4 - 0.5f) + Vector3.left * 0.5f;
            Gizmos.DrawCube(p4, rectSize);
            Gizmos.DrawWireCube(p4, rectSize);
        }

        /// <summary>
        /// Divides RGB by the exposure in linear space and returns the result in gamma space,
        /// leaving alpha unchanged; exposure 1 returns the color as it was.
        /// </summary>
        Color ClampColor(Color source, float exposure)
        {
            source = source.linear;
            return new Color(source.r / exposure, source.g / exposure, source.b / exposure, source.a).gamma;
        }
    }
}
