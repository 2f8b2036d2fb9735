/*
 * Handles parry effects and parry-press timing, scales the character capsule and body box
 * colliders, caps rigidbody speed using the walk collider's size, answers questions about the
 * active attack, and raises the hit, kill, guard-hit, knockdown and revive events for this
 * character. The capsule's base center, radius and height are captured once by
 * InitCharacterCollider, and every later resize multiplies those values by
 * CharacterCollider_Multiply. UpdateCharacterColliderProgress moves that multiplier toward its
 * target over time. A weapon hit passes through EventHitTarget, which notifies per-character and
 * then static listeners, and on a kill sorts it into heavy, finisher or standard. Buff and network
 * components are looked up lazily and cached by InitializeComponents.
 */
using UnityEngine;
using System;
using SolvaVo.Networking;
using TMPro;
using UnityEngine.Serialization;

namespace SolvaVo.FreeBlades
{
	public partial class GameCharacter : MonoBehaviour, ITargetable, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour, IInitializer, IHudOffset, IInitializedFaction, IHpOwnerListener, IHPOwnerScore, IHpOwner, ExternalActionUser, ITalkTarget, ICollectableSpawner
	{
		/// <summary>
		/// Places the parry-finisher effect at the guard pivot when one is assigned, otherwise at
		/// the point where the hitbox struck this character's skin. ParryFX returns a 1-based id
		/// where 0 or less means no visual, so an id of 3 runs effect index 2. The sound is played
		/// whatever the visual id was.
		/// </summary>
		public void StartParryFinisherHitFx(WeaponHitbox LastDamageHitbox)
		{
			Vector3 hitVector = WeaponGuardFxPivot ? WeaponGuardFxPivot.position : SkinCut.GetHitboxHitPoint(LastDamageHitbox, transform.position);
			int parryFxId = LastDamageHitbox.ParryFX(this);
			if(parryFxId > 0)
			{
				// The effect faces along the striking hitbox's forward axis and is kept upright
				// with world up.
				Quaternion fxRotation = Quaternion.LookRotation(LastDamageHitbox.gameObject.transform.forward, Vector3.up);
				SkinCuter.RunFxAction(LastDamageHitbox.ParryFinisherFxType, parryFxId - 1, hitVector, fxRotation);
			}

			int parrySffId = LastDamageHitbox.ParrySFX(this);
			// With a pivot, the sound follows that transform. Without one, it plays at the fixed
			// hit point computed above. Offline characters play it locally; other characters send
			// it as coming from the local player.
			if (WeaponGuardFxPivot)
			{
				FreeBladesNetworkPlayer.SFXManagerPlaySfx((IsOffline()) ? SynchronizationType.Offline : SynchronizationType.FromLocalPlayer, SFXManager.SfxType.Parry, parrySffId, WeaponGuardFxPivot, 0f);
			}
			else
			{
				FreeBladesNetworkPlayer.SFXManagerPlaySfxAtPosition((IsOffline()) ? SynchronizationType.Offline : SynchronizationType.FromLocalPlayer, SFXManager.SfxType.Parry, parrySffId, hitVector, 0f);
			}
		}

		public void ResetParryControlTime()
		{
			lastParryControlTime = 0f;
		}

		/// <summary>
		/// The press time is stamped only on the press edge: on is true, parrying is allowed, and
		/// the button was not already held, so holding the button never refreshes it. A press made
		/// while _canParry is false still marks the button as held, so no time is recorded until
		/// the button is released and pressed again.
		/// </summary>
		public void UpdateParryControlTime(bool on, bool _canParry)
		{
			if (on)
			{
				if(_canParry && isPressedParryControl == false)
				{
					lastParryControlTime = GetGameTime();
				}
				isPressedParryControl = true;
			}
			else
			{
				isPressedParryControl = false;
			}
		}

		/// <summary>
		/// gameTime is the clock that lastParryControlTime is stamped from, so zeroing it also
		/// changes how old any stored press time appears.
		/// </summary>
		public void ResetGameTime()
		{
			gameTime = 0f;
		}

		public float GetGameTime()
		{
			return gameTime;
		}

		/// <summary>
		/// Without a locomotion state, parry input is dropped and false is reported.
		/// </summary>
		public bool ParryControl(bool on)
		{
			if(locomotionState != null)
			{
				return locomotionState.ParryControl(on);
			}
			return false;
		}

		/// <summary>
		/// When CanStartGuard fails, a press is forwarded as a release, so the locomotion state
		/// still receives the input but cannot enter a guard.
		/// </summary>
		public bool GuardHold(bool on)
		{
			if (locomotionState != null)
			{
				if(CanStartGuard() == false)
				{
					on = false;
				}

				return locomotionState.GuardHold(on);
			}
			return false;
		}

		/// <summary>
		/// Measures distance in the ground plane unless Height is set. y is zeroed only on the
		/// struct copies, so (0,5,0) and (3,0,4) are 5 apart.
		/// </summary>
		static float PointsDistance(Vector3 A, Vector3 B, bool Height = false)
		{
			if (!Height)
			{
				A.y = 0;
				B.y = 0;
			}
			return Vector3.Distance(A, B);
		}

		/// <summary>
		/// Stores the capsule's current center, radius and height as the base that every later
		/// scale multiplies. Call it before any resize, or scaling will start from whatever these
		/// fields held.
		/// </summary>
		public void InitCharacterCollider()
		{
			CapsuleCollider charColider = CharacterCapsuleCollider;
			if (charColider)
			{
				CharacterColliderCenter = charColider.center;
				CharacterColliderRadius = charColider.radius;
				CharacterColliderHeight = charColider.height;
			}
		}

