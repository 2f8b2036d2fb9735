/*
 * Asks the owner's AI controller once on entry whether it lies within the nearArea extents around
 * its target, fires NearEvent or FarEvent accordingly and finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Zwraca czy postać jest w danym obszarze nearArea otaczającym target")]
	public class AiIsNearTarget : FsmStateAction
	{
		[Tooltip("Event: postać jest w obszarze otaczającym target")]
		public FsmEvent NearEvent;

		[Tooltip("Event: postać jest poza obszarem otaczającym target")]
		public FsmEvent FarEvent;

		[Tooltip("Obszar otaczający target")]
		public FsmVector3 nearArea;
		private SolvaVo.FreeBlades.AiController AiController;

		public override void Reset()
		{
			AiController=null;
		}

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
			// A missing controller is treated as far; either event may be left unset, since
			// StartFsm skips null events.
			if(AiController!=null)
			{
				if(AiController.IsNearTargetArea(nearArea.Value))
					StartFsm(NearEvent);
				else
					StartFsm(FarEvent);
			}
			else
				StartFsm(FarEvent);
			Finish();
		}
	}
}
