/*
 * Owns the scene-wide light probe proxy volume: the last instance to run Awake publishes itself
 * through static fields, and other components call it to point their renderers at its volume.
 * Character renderers are wired up on enable, while meshes and billboards are wired on request.
 * Volume refreshes run as one coroutine at a time on the current instance; a request that arrives
 * while one is running, or when none can start, sets a buffered flag that triggers another refresh
 * when the running one ends or the manager is re-enabled. A static full-shadows flag combines the
 * instance setting with the video settings and notifies listeners when its value changes.
 */
using System.Collections;
using System.Collections.Generic;
using FX;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.Rendering;
using Object = UnityEngine.Object;
using Debug = UnityEngine.Debug;
using UnityEngine.Rendering.PostProcessing;
using PostProcessManager = UnityEngine.Rendering.PostProcessing.PostProcessManager;

namespace LANSALIX
{
    [RequireComponent(typeof(LightProbeProxyVolume))]
    public class SceneLightingManager : MonoBehaviour
    {
        #region Variables
        
        /// <summary>
        /// Set by whichever instance ran Awake last. Unity's overloaded null check makes it compare
        /// equal to null once that instance is destroyed.
        /// </summary>
        public static SceneLightingManager Current;
        public static GameObject CurrentGo;
        public static Transform CurrentTransform;
        [HideInInspector]
        public LightProbeProxyVolume Volume;
        private DynamicPlatform[] DynPlatforms;

        [HideInInspector]
        public List<LightProbeGroup> AllProbes = new List<LightProbeGroup>();
        [HideInInspector]
        public List<LightProbeGroup> CustomLightProbes;
        private Bounds CombinedBounds;
        [Header("Base")]
        public float GroundOffset = 0.01f;
        public float WidthResolution = 1f;
        public float UndergroundDistance = 0.5f;
        public float HeightDistance = 3f;
        public int HeightSteps = 3;
        public float DepthResolution = 1f;

        [Header("Platform offset")]
        public float OffsetDistance = 1f;
        public int OffsetSteps = 1;
        
        [Header("Background")]
        public float BackgroundDistance = 4f;
        public int BackgroundSteps = 2;
        
        [Header("Foreground")]
        public float ForegroundDistance = 4f;
        public int ForegroundSteps = 2;
        
        [Header("Lighting")]
        public bool LeaveDynamicAnchor;
        /// <summary>
        /// Copied into DrawFullShadows in Awake.
        /// </summary>
        public bool FullShadows;
        public DynamicPlatform.MaterialType DefaultMaterialType;

        private static bool _FullShadows = false;
        public static bool DrawFullShadows
        {
            get => _FullShadows;
            // The value is forced to true when Video_HeroShadows is 2 or more. Listeners fire only
            // on an actual change, for example false to true, and not when the same value is
            // assigned again.
            private set
            {
                var oldValue = _FullShadows;
                _FullShadows = value || Settings.Values.Video_HeroShadows >= 2;
                if(oldValue != _FullShadows)
                    OnFullShadowsChange?.Invoke();
            }
        }
        
        private static System.Action OnFullShadowsChange;
        
        private bool IsAutomatic;
        
        private static Coroutine UpdatingVolumesTask;
        
        private static readonly LightProbeUsage DefaultLightProbeUsage = LightProbeUsage.UseProxyVolume;
        private static bool TaskBuffored = false;
        
        #endregion
        
        /// <summary>
        /// Delegates are not deduplicated, so adding the same action twice makes it run twice per
        /// change, and each removal takes off one copy.
        /// </summary>
        public static void RegisterFullShadowsChange(System.Action e)
        {
            OnFullShadowsChange += e;
        }
        
        public static void UnregisterFullShadowsChange(System.Action e)
        {
            OnFullShadowsChange -= e;
        }

        /// <summary>
        /// Falls back to Dirt when no manager is live, so callers always get a material type.
        /// </summary>
        public static DynamicPlatform.MaterialType GetDefaultMaterial()
        {
            if (Current)
                return Current.DefaultMaterialType;
            return DynamicPlatform.MaterialType.Dirt;
        }
        