		/// <summary>
		/// Sets both the current and target scale to zero so the progress update does not grow the
		/// capsule back, then applies the change, which disables the capsule.
		/// </summary>
		public void HideCharacterCollider()
		{
			CharacterCollider_Multiply = 0f;
			CharacterCollider_Multiply_Target = 0f;
			UpdateCharacterCollider();
		}

		/// <summary>
		/// Applies the new scale at once and also makes it the target. If no capsule is assigned,
		/// the current scale reverts while the target keeps the new value.
		/// </summary>
		public void SetCharacterColliderSize(float _size)
		{
			CharacterCollider_Multiply_Target = _size;
			float oldCharacterCollider_Multiply = CharacterCollider_Multiply;
			CharacterCollider_Multiply = _size;
			if(UpdateCharacterCollider() == false)
            {
				CharacterCollider_Multiply = oldCharacterCollider_Multiply;
			}
        }

		public float GetCharacterColliderSize()
		{
			return CharacterCollider_Multiply;
        }

		public void SetCharacterColliderTargetSize(float _size)
		{
			CharacterCollider_Multiply_Target = _size;
		}

		/// <summary>
		/// Steps the current scale toward the target by CharacterCollider_Multiply_Speed times
		/// _time, clamped so it never overshoots. For example, with speed 2, current 0.5, target 1
		/// and _time 0.1, the scale becomes 0.7. A target of zero snaps straight to zero instead of
		/// shrinking gradually.
		/// </summary>
		public void UpdateCharacterColliderProgress(float _time)
		{
			// Exact equality works because each step clamps to the target value itself, so the two
			// become identical once the target is reached.
			if(CharacterCollider_Multiply == CharacterCollider_Multiply_Target)
			{
				return;
			}

			if(CharacterCollider_Multiply_Target == 0f)
			{
				CharacterCollider_Multiply = 0f;
				UpdateCharacterCollider();
			}
			else if(CharacterCollider_Multiply < CharacterCollider_Multiply_Target)
			{
				float tempCharacterCollider_Multiply = CharacterCollider_Multiply;
				CharacterCollider_Multiply += CharacterCollider_Multiply_Speed * _time;
				if(CharacterCollider_Multiply > CharacterCollider_Multiply_Target)
				{
					CharacterCollider_Multiply = CharacterCollider_Multiply_Target;
				}

				// If no capsule exists, the step is undone and the multiplier stays where it was.
				if(UpdateCharacterCollider() == false)
				{
					CharacterCollider_Multiply = tempCharacterCollider_Multiply;
				}
			}
			else
			{
				float tempCharacterCollider_Multiply = CharacterCollider_Multiply;
				CharacterCollider_Multiply -= CharacterCollider_Multiply_Speed * _time;
				if(CharacterCollider_Multiply < CharacterCollider_Multiply_Target)
				{
					CharacterCollider_Multiply = CharacterCollider_Multiply_Target;
				}

				if(UpdateCharacterCollider() == false)
				{
					CharacterCollider_Multiply = tempCharacterCollider_Multiply;
				}
			}
		}

		/// <summary>
		/// Scales all three base dimensions by the same multiplier. A multiplier of exactly zero
		/// disables the capsule and any other value enables it, and the enabled flag is written
		/// only when it changes. Returns false only when no capsule is assigned.
		/// </summary>
		public bool UpdateCharacterCollider()
		{
			CapsuleCollider charColider = CharacterCapsuleCollider;
			if (charColider)
			{
				if (CharacterCollider_Multiply == 0f)
				{
					if (charColider.enabled != false)
					{
						charColider.enabled = false;
					}
				}
				else
				{
					if (charColider.enabled == false)
					{
						charColider.enabled = true;
					}
				}

				charColider.center = CharacterColliderCenter * CharacterCollider_Multiply;
				charColider.radius = CharacterColliderRadius * CharacterCollider_Multiply;
				charColider.height = CharacterColliderHeight * CharacterCollider_Multiply;
				return true;
			}
			return false;
		}

		/// <summary>
		/// Sets only the target to full size, so the capsule grows back through
		/// UpdateCharacterColliderProgress rather than at once.
		/// </summary>
		public void ResetCharacterCollider()
		{
			CharacterCollider_Multiply_Target = 1f;
		}

		/// <summary>
		/// Derives speed caps from the walk collider's bounds: the larger horizontal extent divided
		/// by FRAME_RATE_TIME_60, and the height divided by the same value. Bounds of 0.5 × 1.8 ×
		/// 0.4 give caps of 0.5/FRAME_RATE_TIME_60 horizontally and 1.8/FRAME_RATE_TIME_60
		/// vertically. If either cap is not positive, the caps stay uninitialized so the next limit
		/// call retries.
		/// </summary>
		public void InitWalkCollider()
		{
			Bounds bounds = WalkCollider.bounds;
			maxWalkSpeedHorizontal = Mathf.Max(bounds.size.x, bounds.size.z)/FRAME_RATE_TIME_60;
			maxWalkSpeedVertical = bounds.size.y/FRAME_RATE_TIME_60;

			if (maxWalkSpeedHorizontal > 0f && maxWalkSpeedVertical > 0f)
			{
				isMaxWalkSpeedInitialized = true;
			}
			else
			{
				isMaxWalkSpeedInitialized = false;
			}
		}

