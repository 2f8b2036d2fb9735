/*
 * Checks once on entry whether the owner's AI controller considers its own position to be in the
 * wait area around the player's cached ground position. It fires NearEvent or FarEvent accordingly
 * and then finishes.
 */
namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Zwraca czy jest w wait area")]
	public class AiIsInWaitArea : FsmStateAction
	{
		[Tooltip("Event: jest postac w wait area")]
		public FsmEvent NearEvent;

		[Tooltip("Event: nie ma postaci w wait area")]
		public FsmEvent FarEvent;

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
			// Without a controller or a player there is no point to test, so this falls back to
			// FarEvent.
			if(AiController!=null && AiController.GetPlayer()!=null)
			{
				if(AiController.IsInWaitArea(AiController.transform.position,AiController.GetPlayer().GetCachedGroundPosition(),0.0f,false))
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
