/*
 * Drives a thrown grenade through a timed state machine. StartProjectile resets the timers and
 * enters START, and each DoUpdate adds to the travelled distance before dispatching to a per-state
 * update. RUN and HIT move to DEATH once explosionTimer reaches explosionTime; DEATH spawns
 * explosionConfig and gives way to DESTROY after deathTimer. Weapon contacts are queued in
 * DoTriggerEnter and resolved in CheckHit, while parry, kick and guard events reshape velocity
 * through the virtual ChangeSpeedOn methods. After every redirect the weapon hitbox is cleaned and
 * re-shown with hitTimer.
 */
using System;
using Mirror;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Events;
using UnityEngine.UI;

namespace SolvaVo.FreeBlades
{
    public abstract class Grenade : Projectile, AttacksConfig.IProjectileConfigOwner, SolvaVo.Networking.INetworkChildBehaviour
	{
		public enum State
		{
			NONE,
			START,
			RUN,
			HIT,
			DEATH,
			DESTROY
		}

		/// <summary>
		/// Read by IsActive, CanBeHitByWeaponHitbox and the collision handlers, and sent over the
		/// network as one byte.
		/// </summary>
		protected Grenade.State state;

		/// <summary>
		/// Time spent in the current state; StartState zeroes it on every transition, so
		/// startTimer, hitTimer and deathTimer are each measured from entry into their state.
		/// </summary>
		protected float timer;

		protected float startTimer;

		protected float runTimer;

		protected float hitTimer;

		protected float deathTimer;

		/// <summary>
		/// Fuse time summed over START, RUN and HIT and never reset by a state change, so a kick or
		/// parry does not lengthen the fuse.
		/// </summary>
		protected float explosionTimer;

		/// <summary>
		/// Seconds after entering DEATH during which CanBeHitByWeaponHitbox still accepts hits.
		/// </summary>
		public float damageTimeAfterDeath;

		public GameObject runObject;

		public GameObject deathObject;

		public GameObject collisionWithGroundFx;

		[Tooltip("Granat parowany jak wygląda po parowaniu")]
		public GameObject parriedFx;

		[Tooltip("Efekt parowania spawnujący się po wykonaniu parowania")]
		public GameObject parryFx;

		[Tooltip("Efekt kicka spawnujący się po wykonaniu parowania")]
		public GameObject kickFx;

		[Tooltip("po tym czasie może uderzać swoich")]
		public float lifeTimeAllyHitDistance = 0.05f;

		[Tooltip("Fx jaki pojawia się jak jest countdownTime sekund do wybuchu")]
		public GameObject countdownFx;

		[Tooltip("po tym czasie wybucha")]
		public float explosionTime = 4f;

		[Tooltip("na tyle czasu przed wybuchem uruchamia się countdownFx")]
		public float countdownTime = 1f;

		[Tooltip("tyle działa zakonczenie")]
		public float deathTimerMax = 1f;

		[Tooltip("czy może kopnąć")]
		public bool canBeKicked;

		[Tooltip("czy może uderzyć")]
		public bool canBeHitted;

		public Rigidbody Rigidbody;

		public Collider GroundCollider;

		public Collider HitCollider;

		public WeaponHitbox WeaponHitBox;

		private Vector3 previousPosition;

		/// <summary>
		/// Path length travelled since launch, summed each update; while it is at most
		/// lifeTimeAllyHitDistance, non-enemies cannot hit the grenade.
		/// </summary>
		private float lifeTimeDistance;

		public AttacksConfig.Projectile explosionConfig;

		protected bool parryHit_;

		/// <summary>
		/// InitProjectileConfig runs first so explosionConfig is bound to this grenade.
		/// changedToParry and parriedFx are cleared so a reused instance starts unparried.
		/// StartState(START) comes last, so the launch velocity is applied after base setup. With
		/// startTimer 0.01, RUN begins on the first update of at least 0.01 s.
		/// </summary>
		public override void StartProjectile(AttacksConfig.Projectile _projectileConfig, IWeaponHitboxOwner _parent)
		{
			InitProjectileConfig();
			hitTimer = 0.1f;
			changedToParry = false;
			startTimer = 0.01f;
			runTimer = 10f;
			deathTimer = deathTimerMax;
			explosionTimer = 0f;
			previousPosition = GetPosition();
			lifeTimeDistance = 0f;
			base.StartProjectile(_projectileConfig, _parent);
			MassUtils.SetActive(parriedFx, false);
			HideCountdownFx();
			WeaponHitBox.Clean();
			WeaponHitBox.Show(_projectileConfig, hitTimer);
			WeaponHitBox.HitFxType = FXManager.FxTypes.Blood;
			WeaponHitBox.GuardHitFxType = FXManager.FxTypes.None;
			Owner = _parent;
			StartState(State.START);
		}

