/*
 * Flies like FlyProjectile, but a parry during the hit window sends it into DEATH instead of
 * reflecting it, and still reports the parry as successful.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class FlyProjectileA : FlyProjectile
	{
		public override void StartProjectile( AttacksConfig.Projectile _projectileConfig, IWeaponHitboxOwner _parent )
		{
			base.StartProjectile( _projectileConfig, _parent );
		}

		public override bool StartParryStandardStagger( IWeaponHitboxOwner DamageDealer )
		{
			if ( state == State.HIT )
			{
				StartState( State.DEATH );
				return true;
			}
			return false;
		}
	}
}
