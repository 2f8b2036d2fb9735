/*
 * Succeeds when a heavy attack hits a defender that is in the AirKnockdown state. Targets are
 * remembered per heavy attack, so each one is checked once per attack. The list is replaced
 * whenever a new non-continued heavy attack starts.
 */
using System.Collections.Generic;
using UnityEngine;
using static SolvaVo.FreeBlades.GameCharacter;

namespace SolvaVo.FreeBlades
{
    public class HeavyJuggleFinisherGroupStyleListener : GroupStyleListener
    {
        private List<IWeaponHitboxOwner> targets = new List<IWeaponHitboxOwner>();

        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (defender == null) return;

            if (!attacker.IsCurrentAttackType(AttackType.HeavyAttack))
                return;

            if (targets.Contains(target))
            {
                return;
            }

            // The target is added before the state check, so a target that was grounded on the
            // first hit is not checked again by later hits of the same attack.
            targets.Add(target);

            if (GroupStyleCharacterState.AirKnockdown.CompareWith(defender))
            {
                Success();
            }
                
        }

        public override void OnStartAttack(GameCharacter gameCharacter, int attackId, float attackAngle, bool continuedAttack)
        {
            if (continuedAttack || !gameCharacter.IsCurrentAttackType(AttackType.HeavyAttack)) return;

            targets = new List<IWeaponHitboxOwner>();
        }
    }
}