		/// <summary>
		/// Velocity, kinematic flag and state byte are written in an order that
		/// OnChildDeserializeAllProjectile must read back identically; subclasses append after
		/// them.
		/// </summary>
		public override void OnChildSerializeAllProjectile(NetworkWriter writer)
		{
			writer.WriteVector3(Rigidbody.velocity);
			writer.WriteBoolean(Rigidbody.isKinematic);
			writer.WriteByte((byte)state);
		}

		/// <summary>
		/// Resets timers as StartProjectile does but assigns state directly rather than through
		/// StartState, so no entry effects such as a launch or explosion run on the receiver.
		/// explosionTimer restarts from zero here.
		/// </summary>
		public override void OnChildDeserializeAllProjectile(NetworkReader reader)
		{
			base.OnChildDeserializeAllProjectile(reader);
			Rigidbody.velocity = reader.ReadVector3();
			Rigidbody.isKinematic = reader.ReadBoolean();
			state = (State)reader.ReadByte();
			hitTimer = 0.1f;
			startTimer = 0.01f;
			runTimer = 10f;
			deathTimer = deathTimerMax;
			explosionTimer = 0f;
			previousPosition = GetPosition();
			lifeTimeDistance = 0f;
			HideCountdownFx();
			WeaponHitBox.Clean();
			WeaponHitBox.Show(projectileConfig_, hitTimer);
			WeaponHitBox.HitFxType = FXManager.FxTypes.Blood;
			WeaponHitBox.GuardHitFxType = FXManager.FxTypes.None;
			UpdateFacing();
		}

		/// <summary>
		/// Routing through StartSpeed lets subclass overrides, such as the gravity setting, apply
		/// on every speed change.
		/// </summary>
		public override void ChangeSpeed(float speed, float angle)
		{
			Speed = speed;
			HorizontalAngle = angle;
			StartSpeed();
		}

		public override void SetSpeedForward(float speed)
		{
			Speed = speed;
			Rigidbody.velocity = base.transform.forward * Speed;
		}

		/// <summary>
		/// Tilts forward by -HorizontalAngle about X, so a positive angle aims upward, then mirrors
		/// x and z when facing left. Example: angle 30, Speed 10, facing right gives (0, 0.5,
		/// 0.866) × 10 = (0, 5, 8.66); facing left gives (0, 5, -8.66).
		/// </summary>
		protected virtual void StartSpeed()
		{
			Vector3 velocity = Vector3.zero;
			velocity = Quaternion.Euler(0f - HorizontalAngle, 0f, 0f) * Vector3.forward;
			if (!FacingRight)
			{
				velocity.x = 0f - velocity.x;
				velocity.z = 0f - velocity.z;
			}
			velocity *= Speed;
			Rigidbody.velocity = velocity;
		}

		public override Vector3 GetVelocity()
		{
			return Rigidbody.velocity;
		}

		public virtual void SpawnExplosion()
		{
			Projectile.SpawnProjectile(explosionConfig, this);
		}

		public override void DoUpdate(float _time)
		{
			DoUpdateState(_time);
		}

		/// <summary>
		/// A zero z velocity keeps the previous facing, so purely vertical motion never flips it;
		/// the hitbox direction is kept in step.
		/// </summary>
		protected void UpdateFacing()
		{
			Vector3 velocity = Rigidbody.velocity;
			if (velocity.z != 0f)
			{
				FacingRight = velocity.z > 0f;
				if ((bool)WeaponHitBox)
				{
					WeaponHitBox.PositiveDir = velocity.z > 0f;
				}
			}
		}

