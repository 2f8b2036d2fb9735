/*
 * Remembers defenders hit by a kick and succeeds when a GameEnemyPmzDeckHand later hits an
 * enemy-faction target while that kicked defender is in the AirKnockdown state. OnHitTarget fills
 * kickedEnemies, and OnGameCharacterHitTarget checks it only where MassPartyManager.IsClientOnly()
 * is false. Landing or death removes the character again.
 */
using System.Collections.Generic;
using UnityEngine;
using SolvaVo.Networking;
using static SolvaVo.FreeBlades.GameCharacter;

namespace SolvaVo.FreeBlades
{
    public class KickInBombGroupStyleListener : GroupStyleListener
    {
        /// <summary>
        /// A set, so kicking the same defender twice stores it once.
        /// </summary>
        private HashSet<GameCharacter> kickedEnemies = new HashSet<GameCharacter>();

        public override void OnHitTarget(GameCharacter attacker, IWeaponHitboxOwner weaponhitbox, GameCharacter defender, float damage)
        {
            if (defender == null) return;

            if (attacker.IsCurrentAttackType(AttackType.Kick))
            {
                kickedEnemies.Add(defender);
            }
        }

        public override void OnGameCharacterHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (defender == null) return;

            if (MassPartyManager.IsClientOnly()) { return; }

            if (kickedEnemies.Contains(defender) && attacker is GameEnemyPmzDeckHand && target.Faction() == PlayerMood.Enemy
                && GroupStyleCharacterState.AirKnockdown.CompareWith(defender))
            {
                Success();
            }
        }

        public override void OnKnockdownLand(GameCharacter gameCharacter)
        {
            ClearEnemyList(gameCharacter);
        }

        public override void OnKill(GameCharacter gameCharacter)
        {
            ClearEnemyList(gameCharacter);
        }

        public void ClearEnemyList(GameCharacter gameCharacter)
        {
            if (kickedEnemies.Contains(gameCharacter))
            {
                kickedEnemies.Remove(gameCharacter);
            }
        }

    }
}
