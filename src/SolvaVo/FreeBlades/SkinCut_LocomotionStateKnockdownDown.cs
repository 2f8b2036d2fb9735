/*
 * Falling phase of a knockdown: it ends once the owner is under the knockdown height and poses its
 * animation by fall speed.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// state of falling
    /// </summary>
    public class SkinCut_LocomotionStateKnockdownDown : SkinCut_LocomotionStateKnockdown
    {
        public virtual float GetAnimationTime()
        {
            // Mathf.Lerp clamps, so a vertical velocity of -0.1 or above gives 0, -2.1 gives 0.5,
            // and -4.1 or below gives 1.
            return Mathf.Lerp(0, 1, (Owner.RigBody.velocity.y + 0.1f) / -4);
        }
        
        public override bool IsFinished()
        {
            return Owner.IsUnderKnockDownHeight();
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
}
