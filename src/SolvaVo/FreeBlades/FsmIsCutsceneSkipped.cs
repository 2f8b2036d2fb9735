/*
 * Waits until the cutscene on the FSM's own GameObject reports IsSkipped, then sends
 * FinishedEvent; if there is no CutsceneBase there, it finishes at once in OnEnter.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("sprawdza czy Cutscene się skipowała")]
	public class FsmIsCutsceneSkipped : FsmStateAction
	{
		[RequiredField]
		[Tooltip("odpala się po skipowaniu Cutscene")]
		public FsmEvent FinishedEvent;

		private CutsceneBase CutsceneBase = null;

		public override void Reset()
		{
			CutsceneBase = null;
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
			// Unlike the other cutscene actions, the component is read from the owner rather than
			// from a parameter.
			CutsceneBase = Fsm.GameObject.GetComponent<CutsceneBase>();
			if (CutsceneBase == null)
			{
				StartFsm(FinishedEvent);
				Finish();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if (CutsceneBase == null || CutsceneBase.IsSkipped())
			{
				StartFsm(FinishedEvent);
				Finish();
			}
		}
	}
}
