/*
 * Flies and reflects on parry like FlyProjectile. Before the reversal, it also spawns a detached
 * parryFx instance at the projectile's position and rotation.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	public class FlyProjectileB : FlyProjectile
	{
		public GameObject parryFx;

		public override bool StartParryStandardStagger( IWeaponHitboxOwner DamageDealer )
		{
			if ( state == State.HIT )
			{
				ShowParryFx( DamageDealer );
				parryHit_ = true;
				var velocity = Rigidbody.velocity;
				velocity.z = -velocity.z;
				Rigidbody.velocity = velocity;
				WeaponHitBox.Clean();
				WeaponHitBox.PositiveDir = velocity.z > 0;
				WeaponHitBox.Show( projectileConfig_, hitTimer );
				ChangeOnParry();
				StartState( State.RUN );
				return true;
			}
			return false;
		}

		/// <summary>
		/// The base version is private and cannot be reached here, so this copy repeats the
		/// one-time Mood inversion.
		/// </summary>
		private void ChangeOnParry()
		{
			if ( changedToParry == false )
			{
				changedToParry = true;
				Mood = GameCharacter.InvertMood( Mood );
				MassUtils.SetActive( parriedFx, true );
			}
		}

		public void ShowParryFx( IWeaponHitboxOwner DamageDealer )
		{
			if ( parryFx == null )
			{
				return;
			}

			var newOne = PreloadManager.Spawn( parryFx );
			newOne.transform.SetParent( null );
			newOne.transform.SetPositionAndRotation( transform.position, transform.rotation );
			MassUtils.SetActive( newOne, true );

			PlayFx( newOne );
		}
	}
}
