/*
 * Integer-counter objective that counts player hits made with one configurable attack type. Each
 * positive-damage hit whose attacker IsAttackType(attackType) adds 1. Subscription to the player
 * hit event follows the objective state and the component's enable and disable, and the counter is
 * zeroed on RUNNING and NONE.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Objective_HitWithAttackType : ObjectiveIntCounter
    {
        [Tooltip("Attack type który nasłuchuje uderzeń")]
        public AttackType attackType = AttackType.Kick;

        protected override void DoStartState()
        {
            switch (state)
            {
                case State.RUNNING:
                    RegisterEvents();
                    // Zeroed on entering RUNNING. SUCCESS, FAILURE and CANCELED only unsubscribe
                    // and keep the count.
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
            GamePlayerScore.RegisterGamePlayerActionHitTarget(GamePlayerActionHitTarget);
        }

        private void UnregisterEvents()
        {
            GamePlayerScore.UnregisterGamePlayerActionHitTarget(GamePlayerActionHitTarget);
        }

        private void GamePlayerActionHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
        {
            if (gameCharacter != null)
            {
                // The attack type is read from the attacker at the moment of the hit. Zero-damage
                // hits are ignored, and the target is not checked.
                if ((damage > 0f) && gameCharacter.IsAttackType(attackType))
                {
                    AddCounter(1);
                }
            }
        }

        protected override void DoOnEnable()
        {
            // Re-subscribes on enable only if the objective is running.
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
