/*
 * Drives a Rigidbody-moved projectile through a START, RUN, HIT, DEATH, DESTROY state machine,
 * with velocity built from Speed, HorizontalAngle and facing. StartProjectile resets the hitbox
 * and timers and enters START; DoUpdate then advances the state, while collisions, hits and
 * parries switch states from outside. A HIT window, opened by EnablePlayerComboStateHit, is the
 * only state in which a parry reverses the projectile, inverts its Mood and sends it back into
 * RUN. Serialization copies velocity, the kinematic flag and the state so deserialization restores
 * the same flight.
 */
using UnityEngine;

using Mirror;

namespace SolvaVo.FreeBlades
{
	public class FlyProjectile : Projectile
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

		/// <summary>
		/// Total flight budget over START, RUN and HIT; unlike runTimer, it is not reset by state
		/// changes.
		/// </summary>
		[Tooltip("po tym czasie konczy sie")]
		public float flyTime = 10f;
		/// <summary>
		/// Travelled distance up to which non-enemies of the current Mood cannot be hit, e.g. the
		/// first 0.05 units after launch.
		/// </summary>
		[Tooltip("po tym czasie może uderzać swoich")]
		public float lifeTimeAllyHitDistance = 0.05f;
		[Tooltip("czy rotacja ma być w kierunku prędkości")]
		public bool matchRotationToSpeed = true;


		protected State state;
		protected float timer;
		protected float startTimer;
		protected float runTimer;
		protected float hitTimer;
		protected float deathTimer;
		public float damageTimeAfterDeath;
		/// <summary>
		/// Seconds flown since launch, compared with flyTime.
		/// </summary>
		protected float flyTimer;

		public GameObject runObject;

		public GameObject deathObject;

		public GameObject collisionWithGroundFx;

		public GameObject collisionWithEnemyFx;

		/// <summary>
		/// When set, it positions and orients the death visual and the impact effects.
		/// </summary>
		public Transform OrientByHitbox;

		public GameObject parriedFx;

		public Rigidbody Rigidbody;

		public Collider GroundCollider;
		public Collider HitCollider;

		public WeaponHitbox WeaponHitBox;

		private Vector3 previousPosition;
		private float lifeTimeDistance;

		protected bool parryHit_;

		public override void StartProjectile( AttacksConfig.Projectile _projectileConfig, IWeaponHitboxOwner _parent )
		{
			hitTimer = 0.1f;

			base.StartProjectile( _projectileConfig, _parent );

			MassUtils.SetActive( parriedFx, false );

			changedToParry = false;

			WeaponHitBox.Clean();
			WeaponHitBox.Show( _projectileConfig, hitTimer );
			WeaponHitBox.HitFxType = FXManager.FxTypes.Blood;
			WeaponHitBox.GuardHitFxType = FXManager.FxTypes.None;

			// Fixed values, not inspector fields: 0.01 s of startup, 10 s per RUN entry and 2 s of
			// death.
			startTimer = 0.01f;
			runTimer = 10;
			deathTimer = 2;

			flyTimer = 0;

			previousPosition = GetPosition();
			lifeTimeDistance = 0;

			if ( OrientByHitbox != null )
			{
				// Points the orienting transform along the launch direction, with its up axis
				// taken from the parent's hit normal.
				OrientByHitbox.transform.rotation = Quaternion.LookRotation( transform.forward, _parent.GetHitNormal() );
			}

			StartState( State.START );
		}

		/// <summary>
		/// The order must match OnChildDeserializeAllProjectile: velocity, kinematic flag, then
		/// state as one byte.
		/// </summary>
		public override void OnChildSerializeAllProjectile(NetworkWriter writer)
		{
			writer.WriteVector3(Rigidbody.velocity);
			writer.WriteBoolean(Rigidbody.isKinematic);
			writer.WriteByte((byte)(int)state);
		}

		public override void OnChildDeserializeAllProjectile(NetworkReader reader)
		{
			base.OnChildDeserializeAllProjectile(reader);

			Rigidbody.velocity = reader.ReadVector3();
			Rigidbody.isKinematic = reader.ReadBoolean();
			// State is assigned directly, so no StartState entry effects run and timer keeps its
			// existing value.
			state = (State)reader.ReadByte();

			hitTimer = 0.1f;

			WeaponHitBox.Clean();
			WeaponHitBox.Show( projectileConfig_, hitTimer );
			WeaponHitBox.HitFxType = FXManager.FxTypes.Blood;
			WeaponHitBox.GuardHitFxType = FXManager.FxTypes.None;

			startTimer = 0.01f;
			runTimer = 10;
			deathTimer = 2;

			flyTimer = 0;

			previousPosition = GetPosition();
			lifeTimeDistance = 0;

			if ( OrientByHitbox != null )
			{
				// Takes the hit normal from Owner, since no launch parent is passed on this path.
				OrientByHitbox.transform.rotation = Quaternion.LookRotation( transform.forward, Owner.GetHitNormal() );
			}

			UpdateFacing();
		}

