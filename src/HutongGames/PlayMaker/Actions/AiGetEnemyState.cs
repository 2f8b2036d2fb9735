/*
 * Sorts the AI controller's current target into a single state event by checking conditions in a
 * fixed priority order. The order runs from knockdown get-up, knockdown, guard break, attack,
 * guard and four parry states down to in-air, walking and switching. The first matching condition
 * whose event is assigned wins. If none matches, NoneEvent is sent. InvalidEvent covers a missing
 * controller or target. Every path finishes the action in the same frame.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Natychmiast zwraca jaki jest aktualny stan targetu.\nZwraca tylko jeden stan.\nJak są dwa stany, to zwraca ten co jest wyżej.")]
	public class AiGetEnemyState : FsmStateAction
	{
		private SolvaVo.FreeBlades.AiController AiController;

		/// <summary>
		/// Each optional event also switches its check on. If it is left empty, that state is
		/// skipped and lower-priority states are tried.
		/// </summary>
		[Tooltip("Target wstaje z knockdowna.")]
		public FsmEvent KnockdownGetUpEvent;
		[Tooltip("Target jest w knockdownie.")]
		public FsmEvent KnockdownEvent;
		[Tooltip("Target jest w trakcie przerwania guarda.")]
		public FsmEvent GuardBreakEvent;
		[Tooltip("Target atakuje.")]
		public FsmEvent AttackingEvent;
		[Tooltip("Target jest w stanie guard.")]
		public FsmEvent GuardingEvent;
		[Tooltip("Target jest w stanie ParryStandard.")]
		public FsmEvent ParryStandardEvent;
		[Tooltip("Target jest w stanie ParryFinisher.")]
		public FsmEvent ParryFinisherEvent;
		[Tooltip("Target jest w stanie ParryStandardStagger.")]
		public FsmEvent ParryStandardStaggerEvent;
		[Tooltip("Target jest w stanie ParryFinisherStagger.")]
		public FsmEvent ParryFinisherStaggerEvent;
		[Tooltip("Target jest w powietrzu.")]
		public FsmEvent IsInAirEvent;
		[Tooltip("Target jest w stanie walk, ale nie idle (czyli porusza się z jakąś prędkością).")]
		public FsmEvent IsWalkEvent;
		[Tooltip("Target jest w stanie switchowania")]
		public FsmEvent IsSwitchingEvent;
		
		[RequiredField]
		[Tooltip("Target jest w nieokreślonym stanie, który nie jest obsługiwany.")]
		public FsmEvent NoneEvent;
		[RequiredField]
		[Tooltip("Brak targetu.")]
		public FsmEvent InvalidEvent;

		public override void Reset()
		{
			AiController = null;
		}

		private void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		public override void OnEnter()
		{
			AiController = Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.AiController>();
			if (AiController != null)
			{
				ITargetable target = AiController.GetTarget();
				if (target != null)
				{
					GameCharacter gameCharacter = target as GameCharacter;
					if (gameCharacter != null)
					{
						// The event test comes first, so an empty event skips the query. For
						// example, a target that is knocked down and attacking, with
						// KnockdownEvent unassigned, sends AttackingEvent.
						if (KnockdownGetUpEvent != null && gameCharacter.KnockdownGetUp())
						{
							StartFsm(KnockdownGetUpEvent);
							Finish();
							return;
						}
						if (KnockdownEvent != null && gameCharacter.Knockdown())
						{
							StartFsm(KnockdownEvent);
							Finish();
							return;
						}
						if (GuardBreakEvent != null && gameCharacter.IsGuardBreakActive())
						{
							StartFsm(GuardBreakEvent);
							Finish();
							return;
						}
						if (AttackingEvent != null && gameCharacter.IsAttackActive())
						{
							StartFsm(AttackingEvent);
							Finish();
							return;
						}
						if (GuardingEvent != null && gameCharacter.IsGuardActive())
						{
							StartFsm(GuardingEvent);
							Finish();
							return;
						}
						if (ParryStandardEvent != null && gameCharacter.IsParryStandardActive())
						{
							StartFsm(ParryStandardEvent);
							Finish();
							return;
						}
						if (ParryFinisherEvent != null && gameCharacter.IsParryFinisherActive())
						{
							StartFsm(ParryFinisherEvent);
							Finish();
							return;
						}
						if (ParryStandardStaggerEvent != null && gameCharacter.IsParryStandardStaggerActive())
						{
							StartFsm(ParryStandardStaggerEvent);
							Finish();
							return;
						}
						if (ParryFinisherStaggerEvent != null && gameCharacter.IsParryFinisherStaggerActive())
						{
							StartFsm(ParryFinisherStaggerEvent);
							Finish();
							return;
						}
						if (IsInAirEvent != null && gameCharacter.Air())
						{
							StartFsm(IsInAirEvent);
							Finish();
							return;
						}
						// Walking counts only when the locomotion state is walk and not idle, so a
						// standing character does not match.
						if (IsWalkEvent != null && gameCharacter.IsLocomotionStateWalk() && !gameCharacter.IsLocomotionStateIdle())
						{
							StartFsm(IsWalkEvent);
							Finish();
							return;
						}
						// An inactive character is reported as switching.
						if (IsSwitchingEvent != null && gameCharacter.IsActive() == false)
						{
							StartFsm(IsSwitchingEvent);
							Finish();
							return;
						}
					
						// A GameCharacter matching no enabled check, or a target that is not a
						// GameCharacter, both send NoneEvent.
						StartFsm(NoneEvent);
					}
					else
					{
						StartFsm(NoneEvent);
					}
				}
				else
				{
					// A controller without a target is treated like a missing controller.
					StartFsm(InvalidEvent);
				}
				Finish();
			}
			else
			{
				StartFsm(InvalidEvent);
				Finish();
			}
		}		
	}
}
