/*
 * Drives an area-damage projectile through a timed state machine. StartProjectile, or
 * OnChildDeserializeAllProjectile, arms every hitbox; DoUpdate then advances START, RUN, HIT and
 * DEATH until DESTROY removes the object. In Wave mode the hitboxes sit on a ring around
 * startPosition, each pointing outward at an equal angle, and RUN pushes the ring outward at Speed
 * while widening each box. In Static mode they stay where the prefab placed them. Hits and guard
 * hits go through HitAllTargets to either DEATH or back to RUN, and listeners registered with
 * RegisterActionDeath run when DEATH begins.
 */
using UnityEngine;
using System;
using Mirror;

namespace SolvaVo.FreeBlades
{
	public class ExplosiveProjectile : Projectile
	{
		public enum State
		{
			NONE,
			START,
			RUN,
			HIT,
			DEATH,
			DESTROY,
		}

		[Tooltip("po tym czasie może uderzać swoich")]
		public float lifeTimeAllyHitDistance = 0.05f;
		[Tooltip("tyle nie działa collider ataku na starcie")]
		public float startTimerMax = 0.01f;
		[Tooltip("tyle działa")]
		public float runTimerMax = 10;
		[Tooltip("tyle działa zakonczenie")]
		public float deathTimerMax = 1;

		/// <summary>
		/// Current phase; timer counts seconds spent in it and is reset on every StartState.
		/// </summary>
		protected State state;
		protected float timer;
		protected float startTimer;
		/// <summary>
		/// Remaining RUN budget; it shrinks each time RUN is left, so total RUN time across HIT
		/// interruptions stays bounded by runTimerMax.
		/// </summary>
		protected float runTimer;
		protected float hitTimer;
		protected float deathTimer;
		/// <summary>
		/// Seconds into DEATH during which CanBeHitByWeaponHitbox can still pass.
		/// </summary>
		public float damageTimeAfterDeath;

		public FX.ParticleData waveParticleData;

		[Serializable]
		public class WeaponHitBoxConfig
		{
			public WeaponHitbox WeaponHitBox;

			/// <summary>
			/// Filled in only for Wave explosions, by StartProjectile and
			/// OnChildDeserializeAllProjectile.
			/// </summary>
			[HideInInspector]
			public float directionAngle;
			[HideInInspector]
			public Vector3 directionVector;
		}

		public WeaponHitBoxConfig[] weaponHitBoxConfig;

		private Vector3 previousPosition;
		private float lifeTimeDistance;

		public enum ExplosionType
		{
			Wave,
			Static
		}

		[Tooltip("Typ ekplozji: wave: rozchodzi się, static: w miejscu")]
		public ExplosionType explosionType;

		/// <summary>
		/// Distance of the wave front from startPosition, grown each RUN frame in DoUpdateMove.
		/// </summary>
		private float currentRadiusPosition;
		private float anglePerHitbox;
		/// <summary>
		/// Tangent of half the slice angle; twice this times the radius gives the box width that
		/// fills its slice.
		/// </summary>
		private float angleHalfTangens;

		private Vector3 startPosition;