        /// <summary>
        /// The static fields are set first so the DrawFullShadows setter and later static calls see
        /// this instance. Assigning DrawFullShadows here can already notify listeners. IsAutomatic
        /// is read only once, here.
        /// </summary>
        private void Awake()
        {
            Current = this;
            CurrentGo = gameObject;
            CurrentTransform = transform;
            DrawFullShadows = Current.FullShadows;
            
            if (Volume == null)
            {
                Volume = GetComponent<LightProbeProxyVolume>();
            }

            // Set diferent updating
            IsAutomatic = Volume.refreshMode == LightProbeProxyVolume.RefreshMode.Automatic;
            
            // Every post-process settings update then requests a volume refresh through
            // UpdateVolumesTask.
            PostProcessManager.RegisterActionUpdateSettings(ActionUpdateSettings);
        }

        private static void ActionUpdateSettings()
        {
            UpdateVolumesTask();
        }

        private void OnEnable()
        {
            // Assign all characters
            foreach (var c in CharacterFxManager.AllCharacterFx)
            {
                // AssignCharacter reads CurrentGo, which Awake has already set.
                AssignCharacter(c);
            }
            
            // Update Volumes Task
            if (TaskBuffored)
            {
                // Replays a refresh that was requested while no coroutine could run, for example
                // one that was interrupted by OnDisable.
                UpdateVolumesTask();
            }
        }

        private void OnDisable()
        {
            // Disabling stops this object's coroutines, so a running refresh is replayed on enable.
            if (Current == this && UpdatingVolumesTask != null)
            {
                // Clearing the handle lets UpdateVolumesTask start a fresh coroutine later,
                // instead of treating the stopped one as still running.
                UpdatingVolumesTask = null;
                TaskBuffored = true;
            }
        }

        private void OnDestroy()
        {
            if (UpdatingVolumesTask != null)
            {
                StopCoroutine(UpdatingVolumesTask);
                // The handle is static, so clearing it lets a later manager start its own refresh.
                UpdatingVolumesTask = null;
            }
        }

        #region Custom renderers

        /// <summary>
        /// Regular renderers and skins get the same setup. Each is anchored to the character's own
        /// transform rather than to the manager.
        /// </summary>
        public void AssignCharacter(CharacterFxManager Cfm)
        {
            for (int x = 0; x < Cfm.Renderers.Length; x++)
            {
                Cfm.Renderers[x].lightProbeUsage = DefaultLightProbeUsage;
                // DefaultLightProbeUsage is fixed to UseProxyVolume, so these conditionals always
                // pick the proxy-volume branch.
                Cfm.Renderers[x].lightProbeProxyVolumeOverride =
                    DefaultLightProbeUsage == LightProbeUsage.UseProxyVolume ? CurrentGo : null;
                Cfm.Renderers[x].probeAnchor = DefaultLightProbeUsage == LightProbeUsage.UseProxyVolume
                    ? Cfm.transform
                    : null;
            }

            for (int x = 0; x < Cfm.Skins.Length; x++)
            {
                Cfm.Skins[x].lightProbeUsage = DefaultLightProbeUsage;
                Cfm.Skins[x].lightProbeProxyVolumeOverride =
                    DefaultLightProbeUsage == LightProbeUsage.UseProxyVolume ? CurrentGo : null;
                Cfm.Skins[x].probeAnchor = DefaultLightProbeUsage == LightProbeUsage.UseProxyVolume
                    ? Cfm.transform
                    : null;
            }
        }