		/// <summary>
		/// Clamps vertical and horizontal speed separately. The vertical value keeps its sign, and
		/// x and z are scaled by one shared factor so the ground-plane direction is kept. With a
		/// cap of 5, a velocity of (6,0,8), whose ground speed is 10, becomes (3,0,4). While the
		/// caps are uninitialized, both axes use MAX_WALK_SPEED_DEFAULT.
		/// </summary>
		public void LimitFixedVelocity()
		{
			if(!isMaxWalkSpeedInitialized)
			{
				InitWalkCollider();
			}

			float _maxWalkSpeedVert = maxWalkSpeedVertical;
			float _maxWalkSpeedHoriz = maxWalkSpeedHorizontal;
			if (!isMaxWalkSpeedInitialized)
			{
				_maxWalkSpeedVert = MAX_WALK_SPEED_DEFAULT;
				_maxWalkSpeedHoriz = MAX_WALK_SPEED_DEFAULT;
			}

			Vector3 _velocity = RigBody.velocity;
			bool velocityChanged = false;

			float vertAbsVel = Mathf.Abs(_velocity.y);
			if (vertAbsVel > _maxWalkSpeedVert)
			{
				_velocity.y = _velocity.y * _maxWalkSpeedVert / vertAbsVel;
				velocityChanged = true;
			}

			float horizAbsVel = Mathf.Sqrt(_velocity.x * _velocity.x + _velocity.z * _velocity.z);
			if (horizAbsVel > _maxWalkSpeedHoriz)
			{
				_velocity.x = _velocity.x * _maxWalkSpeedHoriz / horizAbsVel;
				_velocity.z = _velocity.z * _maxWalkSpeedHoriz / horizAbsVel;
				velocityChanged = true;
			}

			// The rigidbody is written only when a component was actually clamped.
			if (velocityChanged)
			{
				RigBody.velocity = _velocity;
			}
	}

		/// <summary>
		/// Stores the box's center and size. Only the size is scaled later.
		/// </summary>
		public void InitBodyCollider()
		{
			BoxCollider bodyCol = BodyBoxCollider;
			if (bodyCol)
			{
				BodyColliderCenter = bodyCol.center;
				BodyColliderSize = bodyCol.size;
			}
		}

		/// <summary>
		/// Resizes the box by the per-axis BodyColliderResize factors instead of disabling it.
		/// </summary>
		public void HideBodyCollider()
		{
			SetBodyColliderSize(BodyColliderResize);
		}

		public void SetBodyColliderSize(Vector3 _size)
		{
			BodyCollider_Multiply = _size;
			UpdateBodyCollider();
		}

		/// <summary>
		/// Reports enabled when the product of the three multipliers is above zero, so a zero on
		/// any axis gives false. The collider's own enabled flag is not read.
		/// </summary>
		public bool IsBodyColliderEnabled()
		{
			return BodyCollider_Multiply.x * BodyCollider_Multiply.y * BodyCollider_Multiply.z > 0f;
		}

		/// <summary>
		/// Multiplies each axis of the stored base size by the matching multiplier component. The
		/// center is left unchanged.
		/// </summary>
		public void UpdateBodyCollider()
		{
			BoxCollider bodyCol = BodyBoxCollider;
			if (bodyCol)
			{
				bodyCol.size = new Vector3(BodyColliderSize.x * BodyCollider_Multiply.x,
					BodyColliderSize.y * BodyCollider_Multiply.y,
					BodyColliderSize.z * BodyCollider_Multiply.z);
			}
		}

		public void ResetBodyCollider()
		{
			SetBodyColliderSize(Vector3.one);
		}

		/// <summary>
		/// Every Weapon entry must be set, because each is called directly.
		/// </summary>
		public virtual void SetWeapons(bool Ragdoll=false)
		{
			for (int i = 0; i < Weapon.Length; i++)
			{
				Weapon[i].Ragdoll(Ragdoll);
			}
		}

		public void ResetWeapons()
		{
			for (int i = 0; i < Weapon.Length; i++)
			{
				Weapon[i].RestartAdditionalObject();
			}
		}

		/// <summary>
		/// Null slots are skipped.
		/// </summary>
		public void RemoveWeaponsOnDestroy()
		{
			for (int i = 0; i < Weapon.Length; i++)
			{
				if (Weapon[i] != null)
				{
					Weapon[i].RemoveOnDestroy();
				}
			}
		}

		public void EnableWalkCollider()
		{
			if (WalkCollider != null)
			{
				WalkCollider.enabled = true;
			}
		}

		public void DisableWalkCollider()
		{
			if (WalkCollider != null)
			{
				WalkCollider.enabled = false;
			}
		}

		public void EnableSwordCollider()
		{
			if (SwordCollider != null)
			{
				SwordCollider.enabled = true;
			}
		}

		public void DisableSwordCollider()
		{
			if (SwordCollider != null)
			{
				SwordCollider.enabled = false;
			}
		}

		/// <summary>
		/// Makes the rigidbody kinematic so physics stops moving it, and turns off the body and
		/// character colliders.
		/// </summary>
		public void CoreKill()
		{
			RigBody.isKinematic = true;
			BodyCollider.enabled = false;
			CharacterCollider.enabled = false;
		}

		public void SetWeaponHitboxOwner()
		{
			if(WeaponHitBox)
			{
				WeaponHitBox.Owner = this;
			}
		}

		/// <summary>
		/// Reports true unconditionally once the object's destruction has been requested.
		/// </summary>
		public bool DestroyOwner()
		{
			DestroyGameObject();
			return true;
		}

