/*
 * Handles landing from an air recovery: on entry it plays the recovery landing animation, applies
 * the land stagger to both moving and attacking, zeroes velocity and force, and immediately hands
 * over to the walk state. On exit it restores the character and body colliders and the knockdown
 * physics that earlier states changed.
 */
using UnityEngine;


namespace SolvaVo.FreeBlades
{
    public class LocomotionStateAirRecovery : GameCharacterLocomotionState
    {
        // implements GameCharacterState

        public override void OnEnter()
        {
            Owner.StartAirRecoveryAnimation(Owner.RecoveryLandCrossfade, 0);

            // Both staggers get the same land value before the refresh, so movement and attacks
            // are blocked for the same time.
            Owner.SetStaggerMove(Owner.LandStagger);
            Owner.SetStaggerAttack(Owner.LandStagger);
            Owner.RefreshStagger();

            Owner.ResetRigidBodyVelocity();
            Owner.SetForce(0);

            // Experimental
            Owner.StartLocomotionStateWalk(50);
        }

        public override void OnExit()
        {
            Owner.ResetCharacterCollider();
            Owner.ResetBodyCollider();
            Owner.ResetKnockdownPhysics();
        }
    }
}
