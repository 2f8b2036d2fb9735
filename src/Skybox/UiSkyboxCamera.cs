/*
 * On enable, registers itself as the static SkyboxCamera that the skybox scripts read. Before
 * culling it publishes its transform matrices as globals and renders blob shadows and instanced
 * trees. Hero shadows are drawn through ShadowsCam only when the hero-shadow setting is above zero
 * and full shadows are off. Each Update caches position and forward in statics and recomputes
 * CamVisibilityRange, which VisibilityRange reads.
 */
using UnityEngine;
using UnityEngine.Events;

namespace Skybox
{
    [ExecuteInEditMode]
    public class UiSkyboxCamera : MonoBehaviour
    {
        public Camera ShadowsCam;
        /// <summary>
        /// The most recently enabled instance wins; nothing clears it on disable.
        /// </summary>
        public static UiSkyboxCamera SkyboxCamera;
        public Camera Cam;
        public Transform Tr;



        [Header("Bloobs")]
        public Mesh BloobMesh;
        public Material BloobMaterial;

        static int WorldToCamera = Shader.PropertyToID("_GameWorldToCamera");
        static int CameraToWorld = Shader.PropertyToID("_GameCameraToWorld");

        private static Vector3 lastPosition = Vector3.zero;
        private static Vector3 lastForward = Vector3.zero;
        /// <summary>
        /// Holds the world z at the bottom-left (x) and bottom-right (y) screen corners, sampled at
        /// the depth used in Update.
        /// </summary>
        private static Vector2 _CamVisibilityRange = Vector2.zero;

        public static Vector2 CamVisibilityRange { get { return _CamVisibilityRange; } }
        public static Vector3 position { get { return LastPosition; } }

        public static Vector3 forward { get { return LastForward; } }

        public static Vector3 LastForward { get => lastForward; set => lastForward = value; }
        public static Vector3 LastPosition { get => lastPosition; set => lastPosition = value; }

        private int resId;


        void OnEnable()
        {
            // Cam and Tr are set here; the other methods use them without a null check.
            Cam = GetComponent<Camera>();
            Tr = transform;
            SkyboxCamera = this;
            BlobShadowDecal.Init(BloobMesh, BloobMaterial);
        }
        
        /// <summary>
        /// OnPreCull runs only when this script sits on a camera, once per cull of that camera.
        /// </summary>
        void OnPreCull()
        {
            
            // These are the transform's matrices, which, unlike Camera.worldToCameraMatrix, do not
            // flip z.
            Shader.SetGlobalMatrix(WorldToCamera, Tr.worldToLocalMatrix);
            Shader.SetGlobalMatrix(CameraToWorld, Tr.localToWorldMatrix);

            BlobShadowDecal.RenderBloobs();

            LANSALIX.OptimizedTreeManager.RenderInstanced();

            
            if (SolvaVo.FreeBlades.Settings.Values.Video_HeroShadows > 0 && !LANSALIX.SceneLightingManager.DrawFullShadows)
            {
                FX.WaterReflectionRenderer.RenderHeroes(isShadow: true, ShadowsCam);
            }
        }

        void Update()
        {
            LastPosition = Tr.position;
            LastForward = Tr.forward;

            // The sample depth is -position.x - 2; for example, a camera at x -20 samples at depth
            // 18.
            _CamVisibilityRange.x = Cam.ScreenToWorldPoint(new Vector3(0, 0, -LastPosition.x - 2f)).z;
            _CamVisibilityRange.y = Cam.ScreenToWorldPoint(new Vector3(Cam.pixelWidth, 0, -LastPosition.x - 2f)).z;
        }
    }

}
