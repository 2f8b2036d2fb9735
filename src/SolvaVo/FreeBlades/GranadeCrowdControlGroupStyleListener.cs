/*
 * Scores when a single explosive projectile hits targetCount targets. Hits are counted per
 * projectile: the first hit registers a death callback that drops the entry, and reaching the
 * count removes the entry and scores.
 */
using System.Collections.Generic;
using System.Linq;

namespace SolvaVo.FreeBlades
{
    public class GranadeCrowdControlGroupStyleListener : GroupStyleListener
    {
        public int targetCount;
        Dictionary<Projectile, int> projectiles = new Dictionary<Projectile, int>();
        

        public override void OnHitTargetWithProjectile(Projectile projectile, IWeaponHitboxOwner target, float damage)
        {
            if (!(projectile is ExplosiveProjectile))
                return;

            // Drops entries whose projectile compares equal to null before counting.
            for (int i = 0; i < projectiles.Count; i++)
            {
                var item = projectiles.ElementAt(i).Key;
                if (item == null)
                {
                    projectiles.Remove(item);
                }

            }

            if (!projectiles.ContainsKey(projectile))
            {
                projectiles.Add(projectile, 1);
                ((ExplosiveProjectile)projectile).RegisterActionDeath(OnProjectileDeath);
            }
            else
            {
                projectiles[projectile]++;
            }
            if (projectiles[projectile] >= targetCount)
            {
                // Example with targetCount 3: the third hit by one grenade scores. Because the
                // entry is then gone, a fourth hit by the same grenade starts a new count at 1.
                projectiles.Remove(projectile);
                Success();
            }
        }
        public void OnProjectileDeath(Projectile projectile)
        {
            ((ExplosiveProjectile)projectile).UnregisterActionDeath(OnProjectileDeath);
            if (projectiles.ContainsKey(projectile))
            {
                projectiles.Remove(projectile);
            }
        }

    }
}
