/*
 * Holds the character in a standard parry for the owner's ParryStandard_Time, counted from entry
 * using the stop-frame-scaled frame time. Entry resets the active move, the collider and the parry
 * control time, then plays the parry start animation. On every frame only rotation updates, and
 * physics keeps the body immovable. Hits are not ignored at any point. When the timer passes the
 * limit or the owner dies, the end animation plays and the owner switches to walking.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class LocomotionStateParryStandard : GameCharacterLocomotionState
    {
        public float StaggerTime
        {
            get
            {
                return this.Owner.ParryStandard_Time;
            }
        }


        protected float timer;
        float timerMax;

        public override void OnEnter()
        {
            float staggerTime = StaggerTime;
            timer = 0.0f;
            // The duration is read once on entry, so a change to the owner's time applies only
            // from the next parry.
            timerMax = staggerTime;
            Owner.ResetActiveGameMove();
            Owner.ResetCharacterCollider();
            Owner.ResetParryControlTime();
            Owner.StartParryStandardStartAnimation(Owner.ToParryStandardCrossfade, 0f);
            Owner.StartFsmStateParry();
            Owner.IgnoreTakeHit = false;
        }

        public override void OnExit()
        {
            Owner.IgnoreTakeHit = false;
        }



        public override void OnUpdate(float time)
        {
            UpdateStandardParameters(time);
            float stopFrameTime = time * Owner.StopFrameMultiply;
            timer += stopFrameTime;
            UpdateMovement(stopFrameTime);
            // Death ends the state early, with the same end animation and switch to walking.
            if (IsFinished())
            {
                StartNextState();
            }
        }




        public override void OnFixedUpdate(float time)
        {
            FixedUpdateStandardParameters(time);
            float stopFrameTime = time * Owner.StopFrameMultiply;
            Owner.FixedUpdateOnlyGameRotation(stopFrameTime);

            Owner.SetAsImmovableDuringPhysicsMove();
        }

        void UpdateMovement(float time)
        {
            Owner.UpdateOnlyGameRotation(time);
        }

        bool IsFinished()
        {
            return timer > timerMax || Owner.IsDeathState();
        }

        void StartNextState()
        {
            Owner.StartParryStandardEndAnimation(Owner.ParryStandardToParryStandardEndCrossfade, 0f);
            Owner.StartLocomotionStateWalk(60);

        }

        public override bool CanParryHit(WeaponHitbox LastDamageHitbox)
        {
            return true;
        }
        public override bool CanStartParryStandard()
        {
            return true;
        }

        public override bool CanStartParryFinisher()
        {
            return true;
        }

        public override bool StartParryStandard()
        {
            return false;
        }
    }
}