		/// <summary>
		/// Replaces speed and angle and immediately reapplies the velocity.
		/// </summary>
		public override void ChangeSpeed( float speed, float angle )
		{
			Speed = speed;
			HorizontalAngle = angle;
			StartSpeed();
		}

		/// <summary>
		/// Keeps the current forward direction instead of recomputing it from HorizontalAngle.
		/// </summary>
		public override void SetSpeedForward( float speed )
		{
			Speed = speed;
			Rigidbody.velocity = transform.forward * Speed;
		}

		/// <summary>
		/// Builds the velocity in the Y-Z plane. Rotating forward by -HorizontalAngle about X tilts
		/// it upward, so 30 degrees gives (0, 0.5, 0.866). Facing left mirrors x and z to (0, 0.5,
		/// -0.866), and the result is then scaled by Speed.
		/// </summary>
		protected void StartSpeed()
		{
			var dir = Vector3.zero;
			dir = Quaternion.Euler( -HorizontalAngle, 0, 0 ) * Vector3.forward;

			if ( FacingRight == false )
			{
				dir.x = -dir.x;
				dir.z = -dir.z;
			}

			dir *= Speed;

			Rigidbody.velocity = dir;
		}

		public override Vector3 GetVelocity()
		{
			return Rigidbody.velocity;
		}

		public override void DoUpdate( float _time )
		{
			DoUpdateState( _time );
		}

		/// <summary>
		/// Facing follows the sign of the z velocity; zero z, as in straight vertical motion, keeps
		/// the previous facing.
		/// </summary>
		private void UpdateFacing()
		{
			var velocity = Rigidbody.velocity;

			if ( velocity.z != 0 )
			{
				FacingRight = velocity.z > 0;

				if ( WeaponHitBox != null )
				{
					WeaponHitBox.PositiveDir = velocity.z > 0;
				}
			}
		}

		protected void StartState( State _state )
		{
			timer = 0;
			state = _state;

			switch ( state )
			{
				// Physics is enabled here so the Rigidbody carries the projectile from launch.
				case State.START:
					Rigidbody.isKinematic = false;
					StartSpeed();
					MassUtils.SetActive( runObject, true );
					MassUtils.SetActive( deathObject, false );
					MassUtils.SetActive( parriedFx, false );
					break;

				case State.RUN:
					UpdateFacing();
					MassUtils.SetActive( runObject, true );
					MassUtils.SetActive( deathObject, false );
					break;

				case State.HIT:
					UpdateFacing();
					break;

				// Kinematic mode freezes the body where it died. The death visual copies the
				// hitbox orientation when both objects exist.
				case State.DEATH:
					Rigidbody.isKinematic = true;
					MassUtils.SetActive( runObject, false );
					if ( OrientByHitbox && deathObject )
					{
						deathObject.transform.rotation = OrientByHitbox.rotation;
					}
					MassUtils.SetActive( deathObject, true );
					MassUtils.SetActive( parriedFx, false );
					break;

				case State.DESTROY:
					InitializerUtils.Destroy( gameObject, false );
					break;
			}
		}

		/// <summary>
		/// Distance is summed every frame from GetPosition and feeds the ally-hit check; NONE and
		/// DESTROY get no other update.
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

		private void UpdateRotation()
		{
			if ( matchRotationToSpeed )
			{
				MatchRotationToSpeed( transform, Rigidbody.velocity );
			}
		}

		protected void DoUpdateStateStart( float _time )
		{
			flyTimer += _time;
			timer += _time;
			UpdateRotation();
			if ( timer >= startTimer )
			{
				StartState( State.RUN );
			}
		}

		/// <summary>
		/// runTimer restarts on every RUN entry, so after repeated hits flyTimer is what ends a
		/// long flight. With flyTime 10, re-entering RUN at 6 s still dies at 10 s in total.
		/// </summary>
		protected void DoUpdateStateRun( float _time )
		{
			flyTimer += _time;
			timer += _time;
			UpdateRotation();
			if ( timer >= runTimer )
			{
				StartState( State.DEATH );
			}
			else if ( flyTimer >= flyTime )
			{
				StartState( State.DEATH );
			}
		}

		/// <summary>
		/// HIT also uses up fly time, and running out ends the flight even inside the hit window.
		/// </summary>
		protected void DoUpdateStateHit( float _time )
		{
			timer += _time;
			flyTimer += _time;
			UpdateRotation();
			if ( timer >= hitTimer )
			{
				StartState( State.RUN );
			}
			else if ( flyTimer >= flyTime )
			{
				StartState( State.DEATH );
			}
		}
		
