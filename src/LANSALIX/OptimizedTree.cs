/*
 * Marks a tree renderer for instanced drawing. While enabled it sits in AllExistingTrees. On
 * Start, unless IgnoreInstancing is set, it records its mesh and materials in TreeRenderers under
 * AssetPath, strips its own materials in play mode and captures its matrix. Visibility callbacks
 * then add it to or remove it from OptimizedTreeManager under GetKey, sampling light probes at its
 * bounds centre the first time it is added. The Added flag remembers a visibility change that
 * arrives before Start, so Init can register the tree once it is ready.
 */
using UnityEngine.Rendering;
using System.Collections.Generic;
using UnityEngine;

namespace LANSALIX
{
    [ExecuteInEditMode]
    [PreferBinarySerialization]
    public class OptimizedTree : MonoBehaviour
    {
        /// <summary>
        /// Every enabled tree, visible or not; the manager's probe refresh walks this set.
        /// </summary>
        public static HashSet<OptimizedTree> AllExistingTrees = new HashSet<OptimizedTree>();

        /// <summary>
        /// One entry per AssetPath, filled by the first tree of that path to initialise. Later
        /// trees reuse that mesh and those materials even if their own differ.
        /// </summary>
        public static Dictionary<string, RendererValues> TreeRenderers = new Dictionary<string, RendererValues>(32);

        public struct RendererValues
        {
            public Mesh SharedMesh;
            public Material[] SharedMaterials;
            public ShadowCastingMode ShadowMode;
            public int SubMeshCount;

            public RendererValues(MeshFilter mf, MeshRenderer mr)
            {
                SharedMesh = mf.sharedMesh;
                SharedMaterials = mr.sharedMaterials;
                ShadowMode = mr.shadowCastingMode;
                // Takes the smaller of the submesh and material counts. For example, 3 submeshes
                // with 2 materials gives 2, so drawing never indexes past the materials.
                SubMeshCount = SharedMesh.subMeshCount < SharedMaterials.Length ? SharedMesh.subMeshCount : SharedMaterials.Length;
                MaterialsSetup();
            }

            /// <summary>
            /// Fills a struct copy, so the caller must store it back in the dictionary, as Init
            /// does.
            /// </summary>
            public void Set(MeshFilter mf, MeshRenderer mr)
            {
                SharedMesh = mf.sharedMesh;
                SharedMaterials = mr.sharedMaterials;
                ShadowMode = mr.shadowCastingMode;
                SubMeshCount = SharedMesh.subMeshCount < SharedMaterials.Length ? SharedMesh.subMeshCount : SharedMaterials.Length;
                MaterialsSetup();
            }

            void MaterialsSetup()
            {
            }

            public bool IsValid()
            {
                // An entry whose mesh is gone is refilled by the next tree of that path to
                // initialise.
                return SharedMesh != null;
            }
        }

        /// <summary>
        /// Don't batch this into GPU Instancing. Will be left as individual instance
        /// </summary>
        [Tooltip("Don't batch this into GPU Instancing. Will be left as individual instance")]
        public bool IgnoreInstancing = false;
        
        public bool Optimized = false;

        public GameObject ConnectedTo;

        /// <summary>
        /// Should shadows be rendered. Disable this option if shadow is not visible to reduce GPU calculations.
        /// </summary>
        [Tooltip("Should shadows be rendered. Disable this option if shadow is not visible to reduce GPU calculations.")]
        public bool DrawShadows = false;

        [System.NonSerialized] public ShadowCastingMode InstanceDrawShadows;

        [System.NonSerialized] private MeshRenderer _Rend;
        /// <summary>
        /// Looks up the MeshRenderer on first access and caches it.
        /// </summary>
        public MeshRenderer Rend { get { if (_Rend == null) { _Rend = GetComponent<MeshRenderer>(); } return _Rend; } }

        /// <summary>
        /// Copied per instance by the manager's bake; TreeScale is sent to the shader as its
        /// reciprocal.
        /// </summary>
        public float TreeScale = 1;
        public float PositionOffset;

        public Material[] Switch = new Material[0];

