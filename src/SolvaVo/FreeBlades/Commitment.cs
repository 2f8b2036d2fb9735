/*
 * Abstract component, one per GameObject, that reports integer commitment values for waiting,
 * attack and attack support.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [DisallowMultipleComponent]
    public abstract class Commitment : MonoBehaviour
    {
        public abstract int GetCommitmentWait();

        public abstract int GetCommitmentAttack();
        
        public abstract int GetCommitmentAttackSupport();
    }
}
