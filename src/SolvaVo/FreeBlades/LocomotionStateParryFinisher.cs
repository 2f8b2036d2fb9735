/*
 * Runs a parry finisher as a timed, two-phase locomotion state. On entry it picks a random
 * finisher config from the owner, copies its timings and plays the standard parry start animation.
 * Once the timer passes the owner's finisher start time, the loop phase begins, hits are ignored
 * and the finisher animation plays. On every frame only rotation is updated, and physics holds the
 * body immovable. When the total time passes the config's time or the owner dies, the end
 * animation plays and the owner returns to walking.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class LocomotionStateParryFinisher : GameCharacterLocomotionState
    {
        /// <summary>
        /// Id from the chosen config, reported through ParryFinisher().
        /// </summary>
        int parryFinisherId;
        /// <summary>
        /// Index passed back to the owner to play this finisher's start and end animations.
        /// </summary>
        int parryFinisherConfigNumber;
        State state;
        protected float timer;
        /// <summary>
        /// Total length of the state, measured from entry, so it includes the start phase: a start
        /// time of 0.2 and a time of 1.0 leave 0.8 for the loop phase.
        /// </summary>
        float timerMax;
        /// <summary>
        /// Length of the start phase, read from the owner on entry.
        /// </summary>
        float timerStartMax;
        float staggerAttack;
        float toStartCrossfade;
        float toEndCrossfade;
        float inputBufferTime;
        public override int ParryFinisher()
        {
            return this.parryFinisherId;
        }

        public override bool Move()
        {
            return false;
        }

        public override bool CanResetWalkLerp()
        {
            return true;
        }

        public float StaggerStartTime
        {
            get
            {
                return this.Owner.ParryFinisherStart_Time;
            }
        }

        public override void OnEnter()
        {
            parryFinisherConfigNumber = Owner.RandomParryFinisher();
            GameCharacter.ParryFinisherConfig config = Owner.GetParryFinisher(parryFinisherConfigNumber);
            // When no config is returned, the timing fields keep the values they already held.
            if (config != null)
            {
                parryFinisherId = config.id;
                timerMax = config.time;
                staggerAttack = config.staggerAttack;
                toStartCrossfade = config.toStartCrossfade;
                toEndCrossfade = config.toEndCrossfade;
                inputBufferTime = config.inputBufferTime;
            }
            state = State.START;
            timer = 0.0f;
            timerStartMax = StaggerStartTime;
            Owner.ResetActiveGameMove();
            Owner.ResetParryControlTime();
            Owner.ResetCharacterCollider();
            Owner.StartParryStandardStartAnimation(Owner.ToParryStandardCrossfade, 0f);
            Owner.StartFsmStateParry();

            Owner.SetStaggerAttack(staggerAttack);
            Owner.IgnoreTakeHit = false;
            Owner.ActionStartParryFinisher();
        }

        /// <summary>
        /// Ignores the caller's value and uses the buffer time from the chosen config.
        /// </summary>
        public override float GetAttackBufferTime(float attackBufferTime)
        {
            return inputBufferTime;
        }

        public override void OnExit()
        {
            Owner.IgnoreTakeHit = false;
            Owner.ActionStopParryFinisher();
        }


        public override void OnUpdate(float time)
        {
            UpdateStandardParameters(time);
            // The frame time is scaled by the owner's stop-frame multiplier, so that multiplier
            // also slows or freezes this state's timer.
            float stopFrameTime = time * Owner.StopFrameMultiply;
            timer += stopFrameTime;
            UpdateMovement(stopFrameTime);
            switch (state)
            {
                case State.START:
                    if (IsStartFinished())
                    {
                        StartLoop();
                    }
                    break;
            }
            // Checked after the phase switch, so one frame can both start the loop and finish the
            // state.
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

        void StartLoop()
        {
            // Hits are ignored only from the loop phase on, and OnExit clears this flag again.
            Owner.IgnoreTakeHit = true;
            state = State.LOOP;
            Owner.StartParryFinisherStartAnimation(parryFinisherConfigNumber, toStartCrossfade, 0);
        }

        void UpdateMovement(float time)
        {
            Owner.UpdateOnlyGameRotation(time);
        }

        bool IsStartFinished()
        {
            return timer > timerStartMax;
        }

        bool IsFinished()
        {
            return timer > timerMax || Owner.IsDeathState();
        }

        void StartNextState()
        {
            Owner.StartParryFinisherEndAnimation(parryFinisherConfigNumber, toEndCrossfade, 0);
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

        public override bool StartParryFinisher()
        {
            return false;
        }

        // The different states this state machine can be in
        public enum State
        {
            START,
            LOOP,
            END
        }
    }
}
