/*
 * Scores, except on a client-only instance, when a GameEnemyTengu is reported as hitting itself,
 * that is, when the attacker and the target are the same object.
 */
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    public class ArcheryGroupStyleListener : GroupStyleListener
    {
        public override void OnGameCharacterHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner target, GameCharacter defender, float damage)
        {
            if (MassPartyManager.IsClientOnly()) return;
            if ((object)gameCharacter == target && gameCharacter is GameEnemyTengu)
            {
                Success();
            }
        }
    }
}
