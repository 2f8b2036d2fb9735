/*
 * Adds every target hit by an explosive projectile to the inherited targets set, after dropping
 * entries that compare equal to null.
 */
namespace SolvaVo.FreeBlades
{
    public class BombJuggleGroupStyleListener : JuggleStarterGroupStyleListener
    {
        public override void OnHitTargetWithProjectile(Projectile projectile, IWeaponHitboxOwner target, float damage)
        {
            if (!(projectile is ExplosiveProjectile))
                return;
            targets.RemoveWhere(x => x == null);
            targets.Add(target);
        }
    }
}
