/*
 * Checks whether the cutscene on CutsceneGameObject is running, using
 * CutsceneBase.IsCutsceneRunning. Without everyFrame it answers once in OnEnter with TrueEvent or
 * FalseEvent. With everyFrame, a running cutscene keeps the action open and OnUpdate waits for it
 * to stop, so TrueEvent is never sent.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("Sprawdza czy Cutscene działa aktualnie")]
	public class FsmIsCutsceneRunning : FsmStateAction
	{
		[RequiredField]
		[Tooltip("GameObject który ma CutsceneBase")]
		public FsmGameObject CutsceneGameObject;
		[RequiredField]
		[Tooltip("odpala się jak Cutscene działa. Jak everyframe to się nigdy nie odpala")]
		public FsmEvent TrueEvent;
		[RequiredField]
		[Tooltip("odpala się jak Cutscene nie działa. Jak everyframe to się odpala po zakończeniu cutscenki")]
		public FsmEvent FalseEvent;
		[Tooltip("Repeat every frame while the state is active.")]
		public bool everyFrame = false;

		private CutsceneBase CutsceneBase = null;

		public override void Reset()
		{
			CutsceneGameObject = null;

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
			CutsceneBase = CutsceneGameObject.Value.GetComponent<CutsceneBase>();
			if (CutsceneBase.IsCutsceneRunning(CutsceneBase))
			{
				// With everyFrame set, no event is sent here and the action stays unfinished for
				// OnUpdate to poll.
				if (!everyFrame)
				{
					StartFsm(TrueEvent);
					Finish();
				}
			}
			else
			{
				StartFsm(FalseEvent);
				Finish();
			}
		}

		public override void OnUpdate()
		{
			if (!CutsceneBase.IsCutsceneRunning(CutsceneBase))
			{
				StartFsm(FalseEvent);
				Finish();
			}
		}
	}
}
