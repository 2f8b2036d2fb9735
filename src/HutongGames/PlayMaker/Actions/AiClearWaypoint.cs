/*
 * Clears the waypoint target on the FSM GameObject's AiController, if there is one, and finishes
 * at once without sending any event.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("AI ")]
	public class AiClearWaypoint : FsmStateAction
	{
		private AiController AiController;

		public override void Reset()
		{
			AiController = null;
		}

		public override void OnEnter()
		{
			AiController = Fsm.GameObject.GetComponent<AiController>();

			if (AiController != null)
			{
				AiController.ClearWaypointTarget();
			}
			Finish();
		}
	}
}
