/*
 * Maps a world or facing-relative direction to a ±z vector, asks the AiController to evade that
 * way, and keeps the state active until the evade ends. A missing controller or character, or a
 * refused StartEvade, sends FailedEvent and finishes at once. Otherwise OnUpdate polls
 * IsEvadeActive, sends FinishedEvent when it turns false, and calls AiController.Run each frame.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using SolvaVo.FreeBlades.UI;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Evade in direction absolute left or right of Ai Player (or relative forward/back)")]
	public class AiEvadeInDirection : FsmStateAction
	{
		[Tooltip("odpala się gdy evade zostaje ukończony,\nw dowolny sposób, też np. po jego przerwaniu")]
		[RequiredField]
		public FsmEvent FinishedEvent = null;

		[Tooltip("odpala się gdy nie można zacząć evade, ze standardowych powodów lub braku miejsca?")]
		[RequiredField]
		public FsmEvent FailedEvent = null;

		[Tooltip("evade direction; absolute left or right of Ai Player (or relative forward/back)y")]
		public EvadeDirection direction = EvadeDirection.FORWARD;

		public enum EvadeDirection {
			FORWARD,
			BACK,
			LEFT,
			RIGHT
		}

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
				
				if (Player)
				{
					// Each enum value overwrites this vector, so Vector3.zero remains only for a
					// value outside the four cases.
					Vector3 _directionVector = Vector3.zero;

					switch (direction)
					{
						case EvadeDirection.RIGHT:
							_directionVector = Vector3.forward;
							break;

						case EvadeDirection.LEFT:
							_directionVector = Vector3.back;
							break;
						
						// For example, facing left, FORWARD gives Vector3.back and BACK gives
						// Vector3.forward, the reverse of facing right.
						case EvadeDirection.FORWARD:
							_directionVector = Player.IsFacingRight() == true ? Vector3.forward : Vector3.back;
							break;

						case EvadeDirection.BACK:
							_directionVector = Player.IsFacingRight() == true ? Vector3.back : Vector3.forward;
							break;
					}

					// On success no event is sent here, and the state waits for OnUpdate to see
					// the evade end.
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
