/*
 * PlayMaker action that finishes a cutscene through the network player with the chosen
 * synchronization type, then fires FinishedEvent and finishes in the same frame. The event fires
 * even when no cutscene was finished. The CutsceneBase field keeps its value between entries until
 * Reset clears it, so it is overwritten only when a new object with a CutsceneBase is given.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("kończy cutscene")]
	public class FsmFinishCutscene : FsmStateAction
	{
		[Tooltip("odpala się po zakończeniu Cutscene")]
		public FsmEvent FinishedEvent;

		[RequiredField]
		[Tooltip("GameObject który ma CutsceneBase")]
		public FsmGameObject CutsceneGameObject;

		[Tooltip("Jaki jest typ synchronizacji networkingowej")]
		public SynchronizationType synchronization;

		private CutsceneBase CutsceneBase;

		public override void Reset()
		{
			CutsceneGameObject = null;
			CutsceneBase = null;
		}

		private void StartFsm(FsmEvent _event)
		{
			if (_event != null)
				Fsm.Event(_event);
		}

		public override void OnEnter()
		{
			if (CutsceneGameObject != null && CutsceneGameObject.Value != null)
				this.CutsceneBase = CutsceneGameObject.Value.GetComponent<CutsceneBase>();

			if (CutsceneBase != null)
				FreeBladesNetworkPlayer.FinishCutsceneSynchronized(synchronization, CutsceneBase);

			StartFsm(FinishedEvent);
			Finish();
			return;
		}
	}
}
