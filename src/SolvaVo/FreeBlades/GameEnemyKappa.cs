/*
 * Sets up the Kappa enemy's locomotion state machine and blends an animator float over time.
 * InitLocomotionStates clears the current and previous state, then registers the walk, air and
 * landing states, followed by evade, fight, the knockdown families, both deaths and both parry
 * staggers. The evade slot is filled by this class's own LocomotionStateEvadeForward.
 * StartWalkType reads the float's current value and hands the tween to a MoverTimer, which is
 * created on first use and reused afterwards.
 */
namespace SolvaVo.FreeBlades
{
    public class GameEnemyKappa : GameEnemy
    {
        #region === Init ===
        private MoverTimer moverTimer_;

        protected override void InitLocomotionStates()
        {
            // Both references are cleared first, so no state from an earlier setup is left active
            // when the states are rebuilt.
            locomotionState = null;
            previousLocomotionState = null;

            // Normal locomotion states

            InitLocomotionStateWalk(isRunStopAvailable, isGuardAvailable, isIdleWaitAvailable, isIdleTurnAvailable);
            InitLocomotionStateJump(); 
            InitLocomotionStateFlyUp();
            InitLocomotionStateFall();
            InitLocomotionStateGhostJump();
            InitLocomotionStateLand();
            InitLocomotionStateNone();

            // Special locomotion states

            InitLocomotionStateEvade();
            InitLocomotionStateFight(isAttackSnapAvailable);

            InitLocomotionStateKnockdownUpLaunchFront();
            InitLocomotionStateKnockdownUpLaunchBack();
            InitLocomotionStateKnockdownUpFront();
            InitLocomotionStateKnockdownUpBack();

            InitLocomotionStateKnockdownDownLaunchFront();
            InitLocomotionStateKnockdownDownLaunchBack();
            InitLocomotionStateKnockdownDownFront();
            InitLocomotionStateKnockdownDownBack();

            InitLocomotionStateKnockdownTwirlLaunchFront();
            InitLocomotionStateKnockdownTwirlLaunchBack();
            InitLocomotionStateKnockdownTwirlBack();
            InitLocomotionStateKnockdownTwirlFront();

            InitLocomotionStateKnockdownLandLaunchFront();
            InitLocomotionStateKnockdownLandLaunchBack();
            InitLocomotionStateKnockdownLandFront();
            InitLocomotionStateKnockdownLandBack();

            InitLocomotionStateKnockdownGetUpLaunchFront();
            InitLocomotionStateKnockdownGetUpLaunchBack();
            InitLocomotionStateKnockdownGetUpFront();
            InitLocomotionStateKnockdownGetUpBack();

            InitLocomotionStateKnockdownDeath();
            InitLocomotionStateIdleDeath();

            InitLocomotionStateParryStandardStagger(true);
            InitLocomotionStateParryFinisherStagger(true);
        }

        public override void InitLocomotionStateEvade()
        {
			// The new state is given this enemy as Owner, because states make their calls through
			// Owner, as the walk state in this document does.
			locomotionStateEvade = new LocomotionStateEvadeForward();
            locomotionStateEvade.Owner = this;
        }
        #endregion

        #region === Animation ===
        /// <summary>
        /// Reading the const declared below works regardless of order, because a const is a
        /// compile-time value; the animator parameter addressed is named idle_type.
        /// </summary>
        public static readonly int ANIMATION_FLOAT_WALK_TYPE_HASH = GameCharacter.GetAnimatorParameterHash(ANIMATION_FLOAT_WALK_TYPE);
        public const string ANIMATION_FLOAT_WALK_TYPE = "idle_type";

        private MoverTimer moverTimer
        {
            get
            {
                // The mover is created on first access and then cached, so every blend reuses one
                // delta-time mover on this game object.
                if (moverTimer_ == null)
                {
                    moverTimer_ = MoverTimer.GetMover(gameObject, MoverTimer.TimeType.DeltaTime);
                }
                return moverTimer_;
            }
        }

        private float GetWalkTypeValue()
        {
            return AnimationGetFloat(ANIMATION_FLOAT_WALK_TYPE_HASH);
        }

        private void SetWalkTypeValue(float value)
        {
            AnimationSetFloat(ANIMATION_FLOAT_WALK_TYPE_HASH, value);
        }

		public void StartWalkType(float walkType, float blendTime)
		{
            // Tweens from the parameter's current value to walkType over blendTime. The progress
            // callback writes each intermediate value, and the other callback writes walkType
            // itself, so the float lands exactly on the target when that callback runs.
            moverTimer.MoveTo(blendTime, GetWalkTypeValue(), walkType,
                () =>
                {
                    SetWalkTypeValue(walkType);
                },
                progress =>
                {
                    SetWalkTypeValue(progress);
                });
		}
        #endregion
    }
}
