/*
 * PlayMaker action that starts a cutscene through the network player, synchronized from the server
 * only, and fires FinishedEvent once the cutscene ends. The FSM's own game object is passed along,
 * and so is the AiController's current target when there is one. If there is no AiController, or
 * the synchronized start returns false, the action fires the event and finishes at once. Otherwise
 * OnUpdate polls the cutscene, deactivates the cutscene's game object when it is finished, then
 * fires the event.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("Czeka aż Cutscene się skończy, cutscene i dodaje target jak aicontroller go ma")]
	public class FsmAiControllerRunCutscene : FsmStateAction
	{
		[RequiredField]
		[Tooltip("odpala się po zakończeniu Cutscene")]
		public FsmEvent FinishedEvent;

		[RequiredField]
		[Tooltip("GameObject który ma CutsceneBase")]
		public FsmGameObject CutsceneGameObject;

		private CutsceneBase CutsceneBase;
		private AiController AiController;

		public override void Reset()
		{
			CutsceneGameObject = null;
			CutsceneBase = null;
			AiController = null;
		}

		private void StartFsm(FsmEvent _event)
		{
			if (_event != null)
				Fsm.Event(_event);
		}

		public override void OnEnter()
		{
			if (CutsceneGameObject.Value == null)
			{
				return;
			}

			AiController = Fsm.GameObject.GetComponent<AiController>();
			CutsceneBase = CutsceneGameObject.Value.GetComponent<CutsceneBase>();

			if (AiController == null)
			{
				StartFsm(FinishedEvent);
				Finish();
				return;
			}

			ITargetable target = AiController.GetTarget();
			if (target == null)
			{
				if (!FreeBladesNetworkPlayer.StartCutsceneSynchronized(SynchronizationType.FromServerOnly, CutsceneBase, Fsm.GameObject))
				{
					StartFsm(FinishedEvent);
					Finish();
				}
			}
			else if (!FreeBladesNetworkPlayer.StartCutsceneSynchronized(SynchronizationType.FromServerOnly, CutsceneBase, Fsm.GameObject, target.gameObject))
			{
				StartFsm(FinishedEvent);
				Finish();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			if (CutsceneBase == null || CutsceneBase.IsFinished() == true)
			{
				MassUtils.SetActive(CutsceneGameObject.Value, false);
				StartFsm(FinishedEvent);
				Finish();
			}
		}
	}
}
