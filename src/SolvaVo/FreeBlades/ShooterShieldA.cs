/*
 * Shooter shield variant whose enabled-state update also requests DYING once the shield's own HP
 * is gone or its owner is dead, before recovery runs.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class ShooterShieldA : ShooterShield
    {

        //---------------------
        //      Loading
        //---------------------

        public override void InitBuffs()
        {
            base.InitBuffs();
        }

        //---------------------
        //      Timers
        //---------------------

        protected override void DoUpdateStateEnabled(float _time)
        {
            UpdateShieldLansalix();
            AttackEnemy(_time);
            Owner.IgnoreTakeHit = true;

            // Either condition alone requests the same DYING state.
            if (!IsAlive())
            {
                StartState(State.DYING);
            }
            else if (!Owner.IsAlive())
            {
                StartState(State.DYING);
            }

            RecoverHP(_time);
        }
    }
}
