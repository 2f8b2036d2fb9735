/*
 * Succeeds whenever a GameEnemyPmzDeckHand hits an enemy-faction target, only where
 * MassPartyManager.IsClientOnly() is false.
 */
using SolvaVo.Networking;
using static SolvaVo.FreeBlades.GameCharacter;

namespace SolvaVo.FreeBlades
{
    public class ParryBombGroupStyleListener : GroupStyleListener
    {
        public override void OnGameCharacterHitTarget(GameCharacter attacker, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (attacker is GameEnemyPmzDeckHand && target.Faction() == PlayerMood.Enemy && !MassPartyManager.IsClientOnly())
            {
                Success();
            }
        }
    }
}
