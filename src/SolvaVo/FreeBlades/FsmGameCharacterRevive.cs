/*
 * Lets one character, the healer, give its own HP to another, the revived, while a revive input is
 * held. OnEnter checks both GameObjects, their GameCharacter components and the healer's input
 * controller, and turns the ratio fields into absolute HP limits. It then runs a small state
 * machine: StartState does one-time entry work and RunState does per-frame checks from OnUpdate.
 * START waits for the healer's loop animation, LOOP moves HP each frame through ReviveProgress,
 * and each END state restores the healer, sends its event and finishes.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Game Character")]
	[Tooltip("Wykonuje Revive")]
	public class FsmGameCharacterRevive : FsmStateAction
	{
		[RequiredField]
		[Tooltip("GameObject który przechowuje healera")]
		public FsmGameObject healer;
		[RequiredField]
		[Tooltip("GameObject który przechowuje leczonego")]
		public FsmGameObject revived;
		[RequiredField]
		[Tooltip("odpala się po zakończeniu revive")]
		public FsmEvent SuccessEvent;
		[RequiredField]
		[Tooltip("odpala się po przerwaniu revive")]
		public FsmEvent InterruptEvent;
		[RequiredField]
		[Tooltip("odpala się po failu revive")]
		public FsmEvent FailEvent;
		[RangeAttribute(0.0f, 1.0f)]
		[Tooltip("minimalna ilość jaką może mieć healer")]
		public FsmFloat minimumHp = 0.0625f;
		[RangeAttribute(0.0f, 1.0f)]
		[Tooltip("maksymalna ilość jaką może mieć leczony po oddaniu leczenia")]
		public FsmFloat maximumHp = 0.5f;
		[Tooltip("ile hp jest oddawana w czasie sekundy")]
		public FsmFloat hpPerSecond = 20.0f;
		[Tooltip("jaki przycisk trzymać dla revive")]
		public GameInput.ActionInput reviveAction;

		/// <summary>
		/// RunState polls only START and LOOP; each END state sends its event and calls Finish as
		/// soon as it is entered.
		/// </summary>
		public enum ReviveState
		{
			START,
			LOOP,
			END_FAIL,
			END_INTERRUPT,
			END_SUCCESS
		}

		private GameCharacter healerGameCharacter = null;
		private GameCharacter revivedGameCharacter = null;
		private GameInput healerGameInput = null;
		private float minimumHpValue = 0.0f;
		private float maximumHpValue = 0.0f;
		private float hpPerSecondValue = 0.0f;

		private ReviveState reviveState = ReviveState.START;
		private float timer = 0.0f;

		public override void Reset()
		{
			healer = null;
			revived = null;

			healerGameCharacter = null;
			revivedGameCharacter = null;
			healerGameInput = null;
		}

		private void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		/// <summary>
		/// Entering LOOP can recurse straight into END_FAIL, so reviveState always holds the last
		/// state entered, and timer restarts at 0 on every entry.
		/// </summary>
		private void StartState(ReviveState reviveState)
		{
			timer = 0.0f;
			this.reviveState = reviveState;
			switch (reviveState)
			{
				case ReviveState.START:
				{
					healerGameCharacter.DisableJump();
					healerGameCharacter.SetMaxMoveSpeed(0.0f);
					healerGameCharacter.StartLocomotionStateNone();
					healerGameCharacter.StartReviveStartAnimation(0.15f);
				}
				break;
				case ReviveState.LOOP:
				{
					// Entering LOOP moves a first chunk equal to minimumHpValue, clamped as in
					// ReviveProgress; if nothing can move, the revive fails before the revived
					// character loses control.
					if (!ReviveProgress(minimumHpValue))
					{
						StartState(ReviveState.END_FAIL);
					}
					else
					{
						revivedGameCharacter.DisableControl();
					}
				}
				break;
				case ReviveState.END_FAIL:
				{
					healerGameCharacter.StartReviveEndAnimation(0.15f);
					if (healerGameCharacter.IsLocomotionStateNone())
					{
						healerGameCharacter.StartLocomotionStateWalk(0);
					}
					healerGameCharacter.EnableJump();
					healerGameCharacter.SetMaxMoveSpeed(1.0f);

					StartFsm(FailEvent);
					Finish();
				}
				break;
				case ReviveState.END_INTERRUPT:
				{
					// Unlike END_FAIL, interrupt and success also reset the revived character's
					// states and call EnableControl(false) on it, after the DisableControl done on
					// LOOP entry.
					revivedGameCharacter.ResetPlayerParameters();
					revivedGameCharacter.StartBasicStateNone();
					revivedGameCharacter.StartActionStateNone();
					revivedGameCharacter.StartWeaponStateDefault();
					revivedGameCharacter.StartLocomotionStateAfterRevive();

					healerGameCharacter.StartReviveEndAnimation(0.15f);
					if (healerGameCharacter.IsLocomotionStateNone())
					{
						healerGameCharacter.StartLocomotionStateWalk(0);
					}
					healerGameCharacter.EnableJump();
					healerGameCharacter.SetMaxMoveSpeed(1.0f);
					revivedGameCharacter.EnableControl(false);

					StartFsm(InterruptEvent);
					Finish();
				}
				break;
				case ReviveState.END_SUCCESS:
				{
					revivedGameCharacter.ResetPlayerParameters();
					revivedGameCharacter.StartBasicStateNone();
					revivedGameCharacter.StartActionStateNone();
					revivedGameCharacter.StartWeaponStateDefault();
					revivedGameCharacter.StartLocomotionStateAfterRevive();

					healerGameCharacter.StartReviveEndAnimation(0.15f);
					if (healerGameCharacter.IsLocomotionStateNone())
					{
						healerGameCharacter.StartLocomotionStateWalk(0);
					}
					healerGameCharacter.EnableJump();
					healerGameCharacter.SetMaxMoveSpeed(1.0f);
					revivedGameCharacter.EnableControl(false);

					StartFsm(SuccessEvent);
					Finish();
				}
				break;
			}
		}

		private void RunState(float time)
		{
			timer += time;
			switch (reviveState)
			{
				case ReviveState.START:
				{
					// The loop animation starting is the only way into LOOP; an interruption, or
					// the start animation not playing once more than 0.1 s have passed, leads to
					// END_FAIL.
					if (healerGameCharacter.IsReviveLoopAnimationPlaying())
					{
						StartState(ReviveState.LOOP);
					}
					else if (IsReviveInterrupted())
					{
						StartState(ReviveState.END_FAIL);
					}
					else if (!healerGameCharacter.IsReviveStartAnimationPlaying() && timer > 0.1f)
					{
						//revive się nie odpalił, problem z animacją
						StartState(ReviveState.END_FAIL);
					}
				}
				break;
				case ReviveState.LOOP:
				{
					// Releasing the input, or ReviveProgress refusing to move HP, counts as done,
					// and the revived character's HP then decides success (above 0) or fail.
					// Checks run in the order success, interrupt, fail, so a finished transfer
					// with HP above 0 wins even in a frame where the healer is interrupted; with
					// neither, LOOP continues.
					bool healInput = healerGameInput.IsActionInput(reviveAction);
					bool success = false;
					bool interrupt = false;
					bool fail = false;

					bool ok = false;

					if (!healInput)
					{
						//nie robi nic więc konczymy revive
						ok = true;
					}
					else if (!ReviveProgress(hpPerSecondValue * time))
					{
						ok = true;
					}

					if (ok)
					{
						//skończyliśmy successfull albo healer albo leczony ma full hp
						if (revivedGameCharacter.HP > 0)
						{
							success = true;
						}
						else
						{
							fail = true;
						}
					}

					if (IsReviveInterrupted())
					{
						interrupt = true;
					}

					if (success)
					{
						StartState(ReviveState.END_SUCCESS);
					}
					else if (interrupt)
					{
						StartState(ReviveState.END_INTERRUPT);
					}
					else if (fail)
					{
						StartState(ReviveState.END_FAIL);
					}
				}
				break;
			}
		}

		public override void OnEnter()
		{
			if (healer.Value == null)
			{
				StartFsm(FailEvent);
				Finish();
				return;
			}

			healerGameCharacter = healer.Value.GetComponent<GameCharacter>();
			if (healerGameCharacter == null)
			{
				StartFsm(FailEvent);
				Finish();
				return;
			}

			if (revived.Value == null)
			{
				StartFsm(FailEvent);
				Finish();
				return;
			}

			revivedGameCharacter = revived.Value.GetComponent<GameCharacter>();
			if (revivedGameCharacter == null)
			{
				StartFsm(FailEvent);
				Finish();
				return;
			}

			healerGameInput = GameInputManager.GetGameCharacterController(healerGameCharacter);
			if (healerGameInput == null)
			{
				StartFsm(FailEvent);
				Finish();
				return;
			}

			// Example: healer MaxHP 160 and HP 80 with the defaults 0.0625 and 0.5 give
			// minimumHpValue 10 and maximumHpValue 40; the cap comes from the healer's current HP.
			minimumHpValue = minimumHp.Value * healerGameCharacter.MaxHP;
			maximumHpValue = maximumHp.Value * healerGameCharacter.HP;
			hpPerSecondValue = hpPerSecond.Value;

			if (healerGameCharacter.HP <= minimumHpValue)
			{
				StartFsm(FailEvent);
				Finish();
				return;
			}

			StartRevive();
			// A tick with zero time lets a loop animation that is already playing move the state
			// to LOOP in the same frame.
			RunRevive(0.0f);
		}

		private void StartRevive()
		{
			StartState(ReviveState.START);
		}

		/// <summary>
		/// Clamps the request so the healer keeps at least minimumHpValue and the revived ends with
		/// no more than maximumHpValue, then moves it. Example: a request of 1 with the healer at
		/// 10.4 and floor 10 becomes 0.4; with the revived at 39.8 and cap 40 it becomes 0.2. A
		/// clamped amount of 0 or less returns false.
		/// </summary>
		private bool ReviveProgress(float hp)
		{
			float currentHpHealer = healerGameCharacter.HP;
			// Limits the transfer so the healer never drops below the floor.
			if ((currentHpHealer - hp) < minimumHpValue)
			{
				hp = Mathf.Max(0, currentHpHealer - minimumHpValue);
			}

			float maxHp = maximumHpValue;
			float currentHpTarget = revivedGameCharacter.HP;
			if ((currentHpTarget + hp) > maxHp)
			{
				hp = Mathf.Max(0, maxHp - currentHpTarget);
			}

			if (hp <= 0)
			{
				return false;
			}
			healerGameCharacter.SetHp(healerGameCharacter.HP - hp, HpChangeTypes.Transfer);
			revivedGameCharacter.SetHp(revivedGameCharacter.HP + hp, HpChangeTypes.Standard);
			return true;
		}

		private bool IsReviveInterrupted()
		{
			// Losing controller movement, a knockdown, an active guard or an active attack each
			// count as an interruption.
			return !healerGameCharacter.CanBeMovedByController() || healerGameCharacter.Knockdown() || healerGameCharacter.IsGuardActive() || healerGameCharacter.IsAttackActive();
		}

		private void RunRevive(float time)
		{
			RunState(time);
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			RunRevive(Time.deltaTime);
		}
	}
}
