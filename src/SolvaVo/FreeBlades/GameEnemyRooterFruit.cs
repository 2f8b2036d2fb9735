/*
 * Declares an enemy whose locomotion set has the standard walk, jump, fly-up, fall, ghost jump,
 * land and none states, plus fight and idle death, and no evade, knockdown or parry-stagger
 * states.
 */
namespace SolvaVo.FreeBlades
{
    public class GameEnemyRooterFruit : GameEnemy
    {
        protected override void InitLocomotionStates()
        {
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
            InitLocomotionStateFight(isAttackSnapAvailable);
            InitLocomotionStateIdleDeath();
        }
    }
}
