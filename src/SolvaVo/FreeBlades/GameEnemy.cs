/*
 * Enemy characters are built with a fixed set of locomotion states and no weapon states.
 * InitLocomotionStates clears the current and previous locomotion state, then registers walking,
 * airborne, landing and fight states, the full front and back knockdown family, two death states
 * and two parry stagger states. InitWeaponStates only clears the weapon state pair and registers
 * nothing. Subclasses can override either method to build a smaller or different set.
 */
using UnityEngine;


namespace SolvaVo.FreeBlades
{
    public class GameEnemy : GameCharacter
    {
        protected override void InitLocomotionStates()
        {
            // Both the current and previous state are nulled before any state is registered, so
            // the state machine starts this build with no leftover state.
            locomotionState = null;
            previousLocomotionState = null;
            // Walk and fight take the character's availability flags as they stand, so those flags
            // must be set before this runs.
            InitLocomotionStateWalk(isRunStopAvailable, isGuardAvailable, isIdleWaitAvailable, isIdleTurnAvailable);
            InitLocomotionStateJump();
            InitLocomotionStateFlyUp();
            InitLocomotionStateFall();
            InitLocomotionStateGhostJump();
            InitLocomotionStateLand();
            InitLocomotionStateNone();
            InitLocomotionStateFight(isAttackSnapAvailable);
            InitLocomotionStateKnockdownUpLaunchFront();
            InitLocomotionStateKnockdownUpLaunchBack();
            InitLocomotionStateKnockdownUpFront();
            InitLocomotionStateKnockdownUpBack();
            InitLocomotionStateKnockdownDownLaunchFront();
            InitLocomotionStateKnockdownDownLaunchBack();
            InitLocomotionStateKnockdownDownFront();
            InitLocomotionStateKnockdownDownBack();
            InitLocomotionStateKnockdownTwirlLaunchFront();
            InitLocomotionStateKnockdownTwirlLaunchBack();
            InitLocomotionStateKnockdownTwirlBack();
            InitLocomotionStateKnockdownTwirlFront();
            InitLocomotionStateKnockdownLandLaunchFront();
            InitLocomotionStateKnockdownLandLaunchBack();
            InitLocomotionStateKnockdownLandFront();
            InitLocomotionStateKnockdownLandBack();
            InitLocomotionStateKnockdownGetUpLaunchFront();
            InitLocomotionStateKnockdownGetUpLaunchBack();
            InitLocomotionStateKnockdownGetUpFront();
            InitLocomotionStateKnockdownGetUpBack();
            InitLocomotionStateKnockdownDeath();
            InitLocomotionStateIdleDeath();

            // Both parry stagger states are always registered with true, unlike walk and fight,
            // which follow the flags.
            InitLocomotionStateParryStandardStagger(true);
            InitLocomotionStateParryFinisherStagger(true);
        }
        protected override void InitWeaponStates()
        {
            // No weapon state is registered after the reset, so an enemy's weapon state stays
            // null.
            weaponState = null;
            previousWeaponState = null;
        }
    }
}
