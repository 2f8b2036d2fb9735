/*
 * Integer-counter objective that counts parried projectiles. Each player parry whose target is a
 * Projectile adds 1, and other parry targets are ignored. Subscription follows the objective state
 * and the component's enable and disable, and the counter is zeroed on RUNNING and NONE.
 */
using SolvaVo.Collections;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Objective_ParryProjectiles : ObjectiveIntCounter
    {
        protected override void DoStartState()
        {
            switch (state)
            {
                case State.RUNNING:
                    RegisterEvents();
                    // Counter restarts at 0 on RUNNING. End states unsubscribe and keep the
                    // reached count.
                    SetCounter(0);
                    break;
                case State.NONE:
                    UnregisterEvents();
                    SetCounter(0);
                    break;
                case State.SUCCESS:
                    UnregisterEvents();
                    break;
                case State.FAILURE:
                    UnregisterEvents();
                    break;
                case State.CANCELED:
                    UnregisterEvents();
                    break;
            }
        }

        private void RegisterEvents()
        {
            GamePlayerScore.RegisterGamePlayerActionParry(GamePlayerActionParry);
        }

        private void UnregisterEvents()
        {
            GamePlayerScore.UnregisterGamePlayerActionParry(GamePlayerActionParry);
        }

        private void GamePlayerActionParry(GameCharacter gameCharacter, IWeaponHitboxOwner Target, int parryType)
        {
            if (gameCharacter != null)
            {
                // Only the target's type decides whether the parry counts; parryType is not read.
                if (Target is Projectile)
                {
                    AddCounter(1);
                }
            }
        }

        protected override void DoOnEnable()
        {
            // Re-subscribes on enable only while running.
            if (IsRunning())
            {
                RegisterEvents();
            }
        }

        protected override void DoOnDisable()
        {
            // Unsubscribes on every disable.
            UnregisterEvents();
        }
    }
}
