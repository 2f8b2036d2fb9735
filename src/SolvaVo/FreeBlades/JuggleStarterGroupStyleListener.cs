/*
 * Tracks juggles begun on registered targets and succeeds after repeatCount hits on them while
 * they are in the AirKnockdown state. Subclasses decide which hits add a target to targets, and
 * this base only counts. A target is dropped again when it lands from a knockdown or is killed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    public abstract class JuggleStarterGroupStyleListener : GroupStyleListener
    {
        protected HashSet<IWeaponHitboxOwner> targets = new HashSet<IWeaponHitboxOwner>();

        [SerializeField]
        private int repeatCount;
        /// <summary>
        /// Shared by all targets, so hits on different registered targets add to the same count.
        /// </summary>
        private int repeatCounter;

        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (targets.Contains(target))
            {
                if (defender == null) return;
                if (GroupStyleCharacterState.AirKnockdown.CompareWith(defender))
                {
                    repeatCounter++;
                    // With the default repeatCount of 0, the first qualifying hit already
                    // succeeds.
                    if (repeatCounter >= repeatCount)
                    {
                        if (!MassPartyManager.IsClientOnly())
                            Success();
                        // The counter and the targets are reset even when Success is skipped on a
                        // client-only instance.
                        repeatCounter = 0;
                        targets.Clear();
                    }

                }
            }
        }



        public override void OnKnockdownLand(GameCharacter gameCharacter)
        {
            Stop(gameCharacter);
        }

        public override void OnKill(GameCharacter gameCharacter)
        {
            Stop(gameCharacter);
        }

        public void Stop(GameCharacter gameCharacter)
        {
            if (targets.Contains(gameCharacter))
            {
                // Removing any tracked target also sets the shared count back to zero.
                repeatCounter = 0;
                targets.Remove(gameCharacter);
            }

            return;
        }
    }
}
