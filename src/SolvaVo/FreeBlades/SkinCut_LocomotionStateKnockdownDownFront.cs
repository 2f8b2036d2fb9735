/*
 * Front variant of the falling state: it poses the front fly-down animation by fall speed, lands
 * into the front landing state, and syncs skin-cut pieces to the down-front state.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// state of falling (descending)
    /// </summary>  
    public class SkinCut_LocomotionStateKnockdownDownFront : SkinCut_LocomotionStateKnockdownDown
    {
        public override void StartAnimation()
        {
            // Skipped while IgnoreBeginAnimation is set; the base clears that flag right after
            // entry, so only this first call can be skipped.
            if (!Owner.IgnoreBeginAnimation)
            {
                Owner.StartKnockdownFrontFlyDownAnimation(0, GetAnimationTime());
            }
        }
        public override void UpdateAnimation(float time)
        {
            if (!Owner.IgnoreBeginAnimation)
            {
                Owner.StartKnockdownFrontFlyDownAnimation(0, GetAnimationTime());
            }
        }

        public override bool StartNextState()
        {
            return Owner.StartLocomotionStateKnockdownLandFront();
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.SynchronizeLocomotionStateKnockdownDownFront();
        }
    }
}