		/// <summary>
		/// Entry effects per state: START enables physics and launches; DEATH freezes the body,
		/// swaps visuals, hides effects and spawns the explosion; DESTROY removes the object at
		/// once. NONE has no entry effects.
		/// </summary>
		protected void StartState(State _state)
		{
			timer = 0f;
			state = _state;
			switch (state)
			{
			case State.RUN:
				UpdateFacing();
				MassUtils.SetActive(runObject, true);
				MassUtils.SetActive(deathObject, false);
				break;
			case State.START:
				Rigidbody.isKinematic = false;
				StartSpeed();
				MassUtils.SetActive(runObject, true);
				MassUtils.SetActive(deathObject, false);
				break;
			case State.DEATH:
				Rigidbody.isKinematic = true;
				MassUtils.SetActive(runObject, false);
				MassUtils.SetActive(deathObject, true);
				MassUtils.SetActive(parriedFx, false);
				HideCountdownFx();
				SpawnExplosion();
				break;
			case State.HIT:
				UpdateFacing();
				break;
			case State.DESTROY:
				InitializerUtils.Destroy(base.gameObject, false);
				break;
			}
		}

		/// <summary>
		/// Distance is accumulated in every state before dispatch; NONE and DESTROY have no
		/// per-state update.
		/// </summary>
		protected void DoUpdateState(float _time)
		{
			Vector3 position = GetPosition();
			lifeTimeDistance += (position - previousPosition).magnitude;
			previousPosition = position;
			switch (state)
			{
			case State.DEATH:
				DoUpdateStateDeath(_time);
				break;
			case State.START:
				DoUpdateStateStart(_time);
				break;
			case State.HIT:
				DoUpdateStateHit(_time);
				break;
			case State.RUN:
				DoUpdateStateRun(_time);
				break;
			}
		}

		protected void DoUpdateStateStart(float _time)
		{
			timer += _time;
			// The fuse already runs during START.
			explosionTimer += _time;
			if (timer >= startTimer)
			{
				StartState(State.RUN);
			}
		}

		/// <summary>
		/// With explosionTime 4 and countdownTime 1, countdownFx turns on once explosionTimer
		/// passes 3 s, and DEATH begins at 4 s.
		/// </summary>
		protected void DoUpdateStateRun(float _time)
		{
			timer += _time;
			explosionTimer += _time;
			if (explosionTimer >= explosionTime)
			{
				StartState(State.DEATH);
			}
			else if (explosionTimer >= explosionTime - countdownTime)
			{
				ShowCountdownFx();
			}
		}

		/// <summary>
		/// The hitTimer check comes first, so if the fuse expires in that same update, DEATH waits
		/// for the next RUN update.
		/// </summary>
		protected void DoUpdateStateHit(float _time)
		{
			timer += _time;
			explosionTimer += _time;
			if (timer >= hitTimer)
			{
				StartState(State.RUN);
			}
			else if (explosionTimer >= explosionTime)
			{
				StartState(State.DEATH);
			}
			else if (explosionTimer >= explosionTime - countdownTime)
			{
				ShowCountdownFx();
			}
		}

		private void ShowCountdownFx()
		{
			MassUtils.SetActive(countdownFx, true);
		}

		private void HideCountdownFx()
		{
			MassUtils.SetActive(countdownFx, false);
		}

		/// <summary>
		/// changedToParry picks which flag decides between detonating and continuing; continuing
		/// re-enters RUN and so resets timer.
		/// </summary>
		protected void HitAllTargets()
		{
			if ((DestroyOnTarget && !changedToParry) || (DestroyOnTargetAfterParry && changedToParry))
			{
				StartState(State.DEATH);
			}
			else
			{
				StartState(State.RUN);
			}
		}

		protected void DoUpdateStateDeath(float _time)
		{
			timer += _time;
			// deathTimer is copied from deathTimerMax at start, so DESTROY follows DEATH after
			// that many seconds.
			if (timer >= deathTimer)
			{
				StartState(State.DESTROY);
			}
		}

		public override bool CanBeParriedBy(IWeaponHitboxOwner target)
		{
			return false;
		}

		public override bool IsActive()
		{
			if (state != State.RUN)
			{
				return state == State.HIT;
			}
			return true;
		}

