/*
 * An enemy that, while guard hit is enabled and its guard conditions hold, reacts to blocked hits
 * by switching its FSM to the GuardHit state and counting the distinct tagged attacks seen within
 * a time window. ActionGuardBlock is the entry point: it records matching attack tags in a
 * fixed-size history, cuts the history back when a different combo shows up, and stores a hit
 * counter and an ignore-FX flag. The guard FX and SFX lookups then read these to pick an override
 * entry from guardHitEffectConfig. Guard hit is switched on and off by custom actions 20 and 21
 * and sent over the network. Each toggle, and each guard stamina change, pushes the custom value
 * to listeners: guard stamina while enabled, otherwise zero.
 */
using System;
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
	public class GameEnemyFinalFencer : GameEnemy, IFencer, ICustomValueOwner
	{
		public const string FSM_STATE_GUARD_HIT = "GuardHit";

		/// <summary>
		/// Indexed by lastGuardHitUniqueCounter. Index 0 is used when no listened tag matched, and
		/// any counter past the end reuses the last entry.
		/// </summary>
		[Tooltip("Lista fxów nadpisujących efekty dla kolejnych unikalnych ciosów (mogą być null); 0 - brak ciosu (nie ma tagu), 1 - pierwszy cios etc")]
		public HitEffect[] guardHitEffectConfig = new HitEffect[] { };
		/// <summary>
		/// Every tag here that the hitbox buff array reports as true is recorded in the history.
		/// The last match, in array order, becomes the attack tag used for combo and count checks.
		/// </summary>
		[AttackTagIdAttribute(1)]
		[Tooltip("Id ataków jakie nasłuchuje Fencer jak zostaje uderzony w guardhit")]
		public int[] guardHitAttackTags = new int[] { };
		[Tooltip("Combosy tagów po których liczniki sie zresetują")]
		public GameEnemyFencer.GuardHitComboConfig[] guardHitComboConfig = new GameEnemyFencer.GuardHitComboConfig[] { };
		[Tooltip("Czy podczas sprawdzania combosów użyć hitboxId czy je ignorować")]
		public bool guardHitComboUseHitBoxId = true;
		/// <summary>
		/// A match on any of these sets lastGuardHitIgnoreFx. Both guard effect lookups then return
		/// Value -1 at priority 100000.
		/// </summary>
		[AttackTagIdAttribute(1)]
		[Tooltip("Id ataków jakie Fencer jak zostaje uderzony w guardhit to nie odpali Fxa żadnego")]
		public int[] guardHitAttackIgnoreFxTags = new int[] { };

		/// <summary>
		/// Set to 0 at the start of each counted block, and left at 0 when no listened tag matched.
		/// </summary>
		[Tooltip("Licznik unikalnych hitów ostatniego uderzenia")]
		int lastGuardHitUniqueCounter;
		[Tooltip("Czy ma ignorować fxy dla ostatniego guard attack")]
		bool lastGuardHitIgnoreFx;


		/// <summary>
		/// Length of the counting window in seconds. For example, with 2 and a hit at time 10, only
		/// entries from time 8 on are counted.
		/// </summary>
		[Tooltip("Licznik z jakiego okresu liczyć unikalne ciosy")]
		public float uniqueGuardHitTimer;
		[NonSerialized]
		float lastGuardHitTime;

		/// <summary>
		/// The history is built with 30 as its constructor argument and is excluded from saving.
		/// </summary>
		[NonSerialized][DontSaveField]
		GameEnemyFencer.FixedGuardHitAttackArray fixedGuardHitAttackArray = new GameEnemyFencer.FixedGuardHitAttackArray(30);

		/// <summary>
		/// Checked by CanGuardHit and written in OnChildSerializeAll.
		/// </summary>
		bool guardHitEnabled;

		protected override void InitLocomotionStates()
		{
			locomotionState = null;
			previousLocomotionState = null;

			InitLocomotionStateWalk(isRunStopAvailable, isGuardAvailable, isIdleWaitAvailable, isIdleTurnAvailable);
			InitLocomotionStateGhostJump();
			InitLocomotionStateNone();
			InitLocomotionStateFight(isAttackSnapAvailable);
			InitLocomotionStateKnockdownDeath();
			InitLocomotionStateParryStandardStagger(false);
			InitLocomotionStateParryFinisherStagger(false);
			InitLocomotionStateEvade();
			InitLocomotionStateGuardBreak(false);
			InitLocomotionStateParryStandard();
			InitLocomotionStateParryFinisher();
		}

		protected override void InitBasicStates()
		{
			basicState = null;
			previousBasicState = null;

			InitBasicStateSpawn();
			InitBasicStateRun();
			InitBasicStateDeathNoCut();
			InitBasicStateNone();
		}

		/// <summary>
		/// Czy wykonuje atak spadający (automatyczny, standardowy dla tego potwora)
		/// </summary>
		/// <returns>Czy ma mieć autospad</returns>
		public override bool IsFallAvailable()
		{
			return false;
		}

		/// <summary>
		/// The hitbox argument is not used. It needs guard stamina and guard hit enabled, and it
		/// fails during a guard break, either parry stagger, or a knockdown.
		/// </summary>
		public override bool CanGuardHit(WeaponHitbox LastDamageHitbox)
		{
			return IsGuardStamina() && IsGuardHitEnabled() && !IsGuardBreakActive() && !IsParryStandardStaggerActive() && !IsParryFinisherStaggerActive() && !Knockdown();
		}

		/// <summary>
		/// Guard stamina cannot be regained while guarding.
		/// </summary>
		public override bool CanAddGuardStamina()
		{
			if(IsGuardActive())
				return false;

			return base.CanAddGuardStamina();
		}

		/* Dzieki temu zmienne zsynchronizowane moga sie zmienic na nowo podczas if(target.isLocalPlayer) */
		public override void ResetPlayer()
		{
			base.ResetPlayer();

			ResetUniqueGuardHits();

			// Disabling also pushes the custom value, which is zero while disabled.
			SetGuardHitEnabled(false);

			RegisterActionSetGuardStamina(CustomActionSetGuardStamina);
		}

		/* Dzieki temu zmienne zsynchronizowane moga sie zmienic na nowo podczas if(target.isLocalPlayer) */
		public override void ResetPlayerParameters()
		{
			base.ResetPlayerParameters();

			ResetUniqueGuardHits();

			SetGuardHitEnabled(false);

			RegisterActionSetGuardStamina(CustomActionSetGuardStamina);
		}

		/// <summary>
		/// Does nothing when the FSM is missing, disabled or already in that state, so repeated
		/// guard hits do not restart GuardHit.
		/// </summary>
		public void StartFsmStateUnique(string state)
		{
			if(FSM && FSM.enabled && FSM.ActiveStateName != state)
			{
				FSM.SetState(state);
			}
		}

		/// <summary>
		/// Starts from false. The buff component may change it first, then the attack-hit buff
		/// parameter gets that result and may change it again.
		/// </summary>
		bool InterruptAttackWithGuard()
		{
			bool interrupt = false;

			BuffComponent _buffComponent = buffComponent;
			if(_buffComponent != null)
				interrupt = _buffComponent.ModifyBoolParameter(BuffParameterType.InterruptAttackWithGuard, interrupt);

			interrupt = GetAttackHitBuffBoolParameter(BuffParameterType.InterruptAttackWithGuard, interrupt);

			return interrupt;
		}

		/* Odpalanie standardowej animacji lub interrupt it start FSM standardowej dla Fencera odpowiedniki */
		public void StartFsmStateUniqueGuardHit()
		{
			if(!IsDeathState())
			{
				// A running attack is kept unless the buffs allow interrupting it with guard.
				if(IsAttackActive() && !InterruptAttackWithGuard())
					return;
				StartFsmStateUnique(FSM_STATE_GUARD_HIT);
			}
		}

		/* GuardHit Fxy nadpisywanie */

		public override void GetHitEffect_GuardFX(string key, ref int Priority, ref int Value)
		{
			// Ignored hits win with a very high priority and Value -1.
			if(lastGuardHitIgnoreFx)
			{
				Priority = 100000;
				Value = -1;
				return;
			}

			base.GetHitEffect_GuardFX(key, ref Priority, ref Value);

			int basePriority = Priority;
			int baseValue = Value;

			// For example, with 3 config entries a counter of 1 uses entry 1 and a counter of 5
			// uses entry 2. With no entries the base result stands.
			if(lastGuardHitUniqueCounter >= 0 && lastGuardHitUniqueCounter < guardHitEffectConfig.Length)
			{
				HitEffect.GetHitEffect_GuardFX(guardHitEffectConfig[lastGuardHitUniqueCounter], key, ref Priority, ref Value);
			}
			else if(lastGuardHitUniqueCounter >= guardHitEffectConfig.Length && guardHitEffectConfig.Length > 0)
			{
				HitEffect.GetHitEffect_GuardFX(guardHitEffectConfig[guardHitEffectConfig.Length - 1], key, ref Priority, ref Value);
			}

			// The override is kept only if its priority is not lower than the base one; otherwise
			// the base priority and value are restored.
			if(Priority < basePriority)
			{
				Priority = basePriority;
				Value = baseValue;
			}
		}

		/// <summary>
		/// Same selection and priority rules as GetHitEffect_GuardFX, applied to sound effects.
		/// </summary>
		public override void GetHitEffect_GuardSFX(string key, ref int Priority, ref int Value)
		{
			if(lastGuardHitIgnoreFx)
			{
				Priority = 100000;
				Value = -1;
				return;
			}

			base.GetHitEffect_GuardSFX(key, ref Priority, ref Value);

			int basePriority = Priority;
			int baseValue = Value;

			if(lastGuardHitUniqueCounter >= 0 && lastGuardHitUniqueCounter < guardHitEffectConfig.Length)
			{
				HitEffect.GetHitEffect_GuardSFX(guardHitEffectConfig[lastGuardHitUniqueCounter], key, ref Priority, ref Value);
			}
			else if(lastGuardHitUniqueCounter >= guardHitEffectConfig.Length && guardHitEffectConfig.Length > 0)
			{
				HitEffect.GetHitEffect_GuardSFX(guardHitEffectConfig[guardHitEffectConfig.Length - 1], key, ref Priority, ref Value);
			}

			if(Priority < basePriority)
			{
				Priority = basePriority;
				Value = baseValue;
			}
		}


		/* GuardHit Custom */
		/* Efekty na trafieniu w guardcie */
		public override void ActionGuardBlock(WeaponHitbox LastDamageHitbox, IWeaponHitboxOwner Target, float guardDamage)
		{
			// Base blocking always runs, even when the guard-hit reaction is skipped below.
			base.ActionGuardBlock(LastDamageHitbox, Target, guardDamage);

			if(!CanGuardHit(LastDamageHitbox))
				return;

			// A targetable attacker becomes the AI's seen target.
			ITargetable targetable;
			if((targetable = Target as ITargetable) != null)
				AiController.SetSeeTarget(targetable);

			StartFsmStateUniqueGuardHit();

			// One timestamp serves as the last guard time, the history stamp and the window end.
			float time = Time.time;
			lastGuardHitTime = time;

			// Cleared on every counted block so values from an earlier hit do not carry over to
			// the effect lookups.
			lastGuardHitUniqueCounter = 0;
			lastGuardHitIgnoreFx = false;

			int attackTagId = -1;

			BuffElementArray LastDamageHitboxBuffArray = LastDamageHitbox.BuffArray;

			// Without a buff array the counter stays 0 and effects are not ignored.
			if(LastDamageHitboxBuffArray != null)
			{
				/* guardHitAttackTags */
				for(int i = 0, n = guardHitAttackTags.Length; i < n; i++)
				{
					// Each tag id is mapped to its buff parameter type and asked with false as the
					// default.
					if(LastDamageHitboxBuffArray.ModifyBoolParameter(LastDamageHitbox.Owner, TagManager.GetBuffParameterTypeFromTagId(guardHitAttackTags[i]), false))
					{
						fixedGuardHitAttackArray.AddValue(guardHitAttackTags[i], LastDamageHitbox.HitBoxId, time);
						attackTagId = guardHitAttackTags[i];
					}
				}

				/* guardHitAttackIgnoreFxTags */
				for(int i = 0, n = guardHitAttackIgnoreFxTags.Length; i < n; i++)
				{
					// Stops at the first ignore tag found.
					if(LastDamageHitboxBuffArray.ModifyBoolParameter(LastDamageHitbox.Owner, TagManager.GetBuffParameterTypeFromTagId(guardHitAttackIgnoreFxTags[i]), false))
					{
						lastGuardHitIgnoreFx = true;
						break;
					}
				}
			}

			// Combo and count checks run only when some listened tag matched.
			if(attackTagId >= 0)
			{
				CheckGuardHitComboConfig(attackTagId);

				// The window start is time minus uniqueGuardHitTimer. The hitbox id flag decides
				// whether hitboxes separate otherwise equal tags.
				lastGuardHitUniqueCounter = fixedGuardHitAttackArray.GetGuardHitCount(time - uniqueGuardHitTimer, guardHitComboUseHitBoxId);
			}
		}

		/// <summary>
		/// With lastGuardHitTime at 0, WasGuardHit(t) is true only while Time.time is at most t.
		/// </summary>
		public void ResetUniqueGuardHits()
		{
			fixedGuardHitAttackArray.Reset();

			lastGuardHitTime = 0f;
		}

		/// <summary>
		/// time is a window length going back from now; count is passed on as the threshold.
		/// </summary>
		public bool WasUniqueGuardHit(float time, int count)
		{
			return fixedGuardHitAttackArray.WasUniqueGuardHitMoreThan(Time.time - time, count, guardHitComboUseHitBoxId);
		}

		/// <summary>
		/// For example, last guard hit at 5, now 6 and time 1.5 gives true.
		/// </summary>
		public bool WasGuardHit(float time)
		{
			return Time.time - lastGuardHitTime <= time;
		}

		/// <summary>
		/// When the history holds a different combo, only the newest entry is kept, so counting
		/// restarts from this hit.
		/// </summary>
		void CheckGuardHitComboConfig(int _attackHitTagId)
		{
			if(fixedGuardHitAttackArray.DifferentComboExists(guardHitComboUseHitBoxId))
			{
				fixedGuardHitAttackArray.RemoveAllExceptLast();
			}
		}

		public bool IsGuardHitEnabled()
		{
			return guardHitEnabled;
		}

		/// <summary>
		/// Notifies listeners at once, so the shown value jumps between stamina and zero.
		/// </summary>
		public void SetGuardHitEnabled(bool _guardHitEnabled)
		{
			guardHitEnabled = _guardHitEnabled;

			CustomActionSetGuardStamina(GuardStamina);
		}

		/// <summary>
		/// Base is not called, and ids other than 20 and 21 do nothing here.
		/// </summary>
		public override void CustomAction(GameObject target, int actionID)
		{
			switch(actionID)
			{
				case CUSTOM_ACTION_ENABLE_GUARD_HIT:
					SetGuardHitEnabled(true);
					return;
					case CUSTOM_ACTION_DISABLE_GUARD_HIT:
					SetGuardHitEnabled(false);
					return;
			}
		}

		/// <summary>
		/// Unsubscribes before base destruction so the stamina callback no longer reaches this
		/// object.
		/// </summary>
		public override void DestroyGameObject(bool immediate)
		{
			UnregisterActionSetGuardStamina(CustomActionSetGuardStamina);

			base.DestroyGameObject(immediate);
		}

		public override void SynchronizeDestroyGameObject(bool immediate)
		{
			UnregisterActionSetGuardStamina(CustomActionSetGuardStamina);

			base.SynchronizeDestroyGameObject(immediate);
		}

		public const int CUSTOM_ACTION_ENABLE_GUARD_HIT = 20;
		public const int CUSTOM_ACTION_DISABLE_GUARD_HIT = 21;

		public float GetCustomValue()
		{
			if(IsGuardHitEnabled())
			{
				return GuardStamina;
			}
			return 0f;
		}

		public float GetCustomValueMax()
		{
			return GuardStamina_Max;
		}

		/// <summary>
		/// The stamina argument is ignored, and the value is recomputed so the enabled flag is
		/// respected.
		/// </summary>
		private void CustomActionSetGuardStamina(float guardStamina)
		{
			ActionSetCustomValue(GetCustomValue());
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

		/* NetWorking */

		public override void OnChildSerializeAll(NetworkWriter writer)
		{
			base.OnChildSerializeAll(writer);

			/* guardHitEnabled */
			writer.WriteBoolean(guardHitEnabled);
		}

		/// <summary>
		/// Applied through SetGuardHitEnabled so that clients also notify their custom value
		/// listeners.
		/// </summary>
		public override void OnChildDeserializeAll(NetworkReader reader)
		{
			base.OnChildDeserializeAll(reader);

			/* guardHitEnabled */
			SetGuardHitEnabled(reader.ReadBoolean());
		}
	}
}
