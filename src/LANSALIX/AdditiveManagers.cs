/*
 * Points the renderers in its arrays at the current scene lighting manager's probe volume on
 * Start, skipping this when no manager exists, then statically batches any decal objects, also in
 * edit mode.
 */
using FX;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;

namespace LANSALIX
{
    [ExecuteInEditMode]
    public class AdditiveManagers : MonoBehaviour
    {
        public MeshRenderer[] MeshRenderers;
        public BillboardRenderer[] Billboards;
        public GameObject[] MassDecals;

        private void Start()
        {
            // Assign new Scene lighting
            SceneLightingManager.Current?.AssignProbeVolumeToRenderers(MeshRenderers);
            SceneLightingManager.Current?.AssignProbeVolumeToBillboards(Billboards);

            // Combine decals
            if (MassDecals is { Length: not 0 })
            {
                // Runs only for a non-null, non-empty array, and uses this object as the root of
                // the combined batch.
                StaticBatchingUtility.Combine(MassDecals, gameObject);
            }
        }
    }
}
