/*
 * Succeeds when a hit kills a GameEnemyRooterFruit after at least howManyToKill hits on such
 * enemies within one timeLimit window. The window opens on any hit that has a defender. OnUpdate
 * calls param.Reset once the timer passes timeLimit.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class JuicerGroupStyleListerener : GroupStyleListener
    {
        [SerializeField]
        private int howManyToKill = 2;
        [SerializeField]
        private float timeLimit = 3.0f;
        ParamTimeRepeatInfo param = new ParamTimeRepeatInfo();

        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (defender == null) return;

            if (!param.active)
            {
                param.active = true;
            }

            if (defender is GameEnemyRooterFruit)
            {
                // Counts every hit on such an enemy, not only killing hits. With the default of 2,
                // a hit on one fruit followed by a killing hit on another succeeds.
                param.repeatCounter++;
                if (defender.HP <= 0 && param.repeatCounter >= howManyToKill)
                {
                    Success();
                    param.Reset();
                }
            }
        }

        public override void OnUpdate(float time)
        {
            base.OnUpdate(time);

            if (param.active)
            {
                param.timer += time;
                if (param.timer > timeLimit)
                {
                    param.Reset();
                }
            }
        }
    }
}
