/*
 * Evades along the straight line from the AI character to its current target, or away from it when
 * invert is set. It then waits in OnUpdate until the AiController reports the evade finished,
 * sending FinishedEvent and calling AiController.Run each frame. A missing controller, character
 * or target, or a refused StartEvade, sends FailedEvent and finishes.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using SolvaVo.FreeBlades.UI;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Evade to target in target direction, use only for enemies with directional evade")]
	[ActionCategory("AI")]
	public class AiEvadeToTarget : FsmStateAction
	{
		[Tooltip("odpala się gdy evade zostaje ukończony,\nw dowolny sposób, też np. po jego przerwaniu")]
		[RequiredField]
		public FsmEvent FinishedEvent = null;

		[Tooltip("odpala się gdy nie można zacząć evade, ze standardowych powodów")]
		[RequiredField]
		public FsmEvent FailedEvent = null;

		[Tooltip("Czy ma w kierunku celu czy w przeciwnym")]
		public FsmBool invert = null;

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
				GameCharacter Player = AiController.GetPlayer();
				ITargetable Target = AiController.GetTarget();

				if (Player && Target != null)
				{
					// The vector is not normalized and keeps its vertical part. For example, a
					// target at (0,0,4) and a character at (0,0,1) give (0,0,3), or (0,0,-3) with
					// invert.
					Vector3 _directionVector = Target.GetPosition() - Player.GetPosition();
					if (invert.Value) {
						_directionVector = - _directionVector;
					}

					if (! AiController.StartEvade(_directionVector)) {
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

			AiController.Run(Time.deltaTime);
		}

	}
}
