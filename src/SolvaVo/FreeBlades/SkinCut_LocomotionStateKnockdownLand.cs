/*
 * Landing states close a knockdown. Each variant sets the animation speed to 1 and, unless
 * Owner.IgnoreBeginAnimation is set, starts its own landing clip. The state finishes once the
 * inherited timer reaches Owner.KnockdownStay minus Owner.KnockdownStandUpBefore, then hands off
 * through Owner.StartLocomotionStateNone. No hit can start during landing. The four subclasses
 * differ only in the Owner clip they start and the SkinCut_Piece method they call, and
 * ForceSynchronizeSkinCutPiece routes to that per-variant override.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{

    public class SkinCut_LocomotionStateKnockdownLand : SkinCut_LocomotionStateKnockdown
    {

        /// <summary>
        /// Returns 0, and none of the variants here override it, so every landing clip is started
        /// at time 0.
        /// </summary>
        public virtual float GetAnimationTime()
        {
            return 0;
        }
        /// <summary>
        /// Also 0, so landing clips start with no crossfade unless a subclass overrides this.
        /// </summary>
        public virtual float GetCrossfadeTime()
        {
            return 0;
        }

        public override bool IsFinished()
        {
            // Example: with KnockdownStay 2 and KnockdownStandUpBefore 0.5, the state finishes
            // once timer reaches 1.5, which is 0.5 short of the full stay.
            return timer >= Owner.KnockdownStay - Owner.KnockdownStandUpBefore;
        }

        public override bool CanStartHit(WeaponHitbox LastDamageHitbox)
        {
            // Refuses every new hit while landing, whatever hitbox is passed.
            return false;
        }

        public override void ForceSynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            // Forced sync takes the same per-variant path; the variants here ignore isGrounded and
            // positive.
            SynchronizeSkinCutPiece(skinCut_Piece, isGrounded, positive);
        }

        public override bool StartNextState()
        {
            // The result is whatever Owner.StartLocomotionStateNone reports, so a refused
            // transition shows up as false here.
            return Owner.StartLocomotionStateNone();
        }

    }


    public class SkinCut_LocomotionStateKnockdownLandLaunchFront : SkinCut_LocomotionStateKnockdownLand
    {

        public override void StartAnimation()
        {
            // The speed is reset before the IgnoreBeginAnimation check, so it applies even when
            // the clip itself is skipped.
            Owner.SetAnimationSpeed(1);
            if (!Owner.IgnoreBeginAnimation)
            {
                Owner.StartKnockdownLaunchFrontLandAnimation(GetCrossfadeTime(), GetAnimationTime());
            }
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.SynchronizeLocomotionStateKnockdownLandLaunchFront();
        }

    }

    public class SkinCut_LocomotionStateKnockdownLandLaunchBack : SkinCut_LocomotionStateKnockdownLand
    {

        public override void StartAnimation()
        {
            Owner.SetAnimationSpeed(1);
            if (!Owner.IgnoreBeginAnimation)
            {
                Owner.StartKnockdownLaunchBackLandAnimation(GetCrossfadeTime(), GetAnimationTime());
            }

        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.SynchronizeLocomotionStateKnockdownLandLaunchBack();
        }


    }


    public class SkinCut_LocomotionStateKnockdownLandFront : SkinCut_LocomotionStateKnockdownLand
    {

        public override void StartAnimation()
        {
            Owner.SetAnimationSpeed(1);
            if (!Owner.IgnoreBeginAnimation)
            {
                Owner.StartKnockdownFrontLandAnimation(GetCrossfadeTime(), GetAnimationTime());
            }
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.SynchronizeLocomotionStateKnockdownLandFront();
        }


    }

    public class SkinCut_LocomotionStateKnockdownLandBack : SkinCut_LocomotionStateKnockdownLand
    {

        public override void StartAnimation()
        {
            Owner.SetAnimationSpeed(1);
            if (!Owner.IgnoreBeginAnimation)
            {
                Owner.StartKnockdownBackLandAnimation(GetCrossfadeTime(), GetAnimationTime());
            }
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.SynchronizeLocomotionStateKnockdownLandBack();
        }

    }
}
