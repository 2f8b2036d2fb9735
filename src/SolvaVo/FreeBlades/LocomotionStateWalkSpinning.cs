/*
 * Walk state for the spinner whose parry hooks hand off to GameEnemySpinner: a standard parry
 * applies only while it is Spinning and not staggered.
 */
namespace SolvaVo.FreeBlades
{
    public class LocomotionStateWalkSpinning : LocomotionStateWalk
    {
        private GameEnemySpinner OwnerSpinner;
        public LocomotionStateWalkSpinning(bool _isRunStopAvailable, bool _isGuardAvailable, bool _isIdleWaitAvailable, bool _isIdleTurnAvailable) : base(_isRunStopAvailable, _isGuardAvailable, _isIdleWaitAvailable, _isIdleTurnAvailable)
        {

        }

        public override void OnEnter()
        {
            base.OnEnter();
            // The cast runs on the first entry only; OwnerSpinner stays null if the owner is not a
            // GameEnemySpinner.
            if (OwnerSpinner == null)
            {
                OwnerSpinner = Owner as GameEnemySpinner;
            }
        }

        public override bool CanStartParryStandardStagger()
        {
            return OwnerSpinner.GetState() == GameEnemySpinner.State.Spinning && Owner.Stagger == false;
        }

        public override bool StartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
        {
            return OwnerSpinner.StartLocomotionStateParryStandardStaggerSpinning(DamageDealer);
        }
    }
}
