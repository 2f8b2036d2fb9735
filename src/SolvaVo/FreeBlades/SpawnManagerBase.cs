/*
 * Abstract contract for spawn managers: report whether finished, reset to run, and finish.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public abstract class SpawnManagerBase : MonoBehaviour
    {
        public abstract bool IsFinished();
        public abstract void ResetSpawnManager();
        public abstract void FinishSpawnManager();
    }
}