        /// <summary>
        /// Null entries are skipped. Renderers with an OptimizedTree keep their own light probe
        /// usage and are redirected to this volume only if they already use a proxy volume; every
        /// other renderer is forced onto the proxy volume.
        /// </summary>
        public void AssignProbeVolumeToRenderers(MeshRenderer[] AllRends)
        {
            for (int x = 0; x < AllRends.Length; x++)
            {
                if (AllRends[x] == null)
                    continue;

                if (AllRends[x].gameObject.GetComponent<OptimizedTree>())
                {
                    if (AllRends[x].lightProbeUsage == LightProbeUsage.UseProxyVolume)
                    {
                        AllRends[x].lightProbeProxyVolumeOverride =
                            DefaultLightProbeUsage == LightProbeUsage.UseProxyVolume ? CurrentGo : null;
                        // Re-anchors to the manager's transform unless LeaveDynamicAnchor is set
                        // and the renderer is not statically batched.
                        if (!LeaveDynamicAnchor || AllRends[x].isPartOfStaticBatch)
                        {
                            AllRends[x].probeAnchor = DefaultLightProbeUsage == LightProbeUsage.UseProxyVolume
                                ? CurrentTransform
                                : null;
                        }
                    }

                    // Tree renderers stop here so the general setup below does not overwrite their
                    // probe usage.
                    continue;
                }

                AllRends[x].lightProbeUsage = DefaultLightProbeUsage;
                AllRends[x].lightProbeProxyVolumeOverride =
                    DefaultLightProbeUsage == LightProbeUsage.UseProxyVolume ? CurrentGo : null;
                if (!LeaveDynamicAnchor   || AllRends[x].isPartOfStaticBatch)
                {
                    AllRends[x].probeAnchor = DefaultLightProbeUsage == LightProbeUsage.UseProxyVolume
                        ? CurrentTransform
                        : null;
                }
            }
        }

        /// <summary>
        /// Applies the same rules as the non-tree path for mesh renderers: null entries are skipped
        /// and probe usage is forced onto the proxy volume.
        /// </summary>
        public void AssignProbeVolumeToBillboards(BillboardRenderer[] Billboards)
        {
            for (int x = 0; x < Billboards.Length; x++)
            {
                if (Billboards[x] == null)
                    continue;

                Billboards[x].lightProbeUsage = DefaultLightProbeUsage;
                Billboards[x].lightProbeProxyVolumeOverride =
                    DefaultLightProbeUsage == LightProbeUsage.UseProxyVolume ? CurrentGo : null;
                if (!LeaveDynamicAnchor || Billboards[x].isPartOfStaticBatch)
                {
                    Billboards[x].probeAnchor = DefaultLightProbeUsage == LightProbeUsage.UseProxyVolume
                        ? CurrentTransform
                        : null;
                }
            }
        }

        #endregion

        #region Volume updating

        /// <summary>
        /// Returns null when no manager is live, including when Current has been destroyed.
        /// </summary>
        public static LightProbeProxyVolume GetProxyVolume()
        {
            if (Current == null)
            {
                return null;
            }
    
            return Current.Volume;
        }

        public static void SetVolume(bool on)
        {

        }

        /// <summary>
        /// Starts at most one refresh coroutine, hosted on Current. Otherwise it only sets
        /// TaskBuffored: for example, two calls in one frame start a single coroutine, and the
        /// second request is replayed when that coroutine finishes.
        /// </summary>
        public static void UpdateVolumesTask()
        {
            if (Current != null && UpdatingVolumesTask == null)
            {
                TaskBuffored = false;
                // Every path through the coroutine yields before it clears the handle, so this
                // assignment always happens first.
                UpdatingVolumesTask = Current.StartCoroutine(Current.UpdatingVolumes());
                return;
            }
            
            TaskBuffored = true;
        }
        
        /// <summary>
        /// A volume with manual refresh is updated after waiting for end of frame; an automatic one
        /// skips that step. Tree proxy volumes are refreshed next, before the handle is released.
        /// </summary>
        IEnumerator UpdatingVolumes()
        {
            if (!IsAutomatic)
            {
                yield return new WaitForEndOfFrame();
                Volume.Update();
            }

            yield return OptimizedTreeManager.UpdateAllTreeProxyVolume();

            // The handle is cleared first so the buffered call below starts a new coroutine
            // instead of only setting the flag again.
            UpdatingVolumesTask = null;
            if(TaskBuffored)
                UpdateVolumesTask();
        }
        
        #endregion
    }
}
