/*
 * An enemy with a child ShooterShield whose health is exposed as its custom value. Custom actions
 * 10 and 11 enable or disable the shield: enabling calls EnableShield on an active shield object
 * or activates an inactive one, and disabling deactivates the object. The reset methods subscribe
 * to the shield's health and state callbacks, and the destroy methods unsubscribe. Those callbacks
 * forward shield HP to listeners, or zero while the shield is inactive or not in its enabled
 * state.
 */
using System;
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
	public class GameEnemyFinalShooter : GameEnemy, ICustomValueOwner
	{
		/// <summary>
		/// Looked up lazily, and again on each access while still null. Passing true includes
		/// inactive children, which matters because DisableShield deactivates the shield object.
		/// </summary>
		ShooterShield shooterShield_;
		ShooterShield shooterShield
		{
			get
			{
				if(shooterShield_ == null)
				{
					shooterShield_ = GetComponentInChildren<ShooterShield>(true);
				}
				return shooterShield_;
			}
		}

		protected override void InitLocomotionStates()
		{
			locomotionState = null;
			previousLocomotionState = null;

			InitLocomotionStateWalk(isRunStopAvailable, isGuardAvailable, isIdleWaitAvailable, isIdleTurnAvailable);
			InitLocomotionStateJump();
			InitLocomotionStateFlyUp();
			InitLocomotionStateFall();
			InitLocomotionStateGhostJump();
			InitLocomotionStateLand();
			InitLocomotionStateNone();
			InitLocomotionStateEvade();
			InitLocomotionStateFight(isAttackSnapAvailable);
			InitLocomotionStateKnockdownUpLaunchFront();
			InitLocomotionStateKnockdownUpLaunchBack();
			InitLocomotionStateKnockdownUpFront();
			InitLocomotionStateKnockdownUpBack();
			InitLocomotionStateKnockdownDownLaunchFront();
			InitLocomotionStateKnockdownDownLaunchBack();
			InitLocomotionStateKnockdownDownFront();
			InitLocomotionStateKnockdownDownBack();
			InitLocomotionStateKnockdownTwirlLaunchFront();
			InitLocomotionStateKnockdownTwirlLaunchBack();
			InitLocomotionStateKnockdownTwirlBack();
			InitLocomotionStateKnockdownTwirlFront();
			InitLocomotionStateKnockdownLandLaunchFront();
			InitLocomotionStateKnockdownLandLaunchBack();
			InitLocomotionStateKnockdownLandFront();
			InitLocomotionStateKnockdownLandBack();
			InitLocomotionStateKnockdownGetUpLaunchFront();
			InitLocomotionStateKnockdownGetUpLaunchBack();
			InitLocomotionStateKnockdownGetUpFront();
			InitLocomotionStateKnockdownGetUpBack();
			InitLocomotionStateKnockdownDeath();
			InitLocomotionStateParryStandardStagger(true);
			InitLocomotionStateParryFinisherStagger(true);
		}

		/// <summary>
		/// Replaces the default evade with a two-direction variant built with false.
		/// </summary>
		public override void InitLocomotionStateEvade()
		{
			locomotionStateEvade = new LocomotionStateEvadeTwoDirections(false);
			locomotionStateEvade.Owner = this;
		}

		public const int CUSTOM_ACTION_ENABLE_SHIELD = 10;
		public const int CUSTOM_ACTION_DISABLE_SHIELD = 11;
		
		public override void CustomAction(GameObject target, int actionID)
		{
			switch(actionID)
			{
				case CUSTOM_ACTION_ENABLE_SHIELD:
					EnableShield();
					break;
				case CUSTOM_ACTION_DISABLE_SHIELD:
					DisableShield();
					break;
			}
		}

		void EnableShield()
		{
			ShooterShield _shooterShield = shooterShield;
			if(_shooterShield != null)
			{
				// An active shield is enabled directly; an inactive one is only activated here,
				// without calling EnableShield.
				if(_shooterShield.gameObject.activeInHierarchy)
				{
					_shooterShield.EnableShield();
				}
				else
				{
					MassUtils.SetActive(_shooterShield.gameObject, true);
				}
			}
		}

		void DisableShield()
		{
			ShooterShield _shooterShield = shooterShield;
			if(_shooterShield != null)
			{
				MassUtils.SetActive(_shooterShield.gameObject, false);
			}
		}

		public override void ResetPlayer()
		{
			base.ResetPlayer();

			// Dereferences the shield without a null check, so a ShooterShield child is expected
			// to exist.
			shooterShield.RegisterActionSetHealth(ShieldActionSetHealth);
			shooterShield.RegisterActionStartState(ShieldActionStartState);
		}

		/* Dzieki temu zmienne zsynchronizowane moga sie zmienic na nowo podczas if(target.isLocalPlayer) */
		public override void ResetPlayerParameters()
		{
			base.ResetPlayerParameters();

			shooterShield.RegisterActionSetHealth(ShieldActionSetHealth);
			shooterShield.RegisterActionStartState(ShieldActionStartState);
		}

		public override void DestroyGameObject(bool immediate)
		{
			// Uses the backing field so destruction never triggers a lookup, and skips
			// unsubscribing if the shield was never found.
			if(shooterShield_ != null)
			{
				shooterShield_.UnregisterActionSetHealth(ShieldActionSetHealth);
				shooterShield_.UnregisterActionStartState(ShieldActionStartState);
			}

			base.DestroyGameObject(immediate);
		}

		public override void SynchronizeDestroyGameObject(bool immediate)
		{
			if(shooterShield_ != null)
			{
				shooterShield_.UnregisterActionSetHealth(ShieldActionSetHealth);
				shooterShield_.UnregisterActionStartState(ShieldActionStartState);
			}

			base.SynchronizeDestroyGameObject(immediate);
		}

		/// <summary>
		/// Health is forwarded only while the shield reports itself active; otherwise listeners get
		/// zero.
		/// </summary>
		private void ShieldActionSetHealth(float health, HpChangeTypes HpChangeType)
		{
			if(shooterShield.IsActive())
			{
				ActionSetCustomValue(health);
			}
			else
			{
				ActionSetCustomValue(0f);
			}
		}

		/// <summary>
		/// On ENABLED the current HP is read through GetCustomValue; any other state sends zero.
		/// </summary>
		private void ShieldActionStartState(Shield.State state)
		{
			if(state == Shield.State.ENABLED)
			{
				ActionSetCustomValue(GetCustomValue());
			}
			else
			{
				ActionSetCustomValue(0f);
			}
		}

		/// <summary>
		/// Returns shield HP whatever the shield state, unlike the callbacks above.
		/// </summary>
		public float GetCustomValue()
		{
			return shooterShield.HP;
		}

		public float GetCustomValueMax()
		{
			return shooterShield.MaxHP;
		}

		Action<float> actionSetCustomValue_ = null;

		public void ActionSetCustomValue(float customValue)
		{
			if(actionSetCustomValue_ != null)
				actionSetCustomValue_(customValue);
		}

		/// <summary>
		/// Removing first keeps one delegate from being subscribed twice.
		/// </summary>
		public void RegisterActionSetCustomValue(Action<float> _event)
		{
			actionSetCustomValue_ -= _event;
			actionSetCustomValue_ += _event;
		}

		public void UnregisterActionSetCustomValue(Action<float> _event)
		{
			actionSetCustomValue_ -= _event;
		}
	}
}
