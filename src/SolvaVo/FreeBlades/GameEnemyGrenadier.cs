/*
 * Grenadier enemy that keeps the base locomotion setup, then replaces the evade state with one
 * built from LocomotionStateEvadeForward.
 */
namespace SolvaVo.FreeBlades
{
    public class GameEnemyGrenadier : GameEnemy
    {
        protected override void InitLocomotionStates()
        {
            base.InitLocomotionStates();
            
            InitLocomotionStateEvade();
        }

        public override void InitLocomotionStateEvade()
        {
            locomotionStateEvade = new LocomotionStateEvadeForward();
            locomotionStateEvade.Owner = this;
        }
    }
}
