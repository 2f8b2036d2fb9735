/*
 * Waits until the AI controller's target is both inside nearTargetArea and in the chosen combat
 * state, then fires SuccessEvent and finishes. OnEnter tests once; if that fails and everyFrame is
 * false it fires FailedEvent at once, otherwise the action stays active and OnUpdate repeats the
 * test each frame. While polling, being out of the area or out of the state is not a failure; only
 * losing the controller's player or target fires FailedEvent.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip(@"Checking in update if Target is near AiPlayer and is in choosed state.
Use to interrupt long tasks, for example go to move.
If everyFrame is true FailedEvent is started when there is no target.")]
	public class AiIsTargetInStateInArea : FsmStateAction
	{
		public enum TargetState
		{
			KNOCKDOWN_GET_UP = 0,
			KNOCKDOWN = 1,
			GUARD_BREAK = 2,
			ATTACKING = 3,
			GUARDING = 4,
			PARRY_STANDARD = 5,
			PARRY_FINISHER = 6,
			PARRY_STANDARD_STAGGER = 7,
			PARRY_FINISHER_STAGGER = 8
		}

		[RequiredField]
		[Tooltip("odpala się gdy target jest w danym stanie")]
		public FsmEvent SuccessEvent;

		[Tooltip("odpala się gdy nie można zacząć evade, ze standardowych powodów lub braku miejsca?")]
		public FsmEvent FailedEvent;

		[Tooltip("jaki stan targetu ma sprawdzać co klatkę lub jednorazowo")]
		public TargetState state;

		[Tooltip("Area from target. FailedEvent if target not in area")]
		public FsmVector3 nearTargetArea;

		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame;

		private SolvaVo.FreeBlades.AiController AiController;

		public override void Reset()
		{
			SuccessEvent = null;
			FailedEvent = null;
			nearTargetArea = new UnityEngine.Vector3 (1, 1, 1);
			// everyFrame defaults to true, so by default the action keeps polling instead of
			// failing on the first miss; state is not reset here.
			everyFrame = true;
		}

		void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		/// <summary>
		/// Maps each TargetState value to one query on the target; targets that are not a
		/// GameCharacter never match any state.
		/// </summary>
		private bool IsInState(SolvaVo.FreeBlades.ITargetable targetable)
		{
			SolvaVo.FreeBlades.GameCharacter gameCharacter = targetable as SolvaVo.FreeBlades.GameCharacter;
			if (gameCharacter != null)
			{
				switch (state)
				{
				case TargetState.KNOCKDOWN_GET_UP:
					if(gameCharacter.KnockdownGetUp())
						return true;
					break;
				case TargetState.KNOCKDOWN:
					if(gameCharacter.Knockdown())
						return true;
					break;
				case TargetState.GUARD_BREAK:
					if(gameCharacter.IsGuardBreakActive())
						return true;
					break;
				case TargetState.ATTACKING:
					if(gameCharacter.IsAttackActive())
						return true;
					break;
				case TargetState.GUARDING:
					if(gameCharacter.IsGuardActive())
						return true;
					break;
				case TargetState.PARRY_STANDARD:
					if(gameCharacter.IsParryStandardActive())
						return true;
					break;
				case TargetState.PARRY_FINISHER:
					if(gameCharacter.IsParryFinisherActive())
						return true;
					break;
				case TargetState.PARRY_STANDARD_STAGGER:
					if(gameCharacter.IsParryStandardStaggerActive())
						return true;
					break;
				case TargetState.PARRY_FINISHER_STAGGER:
					if(gameCharacter.IsParryFinisherStaggerActive())
						return true;
					break;
				}
			}
			return false;
		}

		public override void OnEnter()
		{
			AiController=Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.AiController>();
			if(AiController!=null)
			{
				SolvaVo.FreeBlades.GameCharacter player = AiController.GetPlayer ();
				SolvaVo.FreeBlades.ITargetable target = AiController.GetTarget();
				// Both the controller's player and its target must exist; if either is missing the
				// action fails right away, whatever everyFrame says.
				if(player && target!=null)
				{
					if(AiController.IsNearTargetArea(nearTargetArea.Value))
					{
						if(IsInState(target))
						{
							StartFsm(SuccessEvent);
							Finish();
							return;
						}
					}
					// Reached when the target is out of the area or not in the state; with
					// everyFrame true the action returns without finishing, so OnUpdate keeps
					// checking.
					if(!everyFrame)
					{
						StartFsm(FailedEvent);
						Finish();
						return;
					}
				}
				else
				{
					StartFsm(FailedEvent);
					Finish();
					return;
				}
			}
			else
			{
				StartFsm(FailedEvent);
				Finish();
			}
		}

		/// <summary>
		/// Dereferences AiController without a check, relying on OnEnter having finished the action
		/// on every path where the controller was null.
		/// </summary>
		void CheckStateProgress()
		{
			SolvaVo.FreeBlades.GameCharacter player = AiController.GetPlayer ();
			SolvaVo.FreeBlades.ITargetable target = AiController.GetTarget();
			if(player && target!=null)
			{
				if(AiController.IsNearTargetArea(nearTargetArea.Value))
				{
					if(IsInState(target))
					{
						StartFsm(SuccessEvent);
						Finish();
						return;
					}
				}
			}
			else
			{
				StartFsm(FailedEvent);
				Finish();
				return;
			}
		}

		public override void OnUpdate()
		{
			CheckStateProgress();
		}
	}
}
