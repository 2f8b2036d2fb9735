/*
 * Adds every enemy-faction target hit by an explosive projectile to the inherited targets set,
 * after removing entries that compare equal to null. Other targets are ignored.
 */
namespace SolvaVo.FreeBlades
{
    public class GranadeJuggleStarterGroupStyleListener : JuggleStarterGroupStyleListener
    {
        public override void OnHitTargetWithProjectile(Projectile projectile, IWeaponHitboxOwner target, float damage)
        {
            if (!(projectile is ExplosiveProjectile))
                return;
            var gameCharacter = projectile.buffComponent.GetComponent<GameCharacter>();

            if (target.Faction() == GameCharacter.PlayerMood.Enemy)
            {
                targets.RemoveWhere(x => x == null);
                targets.Add(target);
            }

        }

    }
}