		/// <summary>
		/// Only records the contact with the hit system; the outcome is decided later in CheckHit.
		/// </summary>
		protected override void DoTriggerEnter(Collider other)
		{
			if (IsActive() && other.gameObject.CompareTag("HitCollider"))
			{
				WeaponHitbox weaponHitbox = other.gameObject.GetComponent<WeaponHitbox>();
				if ((bool)weaponHitbox)
				{
					WeaponHitboxOwnerHitSystem.Register(this, weaponHitbox);
				}
			}
		}

		/// <summary>
		/// Step 0 records the first contact from a given hitbox and returns false; an inactive
		/// grenade or a repeat contact returns true. Step 4 lets a kick redirect the grenade and
		/// takes precedence over canBeHitted detonation.
		/// </summary>
		public override bool CheckHit(WeaponHitbox LastDamageHitbox, int checkNumber)
		{
			switch (checkNumber)
			{
			case 0:
				if (IsActive() && !LastDamageHitbox.WasHited(base.gameObject))
				{
					LastDamageHitbox.AddToHited(base.gameObject);
					return false;
				}
				return true;
			case 1:
				return false;
			case 2:
				return false;
			case 3:
				return false;
			case 4:
			{
				// A hitbox owner that is not a GameCharacter leaves the grenade unchanged.
				GameCharacter gameCharacter = LastDamageHitbox.Owner as GameCharacter;
				if ((UnityEngine.Object)gameCharacter != (UnityEngine.Object)null)
				{
					if (canBeKicked && gameCharacter.IsAttackType(AttackType.Kick))
					{
						ChangeSpeedOnKick(gameCharacter.IsFacingRight());
						WeaponHitBox.Clean();
						WeaponHitBox.PositiveDir = FacingRight;
						WeaponHitBox.Show(projectileConfig_, hitTimer);
						ShowKickFx();
						StartState(State.RUN);
					}
					else if (canBeHitted)
					{
						StartState(State.DEATH);
					}
				}
				return false;
			}
			default:
				return false;
			}
		}

		protected override void DoCollisionEnter(Collision other)
		{
			if (DestroyOnWall)
			{
				// Limiting this to RUN and HIT stops a collision during START or DEATH from
				// re-entering DEATH and spawning a second explosion.
				if (state == State.RUN || state == State.HIT)
				{
					StartState(State.DEATH);
				}
			}
			else
			{
				CollisionWithWall(other);
			}
		}

		public void CollisionWithWall(Collision other)
		{
		}

		public void ShowCollisionWithWallFx(Collision other)
		{
			if (!(collisionWithGroundFx == null))
			{
				GameObject fx = PreloadManager.Spawn(collisionWithGroundFx);
				fx.transform.SetParent(null);
				fx.transform.SetPositionAndRotation(base.transform.position, base.transform.rotation);
				MassUtils.SetActive(fx, true);
				PlayFx(fx);
			}
		}

		public override void SetWeaponHitboxOwner()
		{
			if ((bool)WeaponHitBox)
			{
				WeaponHitBox.Owner = this;
				WeaponHitBox.PositiveDir = FacingRight;
			}
		}

		/// <summary>
		/// The local change is broadcast unless offline; SynchronizeEnablePlayerComboStateHit
		/// applies it on receivers without sending it again.
		/// </summary>
		public override void EnablePlayerComboStateHit()
		{
			if (state == State.RUN)
			{
				StartState(State.HIT);
				FreeBladesNetworkPlayer.SynchronizeEnablePlayerComboStateHit(IsOffline() ? SynchronizationType.None : SynchronizationType.All, base.gameObject);
			}
		}

		public override void SynchronizeEnablePlayerComboStateHit()
		{
			if (state == State.RUN)
			{
				StartState(State.HIT);
			}
		}

		public override float GetAttackTimerFromAttackStart()
		{
			return 0f;
		}

