/*
 * Scores each time an explosive projectile hits a target whose GameCharacter is both airborne and
 * knocked down; targets without a GameCharacter are ignored.
 */
namespace SolvaVo.FreeBlades
{
    public class GranadeJuggleComboGroupStyleListener : GroupStyleListener
    {
        public override void OnHitTargetWithProjectile(Projectile projectile, IWeaponHitboxOwner target, float damage)
        {
            if (!(projectile is ExplosiveProjectile))
                return;
            var enemy = target.buffComponent.GetComponent<GameCharacter>();
            if (enemy != null && GroupStyleCharacterState.AirKnockdown.CompareWith(enemy))
            {
                Success();
            }

        }
    }
}
