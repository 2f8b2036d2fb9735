/*
 * Integer-counter objective that counts enemy-on-enemy damage. It listens to GameCharacter's
 * static hit-damage event while running. Each positive-damage hit by an Enemy-faction attacker
 * adds 1 when the target is also Enemy faction, or when the target is a projectile switched to
 * parry. Subscription follows the objective state and the component's enable and disable, and the
 * counter is zeroed on RUNNING and NONE.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class Objective_HitEnemyWithFriendlyFire : ObjectiveIntCounter
    {
        protected override void DoStartState()
        {
            switch (state)
            {
                case State.RUNNING:
                    RegisterEvents();
                    // Counter restarts at 0 each time the objective enters RUNNING.
                    SetCounter(0);
                    break;
                case State.NONE:
                    // Back to NONE: unsubscribe and zero the counter. End states only unsubscribe
                    // and keep the reached count.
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

        protected override void DoOnEnable()
        {
            // Re-subscribes on enable only while the objective runs.
            if (IsRunning())
            {
                RegisterEvents();
            }
        }

        protected override void DoOnDisable()
        {
            // Unsubscribes on every disable, regardless of state.
            UnregisterEvents();
        }

        private void RegisterEvents()
        {
            // This is a static event on GameCharacter, so damage dealt by any character reaches
            // the handler, not only damage dealt by players.
            GameCharacter.RegisterGameCharacterActionHitDamage(GameCharacterActionHitDamage);
        }

        private void UnregisterEvents()
        {
            GameCharacter.UnregisterGameCharacterActionHitDamage(GameCharacterActionHitDamage);
        }

        private void GameCharacterActionHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner Target, WeaponHitbox lastDamageHitbox, float damage)
        {
            if (gameCharacter != null)
            {
                // Only an attacker in the Enemy faction that deals positive damage is considered.
                // Player hits never count here.
                if ((damage > 0f) && (gameCharacter.Faction() == GameCharacter.PlayerMood.Enemy))
                {
                    // Trafiono NPC
                    if (Target.Faction() == GameCharacter.PlayerMood.Enemy)
                    {
                        AddCounter(1);
                    }
                    else
                    {
                        // Trafiony immitujący parry
                        Projectile projectile = Target as Projectile;
                        if (projectile != null && projectile.IsChangedToParry())
                        {
                            AddCounter(1);
                        }
                    }
                }
            }
        }
    }
}
