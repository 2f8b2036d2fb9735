/*
 * Up states start the rising part of a knockdown. Unless IgnoreBeginAnimation is set, OnEnter
 * clears horizontal velocity, applies knockdown physics and writes Owner.ForceUp into the vertical
 * velocity, all before base.OnEnter. Each variant restarts its up clip on every UpdateAnimation,
 * with a clip time taken from the current vertical speed. The state finishes at the apex, when
 * vertical velocity stops rising, and then moves on to the Down state of the same direction.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class SkinCut_LocomotionStateKnockdownUp : SkinCut_LocomotionStateKnockdown
    {
        /// <summary>
        /// Written only in OnEnter's launch branch, so it keeps its previous value when
        /// IgnoreBeginAnimation is set.
        /// </summary>
        protected float KnockdownForceUp;

        public override void OnEnter()
        {
            if (!Owner.IgnoreBeginAnimation)
            {
                // The XZ reset and physics change come before the velocity write, and that write
                // reads x and z back from RigBody after the reset.
                Owner.ResetRigidBodyVelocityXZ();
                Owner.SetKnockdownPhysics();

                KnockdownForceUp = Owner.ForceUp;
                // Only y is replaced with the launch speed; x and z are carried over from the
                // rigid body as they stand after the reset.
                Owner.SetRigidBodyVelocity(new Vector3(Owner.RigBody.velocity.x, KnockdownForceUp, Owner.RigBody.velocity.z));
            }
            base.OnEnter();
        }

        public virtual float GetAnimationTime()
        {
            // Example with ForceUp 10: velocity.y 10 gives a ratio of 1 and time 0, 5 gives 0.6,
            // and 0 gives 1.2. Mathf.Lerp clamps the ratio to 0..1, so falling gives 1.2 and
            // anything faster than ForceUp gives 0.
            return Mathf.Lerp(1.2f, 0, Owner.RigBody.velocity.y / Owner.ForceUp);
        }

        public override bool IsFinished()
        {
            // Finishes once vertical velocity is 0.0001 or lower, which is the top of the rise.
            return Owner.RigBody.velocity.y <= 0.0001f;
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


    public class SkinCut_LocomotionStateKnockdownUpLaunchFront : SkinCut_LocomotionStateKnockdownUp
    {

        public override void StartAnimation()
        {
            if (!Owner.IgnoreBeginAnimation)
            {
                Owner.StartKnockdownLaunchFrontUpAnimation(0, GetAnimationTime());
            }
        }

        public override void UpdateAnimation(float time)
        {
            // This runs every update without the IgnoreBeginAnimation check, so the clip time
            // follows the velocity each frame. When StartAnimation skipped the clip, the first
            // call happens here.
            Owner.StartKnockdownLaunchFrontUpAnimation(0, GetAnimationTime());
        }

        public override bool StartNextState()
        {
            // An up state hands off to the matching Down state, not to a twirl or landing state.
            return Owner.StartLocomotionStateKnockdownDownLaunchFront();
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            // Up variants call the Begin-prefixed sync methods, whereas the Twirl and Land
            // variants call the Synchronize ones.
            skinCut_Piece.BeginSynchronizeLocomotionStateKnockdownUpLaunchFront();
        }

    }

    public class SkinCut_LocomotionStateKnockdownUpLaunchBack : SkinCut_LocomotionStateKnockdownUp
    {

        public override void StartAnimation()
        {
            if (!Owner.IgnoreBeginAnimation)
            {
                Owner.StartKnockdownLaunchBackUpAnimation(0, GetAnimationTime());
            }
        }

        public override void UpdateAnimation(float time)
        {
            Owner.StartKnockdownLaunchBackUpAnimation(0, GetAnimationTime());
        }

        public override bool StartNextState()
        {
            return Owner.StartLocomotionStateKnockdownDownLaunchBack();
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.BeginSynchronizeLocomotionStateKnockdownUpLaunchBack();
        }

    }


    public class SkinCut_LocomotionStateKnockdownUpFront : SkinCut_LocomotionStateKnockdownUp
    {
        public override void StartAnimation()
        {
            if (!Owner.IgnoreBeginAnimation)
            {
                Owner.StartKnockdownFrontFlyUpAnimation(0, GetAnimationTime());
            }
        }

        public override void UpdateAnimation(float time)
        {
            Owner.StartKnockdownFrontFlyUpAnimation(0, GetAnimationTime());
        }

        public override bool StartNextState()
        {
            return Owner.StartLocomotionStateKnockdownDownFront();
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.BeginSynchronizeLocomotionStateKnockdownUpFront();
        }

    }

    public class SkinCut_LocomotionStateKnockdownUpBack : SkinCut_LocomotionStateKnockdownUp
    {

        public override void StartAnimation()
        {
            if (!Owner.IgnoreBeginAnimation)
            {
                Owner.StartKnockdownBackFlyUpAnimation(0, GetAnimationTime());
            }
        }

        public override void UpdateAnimation(float time)
        {
            Owner.StartKnockdownBackFlyUpAnimation(0, GetAnimationTime());
        }

        public override bool StartNextState()
        {
            return Owner.StartLocomotionStateKnockdownDownBack();
        }

        public override void SynchronizeSkinCutPiece(SkinCut_Piece skinCut_Piece, bool isGrounded, bool positive)
        {
            skinCut_Piece.BeginSynchronizeLocomotionStateKnockdownUpBack();
        }

    }
}
