/*
 * Fires SuccessEvent if the owner's AI controller reports it is provoked and FailureEvent
 * otherwise, including when no controller is attached, then finishes on entry.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Zwraca czy postać jest sprowokowana")]
	public class AiIsProvoked : FsmStateAction
	{
		[Tooltip("Event: postać jest sprowokowana")]
		[RequiredField]
		public FsmEvent SuccessEvent;
		[Tooltip("Event: postać nie jestr sprowokowana")]
		[RequiredField]
		public FsmEvent FailureEvent;

		private SolvaVo.FreeBlades.AiController AiController;

		public override void Reset()
		{
			AiController=null;
		}

		/// <summary>
		/// Sends the event only when it is set; with a null event the action just finishes without
		/// a transition.
		/// </summary>
		void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		public override void OnEnter()
		{
			AiController=Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.AiController>();
			if(AiController!=null)
			{
				if(AiController.IsProvoked())
					StartFsm(SuccessEvent);
				else
					StartFsm(FailureEvent);
			}
			else
				StartFsm(FailureEvent);
			Finish();
		}
	}
}