		public override void StartProjectile( AttacksConfig.Projectile _projectileConfig, IWeaponHitboxOwner _parent )
		{
			// Set before the base call and reused as both the hitbox Show duration and the length
			// of the HIT pause.
			hitTimer = 0.1f;

			base.StartProjectile( _projectileConfig, _parent );

			// Wave origin; SetSpeedForward moves it to the current position.
			startPosition = transform.position;

			currentRadiusPosition = 0;
			// Each hitbox covers an equal slice of the circle, e.g. 8 hitboxes give 45 degrees
			// each.
			anglePerHitbox = 360f / weaponHitBoxConfig.Length;

			if ( waveParticleData != null )
			{
				waveParticleData.Play();
			}

			// For 45-degree slices this is tan(22.5°) ≈ 0.414.
			angleHalfTangens = Mathf.Tan( anglePerHitbox * 0.5f * Mathf.Deg2Rad );

			for ( int i = 0; i < weaponHitBoxConfig.Length; i++ )
			{
				MassUtils.SetActive( weaponHitBoxConfig[ i ].WeaponHitBox.gameObject, true );

				if ( explosionType == ExplosionType.Wave )
				{
					weaponHitBoxConfig[ i ].directionAngle = i * anglePerHitbox;
					// Outward unit direction in the horizontal plane, e.g. 90 degrees gives
					// Vector3.right.
					weaponHitBoxConfig[ i ].directionVector = Quaternion.Euler( 0, weaponHitBoxConfig[ i ].directionAngle, 0 ) * Vector3.forward;
					weaponHitBoxConfig[ i ].WeaponHitBox.transform.localRotation = Quaternion.Euler( 0, weaponHitBoxConfig[ i ].directionAngle, 0 );
					weaponHitBoxConfig[ i ].WeaponHitBox.transform.localPosition = Vector3.zero;

					var scale = weaponHitBoxConfig[ i ].WeaponHitBox.transform.localScale;
					// Width starts at zero at the centre; DoUpdateMove widens it as the radius
					// grows.
					scale.x = 0;
					weaponHitBoxConfig[ i ].WeaponHitBox.transform.localScale = scale;
				}

				weaponHitBoxConfig[ i ].WeaponHitBox.Clean();
				weaponHitBoxConfig[ i ].WeaponHitBox.Show( _projectileConfig, hitTimer );
				weaponHitBoxConfig[ i ].WeaponHitBox.HitFxType = FXManager.FxTypes.Blood;
				weaponHitBoxConfig[ i ].WeaponHitBox.GuardHitFxType = FXManager.FxTypes.None;
				// True when the box points toward positive z: angles here run from 0 to under 360,
				// so 45 and 315 give true, while anything strictly between 90 and 270 gives false.
				// For Static explosions directionAngle is not set here and keeps its existing
				// value.
				weaponHitBoxConfig[ i ].WeaponHitBox.PositiveDir = ( weaponHitBoxConfig[ i ].directionAngle >= -90 && weaponHitBoxConfig[ i ].directionAngle <= 90 ) || ( weaponHitBoxConfig[ i ].directionAngle >= 270 && weaponHitBoxConfig[ i ].directionAngle <= 450 );
			}

			startTimer = startTimerMax;
			runTimer = runTimerMax;
			deathTimer = deathTimerMax;

			previousPosition = GetPosition();
			lifeTimeDistance = 0;

			// START switches the hitboxes straight back off, so no damage lands until startTimer
			// elapses.
			StartState( State.START );
		}

		/// <summary>
		/// Writes no extra data; OnChildDeserializeAllProjectile recomputes the layout from the
		/// configuration.
		/// </summary>
		public override void OnChildSerializeAllProjectile(NetworkWriter writer)
		{
		}

		/// <summary>
		/// Repeats the StartProjectile setup using the stored projectileConfig_, then reapplies the
		/// current Speed and HorizontalAngle through ChangeSpeed.
		/// </summary>
		public override void OnChildDeserializeAllProjectile(NetworkReader reader)
		{
			base.OnChildDeserializeAllProjectile(reader);

			hitTimer = 0.1f;

			startPosition = transform.position;

			currentRadiusPosition = 0;
			anglePerHitbox = 360f / weaponHitBoxConfig.Length;

			if (waveParticleData != null)
			{
				waveParticleData.Play();
			}

			angleHalfTangens = Mathf.Tan( anglePerHitbox * 0.5f * Mathf.Deg2Rad );

			for (int i = 0; i < weaponHitBoxConfig.Length; i++)
			{
				MassUtils.SetActive(weaponHitBoxConfig[i].WeaponHitBox.gameObject, true);

				if ( explosionType == ExplosionType.Wave )
				{
					weaponHitBoxConfig[i].directionAngle = i * anglePerHitbox;
					weaponHitBoxConfig[i].directionVector = Quaternion.Euler(0, weaponHitBoxConfig[i].directionAngle, 0) * Vector3.forward;
					weaponHitBoxConfig[i].WeaponHitBox.transform.localRotation = Quaternion.Euler(0, weaponHitBoxConfig[i].directionAngle, 0);
					weaponHitBoxConfig[i].WeaponHitBox.transform.localPosition = Vector3.zero;

					var scale = weaponHitBoxConfig[i].WeaponHitBox.transform.localScale;
					scale.x = 0;
					weaponHitBoxConfig[i].WeaponHitBox.transform.localScale = scale;
				}

				weaponHitBoxConfig[i].WeaponHitBox.Clean();
				weaponHitBoxConfig[i].WeaponHitBox.Show( projectileConfig_, hitTimer );
				weaponHitBoxConfig[i].WeaponHitBox.HitFxType = FXManager.FxTypes.Blood;
				weaponHitBoxConfig[i].WeaponHitBox.GuardHitFxType = FXManager.FxTypes.None;
				weaponHitBoxConfig[i].WeaponHitBox.PositiveDir = (weaponHitBoxConfig[i].directionAngle >= -90 && weaponHitBoxConfig[i].directionAngle <= 90) || (weaponHitBoxConfig[i].directionAngle >= 270 && weaponHitBoxConfig[i].directionAngle <= 450);
			}

			startTimer = startTimerMax;
			runTimer = runTimerMax;
			deathTimer = deathTimerMax;

			previousPosition = GetPosition();
			lifeTimeDistance = 0;

			StartState( State.START );

			ChangeSpeed(Speed, HorizontalAngle);
		}

