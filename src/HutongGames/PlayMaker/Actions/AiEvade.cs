/*
 * Starts an evade in the configured direction and keeps the state active until the AiController
 * reports that the evade is over. OnEnter sends FailedEvent and finishes if there is no controller
 * or StartEvade refuses. Otherwise OnUpdate polls IsEvadeActive each frame, sends FinishedEvent
 * once it turns false, and drives the controller with AiController.Run.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using SolvaVo.FreeBlades.UI;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Wykonuje evade jak może")]
	public class AiEvade : FsmStateAction
	{
		[Tooltip("odpala się gdy evade zostaje ukończony,\nw dowolny sposób, też np. po jego przerwaniu")]
		[RequiredField]
		public FsmEvent FinishedEvent;

		[Tooltip("odpala się gdy nie można zacząć evade, ze standardowych powodów lub braku miejsca?")]
		[RequiredField]
		public FsmEvent FailedEvent;

		[Tooltip("kierunek evade; powinien być weknor znormalizowany")]
		public FsmVector3 EvadeDirection;

		private AiController AiController;

		public override void Reset()
		{
			FinishedEvent = null;
			FailedEvent = null;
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
			AiController = Fsm.GameObject.GetComponent<AiController>();

			if (AiController != null)
			{
				if (!AiController.StartEvade(EvadeDirection.Value)) { // trochę dziwne ale zwraca false oporationalnie, zaczęcie się Evade zwraca prawde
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

		private void CheckEvadeProgress()
		{
			if (!AiController.IsEvadeActive())
			{
				StartFsm(FinishedEvent);
				
				Finish();
				return;
			}
		}

		public override void OnUpdate()
		{
			CheckEvadeProgress();

			// Run is still called in the frame that sends FinishedEvent, because the return in
			// CheckEvadeProgress only leaves that helper.
			AiController.Run(Time.deltaTime);
		}

	}
}
