/*
 * Stops the owner's AI controller on entry and then calls its Run with the frame's delta time on
 * every update. It never finishes or sends an event itself, so the state must be left by other
 * transitions; a missing controller makes both steps do nothing.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("WARNING: Nie używać. Aktualnie nic nie robi.")]
	public class AiPatrol : FsmStateAction
	{
		[RequiredField]
		public FsmFloat PatrolTimeMin;
		public FsmFloat PatrolTimeMax;
		public FsmEvent FinishEvent;
		public FsmVector3 SeeArea;
		private int RandomPoint;

		private SolvaVo.FreeBlades.AiController AiController;

		public override void Reset()
		{
			PatrolTimeMin = 5f;
			PatrolTimeMax = 7f;
			FinishEvent = null;
			AiController = null;
		}

		public override void OnEnter()
		{
			AiController = Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.AiController> ();

			if (AiController != null)
			{
				AiController.Stop ();
			}
		}

		public override void OnUpdate()
		{
			if (AiController != null)
			{
				AiController.Run (Time.deltaTime);
			}
		}
	}
}
