/*
 * Poses the back fly-down animation at the fall-speed position on entry and on every update. It
 * hands over to the back landing state when the fall ends and syncs skin-cut pieces to the
 * matching down-back state.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// state of falling (descending)
    /// </summary>
    public class SkinCut_LocomotionStateKnockdownDownBack : SkinCut_LocomotionStateKnockdownDown
    {
        public override void StartAnimation()
        {
            Owner.StartKnockdownBackFlyDownAnimation(0, GetAnimationTime());
        }
        public override void UpdateAnimation(float time)
        {
            Owner.StartKnockdownBackFlyDownAnimation(0, GetAnimationTime());
        }

        public override bool StartNextState()
        {
            return Owner.StartLocomotionStateKnockdownLandBack();
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.SynchronizeLocomotionStateKnockdownDownBack();
        }
    }
}