		/// <summary>
		/// Restarting the wave from here keeps the ring centred on the projectile's new position.
		/// </summary>
		public override void SetSpeedForward( float speed )
		{
			base.SetSpeedForward( speed );

			startPosition = transform.position;
		}

		public override bool CanBeParriedBy( IWeaponHitboxOwner target )
		{
			return false;
		}

		public override void DoUpdate( float _time )
		{
			DoUpdateState( _time );
		}

		/// <summary>
		/// Leaving RUN first charges the elapsed time against runTimer. With runTimer 10, spending
		/// 4 s in RUN and then entering HIT leaves 6 s for the next RUN.
		/// </summary>
		protected void StartState( State _state )
		{
			if ( state == State.RUN )
			{
				runTimer -= timer;
			}
			timer = 0;
			state = _state;

			switch ( state )
			{
				case State.START:
					for (int i = 0; i < weaponHitBoxConfig.Length; i++)
					{
						MassUtils.SetActive(weaponHitBoxConfig[i].WeaponHitBox.gameObject, false);
					}
					break;

				case State.RUN:
					for (int i = 0; i < weaponHitBoxConfig.Length; i++)
					{
						MassUtils.SetActive(weaponHitBoxConfig[i].WeaponHitBox.gameObject, true);
					}
					break;

				// Death listeners fire first. The particles then stop emitting, letting live
				// particles finish, and all hitboxes are disabled.
				case State.DEATH:
					OnDeath();
					if (waveParticleData != null)
					{
						waveParticleData.Stop(true, ParticleSystemStopBehavior.StopEmitting);
					}
					for (int i = 0; i < weaponHitBoxConfig.Length; i++)
					{
						MassUtils.SetActive(weaponHitBoxConfig[i].WeaponHitBox.gameObject, false);
					}
					break;

					case State.DESTROY:
						InitializerUtils.Destroy( gameObject, false );
						break;
			}
		}

		/// <summary>
		/// NONE and DESTROY have no branch here, so nothing advances in those states.
		/// </summary>
		protected void DoUpdateState( float _time )
		{
			var currentPosition = GetPosition();
			lifeTimeDistance += (currentPosition - previousPosition).magnitude;
			previousPosition = currentPosition;

			switch ( state )
			{
				case State.START:
					DoUpdateStateStart( _time );
					break;

				case State.RUN:
					DoUpdateStateRun( _time );
					break;

				case State.HIT:
					DoUpdateStateHit( _time );
					break;

				case State.DEATH:
					DoUpdateStateDeath( _time );
					break;
			}
		}

		protected void DoUpdateStateStart( float _time )
		{
			timer += _time;
			if ( timer >= startTimer )
			{
				StartState( State.RUN );
			}
		}

		/// <summary>
		/// Only RUN moves the wave, so HIT holds the ring in place for hitTimer.
		/// </summary>
		protected void DoUpdateStateRun( float _time )
		{
			timer += _time;

			DoUpdateMove( _time );

			if ( timer >= runTimer )
			{
				StartState( State.DEATH );
			}
		}

		protected void DoUpdateStateHit( float _time )
		{
			timer += _time;
			if ( timer >= hitTimer )
			{
				StartState( State.RUN );
			}
		}