		/// <summary>
		/// A parry is accepted only in HIT, which lasts hitTimer after EnablePlayerComboStateHit.
		/// </summary>
		public override bool CanStartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
		{
			if (state != State.HIT)
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reverses only z, so vertical speed is kept.
		/// </summary>
		protected virtual void ChangeSpeedOnParry()
		{
			Vector3 velocity = Rigidbody.velocity;
			velocity.z = 0f - velocity.z;
			Rigidbody.velocity = velocity;
		}

		/// <summary>
		/// Reverses z only when the grenade moves against the attacker's facing, so afterwards it
		/// always travels the way the attacker faces.
		/// </summary>
		protected virtual void ChangeSpeedOnKick(bool attackerFacingRight)
		{
			Vector3 velocity = Rigidbody.velocity;
			if ((attackerFacingRight && velocity.z < 0f) || (!attackerFacingRight && velocity.z > 0f))
			{
				velocity.z = 0f - velocity.z;
				Rigidbody.velocity = velocity;
			}
		}

		/// <summary>
		/// StartState(RUN) at the end calls UpdateFacing, which re-aligns facing and the hitbox
		/// direction to the new velocity.
		/// </summary>
		public override bool StartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
		{
			if (state == State.HIT)
			{
				parryHit_ = true;
				ChangeSpeedOnParry();
				WeaponHitBox.Clean();
				WeaponHitBox.PositiveDir = FacingRight;
				WeaponHitBox.Show(projectileConfig_, hitTimer);
				ShowParryFx();
				StartState(State.RUN);
				return true;
			}
			return false;
		}

		/// <summary>
		/// Only the first parry or kick inverts Mood and sets changedToParry, so a second redirect
		/// does not flip the mood back.
		/// </summary>
		private void ChangeOnParryOrKick()
		{
			if (!changedToParry)
			{
				changedToParry = true;
				Mood = GameCharacter.InvertMood(Mood);
				MassUtils.SetActive(parriedFx, true);
			}
		}

		public void ShowKickFx()
		{
			ChangeOnParryOrKick();
			if (!(kickFx == null))
			{
				GameObject fx = PreloadManager.Spawn(kickFx);
				fx.transform.SetParent(null);
				fx.transform.SetPositionAndRotation(base.transform.position, base.transform.rotation);
				MassUtils.SetActive(fx, true);
				PlayFx(fx);
			}
		}

		public void ShowParryFx()
		{
			ChangeOnParryOrKick();
			if (!(parryFx == null))
			{
				GameObject fx = PreloadManager.Spawn(parryFx);
				fx.transform.SetParent(null);
				fx.transform.SetPositionAndRotation(base.transform.position, base.transform.rotation);
				MassUtils.SetActive(fx, true);
				PlayFx(fx);
			}
		}

		public override bool FaceTarget(IWeaponHitboxOwner Target)
		{
			return false;
		}

		public override void EventHitTarget(IWeaponHitboxOwner Target, float damage)
		{
			if (IsActive())
			{
				HitAllTargets();
				GameCharacterOwnerEventHitTarget(Target, damage);
			}
		}

		/// <summary>
		/// Base ChangeSpeedOnGuard does nothing, so only the hitbox is reset here unless a subclass
		/// overrides it.
		/// </summary>
		public override void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
		{
			if (IsActive())
			{
				ChangeSpeedOnGuard();
				WeaponHitBox.Clean();
				WeaponHitBox.PositiveDir = FacingRight;
				WeaponHitBox.Show(projectileConfig_, hitTimer);
			}
		}

		protected virtual void ChangeSpeedOnGuard()
		{
		}

		public override bool CanBeHitByWeaponHitbox(IWeaponHitboxOwner Target, WeaponHitbox WeaponHitBox)
		{
			// Example: with damageTimeAfterDeath 0.2, the grenade stays hittable for the first 0.2
			// s of DEATH.
			if (state == State.NONE || (state == State.DEATH && timer > damageTimeAfterDeath) || state == State.DESTROY)
			{
				return false;
			}
			if (lifeTimeDistance <= lifeTimeAllyHitDistance && !GameCharacter.IsEnemy(Mood, (IFactionMember)Target))
			{
				return false;
			}
			return base.CanBeHitByWeaponHitbox(Target, WeaponHitBox);
		}

		/// <summary>
		/// NONE is inert: it has no update, IsActive is false, and hits are rejected.
		/// </summary>
		public override void Initialize()
		{
			StartState(State.NONE);
		}

		public void InitProjectileConfig()
		{
			explosionConfig.InitProjectileConfig(this, 0, 0);
		}

		/// <summary>
		/// Both ids are ignored; InitProjectileConfig registers the explosion with ids 0, 0.
		/// </summary>
		public AttacksConfig.Projectile GetProjectile(byte netId1, byte netId2)
		{
			return explosionConfig;
		}
	}

}
