/*
 * Holds the FSM state until the AI controller is no longer knocked down, then fires FinishEvent
 * and finishes. The check runs once in OnEnter, so a character that is not knocked down passes
 * through in the same frame, and after that it runs on every update.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Czeka na zakonczenie knockdowna")]
	public class AiKnockdownWait : FsmStateAction
	{
		[RequiredField]
		[Tooltip("Event: postać nie jest już w knockdownie")]
		public FsmEvent FinishEvent;
		protected SolvaVo.FreeBlades.AiController AiController;

		public override void Reset()
		{
			FinishEvent = null;
		}

		public override void OnEnter()
		{
			AiController = Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.AiController>();
			// Without a controller there is nothing to wait on, so the action exits as if the
			// knockdown had ended.
			if(AiController==null)
			{
				Fsm.Event(FinishEvent);
				Finish();
				return;
			}
			CheckFinish();
		}

		bool IsFinished()
		{
			return AiController.IsKnockdown()==false;
		}

		bool CheckFinish()
		{
			if(IsFinished())
			{
				Fsm.Event(FinishEvent);
				Finish();
				return true;
			}
			return false;
		}

		public override void OnUpdate()
		{
			CheckFinish();
		}
	}
}
