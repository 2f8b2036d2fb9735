/*
 * Twirl states cover the airborne spin of a knockdown. OnEnter stores Owner.ForceUp before the
 * base entry runs. UpdateAnimation turns the rigid body's current vertical velocity into a flight
 * blend through Owner.SetFlight. IsFinished waits until the body is no longer rising and is under
 * the knockdown height. Each of the four variants starts its own twirl clip at crossfade 0, moves
 * on to the Land state of the same direction, and calls its own SkinCut_Piece sync method.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class SkinCut_LocomotionStateKnockdownTwirl : SkinCut_LocomotionStateKnockdown
    {

        /// <summary>
        /// Upward speed captured at entry and used as the scale for the flight blend, so later
        /// changes to Owner.ForceUp do not shift it mid-state.
        /// </summary>
        protected float KnockdownForceUp;

        public virtual float GetAnimationTime()
        {
            return 0;
        }

        public override void OnEnter()
        {
            // Assigned before base.OnEnter runs, so the value is already in place for anything
            // that follows.
            KnockdownForceUp = Owner.ForceUp;
            base.OnEnter();
        }

        public override bool IsFinished()
        {
            // All three conditions must hold: StopFrameMultiply is positive, vertical velocity is
            // at most 0.0001, and IsUnderKnockDownHeight returns true.
            return Owner.StopFrameMultiply>0 && Owner.RigBody.velocity.y <= 0.0001f && Owner.IsUnderKnockDownHeight();
        }

        public override void UpdateAnimation(float _animationTime)
        {
            // Example: with KnockdownForceUp 10, a velocity.y of 10 gives 0, 0 gives 0.5, and -10
            // gives 1. A faster fall is clamped to 1, and a faster climb is clamped to 0.
            float flyAnimationRate = Mathf.Clamp01(0.5f * (-Owner.RigBody.velocity.y / KnockdownForceUp + 1));
            Owner.SetFlight(flyAnimationRate);
        }

        public override bool IsKnockdownStarted()
        {
            return true;
        }

        public override void ForceSynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            SynchronizeSkinCutPiece(skinCut_Piece, isGrounded, positive);
        }

    }

    public class SkinCut_LocomotionStateKnockdownTwirlLaunchFront : SkinCut_LocomotionStateKnockdownTwirl
    {
        public override void StartAnimation()
        {
            // Unlike the Front variant, this starts its clip without checking
            // IgnoreBeginAnimation.
            Owner.StartKnockdownLaunchFrontTwirlAnimation(0, GetAnimationTime());
        }

        public override bool StartNextState()
        {
            // A LaunchFront twirl always leads to the LaunchFront landing.
            return Owner.StartLocomotionStateKnockdownLandLaunchFront();
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.SynchronizeLocomotionStateKnockdownTwirlLaunchFront();
        }

    }

    public class SkinCut_LocomotionStateKnockdownTwirlLaunchBack : SkinCut_LocomotionStateKnockdownTwirl
    {

        public override void StartAnimation()
        {
            Owner.StartKnockdownLaunchBackTwirlAnimation(0, GetAnimationTime());
        }

        public override bool StartNextState()
        {
            return Owner.StartLocomotionStateKnockdownLandLaunchBack();
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.SynchronizeLocomotionStateKnockdownTwirlLaunchBack();
        }

    }


    public class SkinCut_LocomotionStateKnockdownTwirlFront : SkinCut_LocomotionStateKnockdownTwirl
    {

        public override void StartAnimation()
        {
            // This is the only twirl variant that skips its clip when IgnoreBeginAnimation is set.
            if (!Owner.IgnoreBeginAnimation)
            {
                Owner.StartKnockdownFrontFlyTwirlAnimation(0, GetAnimationTime());
            }
        }

        public override bool StartNextState()
        {
            return Owner.StartLocomotionStateKnockdownLandFront();
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.SynchronizeLocomotionStateKnockdownTwirlFront();
        }

    }

    public class SkinCut_LocomotionStateKnockdownTwirlBack : SkinCut_LocomotionStateKnockdownTwirl
    {

        public override void StartAnimation()
        {
            Owner.StartKnockdownBackFlyTwirlAnimation(0, GetAnimationTime());
        }

        public override bool StartNextState()
        {
            return Owner.StartLocomotionStateKnockdownLandBack();
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.SynchronizeLocomotionStateKnockdownTwirlBack();
        }
    }
}