        public string AssetPath;

        /// <summary>
        /// Not serialized, so after a load the probes are sampled again the first time the tree is
        /// added.
        /// </summary>
        [System.NonSerialized] public bool HasProbes;

        public SphericalHarmonicsL2 Probe;
        public Vector4 OcclusionProbe;
        
        /// <summary>
        /// Captured in Init only, so later moves of the transform do not reach the instanced draw.
        /// </summary>
        public Matrix4x4 LocalToWorld;

        private bool Initialised;

        /// <summary>
        /// Records a visibility request that came before Init, so Init can register the tree
        /// afterwards.
        /// </summary>
        private bool Added;

        private void OnEnable()
        {
            AllExistingTrees.Add(this);
        }

        private void OnDisable()
        {
            // Leaves the manager's batch before leaving the global set.
            RemoveVisible();
            AllExistingTrees.Remove(this);
        }

        public string GetKey
        {
            get
            {
                // Trees with and without shadows batch under separate keys, such as "X" and
                // "X_Shadows", because shadow mode is set per batch.
                if (DrawShadows)
                {
                    return AssetPath + "_Shadows";
                }
                return AssetPath;
            }
        }

        private void Start()
        {
            // Trees that ignore instancing never initialise, so Add/RemoveVisible only flip Added
            // for them and they keep their own materials.
            if (!IgnoreInstancing)
            {
                Init();
            }
        }

        private void Init()
        {
            if (!Initialised)
            {
                // Keyed by AssetPath rather than GetKey, so the shadow and no-shadow variants
                // share one entry.
                if (!TreeRenderers.TryGetValue(AssetPath, out RendererValues v))
                {
                    TreeRenderers.Add(AssetPath, new RendererValues(GetComponent<MeshFilter>(), Rend));
                }
                else if (!v.IsValid())
                {
                    v.Set(GetComponent<MeshFilter>(), Rend);
                    TreeRenderers[AssetPath] = v;
                }

                // Stripping the materials stops the renderer drawing the tree itself. The renderer
                // stays enabled, so visibility callbacks still fire and the instanced batch does
                // the drawing. Only done in play mode, so edit mode never saves the stripped renderer.
                if (Application.isPlaying)
                {
                    Rend.sharedMaterials = new Material[0];
                }
            }

            LocalToWorld = transform.localToWorldMatrix;

            Initialised = true;

            // Registers now if the tree became visible before Start ran.
            if (Added)
            {
                AddVisible();
            }
        }

        public void UpdateLightProbes()
        {
            // Samples at the renderer's bounds centre, through static one-element arrays shared by
            // all trees, so no arrays are allocated per call.
            TempPos[0] = Rend.bounds.center;

            TempProbes[0] = new SphericalHarmonicsL2();
            TempOcclusionProbes[0] = Vector4.zero;

            LightProbes.CalculateInterpolatedLightAndOcclusionProbes(TempPos, TempProbes, TempOcclusionProbes);

            Probe = TempProbes[0];
            OcclusionProbe = TempOcclusionProbes[0];

            HasProbes = true;
        }

        private void OnBecameVisible()
        {
            AddVisible();
        }

        private void OnBecameInvisible()
        {
            RemoveVisible();
        }

        private void AddVisible()
        {
            if (Initialised)
            {
                if (!IgnoreInstancing)
                {
                    if (!HasProbes)
                    {
                        // Probes are sampled once here; later refreshes come only through
                        // UpdateLightProbes.
                        UpdateLightProbes();
                    }
                    OptimizedTreeManager.AddTree(this);
                }
            }
            // Set even when not yet initialised, so Init knows to register the tree later.
            Added = true;
        }

        private void RemoveVisible()
        {
            if (Initialised)
            {
                if (!IgnoreInstancing)
                {
                    OptimizedTreeManager.RemoveTree(this);
                }
            }
            Added = false;
        }

        private static Vector3[] TempPos = new Vector3[1];
        private static SphericalHarmonicsL2[] TempProbes = new SphericalHarmonicsL2[1];
        private static Vector4[] TempOcclusionProbes = new Vector4[1];
    }
}
