/*
 * Scores, unless this instance is client-only, when a damage event leaves the character at zero HP
 * or below and the buff array of the last damaging hitbox carries the eniromentalId tag.
 */
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    public class EnviromentalKillGroupStyleListener : GroupStyleListener
    {
        int eniromentalId = 37;
        public override void OnGameCharacterHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner weaponOwner, WeaponHitbox lastDamageHitbox, float damage)
        {
            if (lastDamageHitbox != null
                && lastDamageHitbox.BuffArray != null
                && lastDamageHitbox.BuffArray.WithTag(eniromentalId)
                && gameCharacter != null
                && gameCharacter.HP <= 0
                && !MassPartyManager.IsClientOnly()
                )
            {
                Success();
            }
        }
    }
}
