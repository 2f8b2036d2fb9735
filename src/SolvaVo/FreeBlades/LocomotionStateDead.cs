/*
 * Defines the death states: two idle deaths that hide the character collider and switch once to
 * the die idle animation while knockdown movement keeps updating, and a knockdown death that
 * reuses the knockdown landing behaviour but never plays its own animation, never chains to
 * another state and never finishes. The idle variants differ only in how they treat a hit
 * animation that is still playing.
 */
using UnityEngine;


namespace SolvaVo.FreeBlades
{
    // Die standard
    public class LocomotionStateIdleDeath : GameCharacterLocomotionState
    {
        /// <summary>
        /// Set on entry and cleared once the die idle animation has started, so it starts at most
        /// once per entry.
        /// </summary>
        private bool startDieIdleAnimation;

        private void StartDieIdleAnimation()
        {
            // The switch waits until the hit layer has stopped, so a running hit animation is
            // allowed to finish first.
            if (startDieIdleAnimation && !Owner.IsAnimationHitLayerPlaying())
            {
                Owner.StartDieIdleAnimation(Owner.ToDieIdleCrossfade, 0);
                startDieIdleAnimation = false;
            }
        }
        // GameState

        public override void OnEnter()
        {
            startDieIdleAnimation = true;

            Owner.HideCharacterCollider();
        }

        public override void OnUpdate(float time)
        {
            StartDieIdleAnimation();

            UpdateStandardParameters(time);

            UpdateMovement(time);
        }

        public override void OnFixedUpdate(float time)
        {
            FixedUpdateStandardParameters(time);

            // Each physics step marks the corpse as immovable during physics moves.
            Owner.SetAsImmovableDuringPhysicsMove();
        }

        // update

        protected void UpdateMovement(float time)
        {
            Owner.UpdateMovementKnockdown(time);
        }
    }

    // Die no hit
    public class LocomotionStateIdleDeathNoHit : GameCharacterLocomotionState
    {
        private bool startDieIdleAnimation;

        private void StartDieIdleAnimation()
        {
            if (startDieIdleAnimation)
            {
                // Instead of waiting, a running hit animation is cut with an empty hit animation
                // over a very short crossfade, so the die idle animation starts on the first
                // update.
                if (Owner.IsAnimationHitLayerPlaying())
                {
                    Owner.StartHitEmptyAnimation(0.01f);
                }

                Owner.StartDieIdleAnimation(Owner.ToDieIdleCrossfade, 0);
                startDieIdleAnimation = false;
            }
        }
        // GameState

        public override void OnEnter()
        {
            startDieIdleAnimation = true;

            Owner.HideCharacterCollider();
        }

        public override void OnUpdate(float time)
        {
            StartDieIdleAnimation();

            UpdateStandardParameters(time);

            UpdateMovement(time);
        }

        public override void OnFixedUpdate(float time)
        {
            FixedUpdateStandardParameters(time);

            Owner.SetAsImmovableDuringPhysicsMove();
        }

        // update

        protected void UpdateMovement(float time)
        {
            Owner.UpdateMovementKnockdown(time);
        }
    }

    // Die Big
    public class LocomotionStateKnockdownDeath : LocomotionStateKnockdownLand
    {
        // implements LocomotionStateKnockdown

        public override float AirTimer()
        {
            // Always uses the front launch air time, whatever the knockdown direction.
            return Owner.KnockdownLandLaunchFrontAirTime;
        }

        /// <summary>
        /// Left empty so entering this death plays no knockdown animation of its own.
        /// </summary>
        public override void StartAnimation()
        {

        }

        /// <summary>
        /// Returning false keeps the character in the death state instead of moving on after
        /// landing.
        /// </summary>
        public override bool StartNextState()
        {
            return false;
        }

        // implements GameState

        public override void OnUpdate(float time)
        {
            UpdateStandardParameters(time);

            UpdateMovement(time);
        }

        public override void OnFixedUpdate(float time)
        {
            FixedUpdateStandardParameters(time);
        }

        /// <summary>
        /// The state never reports itself finished, so it stays active until something outside
        /// replaces it.
        /// </summary>
        public override bool IsFinished()
        {
            return false;
        }
    }
}
