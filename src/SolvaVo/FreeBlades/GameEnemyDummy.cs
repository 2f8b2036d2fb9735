using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// A reduced enemy: walk, fight and idle death only. It has no jump, fall, knockdown or parry
    /// states.
    /// </summary>
    public class GameEnemyDummy : GameEnemy
    {
        protected override void InitLocomotionStates()
        {
            locomotionState = null;
            previousLocomotionState = null;
            InitLocomotionStateWalk(isRunStopAvailable, isGuardAvailable, isIdleWaitAvailable, isIdleTurnAvailable);
            InitLocomotionStateNone();
            InitLocomotionStateFight(isAttackSnapAvailable);
            InitLocomotionStateIdleDeath();
        }
        /// <summary>
        /// Must stay false, because no fall locomotion state is initialised for this class.
        /// </summary>
        public override bool IsFallAvailable()
        {
            return false;
        }

        protected override void InitBasicStates()
        {
            basicState = null;
            previousBasicState = null;
            InitBasicStateSpawn();
            InitBasicStateRun();
            // Uses the no-cut death basic state.
            InitBasicStateDeathNoCut();
            InitBasicStateNone();
        }
    }
}
