/*
 * Sets up an enemy variant that cannot fall: it clears the current and previous states, then
 * builds walk, none, evade and fight locomotion states, and spawn, run, non-cut death and none
 * basic states.
 */
using UnityEngine;
using UnityEngine.Events;

namespace SolvaVo.FreeBlades
{
    public class GameEnemyKamaitachi : GameEnemy
    {
        protected override void InitLocomotionStates()
        {
            locomotionState = null;
            previousLocomotionState = null;
            InitLocomotionStateWalk(isRunStopAvailable, isGuardAvailable, isIdleWaitAvailable, isIdleTurnAvailable);
            InitLocomotionStateNone();
            InitLocomotionStateEvade();
            InitLocomotionStateFight(isAttackSnapAvailable);
        }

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
            InitBasicStateDeathNoCut();
            InitBasicStateNone();
        }

        /// <summary>
        /// Replaces the base evade state with a two-direction evade and links it to this enemy as
        /// its owner.
        /// </summary>
        public override void InitLocomotionStateEvade()
        {
            locomotionStateEvade = new LocomotionStateEvadeTwoDirections(false);
            locomotionStateEvade.Owner = this;
        }
    }
}
