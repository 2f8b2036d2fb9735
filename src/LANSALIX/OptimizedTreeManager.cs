/*
 * Batches visible OptimizedTree components by key and draws each batch with GPU instancing.
 * AddTree and RemoveTree keep one TreeRender per GetKey value, built from the
 * OptimizedTree.TreeRenderers entry for the tree's AssetPath, and mark it dirty. RenderInstanced
 * tells every TreeRender to draw, and a dirty batch first rebakes its matrix array and property
 * block. Per-instance scale, offset and probe data pass through static arrays shared by all
 * batches. Current is set in Awake, and rendering and probe refresh do nothing without it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace LANSALIX
{
    public class OptimizedTreeManager : MonoBehaviour
    {
        /// <summary>
        /// The most recently awakened manager; RenderInstanced and UpdateAllTreeProxyVolume return
        /// early while it is null.
        /// </summary>
        public static OptimizedTreeManager Current;

        /// <summary>
        /// Scratch arrays shared by every TreeRender; each Bake fills them from index 0 before
        /// writing its own block.
        /// </summary>
        private static float[] TreeScales = new float[MaxMemoryAllocation];
        private static float[] TreeOffsets = new float[MaxMemoryAllocation];

        /// <summary>
        /// Per-instance probes for the CustomProvided light probe usage in Render.
        /// </summary>
        private static SphericalHarmonicsL2[] lppv_Probes = new SphericalHarmonicsL2[MaxMemoryAllocation];
        private static Vector4[] lppv_OcclusionProbes = new Vector4[MaxMemoryAllocation];

        public class TreeRender
        {
            public string AssetPath;
            public int SubMeshCount;
            public Material[] SharedMaterials;
            public Mesh SharedMesh;
            public HashSet<OptimizedTree> Trees = new HashSet<OptimizedTree>();
            public int Count;
            public bool IsDirty;
            public ShadowCastingMode ShadowMode;

            /// <summary>
            /// n is the instance count from the last bake; s is the submesh loop counter.
            /// </summary>
            int n;
            int s;

            MaterialPropertyBlock block;
            Matrix4x4[] matrixes = new Matrix4x4[MaxMemoryAllocation];

            static readonly int _InstanceScale = Shader.PropertyToID("_InstanceScale");
            static readonly int _InstanceOffset = Shader.PropertyToID("_InstanceOffset");

            public TreeRender()
            {
                if (Trees == null)
                {
                    Trees = new HashSet<OptimizedTree>();
                }
                IsDirty = true;
                Count = 0;
            }

            /// <summary>
            /// The HashSet ignores duplicates, so adding the same tree twice leaves Count
            /// unchanged.
            /// </summary>
            public void Add(OptimizedTree tree)
            {
                Trees.Add(tree);
                Count = Trees.Count;
                IsDirty = true;
            }

            public void Remove(OptimizedTree tree)
            {
                Trees.Remove(tree);
                Count = Trees.Count;
                IsDirty = true;
            }

            /// <summary>
            /// Copies at most 127 trees in set order. For example, 130 trees give n = 127, and the
            /// last three enumerated are left out of the batch.
            /// </summary>
            public void Bake()
            {
                if (!IsDirty)
                {
                    return;
                }

                var enumerator = Trees.GetEnumerator();
                n = 0;
                while (enumerator.MoveNext())
                {
                    var tree = enumerator.Current;

                    // For example, a TreeScale of 2 is sent as 0.5.
                    TreeScales[n] = 1.0f / tree.TreeScale;
                    TreeOffsets[n] = tree.PositionOffset;
                    // Only trees that have sampled probes write their probe slots.
                    if (tree.HasProbes)
                    {
                        lppv_Probes[n] = tree.Probe;
                        lppv_OcclusionProbes[n] = tree.OcclusionProbe;
                    }
                    matrixes[n] = tree.LocalToWorld;
                    n++;
                    if (n >= MaxMemoryAllocation)
                    {
                        break;
                    }
                }
                enumerator.Dispose();

                if (n >= 0)
                {
                    if (block == null)
                    {
                        block = new MaterialPropertyBlock();
                    }
                    // Clears the block before setting every array again.
                    block.Clear();
                    block.SetFloatArray(_InstanceScale, TreeScales);
                    block.SetFloatArray(_InstanceOffset, TreeOffsets);

                    block.CopySHCoefficientArraysFrom(lppv_Probes);
                    block.CopyProbeOcclusionArrayFrom(lppv_OcclusionProbes);
                }

                // Later Render calls reuse this bake until an add, a remove or a probe refresh
                // marks the batch dirty.
                IsDirty = false;
            }

            public void BakeLightProbes()
            {
            }

            public void Render()
            {
                if (IsDirty)
                {
                    Bake();
                }
                if (n >= 0)
                {
                    // One draw per submesh, up to SubMeshCount, each with its own material and the
                    // shadow mode chosen in AddTree.
                    for (s = 0; s < SubMeshCount; s++)
                    {
                        Graphics.DrawMeshInstanced(SharedMesh, s, SharedMaterials[s], matrixes, n, block, ShadowMode,
                            true, 0, null, LightProbeUsage.CustomProvided, null);
                    }
                }
            }
        }

        /// <summary>
        /// Keyed by GetKey, so trees of the same asset with and without shadows form separate
        /// batches.
        /// </summary>
        private static Dictionary<string, TreeRender> TreeTypes = new Dictionary<string, TreeRender>(32);

        /// <summary>
        /// Size of every per-instance array; no batch draws more trees than this.
        /// </summary>
        private const int MaxMemoryAllocation = 127;
        
        public const int TREETYPES_CAPACITY = 32;

        void Awake()
        {
            if (Current != null && Current != this)
            {
                // A newer manager replaces Current.
                Clear();
            }
            Current = this;
        }

        private void OnDisable()
        {
            Clear();
        }

        void Clear()
        {
        }

        /// <summary>
        /// The first tree for a key builds its TreeRender from TreeRenderers[AssetPath], so that
        /// entry must already exist; initialising the tree adds it. Shadows are off unless the tree
        /// has DrawShadows, in which case the renderer's original mode is used.
        /// </summary>
        public static void AddTree(OptimizedTree Tree)
        {
            TreeRender tr;
            string WPOKey = Tree.GetKey;
            if (!TreeTypes.ContainsKey(WPOKey))
            {
                tr = new TreeRender();
                string key = Tree.AssetPath;
                var v = OptimizedTree.TreeRenderers[key];
                tr.AssetPath = key;
                tr.SharedMaterials = v.SharedMaterials;
                tr.SharedMesh = v.SharedMesh;
                tr.SubMeshCount = v.SubMeshCount;
                tr.Trees = new HashSet<OptimizedTree>();

                tr.ShadowMode = Tree.DrawShadows ? v.ShadowMode : ShadowCastingMode.Off;

                TreeTypes.Add(WPOKey, tr);
            }
            else
            {
                tr = TreeTypes[WPOKey];
            }

            if (tr != null)
            {
                tr.Add(Tree);
            }
        }

        /// <summary>
        /// A batch that empties is dropped, so the next AddTree for that key rebuilds it from the
        /// current TreeRenderers entry.
        /// </summary>
        public static void RemoveTree(OptimizedTree Tree)
        {
            TreeRender tr;
            string WPOKey = Tree.GetKey;
            if (TreeTypes.ContainsKey(WPOKey))
            {
                tr = TreeTypes[WPOKey];
                if (tr != null)
                {
                    tr.Remove(Tree);
                    if (tr.Count <= 0)
                    {
                        TreeTypes.Remove(WPOKey);
                    }
                }
            }
        }

        /// <summary>
        /// DrawMeshInstanced draws only for the current frame, so this must run every frame for the
        /// trees to stay visible.
        /// </summary>
        public static void RenderInstanced()
        {
            if (Current == null)
            {
                return;
            }

            var enumerator = TreeTypes.GetEnumerator();

            while (enumerator.MoveNext())
            {
                enumerator.Current.Value.Render();
            }

            enumerator.Dispose();
        }

        /// <summary>
        /// Starts the probe refresh on Current and returns its coroutine, or null when there is no
        /// manager.
        /// </summary>
        public static Coroutine UpdateAllTreeProxyVolume()
        {
            if (Current == null)
            {
                return null;
            }
            UpdatingProxyVolumeTask = Current.StartCoroutine(Current.UpdatingAllTreeProxyVolume());
            return UpdatingProxyVolumeTask;
        }

        IEnumerator UpdatingAllTreeProxyVolume()
        {
            // Defers sampling to the next frame.
            yield return null;

            foreach (OptimizedTree t in OptimizedTree.AllExistingTrees)
            {
                // Resamples every enabled tree, visible or not.
                t.UpdateLightProbes();
            }
            var enumerator = TreeTypes.GetEnumerator();
            while (enumerator.MoveNext())
            {
                // Marks every batch dirty so the next Render rebakes it with the new probes.
                enumerator.Current.Value.IsDirty = true;
            }
            enumerator.Dispose();
            UpdatingProxyVolumeTask = null;
        }
        
        private static Coroutine UpdatingProxyVolumeTask = null;
    }
}
