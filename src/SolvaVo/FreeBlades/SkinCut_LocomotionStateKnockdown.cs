/*
 * Base for knockdown locomotion states. OnEnter resets the timer and runs the StartAnimation hook.
 * Each OnUpdate scales time by the owner's stop-frame multiplier, advances the timer, moves and
 * animates, then starts the next state once IsFinished holds. The base hooks do nothing and never
 * finish, so subclasses supply them. The state reports airborne and knockdown, and it blocks hit
 * animations and stamina gain.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class SkinCut_LocomotionStateKnockdown : SkinCut_PieceLocomotionState
    {
        const float CrossfadeDuration = 0f;
        protected float timer = 0.0f;

        public override void OnEnter()
        {
            timer = 0;

            StartAnimation();

            // Cleared after StartAnimation, so only the entry call can see it set.
            Owner.IgnoreBeginAnimation = false;
        }

        public override void OnUpdate(float time)
        {
            UpdateStandardParameters(time);

            float animationTime = time * Owner.StopFrameMultiply;

            timer += animationTime;

            UpdateMovement(animationTime);
            UpdateAnimation(animationTime);

            if (IsFinished())
            {
                StartNextState();
            }
        }

        public virtual void StartAnimation()
        {
        }

        public virtual void UpdateAnimation(float _animationTime)
        {
        }

        public virtual bool IsFinished()
        {
            return false;
        }
        public virtual bool StartNextState()
        {
            return false;
        }

        protected void UpdateMovement(float time)
        {
            Owner.UpdateMovementKnockdown(time);
        }

        public override bool Air()
        {
            return true;
        }

        public override bool CanStartHitAnimation()
        {
            return false;
        }

        public override bool Knockdown()
        {
            return true;
        }

        public override bool CanAddStamina()
        {
            return false;
        }
    }
}
