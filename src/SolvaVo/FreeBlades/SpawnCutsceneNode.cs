/*
 * Spawns through the CutsceneBase on the same GameObject. Each requested instance asks
 * FreeBladesNetworkPlayer.StartCutsceneNodeSynchronized to play the cutscene with the prefab at
 * this node's transform, passing on the caller's synchronization type.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [RequireComponent(typeof(CutsceneBase))]
    public class SpawnCutsceneNode : SpawnNode
    {
        private CutsceneBase spawnCutscene_ = null;
        private ExternalActionUser externalActionUser = null;

        /// <summary>
        /// Caches the CutsceneBase on first use.
        /// </summary>
        private CutsceneBase spawnCutscene
        {
            get
            {
                if (spawnCutscene_ == null)
                {
                    spawnCutscene_ = GetComponent<CutsceneBase>();
                }
                return spawnCutscene_;
            }
        }
        public override int Spawn(SynchronizationType synchronization, GameObject prefab, int count)
        {
            CutsceneBase spawnCutscene = this.spawnCutscene;
            if (spawnCutscene == null)
            {
                return 0;
            }
            int activated = 0;
            if (prefab != null && count > 0)
            {
                for (int i = 0; i < count; i++)
                {
                    // Stops as soon as the cutscene is running, so a node whose cutscene is
                    // already playing returns 0.
                    if (spawnCutscene.IsRunning())
                    {
                        return activated;
                    }

                    // Only successful starts are counted.
                    if (FreeBladesNetworkPlayer.StartCutsceneNodeSynchronized(synchronization, spawnCutscene, prefab, transform))
                    {
                        activated += 1;
                    }
                }
                return activated;
            }
            return activated;
        }
    }
}