		protected void DoUpdateMove( float _time )
		{
			if ( explosionType == ExplosionType.Wave )
			{
				currentRadiusPosition += Speed * _time;

				// E.g. 8 hitboxes at radius 2 give 2 × 0.414 × 2 ≈ 1.66, so neighbouring boxes
				// meet edge to edge around the ring.
				var scaleDelta = 2 * angleHalfTangens * currentRadiusPosition;
				for (int i = 0; i < weaponHitBoxConfig.Length; i++)
				{
					// Positions are computed in world space from startPosition along
					// directionVector.
					weaponHitBoxConfig[i].WeaponHitBox.transform.position = startPosition + currentRadiusPosition * weaponHitBoxConfig[i].directionVector;
					var scale = weaponHitBoxConfig[i].WeaponHitBox.transform.localScale;
					scale.x = scaleDelta;
					weaponHitBoxConfig[i].WeaponHitBox.transform.localScale = scale;
				}
			}
		}
		
		/// <summary>
		/// Picks the DestroyOnTarget flag that matches whether the projectile has been parried.
		/// Re-entering RUN from RUN still charges the elapsed RUN time and resets timer.
		/// </summary>
		protected void HitAllTargets()
		{
			if ( ( DestroyOnTarget && !changedToParry ) || ( DestroyOnTargetAfterParry && changedToParry ) )
			{
				StartState( State.DEATH );
			}
			else
			{
				StartState( State.RUN );
			}
		}

		protected void DoUpdateStateDeath( float _time )
		{
			timer += _time;
			if ( timer >= deathTimer )
			{
				StartState( State.DESTROY );
			}
		}

		protected override void DoTriggerEnter( Collider other )
		{
		}

		public override void SetWeaponHitboxOwner()
		{
			for (int i = 0; i < weaponHitBoxConfig.Length; i++)
			{
				weaponHitBoxConfig[i].WeaponHitBox.Owner = this;
			}
		}

		/// <summary>
		/// Opens the hit window only from RUN and reports it to FreeBladesNetworkPlayer.
		/// SynchronizeEnablePlayerComboStateHit makes the same state change without that call.
		/// </summary>
		public override void EnablePlayerComboStateHit()
		{
			if ( state == State.RUN )
			{
				StartState( State.HIT );
				FreeBladesNetworkPlayer.SynchronizeEnablePlayerComboStateHit( IsOffline() ? SynchronizationType.Offline : SynchronizationType.Online, gameObject );
			}
		}

		public override void SynchronizeEnablePlayerComboStateHit()
		{
			if ( state == State.RUN )
			{
				StartState( State.HIT );
			}
		}

		public override float GetAttackTimerFromAttackStart()
		{
			return 0;
		}

		public override bool FaceTarget( IWeaponHitboxOwner Target )
		{
			return false;
		}

		/// <summary>
		/// Zero or negative damage neither changes state nor reaches the owner. Otherwise the state
		/// changes before the owner is notified.
		/// </summary>
		public override void EventHitTarget( IWeaponHitboxOwner Target, float damage )
		{
			if ( damage <= 0 )
			{
				return;
			}
			HitAllTargets();

			GameCharacterOwnerEventHitTarget( Target, damage );
		}

		/// <summary>
		/// Guard hits change state without any damage check and do not notify the owner.
		/// </summary>
		public override void EventGuardHitTarget( IWeaponHitboxOwner Target, float guardDamage )
		{
			HitAllTargets();
		}

		/// <summary>
		/// Refuses once DEATH has lasted longer than damageTimeAfterDeath, and always in DESTROY.
		/// </summary>
		public override bool CanBeHitByWeaponHitbox( IWeaponHitboxOwner Target, WeaponHitbox WeaponHitBox )
		{
			if (
				( state == State.DEATH && timer > damageTimeAfterDeath )
			 || state == State.DESTROY )
			{
				return false;
			}

			return base.CanBeHitByWeaponHitbox( Target, WeaponHitBox );
		}

		/// <summary>
		/// NONE has no entry effect, so the projectile stays idle until StartProjectile.
		/// </summary>
		public override void Initialize()
		{
			StartState( State.NONE );
		}

		private Action<Projectile> actionDeath_;

		public void OnDeath()
		{
			if ( actionDeath_ != null )
			{
				actionDeath_( this );
			}
		}

		/// <summary>
		/// Removing first means a delegate registered twice is still invoked only once.
		/// </summary>
		public void RegisterActionDeath( Action<Projectile> _event )
		{
			actionDeath_ -= _event;
			actionDeath_ += _event;
		}
		
		public void UnregisterActionDeath( Action<Projectile> _event )
		{
			actionDeath_ -= _event;
		}

	}
}
