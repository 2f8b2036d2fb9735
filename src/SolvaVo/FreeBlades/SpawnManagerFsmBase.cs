/*
 * Base for PlayMaker-backed spawn managers. It caches the required PlayMakerFSM on first access
 * and provides defaults that report finished and do nothing on reset or finish.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [RequireComponent(typeof(PlayMakerFSM))]
    public class SpawnManagerFsmBase : SpawnManagerBase
    {
        private PlayMakerFSM PlayMakerFSM_;
        protected PlayMakerFSM PlayMakerFSM
        {
            get
            {
                if (PlayMakerFSM_ == null)
                {
                    PlayMakerFSM_ = GetComponent<PlayMakerFSM>();
                }
                return PlayMakerFSM_;
            }
        }
        public override void FinishSpawnManager()
        {
        }
        public override bool IsFinished()
        {
            return true;
        }
        public override void ResetSpawnManager()
        {
        }
    }
}