		/// <summary>
		/// Picks the DestroyOnTarget flag that matches the parried state. A surviving projectile
		/// shows the enemy impact effect and re-enters RUN.
		/// </summary>
		protected void HitAllTargets()
		{
			if ( ( DestroyOnTarget && !changedToParry ) || ( DestroyOnTargetAfterParry && changedToParry ) )
			{
				StartState( State.DEATH );
			}
			else
			{
				CollisionWithEnemy();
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

		/// <summary>
		/// With DestroyOnWall set, contact kills only in RUN or HIT, so contacts during the START
		/// delay are ignored. Otherwise wall contact only spawns an effect.
		/// </summary>
		protected override void DoCollisionEnter( Collision other )
		{
			if ( DestroyOnWall )
			{
				if ( state == State.RUN || state == State.HIT )
				{
					StartState( State.DEATH );
				}
			}
			else
			{
				CollisionWithWall( other );
			}
		}

		public void CollisionWithWall( Collision other )
		{
			if ( state == State.RUN || state == State.HIT )
			{
				ShowCollisionWithWallFx( other );
			}
		}

		public void CollisionWithEnemy()
		{
			if ( state == State.RUN || state == State.HIT )
			{
				ShowCollisionWithEnemyFx();
			}
		}

		/// <summary>
		/// Spawns an instance through PreloadManager and detaches it so it no longer follows the
		/// projectile. It is placed at OrientByHitbox when set, else at the projectile.
		/// </summary>
		public void ShowCollisionWithWallFx( Collision other )
		{
			if ( collisionWithGroundFx == null )
			{
				return;
			}

			var newOne = PreloadManager.Spawn( collisionWithGroundFx );
			newOne.transform.SetParent( null );
			if ( OrientByHitbox )
			{
				newOne.transform.SetPositionAndRotation( OrientByHitbox.position, OrientByHitbox.rotation );
			}
			else
			{
				newOne.transform.SetPositionAndRotation( transform.position, transform.rotation );
			}
			MassUtils.SetActive( newOne, true );

			PlayFx( newOne );
		}

		public void ShowCollisionWithEnemyFx()
		{
			if ( collisionWithEnemyFx == null )
			{
				return;
			}

			var newOne = PreloadManager.Spawn( collisionWithEnemyFx );
			newOne.transform.SetParent( null );
			if ( OrientByHitbox )
			{
				newOne.transform.SetPositionAndRotation( OrientByHitbox.position, OrientByHitbox.rotation );
			}
			else
			{
				newOne.transform.SetPositionAndRotation( transform.position, transform.rotation );
			}
			MassUtils.SetActive( newOne, true );

			PlayFx( newOne );
		}
		
		public override void SetWeaponHitboxOwner()
		{
			if ( WeaponHitBox )
			{
				WeaponHitBox.Owner = this;
				// Hitbox direction starts in step with facing.
				WeaponHitBox.PositiveDir = FacingRight;
			}
		}

		/// <summary>
		/// Opens the hit window only from RUN and reports it to FreeBladesNetworkPlayer. The
		/// Synchronize variant makes the same change without that call.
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

		/// <summary>
		/// Parries are possible only during HIT.
		/// </summary>
		public override bool CanStartParryStandardStagger( IWeaponHitboxOwner DamageDealer )
		{
			return state == State.HIT;
		}

		/// <summary>
		/// Reflects the projectile by flipping the z velocity and keeping y, so (0, 2, 5) becomes
		/// (0, 2, -5) with PositiveDir false. The hitbox is then cleared and shown again for the
		/// new direction, and RUN restarts.
		/// </summary>
		public override bool StartParryStandardStagger( IWeaponHitboxOwner DamageDealer )
		{
			if ( state == State.HIT )
			{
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
		/// Mood inverts only on the first parry, so a second reflection does not switch sides back.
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

		public override bool FaceTarget( IWeaponHitboxOwner Target )
		{
			return false;
		}

		/// <summary>
		/// Zero or negative damage is ignored. Otherwise the state changes before the owner is
		/// notified.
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

		public override void EventGuardHitTarget( IWeaponHitboxOwner Target, float guardDamage )
		{
			HitAllTargets();
		}

		/// <summary>
		/// Inactive once DEATH has outlasted damageTimeAfterDeath, and in DESTROY.
		/// </summary>
		public override bool IsActive()
		{
			return (
				( state == State.DEATH && timer > damageTimeAfterDeath )
			 || state == State.DESTROY) == false;
		}

		public override bool CanBeHitByWeaponHitbox( IWeaponHitboxOwner Target, WeaponHitbox WeaponHitBox )
		{
			if (
				( state == State.DEATH && timer > damageTimeAfterDeath )
			 || state == State.DESTROY )
			{
				return false;
			}

			// Shields the launching side just after launch. After a parry, the inverted Mood
			// decides who counts as an enemy.
			if ( lifeTimeDistance <= lifeTimeAllyHitDistance &&
				GameCharacter.IsEnemy( Mood, (IFactionMember)Target ) == false )
			{
				return false;
			}

			return base.CanBeHitByWeaponHitbox( Target, WeaponHitBox );
		}

		/// <summary>
		/// NONE has no entry effects, so nothing moves until StartProjectile.
		/// </summary>
		public override void Initialize()
		{
			StartState( State.NONE );
		}

	}
}
