/*
 * Launch-back variant of the falling state: on entry and on each update it poses the launch-back
 * down animation at the fall-speed position. It starts the launch-back landing state when the fall
 * ends and syncs skin-cut pieces to the launch-back down state.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// state of falling (descending)
    /// </summary>  
    public class SkinCut_LocomotionStateKnockdownDownLaunchBack : SkinCut_LocomotionStateKnockdownDown
    {
        public override void StartAnimation()
        {
            Owner.StartKnockdownLaunchBackDownAnimation(0, GetAnimationTime());
        }
        public override void UpdateAnimation(float time)
        {
            Owner.StartKnockdownLaunchBackDownAnimation(0, GetAnimationTime());
        }

        public override bool StartNextState()
        {
            return Owner.StartLocomotionStateKnockdownLandLaunchBack();
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.SynchronizeLocomotionStateKnockdownDownLaunchBack();
        }
    }
}
