/*
 * Starts an evade toward the current target's position at the configured speed through
 * StartEvadeToPositionWithSpeed, then tracks it like the other evade actions. OnUpdate sends
 * FinishedEvent once IsEvadeActive is false and calls AiController.Run every frame. A missing
 * controller, character or target, or a refused start, sends FailedEvent and finishes immediately.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using SolvaVo.FreeBlades.UI;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Evade to target with speed")]
	[ActionCategory("AI")]
	public class AiEvadeToTargetWithSpeed : FsmStateAction
	{
		[Tooltip("odpala się gdy evade zostaje ukończony,\nw dowolny sposób, też np. po jego przerwaniu")]
		[RequiredField]
		public FsmEvent FinishedEvent = null;

		[Tooltip("odpala się gdy nie można zacząć evade, ze standardowych powodów")]
		[RequiredField]
		public FsmEvent FailedEvent = null;

		[Tooltip("prędkość evade")]
		public FsmFloat speed = null;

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
					// The target position is a Vector3 read once and passed by value, so later
					// target movement does not change the destination given in this call.
					if (! AiController.StartEvadeToPositionWithSpeed(
						Target.GetPosition(),
						speed.Value
					)) {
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