		/// <summary>
		/// Sets the combo hit flag and sends it to the network.
		/// SynchronizeEnablePlayerComboStateHit sets the same flag without sending anything.
		/// </summary>
		public void EnablePlayerComboStateHit()
		{
			PlayerComboState.Hit = true;
			FreeBladesNetworkPlayer.SynchronizeEnablePlayerComboStateHit((IsOffline()) ? SynchronizationType.Offline : SynchronizationType.FromLocalPlayer, gameObject);
		}

		public void SynchronizeEnablePlayerComboStateHit()
		{
			PlayerComboState.Hit = true;
		}


		/// <summary>
		/// Treats ActiveAttackTimer as time remaining, so elapsed time is the attack's Length minus
		/// the timer. A length of 1.2 with a timer of 0.5 gives 0.7. Returns 0 when no attack is
		/// active.
		/// </summary>
		public float GetAttackTimerFromAttackStart()
		{
			if (IsAttackActive())
			{
				return AttacksKonfig.Attacks[ActiveAttackId].Length - ActiveAttackTimer;
			}
			return 0f; 
		}

		public bool CanStartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
		{
			return locomotionState.CanStartParryStandardStagger();
		}

		/// <summary>
		/// A pending flag set by SynchronizeStartParryStaggerAttack makes one call report success
		/// without starting a second attack. Otherwise CheckParryConditions picks an attack index,
		/// where a negative value means none. That attack begins from time zero and is sent to the
		/// network only if it actually began.
		/// </summary>
		public bool StartParryStaggerAttack()
		{
			if(ignoreNextStartParryStaggerAttack)
			{
				ignoreNextStartParryStaggerAttack = false;
				return true;
			}

			int parryAttack = CheckParryConditions();
			if(parryAttack >= 0)
			{
				float attackBeginTime = 0f;
				if(BeginBuferedAttack(parryAttack, attackBeginTime, true))
				{
					FreeBladesNetworkPlayer.GameCharacterStartParryStaggerAttack(SynchronizationType.FromLocalPlayer, this, parryAttack);
					return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Moves to the given position, starts the same attack, and if it began, makes the next
		/// local StartParryStaggerAttack call return true instead of starting it again.
		/// </summary>
		public void SynchronizeStartParryStaggerAttack(int parryAttack, Vector3 position)
		{
			SetPositionImmediate(position);
			if (BeginBuferedAttack(parryAttack, 0f, true))
			{
				ignoreNextStartParryStaggerAttack = true;
			}
		}

		/// <summary>
		/// The counterattack takes priority. The locomotion stagger runs only if no counterattack
		/// started.
		/// </summary>
		public bool StartParryStandardStagger(IWeaponHitboxOwner DamageDealer)
		{
			if (StartParryStaggerAttack())
			{
				return true;
			}
			return locomotionState.StartParryStandardStagger(DamageDealer);
		}

		/// <summary>
		/// Needs HP at or below ParryFinisherHP (a threshold of 20 allows it at 20 HP but not at
		/// 21) and the locomotion state's agreement.
		/// </summary>
		public bool CanStartParryFinisherStagger(IWeaponHitboxOwner DamageDealer)
		{
			return (HP <= ParryFinisherHP) && locomotionState.CanStartParryFinisherStagger();
		}

		/// <summary>
		/// Unlike the start check, this ignores the locomotion state but requires the character to
		/// be alive.
		/// </summary>
		public bool CanShowParryFinisherStagger()
		{
			return (HP <= ParryFinisherHP && IsAlive());
		}

		public bool StartParryFinisherStagger(IWeaponHitboxOwner DamageDealer)
		{
			if(StartParryStaggerAttack())
			{
				return true;
			}
			return locomotionState.StartParryFinisherStagger(DamageDealer);
		}

		public Vector3 GetPosition()
		{
			return transform.position;
		}

		public virtual Vector3 GetCenterPosition()
		{
			return transform.position;
		}

		/// <summary>
		/// Offsets only along z by the capsule's base center z, mirrored by facing. x and y stay at
		/// the transform position, and the current scale is not applied. With center z 0.3 at z 10
		/// facing left, the result is 9.7.
		/// </summary>
		public Vector3 GetCharacterColliderPosition()
		{
			Vector3 physics_position = transform.position;
			if(IsFacingLeft())
			{
				physics_position.z -= CharacterColliderCenter.z;
			}else
			{
				physics_position.z += CharacterColliderCenter.z;
			}
			return physics_position;
		}

		public Vector3 GetForward()
		{
			return transform.forward;
		}

		public Vector3 GetRight()
		{
			return transform.right;
		}

		public Vector3 GetHitNormal()
		{
			return WeaponHitBox.transform.up;
		}


		/// <summary>
		/// Clears cloth motion, moves the transform and rigidbody to the same point, zeroes
		/// velocity, and for network characters lets the network component apply the jump too.
		/// </summary>
		public void SetPositionImmediate(Vector3 _position)
		{
			ClearClothTransforms();
			transform.position = _position;
			RigBody.position = _position;
			SetRigidBodyVelocity(Vector3.zero);
			if(IsNetworkGameCharacter())
			{
				networkGameCharacter.NetworkSetPositionImmediate();
			}
		}
		/// <summary>
		/// Cloths are touched only when the hero cloth video setting is on.
		/// </summary>
		public void EnableCloths()
		{
			if(Settings.Values.Video_HeroCloths)
			{
				for (int i = 0; i < cloths.Length; i++)
				{
					cloths[i].enabled = true;
				}
			}
		}

		public void ClearClothTransforms()
		{
			if(Settings.Values.Video_HeroCloths)
			{
				for(int i = 0; i < cloths.Length; i++)
				{
					cloths[i].ClearTransformMotion();
				}
			}
		}

		/// <summary>
		/// Facing depends on z alone. A target at a smaller z turns the character left; an equal z
		/// turns it right. Returns whatever the turn call reports.
		/// </summary>
		public virtual bool FaceTarget(IWeaponHitboxOwner Target)
		{
			Vector3 TargetPositon = Target.GetPosition();
			Vector3 PlayerPositon = GetPosition();
			
			if (TargetPositon.z < PlayerPositon.z)
			{
				return StartFacingLeft();
			}else
			{
				return StartFacingRight();
			}
		}

		/// <summary>
		/// Reads the launch flag of the current hit. An ActiveHitId past the last hit is clamped to
		/// it, so with 3 hits an id of 5 reads hit 2. An attack with no hits is never a launcher.
		/// </summary>
		public bool IsAttackLauncher()
		{
			if(IsAttackActive())
			{
				int hitsCount = AttacksKonfig.Attacks[ActiveAttackId].Hits.Length;
				if(hitsCount > 0)
				{
					int hitId = ActiveHitId;
					if(hitId >= hitsCount)
					{
						hitId = hitsCount - 1;
					}
					return AttacksKonfig.Attacks[ActiveAttackId].Hits[hitId].Knockdown_Launch;
				}
			}
			return false;
		}

		public bool IsAttackType(AttackType attackType)
		{
			return IsAttackActive() && IsAttackType(ActiveAttackId, attackType);
		}

		/// <summary>
		/// The overloads taking an id index Attacks directly, so the id must be valid.
		/// </summary>
		public bool IsAttackType(int _attackId, AttackType attackType)
		{
			return AttacksKonfig.Attacks[_attackId].BuffAttackIsType(this, attackType);
		}

		/// <summary>
		/// The IsCurrent variants bound-check ActiveAttackId instead of calling IsAttackActive.
		/// </summary>
		public bool IsCurrentAttackType(AttackType attackType)
		{
			return ActiveAttackId >= 0 && ActiveAttackId < AttacksKonfig.Attacks.Length && AttacksKonfig.Attacks[ActiveAttackId].BuffAttackIsType(this, attackType);
		}

		public bool IsAttackWithTag(int tagId)
		{
			return IsAttackActive() && IsAttackWithTag(ActiveAttackId, tagId);
		}

		public bool IsCurrentAttackWithTag(int tagId)
        {
			return ActiveAttackId >= 0 && ActiveAttackId < AttacksKonfig.Attacks.Length && AttacksKonfig.Attacks[ActiveAttackId].BuffAttackWithTag(this, tagId);
		}

		public bool IsCurrentAttackWithId(int id)
		{
			// Equivalent to id == ActiveAttackId, except that an out-of-range active id gives
			// false even when it matches.
			return ActiveAttackId >= 0 && ActiveAttackId < AttacksKonfig.Attacks.Length && ActiveAttackId == id;
		}

		public bool IsAttackWithTag(int _attackId, int tagId)
		{
			return AttacksKonfig.Attacks[_attackId].BuffAttackWithTag(this, tagId);
		}

		public bool IgnoreParryStandardStagger()
		{
			return IsAttackActive() && IgnoreParryStandardStagger(ActiveAttackId);
		}

		public bool IgnoreParryStandardStagger(int _attackId)
		{
			return AttacksKonfig.Attacks[_attackId].BuffAttackIgnoreParryStandardStagger(this);
		}

		public bool IgnoreParryFinisherStagger()
		{
			return IsAttackActive() && IgnoreParryFinisherStagger(ActiveAttackId);
		}

		public bool IgnoreParryFinisherStagger(int _attackId)
		{
			return AttacksKonfig.Attacks[_attackId].BuffAttackIgnoreParryFinisherStagger(this);
		}

		/// <summary>
		/// Each private raiser invokes its per-character delegate only when it has subscribers.
		/// </summary>
		void ActionHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
		{
			if(actionHitTarget_ != null)
			{
				actionHitTarget_(gameCharacter, Target, damage);
			}
		}

		/// <summary>
		/// Removing before adding keeps a handler from being subscribed twice, so repeated
		/// registration still calls it once per event. Every Register method below follows this
		/// pattern.
		/// </summary>
		public void RegisterActionHitTarget(Action<GameCharacter, IWeaponHitboxOwner, float> _event)
		{
			actionHitTarget_ -= _event;
			actionHitTarget_ += _event;
		}

		public void UnregisterActionHitTarget(Action<GameCharacter, IWeaponHitboxOwner, float> _event)
		{
			actionHitTarget_ -= _event;
		}

		public void OnRevive(GameCharacter healer, float maxHp, float transferredHp)
		{
			ActionRevieve(healer, maxHp, transferredHp);
		}

		void ActionRevieve(GameCharacter healer, float maxHp, float transferredHp)
		{
			if (actionRevieve_ != null)
			{
				actionRevieve_(healer, maxHp, transferredHp);
			}
		}

		public void RegisterActionOnRevive(Action<GameCharacter, float, float> _event)
		{
			actionRevieve_ -= _event;
			actionRevieve_ += _event;
		}

		public void UnregisterActionOnRevive(Action<GameCharacter, float, float> _event)
		{
			actionRevieve_ -= _event;
		}

		void ActionHitTargetWithProjectile(Projectile projectile, IWeaponHitboxOwner Target, float damage)
		{
			if(actionHitTargetWithProjectile_ != null)
			{
				actionHitTargetWithProjectile_(projectile, Target, damage);
			}
		}

		public void RegisterActionHitTargetWithProjectile(Action<Projectile, IWeaponHitboxOwner, float> _event)
		{
			actionHitTargetWithProjectile_ -= _event;
			actionHitTargetWithProjectile_ += _event;
		}

		public void UnregisterActionHitTargetWithProjectile(Action<Projectile, IWeaponHitboxOwner, float> _event)
		{
			actionHitTargetWithProjectile_ -= _event;
		}

		/// <summary>
		/// The static delegates are shared by all characters, so their listeners hear every
		/// character's events.
		/// </summary>
		static void GameCharacterActionHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
		{
			if(gameCharacterActionHitTarget_ != null)
			{
				gameCharacterActionHitTarget_(gameCharacter, Target, damage);
			}
		}

		public static void RegisterGameCharacterActionHitTarget(Action<GameCharacter, IWeaponHitboxOwner, float> _event)
		{
			gameCharacterActionHitTarget_ -= _event;
			gameCharacterActionHitTarget_ += _event;
		}

		public static void UnregisterGameCharacterActionHitTarget(Action<GameCharacter, IWeaponHitboxOwner, float> _event)
		{
			gameCharacterActionHitTarget_ -= _event;
		}

		void ActionKillTarget(IWeaponHitboxOwner Target)
		{
			if (actionKillTarget_ != null)
			{
				actionKillTarget_(Target);
			}
		}

		public void RegisterActionKillTarget(Action<IWeaponHitboxOwner> _event)
		{
			actionKillTarget_ -= _event;
			actionKillTarget_ += _event;
		}

		public void UnregisterActionKillTarget(Action<IWeaponHitboxOwner> _event)
		{
			actionKillTarget_ -= _event;
		}

		void ActionFinisherKillTarget(IWeaponHitboxOwner Target, int hitCounter)
		{
			if(actionFinisherKillTarget_ != null)
			{
				actionFinisherKillTarget_(Target, hitCounter);
			}
		}

		public void RegisterActionFinisherKillTarget(Action<IWeaponHitboxOwner, int> _event)
		{
			actionFinisherKillTarget_ -= _event;
			actionFinisherKillTarget_ += _event;
		}

		public void UnregisterActionFinisherKillTarget(Action<IWeaponHitboxOwner, int> _event)
		{
			actionFinisherKillTarget_ -= _event;
		}

		void ActionHeavyAttackKillTarget(IWeaponHitboxOwner Target, int hitCounter)
		{
			if(actionHeavyAttackKillTarget_ != null)
			{
				actionHeavyAttackKillTarget_(Target, hitCounter);
			}
		}

		public void RegisterActionHeavyAttackKillTarget(Action<IWeaponHitboxOwner, int> _event)
		{
			actionHeavyAttackKillTarget_ -= _event;
			actionHeavyAttackKillTarget_ += _event;
		}

		public void UnregisterActionHeavyAttackKillTarget(Action<IWeaponHitboxOwner, int> _event)
		{
			actionHeavyAttackKillTarget_ -= _event;
		}

		void ActionHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float damage)
		{
			if(actionHitDamage_ != null)
			{
				actionHitDamage_(gameCharacter, Target, damage);
			}
		}

		public void RegisterActionHitDamage(Action<GameCharacter, IWeaponHitboxOwner, float> _event)
		{
			actionHitDamage_ -= _event;
			actionHitDamage_ += _event;
		}

		public void UnregisterActionHitDamage(Action<GameCharacter, IWeaponHitboxOwner, float> _event)
		{
			actionHitDamage_ -= _event;
		}

		public void StartKnockdownAction()
        {
			ActionKnockdown(this);
		}

		void ActionKnockdown(GameCharacter gameCharacter)
		{
			if(actionKnockdown_ != null)
			{
				actionKnockdown_(gameCharacter);
			}
		}

		public void RegisterActionKnockdown(Action<GameCharacter> _event)
		{
			actionKnockdown_ -= _event;
			actionKnockdown_ += _event;
		}

		public void UnregisterActionKnockdown(Action<GameCharacter> _event)
		{
			actionKnockdown_ -= _event;
		}

		static void GameCharacterActionHitDamage(GameCharacter gameCharacter, IWeaponHitboxOwner Target, WeaponHitbox lastDamageHitbox, float damage)
		{
			if(gameCharacterActionHitDamage_ != null)
			{ 
				gameCharacterActionHitDamage_(gameCharacter, Target, lastDamageHitbox, damage);
			}
		}

		public static void RegisterGameCharacterActionHitDamage(Action<GameCharacter, IWeaponHitboxOwner, WeaponHitbox, float> _event)
		{
			gameCharacterActionHitDamage_ -= _event;
			gameCharacterActionHitDamage_ += _event;
		}

		public static void UnregisterGameCharacterActionHitDamage(Action<GameCharacter, IWeaponHitboxOwner, WeaponHitbox, float> _event)
		{
			gameCharacterActionHitDamage_ -= _event;
		}

		/// <summary>
		/// Acts only when rage changed. Reaching the maximum starts the rage-charge buff effect and
		/// stores its id; dropping below stops the effect. A RageFxId of -1 means no effect is
		/// playing.
		/// </summary>
		public void ActionSetRage(float previousRage, float rage, float rageMax)
		{
			if (previousRage != rage)
			{
				if (rage >= rageMax)
				{
					RageFxId = FXManager.PlayBuffFx(FXManager.BuffTypes.RageCharge, this);
				}
				else
				{
					if (RageFxId >= 0)
					{
						FXManager.StopBuffFx(RageFxId, this);
						RageFxId = -1;
					}
				}
			}
		}

		/// <summary>
		/// Hits of zero or less are ignored. Projectile listeners run first, then static hit
		/// listeners, then kill listeners and the target's projectile-kill buffs if the target
		/// died.
		/// </summary>
		public virtual void EventHitTargetWithProjectile(Projectile projectile, IWeaponHitboxOwner Target, float damage)
		{
			if(damage <= 0f)
			{
				return;
			}

			ActionHitTargetWithProjectile(projectile, Target, damage);
			GameCharacterActionHitTarget(this, Target, damage);
			if(!Target.IsAlive())
			{
				ActionKillTarget(Target);
				KillWithProjectileAttack(Target);
			}
		}

		/// <summary>
		/// Sorts kills with heavy first: a heavy attack that is also a finisher increments both
		/// counters, a pure finisher increments only the finisher counter, and anything else counts
		/// as a standard kill.
		/// </summary>
		public virtual void EventHitTarget(IWeaponHitboxOwner Target, float damage)
		{
			if(damage <= 0f)
			{
				return;
			}

			ActionHitTarget(this, Target, damage);
			GameCharacterActionHitTarget(this, Target, damage);
			if(!Target.IsAlive())
			{
				ActionKillTarget(Target);

				if (IsAttackType(AttackType.HeavyAttack))
				{
					KillWithHeavyAttack(Target, IsAttackType(AttackType.Finisher));
				}
				else if (IsAttackType(AttackType.Finisher))
				{
					KillWithFinisherAttack(Target);
				}else
				{
					KillWithStandardAttack(Target);
				}
			}
		}

		/// <summary>
		/// The counts passed to kill listeners are running totals since this last cleared them.
		/// </summary>
		void ResetAttackFinisherKillCounter()
		{
			attackFinisherKillCounter = 0;
			attackHeavyAttackKillCounter = 0;
		}

		public float FinisherHealthPerKill()
		{
			return finisherHealthPerKill;
		}

		public float RagePerDamageMultiplier()
        {
			return ragePerDamageMultiplier;
        }

		/// <summary>
		/// Kill buffs come from the killed target's own buff component and are applied to the
		/// target.
		/// </summary>
		void KillWithStandardAttack(IWeaponHitboxOwner Target)
		{
			BuffComponent atkBuffComponent = Target.buffComponent;
			if(atkBuffComponent != null)
			{
				atkBuffComponent.buffArray.ApplyBuffs(BuffApplyId.WasKilledWithStandardAttack, atkBuffComponent, Target);
			}
		}

		void KillWithProjectileAttack(IWeaponHitboxOwner Target)
		{
			BuffComponent atkBuffComponent = Target.buffComponent;
			if (atkBuffComponent != null)
			{
				atkBuffComponent.buffArray.ApplyBuffs(BuffApplyId.WasKilledWithProjectile, atkBuffComponent, Target);
			}
		}

		/// <summary>
		/// Applies the damage-over-time death buffs to this character rather than to a target.
		/// </summary>
		void KilledWithDoTDamage()
		{
			BuffComponent buffComp = buffComponent;
			if (buffComp != null)
			{
				buffComp.buffArray.ApplyBuffs(BuffApplyId.WasKilledWithDamageOverTime, buffComp, this);
			}
		}

		/// <summary>
		/// The finisher event fires before the heavy-attack event.
		/// </summary>
		void KillWithHeavyAttack(IWeaponHitboxOwner Target, bool isFinisher)
		{
			BuffComponent atkBuffComponent = Target.buffComponent;
			if (atkBuffComponent != null)
			{
				atkBuffComponent.buffArray.ApplyBuffs(BuffApplyId.WasKilledWithHeavyAttack, atkBuffComponent, Target);
			}
			if(isFinisher)
            {
				attackFinisherKillCounter++;
				ActionFinisherKillTarget(Target, attackFinisherKillCounter);
			}
			attackHeavyAttackKillCounter++;
			ActionHeavyAttackKillTarget(Target, attackHeavyAttackKillCounter);
		}

		void KillWithFinisherAttack(IWeaponHitboxOwner Target)
		{
			BuffComponent atkBuffComponent = Target.buffComponent;
			if (atkBuffComponent != null)
			{
				atkBuffComponent.buffArray.ApplyBuffs(BuffApplyId.WasKilledWithFinisherAttack, atkBuffComponent, Target);
			}
			attackFinisherKillCounter++;
			ActionFinisherKillTarget(Target, attackFinisherKillCounter);
		}

		/// <summary>
		/// Guard hits are not filtered by damage. Static listeners run before this character's own.
		/// </summary>
		public virtual void EventGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
		{
			ActionGuardHitTarget(Target, guardDamage);
		}

		public void ActionGuardHitTarget(IWeaponHitboxOwner Target, float guardDamage)
		{
			GameCharacterActionGuardHitTarget(this, Target, guardDamage);
			if(actionGuardHitTarget_ != null)
			{
				actionGuardHitTarget_(Target, guardDamage);
			}
		}

		public void RegisterActionGuardHitTarget(Action<IWeaponHitboxOwner, float> _event)
		{
			actionGuardHitTarget_ -= _event;
			actionGuardHitTarget_ += _event;
		}

		public void UnregisterActionGuardHitTarget(Action<IWeaponHitboxOwner, float> _event)
		{
			actionGuardHitTarget_ -= _event;
		}

		public static void GameCharacterActionGuardHitTarget(GameCharacter gameCharacter, IWeaponHitboxOwner Target, float guardDamage)
		{
			if(gameCharacterActionGuardHitTarget_ != null)
			{
				gameCharacterActionGuardHitTarget_(gameCharacter, Target, guardDamage);
			}
		}

		public static void RegisterGameCharacterActionGuardHitTarget(Action<GameCharacter, IWeaponHitboxOwner, float> _event)
		{
			gameCharacterActionGuardHitTarget_ -= _event;
			gameCharacterActionGuardHitTarget_ += _event;
		}

		public static void UnregisterGameCharacterActionGuardHitTarget(Action<GameCharacter, IWeaponHitboxOwner, float> _event)
		{
			gameCharacterActionGuardHitTarget_ -= _event;
		}

		public PlayerMood Faction()
		{	
			return Mood;
		}

		/// <summary>
		/// Player and Ally map to Enemy, Enemy maps to Player, and Neutral stays Neutral. Any other
		/// value is returned unchanged.
		/// </summary>
		public static PlayerMood InvertMood(PlayerMood _playerFaction)
		{
			switch(_playerFaction)
			{
				case PlayerMood.Player:
					return PlayerMood.Enemy;
				case PlayerMood.Neutral:
					return PlayerMood.Neutral;
				case PlayerMood.Ally:
					return PlayerMood.Enemy;
				case PlayerMood.Enemy:
					return PlayerMood.Player;
			}

			return _playerFaction;
		}

		/// <summary>
		/// Reads a flattened 4×4 table with this faction as the row and the other's faction as the
		/// column, so row 1 column 3 is entry 7. Both faction values must be 0 to 3.
		/// </summary>
		public static bool IsEnemy(PlayerMood _playerFaction, IFactionMember _factionMember)
		{
			PlayerMood _factionMemberMood = _factionMember.Faction();

			const int factionsCount = 4;

			return IsEnemyArray[(int)_playerFaction * factionsCount + (int)_factionMemberMood];
		}

		/// <summary>
		/// Target must implement IFactionMember. A hit is allowed when the faction relation matches
		/// the hitbox's HitEnemy or HitAlly flag and this character is alive and active.
		/// </summary>
		public virtual bool CanBeHitByWeaponHitbox(IWeaponHitboxOwner Target, WeaponHitbox WeaponHitBox)
		{
			bool enemies = IsEnemy(Mood, (IFactionMember)Target);

			return ((enemies && WeaponHitBox.HitEnemy) ||
				(!enemies && WeaponHitBox.HitAlly)) && IsAlive() && IsActive();
		}

		public virtual bool IsEnemy(IFactionMember _factionMember)
		{
			return IsEnemy(Mood, _factionMember) && IsAlive() && IsActive();
		}

		/// <summary>
		/// Marks this object as already hit by that hitbox and returns false here. Overrides may
		/// return otherwise.
		/// </summary>
		public virtual bool AddToHitted(WeaponHitbox LastDamageHitbox)
		{
			LastDamageHitbox.AddToHited(gameObject);
			return false;
		}

		/// <summary>
		/// With no locomotion state, every hit check passes.
		/// </summary>
		public bool CheckHit(WeaponHitbox WeaponHitBox, int checkNumber)
		{
			return locomotionState == null || locomotionState.CheckHit(WeaponHitBox, checkNumber);
		}

		/// <summary>
		/// The first access runs InitializeComponents. After that the cached value is returned,
		/// even if it is null.
		/// </summary>
		public BuffComponent buffComponent
		{
			get
			{
				if(!initializedComponents)
				{
					InitializeComponents();
				}
				return buffComponent_;
			}
		}

		public SolvaVo.Networking.NetworkChild NetworkChild
		{
			get
			{
				if (!initializedComponents)
				{
					InitializeComponents();
				}
				return networkChild_;
			}
		}

		/// <summary>
		/// Fetches only fields that are still null, so preassigned references are kept. The
		/// initialized flag is set even when components are missing, so the properties never query
		/// again.
		/// </summary>
		public void InitializeComponents()
		{
			if (buffComponent_ == null)
			{
				buffComponent_ = GetComponent<BuffComponent>();
			}
			if(networkObject_ == null)
			{
				networkObject_ = GetComponent<NetworkObject>();
			}
			if(networkChild_ == null)
			{
				networkChild_ = GetComponent<SolvaVo.Networking.NetworkChild>();
			}
			if(networkGameCharacter_ == null)
			{
				networkGameCharacter_ = GetComponent<NetworkGameCharacter>();
			}
			if(CommitmentBuffer_ == null)
			{
				CommitmentBuffer_ = GetComponent<CommitmentBuffer>();
			}
			if(AiController_ == null)
			{
				AiController_ = GetComponent<AiController>();
			}
			initializedComponents = true;
		}

		public virtual void InitBuffs()
		{
			BuffComponent buffComp = buffComponent;
			if(buffComp != null)
			{
				buffComp.OnRestart(true);
			}
		}

		/// <summary>
		/// Buffs advance first, so the speed multipliers and damage-over-time step use this frame's
		/// buff state.
		/// </summary>
		public virtual void DoUpdateBuffs(float _time)
		{
			BuffComponent buffComp = buffComponent;
			if(buffComp != null)
			{
				buffComp.DoUpdate(_time);
			}

			UpdateSpeedMultipliers();
			AddDamageDoT(_time);
		}

		public virtual void DoFixedUpdateBuffs(float _fixedTime)
		{
			BuffComponent buffComp = buffComponent;
			if(buffComp != null)
			{
				buffComp.DoFixedUpdate(_fixedTime);
			}
		}

		/// <summary>
		/// Uses the same restart entry as InitBuffs, but with false instead of true.
		/// </summary>
		public virtual void DestroyBuffs()
		{
			BuffComponent buffComp = buffComponent;
			if(buffComp != null)
			{
				buffComp.OnRestart(false);
			}
		}
	}
}
