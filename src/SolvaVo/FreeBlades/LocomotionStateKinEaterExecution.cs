/*
 * Locomotion states for the KinEater's execution sequence. There is an abstract execution state
 * with vertical and horizontal variants that each play one named animation, and a separate
 * anticipation state. All of them start their animation on enter with a 0.1 second crossfade from
 * normalized time 0. Each frame they update standard parameters and walk movement, and each fixed
 * step they run fixed walk movement and make the owner immovable during physics moves.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
    public abstract class LocomotionStateKinEaterExecution : GameCharacterLocomotionState
    {
        /// <summary>
        /// Subclasses choose which animation plays, and it runs once on enter.
        /// </summary>
        protected abstract void StartAnimation();

        public override void OnEnter()
        {
            StartAnimation();
        }

        public override void OnUpdate(float time)
        {
            UpdateStandardParameters(time);
            UpdateMovement(time);
        }
        protected void UpdateMovement(float time)
        {
            Owner.UpdateMovementWalk(time, true);
        }


        public override void OnFixedUpdate(float time)
        {
            FixedUpdateStandardParameters(time);
            Owner.FixedUpdateMovementWalk(time);
            // This is called after the fixed walk movement on every fixed step, so the owner
            // cannot be pushed while the state lasts.
            Owner.SetAsImmovableDuringPhysicsMove();
        }


        /// <summary>
        /// This returns true for every hitbox and check number, whatever the state's progress.
        /// </summary>
        public override bool CheckHit(WeaponHitbox LastDamageHitbox, int checkNumber)
        {
            return true;
        }
    }





    public class LocomotionStateKinEaterExecutionVertical : LocomotionStateKinEaterExecution
    {
        /// <summary>
        /// A C# const is fixed at compile time, so this static hash can read ANIMATION_EXECUTION
        /// even though the const is declared after it.
        /// </summary>
        public readonly static int ANIMATION_EXECUTION_HASH = GameCharacter.GetAnimatorAnimationNameHash(ANIMATION_EXECUTION);
        public const string ANIMATION_EXECUTION = "execution_death_vertical";


        protected override void StartAnimation()
        {
            const float crossfadeDuration = 0.1f;
            Owner.StartAnimation(ANIMATION_EXECUTION_HASH, crossfadeDuration, 0.0f);
        }
    }


    public class LocomotionStateKinEaterExecutionHorizontal : LocomotionStateKinEaterExecution
    {
        public readonly static int ANIMATION_EXECUTION_HASH = GameCharacter.GetAnimatorAnimationNameHash(ANIMATION_EXECUTION);
        public const string ANIMATION_EXECUTION = "execution_death_horizontal";

        protected override void StartAnimation()
        {
            const float crossfadeDuration = 0.1f;
            Owner.StartAnimation(ANIMATION_EXECUTION_HASH, crossfadeDuration, 0.0f);
        }
    }





    public class LocomotionStateKinEaterExecutionAnticipation : GameCharacterLocomotionState
    {
        public readonly static int ANIMATION_EXECUTION_ANTICIPATION_HASH = GameCharacter.GetAnimatorAnimationNameHash(ANIMATION_EXECUTION_ANTICIPATION);
        public const string ANIMATION_EXECUTION_ANTICIPATION = "execution_anticipation";


        /// <summary>
        /// This is set on enter by an as-cast, and it is null when the owner is not a
        /// GameEnemyKinEater.
        /// </summary>
        private GameEnemyKinEater kinEater;


        public override void OnEnter()
        {
            kinEater = Owner as GameEnemyKinEater;
            StartAnimation();
        }

        private void StartAnimation()
        {
            const float crossfadeDuration = 0.1f;
            Owner.StartAnimation(ANIMATION_EXECUTION_ANTICIPATION_HASH, crossfadeDuration, 0.0f);
        }

        public override void OnUpdate(float time)
        {
            UpdateStandardParameters(time);
            UpdateMovement(time);
        }
        protected void UpdateMovement(float time)
        {
            Owner.UpdateMovementWalk(time, true);
        }


        public override void OnFixedUpdate(float time)
        {
            FixedUpdateStandardParameters(time);
            Owner.FixedUpdateMovementWalk(time);
            Owner.SetAsImmovableDuringPhysicsMove();
        }


        public override bool CheckHit(WeaponHitbox LastDamageHitbox, int checkNumber)
        {
            return true;
        }
    }

}
