/*
 * Handles what happens to a character when it is hit or knocked down: hit stop frames, hit and
 * guard-hit reactions, the knockdown phases, and ground height probing, plus attack cooldowns and
 * a set of event lists. A hit comes in through SetHitStopframe and StartHitState, which write
 * their outcome into recordHit so that RecreateHitState can replay it from a byte code and a
 * position. Knockdowns go through locomotionState and the FSM, with SetKnockdownPhysics and
 * ResetKnockdownPhysics swapping layers and KnockdownBy holding the hitbox owner that started the
 * current knockdown. Height queries share the cached LastHeightCheck fields, and each Register
 * method removes a handler before adding it, so registering it twice leaves one subscription.
 */
using Mirror;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.Serialization;
using UnityEngine.Rendering;
using UnityEngine.Animations;
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
	public partial class GameCharacter : MonoBehaviour, ITargetable, IWeaponHitboxOwner, IWeaponHitTarget, IFactionMember, IBuffTarget, INetworkChildBehaviour, IInitializer, IHudOffset, IInitializedFaction, IHpOwnerListener, IHPOwnerScore, IHpOwner, ExternalActionUser, ITalkTarget, ICollectableSpawner
	{
		/// <summary>
		/// Records the raw values first, then picks the knockdown or the standard timings according
		/// to Knockdown(). When the chosen wait is zero or less, the stop frame starts at once
		/// through AddStopframe. Otherwise the values are only stored in Stopframe, StopframeWait
		/// and StopframeSetMultiply, and this method starts no slowdown. For example, a
		/// knocked-down target with a knockdown wait of 0 and a knockdown stop frame of 0.2 gets
		/// AddStopframe(0.2, multiply).
		/// </summary>
		public void SetHitStopframe(float _stopframe, float _stopframeKnockdown, float _stopframeWait, float _stopframeWaitKnockdown, bool _stopframeIgnorePhysics, float _stopframeMultiply)
		{
			recordHit.RecordStopFrame(_stopframe, _stopframeKnockdown, _stopframeWait, _stopframeWaitKnockdown, _stopframeIgnorePhysics, _stopframeMultiply);
			// Must be set before AddStopframe runs, because AddStopframe reads it to choose the
			// physics multiplier.
			StopframeIgnorePhysics = _stopframeIgnorePhysics;
			if (Knockdown())
			{
				StopframeWait = _stopframeWaitKnockdown;
				StopframeSetMultiply = _stopframeMultiply;
				Stopframe = _stopframeKnockdown;
				if (StopframeWait <= 0f)
				{
					AddStopframe(Stopframe, StopframeSetMultiply);
					// This return only ends the method early; it has the same effect as the else
					// branch running to its end.
					return;
				}
			}
			else
			{
				StopframeWait = _stopframeWait;
				StopframeSetMultiply = _stopframeMultiply;
				Stopframe = _stopframe;
				if (StopframeWait <= 0f)
				{
					AddStopframe(Stopframe, StopframeSetMultiply);
				}
			}
		}

		/// <summary>
		/// Returns without touching any stop frame fields when GetIgnoreAttackStopframe says so.
		/// Otherwise it forwards the hitbox's four timings and its IgnorePhysics flag with a
		/// multiplier of 0. With a positive time, AddStopframe then passes 0 to SetAnimationSpeed.
		/// </summary>
		public void SetHitStopframe(WeaponHitbox LastDamageHitbox)
		{
			if (GetIgnoreAttackStopframe(LastDamageHitbox))
			{
				return;
			}
			float stopframeMultiply = 0f;
			SetHitStopframe(LastDamageHitbox.StopFrame, LastDamageHitbox.KnockdownStopFrame, LastDamageHitbox.StopFrameWait, LastDamageHitbox.KnockdownStopFrameWait, LastDamageHitbox.IgnorePhysics, stopframeMultiply);
		}

		/// <summary>
		/// Called from ResetKnockdownPhysics, so a knockdown that ends forgets its owner.
		/// </summary>
		public void ClearKnockdownMemory()
		{
			KnockdownBy.Clear();
		}

		/// <summary>
		/// True only while a knockdown is already under way and this hitbox's owner is not the one
		/// stored in KnockdownBy, so a second attacker joining in gets the coop flag.
		/// </summary>
		public bool IsCoopKnockdown(WeaponHitbox LastDamageHitbox)
		{
			return locomotionState.IsKnockdownStarted() && !KnockdownBy.Contains(LastDamageHitbox.Owner);
		}

		public void StartHitState(WeaponHitbox LastDamageHitbox)
		{
			// A knockdown takes priority over an interrupt. When neither is allowed, or the
			// interrupt is ignored, no state changes, but the hit animation still plays.
			if (locomotionState.CanStartKnockdown())
			{
				// IsCoopKnockdown must run before KnockdownBy is cleared and refilled below. After
				// the refill the owner would always be found, and the flag would always be false.
				locomotionState.StartKnockdown(IsCoopKnockdown(LastDamageHitbox));
				KnockdownBy.Clear();
				KnockdownBy.Add(LastDamageHitbox.Owner);
				// Code 1 is a knockdown and code 2 an interrupt, the same codes RecreateHitState
				// switches on.
				recordHit.RecordHitState(1);
			}
			else if (locomotionState.CanInterruptOnHit())
			{
				if (!GetIgnoreInterruptOnHit())
				{
					locomotionState.InterruptOnHit();
					recordHit.RecordHitState(2);
				}
			}
			StartHitAnimation();
		}

		/// <summary>
		/// Replays a recorded hit. Code 1 moves the character to the given position and starts a
		/// non-coop knockdown, and code 2 interrupts. Unlike StartHitState it runs no
		/// CanStartKnockdown or CanInterruptOnHit check and leaves KnockdownBy untouched. Any other
		/// code only plays the hit animation.
		/// </summary>
		public void RecreateHitState(byte hitState, Vector3 position)
		{
			switch (hitState)
			{
			case 1:
				SetPositionFromNetwork(position);
				locomotionState.StartKnockdown(false);
				break;
			case 2:
				locomotionState.InterruptOnHit();
				break;
			}
			StartHitAnimation();
		}

		/// <summary>
		/// Raises the per-instance guard-hit event. StartGuardHitState always passes true.
		/// </summary>
		private void ActionGuardHit(bool successful)
		{
			if (actionGuardHit_ != null)
			{
				actionGuardHit_(successful);
			}
		}

		/// <summary>
		/// Removing before adding keeps a handler from being called twice when it is registered
		/// twice.
		/// </summary>
		public void RegisterActionGuardHit(Action<bool> _event)
		{
			actionGuardHit_ -= _event;
			actionGuardHit_ += _event;
		}

		public void UnregisterActionGuardHit(Action<bool> _event)
		{
			actionGuardHit_ -= _event;
		}

		/// <summary>
		/// Plays the guard animation, applies the GuardHit_Stagger movement and refreshes the
		/// stagger before listeners are told that the guard held.
		/// </summary>
		public void StartGuardHitState()
		{
			StartGuardHitAnimation();
			SetStaggerMove(GuardHit_Stagger);
			RefreshStagger();
			ActionGuardHit(true);
		}

		public void StartGuardHitFx(WeaponHitbox LastDamageHitbox)
		{
			// Uses the guard FX pivot when one is assigned, otherwise the hit point that SkinCut
			// computes from the hitbox, with the character position as its fallback argument.
			Vector3 pos = (WeaponGuardFxPivot ? WeaponGuardFxPivot.position : SkinCut.GetHitboxHitPoint(LastDamageHitbox, transform.position));
			int guardFXId = LastDamageHitbox.GuardFX(this);
			// The FX id is one-based, and 0 or less means no visual effect. An id of 3 runs effect
			// index 2.
			if (guardFXId > 0)
			{
				// The effect is oriented along the hitbox's forward direction, with world up.
				SkinCuter.RunFxAction(LastDamageHitbox.GuardHitFxType, guardFXId - 1, pos, Quaternion.LookRotation(LastDamageHitbox.gameObject.transform.forward, Vector3.up));
			}
			int sfxId = LastDamageHitbox.GuardSFX(this);
			// Offline play passes the default value with no flags set, and online play asks for a
			// synchronized, owner-side sound.
			SynchronizationType syncType = (IsOffline() ? default(SynchronizationType) : SynchronizationType.Synchronized | SynchronizationType.Owner);
			// The last argument falls as guard stamina rises: GuardStamina 40 gives 0.6, and 100
			// gives 0.
			FreeBladesNetworkPlayer.SFXManagerPlaySfxAtPosition(syncType, SFXManager.SfxType.Guards, sfxId, pos, 1f - GuardStamina * 0.01f);
		}

		/// <summary>
		/// Guard stamina is spent first. When IsGuardStamina is false the guard breaks, with FX and
		/// the break state. Otherwise the force direction flags are stored and the guard-hit state
		/// starts. Both paths then notify the block handler and the attacking hitbox's owner with
		/// the same damage.
		/// </summary>
		public void SynchronizeStartGuard(WeaponHitbox LastDamageHitbox, float GuardDmg, bool IsGuardStamina, bool ForcePositive, bool KnockdownPositiveDir)
		{
			RemoveGuardStamina(GuardDmg);
			if (!IsGuardStamina)
			{
				ShowGuardBreakFx(LastDamageHitbox, true);
				StartGuardBreakState();
			}
			else
			{
				this.ForcePositive = ForcePositive;
				this.KnockdownPositiveDir = KnockdownPositiveDir;
				StartGuardHitState();
			}
			ActionGuardBlock(LastDamageHitbox, LastDamageHitbox.Owner, GuardDmg);
			LastDamageHitbox.Owner.EventGuardHitTarget(this, GuardDmg);
		}

		/// <summary>
		/// Only reacts while the component is enabled. A SwordTrigger is reported to the stamina
		/// colour display of every weapon that has one, and every collider, sword or not, goes on
		/// to the state machine.
		/// </summary>
		private void OnTriggerEnter(Collider other)
		{
			if (enabled)
			{
				SwordTrigger swordTrig = other.GetComponent<SwordTrigger>();
				if (swordTrig)
				{
					foreach(WeaponRagdoll wpRagdoll in Weapon)
					{
						if (wpRagdoll.SwordStaminaColors)
						{
							wpRagdoll.SwordStaminaColors.AddTrigger(swordTrig);
						}
					}
				}
				DoTriggerEnterStateMachine(other);
			}
		}

		/// <summary>
		/// Has no enabled check, so sword triggers are removed from the weapons' displays even
		/// while the component is disabled.
		/// </summary>
		private void OnTriggerExit(Collider other)
		{
			SwordTrigger swordTrig = other.GetComponent<SwordTrigger>();
			if (swordTrig)
			{
				foreach (WeaponRagdoll wpRagdoll in Weapon)
				{
					if (wpRagdoll.SwordStaminaColors)
					{
						wpRagdoll.SwordStaminaColors.RemoveTrigger(swordTrig);
					}
				}
			}
		}

		private void OnCollisionEnter(Collision other)
		{
			DoCollisionEnterStateMachine(other);
		}

		private void OnCollisionExit(Collision other)
		{
			DoCollisionExitStateMachine(other);
		}

		/// <summary>
		/// Sorts the first contact point by its height above the character's origin. Above height
		/// minus radius is the top zone, below the radius is 20, and anything between is 30. In the
		/// top zone the result is 10 only when the contact normal lies within CEILING_ANGLE_RADIANS
		/// of straight down, and 30 otherwise. With height 2 and radius 0.5, contacts 1.8, 0.3 and
		/// 1.0 above give top zone, 20 and 30. The collision must have at least one contact.
		/// </summary>
		public int GetCollisionType(Collision other)
		{
			ContactPoint contact = other.contacts[0];
			float relativeHigh = contact.point.y - transform.position.y;
			if (relativeHigh > CharacterColliderHeight - CharacterColliderRadius)
			{
				if (Vector3.Dot(contact.normal, Vector3.down) <= Mathf.Cos(GameCharacter.CEILING_ANGLE_RADIANS))
				{
					return 30;
				}
				return 10;
			}
			else if (relativeHigh < CharacterColliderRadius)
			{
				return 20;
			}
			else
			{
				return 30;
			}
		}

		/// <summary>
		/// Starts a knockdown without asking CanStartKnockdown. Stamina is emptied and any attack
		/// is interrupted first, then the forces and direction flags are stored for the knockdown
		/// to read. Horizontal velocity is kept, but the vertical component is replaced by forceUp.
		/// </summary>
		public void ForceStartKnockdown(float force, float forceUp, bool forcePositive, bool knockdownPositiveDir, bool knockdownTwirl, bool knockdownLaunch)
		{
			Stamina = 0f;
			InterruptActiveAttack();
			Force = force;
			ForceUp = forceUp;
			ForceMax = Force;
			ForcePositive = forcePositive;
			KnockdownPositiveDir = knockdownPositiveDir;
			KnockdownTwirl = knockdownTwirl;
			KnockdownLaunch = knockdownLaunch;
			Vector3 velocity = GetRigidBodyVelocity();
			SetRigidBodyVelocity(new Vector3(velocity.x, ForceUp, velocity.z));
			locomotionState.StartKnockdown(false);
		}

		/// <summary>
		/// Sets the shared knockdown fields, then tries to enter the requested phase directly. It
		/// returns true as soon as one locomotion start succeeds, and false when every candidate
		/// fails or the phase is unknown. Stamina and the interrupted attack are changed even when
		/// it returns false.
		/// </summary>
		public bool ForceStartCustomKnockdown(float force, float forceUp, bool forcePositive, bool knockdownPositiveDir, bool knockdownTwirl, bool knockdownLaunch, float knockdownStayTime, KnockdownPhase knockdownPhase)
		{
			Stamina = 0f;
			InterruptActiveAttack();
			ForceUp = forceUp;
			ForcePositive = forcePositive;
			KnockdownPositiveDir = knockdownPositiveDir;
			KnockdownTwirl = knockdownTwirl;
			KnockdownLaunch = knockdownLaunch;
			KnockdownStayTime = knockdownStayTime;
			switch (knockdownPhase)
			{
			case KnockdownPhase.Start:
				Vector3 velocity = GetRigidBodyVelocity();
				Force = force;
				ForceMax = Force;
				SetRigidBodyVelocity(new Vector3(velocity.x, ForceUp, velocity.z));
				// Launch variants are tried first, then twirl variants when KnockdownTwirl is set,
				// then the plain up state. A positive direction picks Back, and a negative one
				// Front. For example, launch set, positive direction and no twirl tries
				// UpLaunchBack, then falls through to UpBack.
				if (KnockdownLaunch)
				{
					if (KnockdownPositiveDir)
					{
						if (KnockdownTwirl && StartLocomotionStateKnockdownTwirlLaunchBack())
						{
							return true;
						}
						if (StartLocomotionStateKnockdownUpLaunchBack())
						{
							return true;
						}
					}
					else
					{
						if (KnockdownTwirl && StartLocomotionStateKnockdownTwirlLaunchFront())
						{
							return true;
						}
						if (StartLocomotionStateKnockdownUpLaunchFront())
						{
							return true;
						}
					}
				}
				if (!KnockdownPositiveDir)
				{
					if (KnockdownTwirl && StartLocomotionStateKnockdownTwirlFront())
					{
						return true;
					}
					if (StartLocomotionStateKnockdownUpFront())
					{
						return true;
					}
				}
				else
				{
					if (KnockdownTwirl && StartLocomotionStateKnockdownTwirlBack())
					{
						return true;
					}
					if (StartLocomotionStateKnockdownUpBack())
					{
						return true;
					}
				}
				break;
			// Landing and getting up stop all motion by zeroing force and rigidbody velocity, then
			// try the launch variant before the plain one.
			case KnockdownPhase.Land:
				Force = 0f;
				ForceMax = 0f;
				ResetRigidBodyVelocity();
				if (KnockdownLaunch)
				{
					if (KnockdownPositiveDir)
					{
						if (StartLocomotionStateKnockdownLandLaunchBack())
						{
							return true;
						}
					}
					else if (StartLocomotionStateKnockdownLandLaunchFront())
					{
						return true;
					}
				}
				if (!KnockdownPositiveDir)
				{
					if (StartLocomotionStateKnockdownLandFront())
					{
						return true;
					}
				}
				else if(StartLocomotionStateKnockdownLandBack())
				{
					return true;
				}
				break;
			case KnockdownPhase.GetUp:
				Force = 0f;
				ForceMax = 0f;
				ResetRigidBodyVelocity();
				if (KnockdownLaunch)
				{
					if (KnockdownPositiveDir)
					{
						if (StartLocomotionStateKnockdownGetUpLaunchBack())
						{
							return true;
						}
					}
					else if (StartLocomotionStateKnockdownGetUpLaunchFront())
					{
						return true;
					}
				}
				if (!KnockdownPositiveDir)
				{
					if (StartLocomotionStateKnockdownGetUpFront())
					{
						return true;
					}
				}
				else if (StartLocomotionStateKnockdownGetUpBack())
				{
					return true;
				}
				break;
			// No phase is entered here, yet the fields above are already set and stamina is
			// already 0, and the call still counts as a success.
			case KnockdownPhase.None:
				return true;
			default:
				return false;
			}
			return false;
		}

		public virtual void CustomAction(GameObject target, int actionID)
		{
		}

		/// <summary>
		/// Runs a numbered character action, and ids outside 0 to 15 do nothing. Cases 11 to 15
		/// read the level of any existing buff of that type, build a fresh element on runtime
		/// defaults and add a fixed step to that level, writing it back to the same index. For
		/// example, fortify with an existing i[0] of 2 gets 3, and with no buff it gets 1.
		/// </summary>
		public void StartHack(int _hackId)
		{
			switch (_hackId)
			{
			// Stamina drops to 0 even when the knockdown is refused, and an accepted knockdown
			// gets no horizontal force and an upward velocity of 5.
			case 0:
				Stamina = 0f;
				if (locomotionState.CanStartKnockdown())
				{
					Force = 0f;
					ForceUp = 5f;
					Vector3 velocity = GetRigidBodyVelocity();
					SetRigidBodyVelocity(new Vector3(velocity.x, ForceUp, velocity.z));
					locomotionState.StartKnockdown(false);
				}
				break;
			case 1:
				locomotionState.StartParryStandard();
				break;
			case 2:
				locomotionState.StartParryFinisher();
				break;
			case 3:
				locomotionState.StartParryStandardStagger(this);
				break;
			case 4:
				locomotionState.StartParryFinisherStagger(this);
				break;
			case 5:
				HideWeapon();
				break;
			case 6:
				ShowWeapon();
				break;
			case 7:
				StartIdleWait(0.1f);
				break;
			case 8:
				StopIdleWait(0.1f);
				break;
			case 9:
			{
				// AddBuffCached may return null, so each buff is filled only when it came back.
				BuffElement moveRunSpeedBuff = buffComponent.AddBuffCached((byte)BuffType.MOVE_RUN_SPEED);
				if (moveRunSpeedBuff != null)
				{
					moveRunSpeedBuff.f[0] = 10f;
					moveRunSpeedBuff.f[1] = 0f;
				}
				BuffElement moveCollisionDamageBuff = buffComponent.AddBuffCached((byte)BuffType.MOVE_COLLISION_DAMAGE);
				if (moveCollisionDamageBuff != null)
				{
					moveCollisionDamageBuff.f[0] = 0.001f;
					moveCollisionDamageBuff.f[1] = 0f;
				}
				BuffElement moveTerrainDropDamageBuff = buffComponent.AddBuffCached((byte)BuffType.MOVE_TERRAIN_DROP_DAMAGE);
				if (moveTerrainDropDamageBuff != null)
				{
					moveTerrainDropDamageBuff.f[0] = 0.001f;
					moveTerrainDropDamageBuff.f[1] = 0f;
				}
				BuffElement takeHitStopframeAddBuff = buffComponent.AddBuffCached((byte)BuffType.TAKEHIT_STOPFRAME_ADD);
				if (takeHitStopframeAddBuff != null)
				{
					takeHitStopframeAddBuff.f[1] = 0.5f;
					takeHitStopframeAddBuff.f[0] = 0f;
					break;
				}
				break;
			}
			case 10:
				SetHealth(0.01f, true);
				break;
			case 11:
			{
				int iTypeFinisherElectrifiedWeaponLevel = 0;
				BuffElement typeFinisherElectrifiedWeaponBuff = buffComponent.GetBuffCached((byte)BuffType.TYPE_FINISHER_ELECTRIFIED_WEAPON);
				if (typeFinisherElectrifiedWeaponBuff != null)
				{
					iTypeFinisherElectrifiedWeaponLevel = typeFinisherElectrifiedWeaponBuff.i[3];
				}
				BuffElement typeFinisherElectrifiedWeaponBuffNew = new BuffElement
				{
					type = (byte)BuffType.TYPE_FINISHER_ELECTRIFIED_WEAPON
				};
				typeFinisherElectrifiedWeaponBuffNew.SetRuntimeDefaults();
				typeFinisherElectrifiedWeaponBuffNew.f[0] = 0f;
				typeFinisherElectrifiedWeaponBuffNew.i[0] = 31;
				typeFinisherElectrifiedWeaponBuffNew.i[1] = 33;
				typeFinisherElectrifiedWeaponBuffNew.i[2] = 32;
				typeFinisherElectrifiedWeaponBuffNew.i[5] = 37;
				typeFinisherElectrifiedWeaponBuffNew.i[6] = TagManager.GetId("Projectile_Final_Attack");
				typeFinisherElectrifiedWeaponBuffNew.i[3] = iTypeFinisherElectrifiedWeaponLevel + 10;
				typeFinisherElectrifiedWeaponBuffNew.s[0] = "oni_pawn";
				Buff_FinisherElectrifiedWeapon.AddBuffsSerialized(new BuffElementSerialized(typeFinisherElectrifiedWeaponBuffNew), buffComponent, this);
				break;
			}
			case 12:
			{
				int iTypeFinisherEvadeGrenadeLevel = 0;
				BuffElement typeFinisherEvadeGrenadeBuff = buffComponent.GetBuffCached((byte)BuffType.TYPE_FINISHER_EVADE_GRENADE);
				if (typeFinisherEvadeGrenadeBuff != null)
				{
					iTypeFinisherEvadeGrenadeLevel = typeFinisherEvadeGrenadeBuff.i[1];
				}
				BuffElement typeFinisherEvadeGrenadeBuffNew = new BuffElement
				{
					type = (byte)BuffType.TYPE_FINISHER_EVADE_GRENADE
				};
				typeFinisherEvadeGrenadeBuffNew.SetRuntimeDefaults();
				typeFinisherEvadeGrenadeBuffNew.f[0] = 0f;
				typeFinisherEvadeGrenadeBuffNew.i[0] = 34;
				typeFinisherEvadeGrenadeBuffNew.i[1] = iTypeFinisherEvadeGrenadeLevel + 3;
				typeFinisherEvadeGrenadeBuffNew.s[0] = "oni_pawn";
				Buff_FinisherEvadeGrenade.AddBuffsSerialized(new BuffElementSerialized(typeFinisherEvadeGrenadeBuffNew), buffComponent, this);
				break;
			}
			case 13:
			{
				int iTypeFinisherFortifyLevel = 0;
				BuffElement typeFinisherFortifyBuff = buffComponent.GetBuffCached((byte)BuffType.TYPE_FINISHER_FORTIFY);
				if (typeFinisherFortifyBuff != null)
				{
					iTypeFinisherFortifyLevel = typeFinisherFortifyBuff.i[0];
				}
				BuffElement typeFinisherFortifyBuffNew = new BuffElement
				{
					type = (byte)BuffType.TYPE_FINISHER_FORTIFY
				};
				typeFinisherFortifyBuffNew.SetRuntimeDefaults();
				typeFinisherFortifyBuffNew.f[0] = 0f;
				typeFinisherFortifyBuffNew.f[1] = 0f;
				typeFinisherFortifyBuffNew.i[0] = iTypeFinisherFortifyLevel + 1;
				Buff_FinisherFortify.AddBuffsSerialized(new BuffElementSerialized(typeFinisherFortifyBuffNew), buffComponent, this);
				break;
			}
			case 14:
			{
				int iTypeFinisherOverchargeLevel = 0;
				BuffElement typeFinisherOverchargeBuff = buffComponent.GetBuffCached((byte)BuffType.TYPE_FINISHER_OVERCHARGE);
				if (typeFinisherOverchargeBuff != null)
				{
					iTypeFinisherOverchargeLevel = typeFinisherOverchargeBuff.i[0];
				}
				BuffElement typeFinisherOverchargeBuffNew = new BuffElement
				{
					type = (byte)BuffType.TYPE_FINISHER_OVERCHARGE
				};
				typeFinisherOverchargeBuffNew.SetRuntimeDefaults();
				typeFinisherOverchargeBuffNew.f[0] = 0f;
				typeFinisherOverchargeBuffNew.f[1] = 1.5f;
				typeFinisherOverchargeBuffNew.f[5] = 2f;
				typeFinisherOverchargeBuffNew.f[2] = 10f;
				typeFinisherOverchargeBuffNew.f[3] = 0f;
				typeFinisherOverchargeBuffNew.f[4] = 1f;
				typeFinisherOverchargeBuffNew.i[2] = 0;
				typeFinisherOverchargeBuffNew.i[0] = iTypeFinisherOverchargeLevel + 18;
				Buff_FinisherOvercharge.AddBuffsSerialized(new BuffElementSerialized(typeFinisherOverchargeBuffNew), buffComponent, this);
				break;
			}
			case 15:
			{
				int iTypeFinisherHasteLevel = 0;
				BuffElement typeFinisherHasteBuff = buffComponent.GetBuffCached((byte)BuffType.TYPE_FINISHER_HASTE);
				if (typeFinisherHasteBuff != null)
				{
					iTypeFinisherHasteLevel = typeFinisherHasteBuff.i[0];
				}
				BuffElement typeFinisherHasteBuffNew = new BuffElement
				{
					type = (byte)BuffType.TYPE_FINISHER_HASTE
				};
				typeFinisherHasteBuffNew.SetRuntimeDefaults();
				typeFinisherHasteBuffNew.f[0] = 0f;
				typeFinisherHasteBuffNew.f[1] = 1.1f;
				typeFinisherHasteBuffNew.f[2] = 1.5f;
				typeFinisherHasteBuffNew.f[3] = 0f;
				typeFinisherHasteBuffNew.i[2] = 1;
				typeFinisherHasteBuffNew.i[3] = 5;
				typeFinisherHasteBuffNew.i[0] = iTypeFinisherHasteLevel + 20;
				Buff_FinisherHaste.AddBuffsSerialized(new BuffElementSerialized(typeFinisherHasteBuffNew), buffComponent, this);
				break;
			}
			default:
				break;
			}
		}

		/// <summary>
		/// Virtual so that subclasses can swap the layer SetKnockdownPhysics and
		/// ResetKnockdownPhysics toggle between.
		/// </summary>
		public virtual int GetStandardLayer()
		{
			return LayerMask.NameToLayer("GroundCollision");
		}

		public virtual int GetKnockdownLayer()
		{
			return LayerMask.NameToLayer("Neutral");
		}

		/// <summary>
		/// Static, so a single subscription hears the death of every character.
		/// </summary>
		private static void ActionDeath(GameCharacter gameCharacter)
		{
			if (actionDeath_ != null)
			{
				actionDeath_(gameCharacter);
			}
		}

		public static void RegisterActionDeath(Action<GameCharacter> _event)
		{
			actionDeath_ -= _event;
			actionDeath_ += _event;
		}

		public static void UnregisterActionDeath(Action<GameCharacter> _event)
		{
			actionDeath_ -= _event;
		}

		/// <summary>
		/// The event fires before the dynamic buffs are removed, so handlers still see them in
		/// place.
		/// </summary>
		public virtual void StartStateDead()
		{
			ActionDeath(this);
			RemoveDynamicBuffs();
		}

		public void StartFsmStateDead()
		{
			StartFsmState(GameCharacter.FSM_STATE_DEAD);
		}

		public static void RegisterActionKnockdownLand(Action<GameCharacter> _event)
		{
			actionKnockdownLand_ -= _event;
			actionKnockdownLand_ += _event;
		}

		public static void UnregisterActionKnockdownLand(Action<GameCharacter> _event)
		{
			actionKnockdownLand_ -= _event;
		}

		/// <summary>
		/// Static listeners run before the listeners of this instance.
		/// </summary>
		public void OnKnockdownLand()
		{
			if (actionKnockdownLand_ != null)
			{
				actionKnockdownLand_(this);
			}
			if (actionKnockdownLandInstance_ != null)
			{
				actionKnockdownLandInstance_(this);
			}
		}

		public void RegisterActionKnockdownLandInstance(Action<GameCharacter> _event)
		{
			actionKnockdownLandInstance_ -= _event;
			actionKnockdownLandInstance_ += _event;
		}

		public void UnregisterActionKnockdownLandInstance(Action<GameCharacter> _event)
		{
			actionKnockdownLandInstance_ -= _event;
		}

		public void OnLand()
		{
			if (actionLand_ != null)
			{
				actionLand_(this);
			}
		}

		public void RegisterActionLand(Action<GameCharacter> _event)
		{
			actionLand_ -= _event;
			actionLand_ += _event;
		}

		public void UnregisterActionLand(Action<GameCharacter> _event)
		{
			actionLand_ -= _event;
		}

		/// <summary>
		/// Starts at false. A buff that disables ignoring wins over everything else. Otherwise the
		/// buff component, when present, and then the active attack's hit buffs may each switch the
		/// flag on. With no buff component, only the attack buffs are consulted.
		/// </summary>
		private bool IgnoreFsmStagger()
		{
			bool ignoreFsmStagger = false;
			bool disableIgnoreFsmStagger = false;

			BuffComponent _cachedBuff = buffComponent;
			if (_cachedBuff != null)
			{
				disableIgnoreFsmStagger = _cachedBuff.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_DISABLE_IGNORE_FSM_STAGGER, false);
			}
			if (!disableIgnoreFsmStagger)
			{
				if (_cachedBuff != null)
				{
					ignoreFsmStagger = _cachedBuff.ModifyBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_FSM_STAGGER, ignoreFsmStagger);
				}
				ignoreFsmStagger = GetAttackHitBuffBoolParameter(BuffElement.PARAMETER_BOOL_IGNORE_FSM_STAGGER, ignoreFsmStagger);
			}
			return ignoreFsmStagger;
		}

		/// <summary>
		/// The return value reports that the checks passed and a state was requested. StartFsmState
		/// still does nothing when the FSM is missing or disabled.
		/// </summary>
		public bool StartFsmStateStagger()
		{
			if (!IsDeathState() && !Knockdown() && !IgnoreFsmStagger())
			{
				StartFsmState(GameCharacter.FSM_STATE_STAGGER);
				return true;
			}
			return false;
		}

		public void RecordStartFsmStateStagger()
		{
			bool started = StartFsmStateStagger();
			recordHit.RecordStartFsmStateStagger(started);
		}

		/// <summary>
		/// Same as StartFsmStateStagger but without the buff check.
		/// </summary>
		public void ForceStartFsmStateStaggerFromClient()
		{
			if (!IsDeathState() && !Knockdown())
			{
				StartFsmState(GameCharacter.FSM_STATE_STAGGER);
			}
		}

		public void StartFsmStateParry()
		{
			if (!IsDeathState())
			{
				StartFsmState(GameCharacter.FSM_STATE_PARRY);
			}
		}

		public void StartFsmStateKnockdown()
		{
			if (!IsDeathState())
			{
				StartFsmState(GameCharacter.FSM_STATE_KNOCKDOWN);
			}
		}

		/// <summary>
		/// Silently ignored when there is no FSM or it is disabled.
		/// </summary>
		public void StartFsmState(string state)
		{
			if (FSM && FSM.enabled)
			{
				FSM.SetState(state);
			}
		}

		/// <summary>
		/// Empties stamina, enters the FSM knockdown state, enables the body collider, moves the
		/// object to the knockdown layer and hides the character collider.
		/// </summary>
		public void SetKnockdownPhysics()
		{
			Stamina = 0f;
			StartFsmStateKnockdown();
			BodyCollider.enabled = true;
			gameObject.layer = GetKnockdownLayer();
			HideCharacterCollider();
		}

		/// <summary>
		/// Clears KnockdownBy so the next knockdown cannot count as a coop one against a stale
		/// owner.
		/// </summary>
		public void ResetKnockdownPhysics()
		{
			ClearKnockdownMemory();
			gameObject.layer = GetStandardLayer();
		}

		protected void AddStopframe(float time, float stopframeMultiply)
		{
			// A multiplier of 1 means there is no slowdown, and a time of 0 no stop frame, so either
			// clears every stop frame field, including any pending wait.
			if (stopframeMultiply == 1f || time <= 0f)
			{
				RemoveStopframe();
				return;
			}
			// For example, time 0.1, multiplier 0.2 and StopframeIgnorePhysics set give an
			// animation speed of 0.2 and a physics multiplier of 0.
			Stopframe = time;
			StopFrameMultiply = stopframeMultiply;
			SetAnimationSpeed(StopFrameMultiply, false);
			if (StopframeIgnorePhysics)
			{
				StopFramePhysicsMultiply = 0f;
				return;
			}
			StopFramePhysicsMultiply = 1f;
		}

		/// <summary>
		/// Resets every stop frame field to its neutral value. It also passes true to
		/// SetAnimationSpeed, where AddStopframe passes false.
		/// </summary>
		private void RemoveStopframe()
		{
			SetAnimationSpeed(1f, true);
			StopFrameMultiply = 1f;
			StopFramePhysicsMultiply = 1f;
			Stopframe = 0f;
			StopframeWait = 0f;
		}

		/// <summary>
		/// A cached value below -1 causes a fresh measurement. UpdateHeight's ray results are
		/// clamped to at least -0.4, so a height it measures never re-triggers this.
		/// </summary>
		public float GetHeight()
		{
			if (LastHeightCheck < -1f)
			{
				UpdateHeight();
			}
			return LastHeightCheck;
		}

		/// <summary>
		/// When the ray misses, UpdateHeight keeps the previous normal, so this may be stale.
		/// </summary>
		public Vector3 GetGroundNormal()
		{
			if (LastHeightCheck < -1f)
			{
				UpdateHeight();
			}
			return LastHeightCheckNormal;
		}

		/// <summary>
		/// Skips the raycast when the knockdown state and the exact position match the last call
		/// and less than 0.015 s of real time has passed. Knocked-down characters probe with the
		/// CheckKnockdownGround mask and others with CheckGround. The ray starts GroundSearchBegin
		/// above the origin and reaches GroundSearchDistance. Standing at y 5 over ground at 4.7
		/// gives 0.3, and ground at 5.6 gives -0.6, clamped to -0.4. A miss gives
		/// GroundSearchDistance.
		/// </summary>
		public void UpdateHeight()
		{
			Vector3 position = transform.position;
			bool regularGroundCheck = Knockdown();
			float time = Time.realtimeSinceStartup;
			if (previousUpdateHeightState == regularGroundCheck && previousUpdateHeightPosition.x == position.x && previousUpdateHeightPosition.y == position.y && previousUpdateHeightPosition.z == position.z && Mathf.Abs(previousUpdateHeightTime - time) < 0.015f)
			{
				return;
			}
			previousUpdateHeightPosition = position;
			previousUpdateHeightState = regularGroundCheck;
			previousUpdateHeightTime = time;
			RaycastHit lastHit;
			if (regularGroundCheck)
			{
				if (Physics.Raycast(position + Vector3.up * GroundSearchBegin, Vector3.down, out lastHit, GroundSearchDistance, CheckKnockdownGround, QueryTriggerInteraction.Ignore))
				{
					LastHeightCheck = Mathf.Clamp(position.y - lastHit.point.y, -0.4f, GroundSearchDistance);
					LastHeightCheckNormal = lastHit.normal;
					return;
				}
			}
			else if (Physics.Raycast(position + Vector3.up * GroundSearchBegin, Vector3.down, out lastHit, GroundSearchDistance, CheckGround, QueryTriggerInteraction.Ignore))
			{
				LastHeightCheck = Mathf.Clamp(position.y - lastHit.point.y, -0.4f, GroundSearchDistance);
				LastHeightCheckNormal = lastHit.normal;
				return;
			}
			LastHeightCheck = GroundSearchDistance;
		}

		/// <summary>
		/// Uncached, and offset along world back by the collider radius rather than along the
		/// character's facing.
		/// </summary>
		public float GetHeightLeft()
		{
			Vector3 position = transform.position;
			RaycastHit lastHit;
			if (Knockdown())
			{
				if (Physics.Raycast(position + Vector3.up * GroundSearchBegin + Vector3.back * CharacterColliderRadius, Vector3.down, out lastHit, GroundSearchDistance, CheckKnockdownGround, QueryTriggerInteraction.Ignore))
				{
					return Mathf.Clamp(position.y - lastHit.point.y, -0.4f, GroundSearchDistance);
				}
			}
			else if (Physics.Raycast(position + Vector3.up * GroundSearchBegin + Vector3.back * CharacterColliderRadius, Vector3.down, out lastHit, GroundSearchDistance, CheckGround, QueryTriggerInteraction.Ignore))
			{
				return Mathf.Clamp(position.y - lastHit.point.y, -0.4f, GroundSearchDistance);
			}
			return GroundSearchDistance;
		}

		/// <summary>
		/// Same as GetHeightLeft, but offset along world forward.
		/// </summary>
		public float GetHeightRight()
		{
			Vector3 position = transform.position;
			RaycastHit lastHit;
			if (Knockdown())
			{
				if (Physics.Raycast(position + Vector3.up * GroundSearchBegin + Vector3.forward * CharacterColliderRadius, Vector3.down, out lastHit, GroundSearchDistance, CheckKnockdownGround, QueryTriggerInteraction.Ignore))
				{
					return Mathf.Clamp(position.y - lastHit.point.y, -0.4f, GroundSearchDistance);
				}
			}
			else if (Physics.Raycast(position + Vector3.up * GroundSearchBegin + Vector3.forward * CharacterColliderRadius, Vector3.down, out lastHit, GroundSearchDistance, CheckGround, QueryTriggerInteraction.Ignore))
			{
				return Mathf.Clamp(position.y - lastHit.point.y, -0.4f, GroundSearchDistance);
			}
			return GroundSearchDistance;
		}

		public bool IsOverLandHeight()
		{
			return GetHeight() > LandHeight;
		}

		public bool IsUnderLandHeight()
		{
			return GetHeight() < LandHeight;
		}

		public bool IsUnderKnockDownHeight()
		{
			return GetHeight() < KnockDownLandHeight;
		}

		public bool IsOverAttackHeight()
		{
			return GetHeight() > AttackHeight;
		}

		/// <summary>
		/// Needs the height below 0.001 and a vertical speed no higher than VELOCITY_EPSILON, so a
		/// character rising from the ground is not grounded.
		/// </summary>
		public bool IsGrounded()
		{
			return GetHeight() < 0.001f && RigBody.velocity.y <= GameCharacter.VELOCITY_EPSILON;
		}

		private void EventAttackInterrupted()
		{
			if (actionAttackInterrupted_ != null)
			{
				actionAttackInterrupted_();
			}
		}

		public void RegisterEventAttackInterrupted(Action _event)
		{
			actionAttackInterrupted_ -= _event;
			actionAttackInterrupted_ += _event;
		}

		public void UnregisterEventAttackInterrupted(Action _event)
		{
			actionAttackInterrupted_ -= _event;
		}

		/// <summary>
		/// Listeners run before any reset, so they still see the attack's state. The rest clears
		/// the attack timers, hitbox, combo and parry window.
		/// </summary>
		public void InterruptActiveAttack()
		{
			EventAttackInterrupted();
			Anticipation = 0f;
			ResetActiveAttackTimer();
			WeaponHitBox.Clean();
			IgnoreTakeHit = false;
			ResetCharacterCollider();
			ResetPlayerComboStateHit();
			ResetAttackFinisherKillCounter();
			ParryWindowInactive();
		}

		/// <summary>
		/// The array holds expiry times compared with gameTime, so SetActiveAttackCooldown expects
		/// an absolute time. Set to 15 at gameTime 12, the attack stays on cooldown until gameTime
		/// reaches 15. The id must be a valid index.
		/// </summary>
		public bool IsActiveAttackCooldown(int _attackId)
		{
			return AttacksCooldowns[_attackId] > gameTime;
		}

		public void SetActiveAttackCooldown(int _attackId, float _value)
		{
			AttacksCooldowns[_attackId] = _value;
		}

		public void ResetAttackCooldowns()
		{
			for (int i = AttacksCooldowns.Length - 1; i >= 0; i--)
			{
				AttacksCooldowns[i] = 0f;
			}
		}

		public bool CheckBufferedAttackSnap()
		{
			return true;
		}

		/// <summary>
		/// Always accepts and always returns true.
		/// </summary>
		public bool SetActiveAttack(int _attackId, float _attackAngle)
		{
			ActiveAttackId = _attackId;
			ActiveAttackAngle = _attackAngle;
			return true;
		}

		/// <summary>
		/// ActiveAttackId must index AttacksKonfig.Attacks. Snapping happens only when the attack's
		/// buffs do not ignore it and CheckSnap passes.
		/// </summary>
		public bool CheckActiveAttackStartSnap()
		{
			return !AttacksKonfig.Attacks[ActiveAttackId].BuffAttackIgnoreSnap(this) && CheckSnap();
		}

		public bool GetActiveAttackIgnoreAttackMove()
		{
			return AttacksKonfig.Attacks[ActiveAttackId].BuffAttackIgnoreAttackMove(this);
		}

		public bool GetActiveAttackIgnoreAttackMoveBack()
		{
			return AttacksKonfig.Attacks[ActiveAttackId].BuffAttackIgnoreAttackMoveBack(this);
		}

		public bool GetActiveAttackIgnoreAttackMoveUp()
		{
			return AttacksKonfig.Attacks[ActiveAttackId].BuffAttackIgnoreAttackMoveUp(this);
		}

		public bool GetActiveAttackIgnoreCollisionAttackMove()
		{
			return AttacksKonfig.Attacks[ActiveAttackId].BuffAttackIgnoreCollisionAttackMove(this);
		}

		/// <summary>
		/// Cloth transforms are cleared only when a rotation is still pending, before the rotation
		/// jumps to its target.
		/// </summary>
		public void ForceRotationEnd()
		{
			if (ActiveGameTransformRotationAngle != TargetGameTransformRotationAngle)
			{
				ClearClothTransforms();
			}
			ForceGameTransformRotationToTarget();
			FixedUpdateMovementWalkRotation(0f);
		}

		public bool IsMovingUp()
		{
			return Velocity.y > 0.1f;
		}

		/// <summary>
		/// Listeners on this instance run before the static listeners.
		/// </summary>
		private void ActionStartAttack(int _attackId, float _attackAngle, bool continuedAttack)
		{
			actionStartAttack_?.Invoke(this, _attackId, _attackAngle, continuedAttack);
			gameCharacterActionStartAttack_?.Invoke(this, _attackId, _attackAngle, continuedAttack);
		}

		public void RegisterActionStartAttack(Action<GameCharacter, int, float, bool> _event)
		{
			actionStartAttack_ -= _event;
			actionStartAttack_ += _event;
		}

		public void UnregisterActionStartAttack(Action<GameCharacter, int, float, bool> _event)
		{
			actionStartAttack_ -= _event;
		}

		public static void RegisterGameCharacterActionStartAttack(Action<GameCharacter, int, float, bool> _event)
		{
			gameCharacterActionStartAttack_ -= _event;
			gameCharacterActionStartAttack_ += _event;
		}

		public static void UnregisterGameCharacterActionStartAttack(Action<GameCharacter, int, float, bool> _event)
		{
			gameCharacterActionStartAttack_ -= _event;
		}

		/// <summary>
		/// Buffs stop before listeners hear the stop, and both use the current ActiveAttackId.
		/// </summary>
		public void StopAttack()
		{
			BuffAttackStop();
			ActionStopAttack(ActiveAttackId);
		}

		private void ActionStopAttack(int _attackId)
		{
			actionStopAttack_?.Invoke(this, _attackId);
		}

		public void RegisterActionStopAttack(Action<GameCharacter, int> _event)
		{
			actionStopAttack_ -= _event;
			actionStopAttack_ += _event;
		}

		public void UnregisterActionStopAttack(Action<GameCharacter, int> _event)
		{
			actionStopAttack_ -= _event;
		}

		/// <summary>
		/// Applies the attack's own start buffs, then every buff bound to the attack-start service
		/// type. buffComponent must be non-null here, unlike in IgnoreFsmStagger.
		/// </summary>
		private void BuffAttackStart()
		{
			AttacksKonfig.Attacks[ActiveAttackId].BuffAttackStart(this);
			BuffComponent _cachedBuff = buffComponent;
			_cachedBuff.buffArray.ApplyBuffs((byte)BuffType.SERVICE_ATTACK_START, _cachedBuff, this, 0);
		}

		private void BuffAttackStop()
		{
			AttacksKonfig.Attacks[ActiveAttackId].BuffAttackStop(this);
			BuffComponent _cachedBuff = buffComponent;
			_cachedBuff.buffArray.ApplyBuffs((byte)BuffType.SERVICE_ATTACK_STOP, _cachedBuff, this, 0);
		}

		/// <summary>
		/// The buffs are applied before the static evade event fires.
		/// </summary>
		public void BuffEvadeStart()
		{
			BuffComponent _cachedBuff = buffComponent;
			_cachedBuff.buffArray.ApplyBuffs((byte)BuffType.SERVICE_EVADE_START, _cachedBuff, this, 0);
			GameCharacter.GameCharacterActionStartEvade(this);
		}

		public void BuffEvadeStop()
		{
			BuffComponent _cachedBuff = buffComponent;
			_cachedBuff.buffArray.ApplyBuffs((byte)BuffType.SERVICE_EVADE_STOP, _cachedBuff, this, 0);
		}

		/// <summary>
		/// Static, so a single subscriber hears the evades of every character.
		/// </summary>
		public static void GameCharacterActionStartEvade(GameCharacter gameCharacter)
		{
			if (gameCharacterActionStartEvade_ != null)
			{
				gameCharacterActionStartEvade_(gameCharacter);
			}
		}

		public static void RegisterGameCharacterActionStartEvade(Action<GameCharacter> _event)
		{
			gameCharacterActionStartEvade_ -= _event;
			gameCharacterActionStartEvade_ += _event;
		}

		public static void UnregisterGameCharacterActionStartEvade(Action<GameCharacter> _event)
		{
			gameCharacterActionStartEvade_ -= _event;
		}
	}
}
