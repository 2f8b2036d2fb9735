/*
 * Clears the AI controller's enemy commitment and then sends FinishedEvent, which is optional. The
 * event is sent whether or not a controller exists, and the action always finishes in the same
 * frame.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI"), Tooltip("Remove Target and commitment.")]
	public class AiForgetTarget : FsmStateAction
	{
		private SolvaVo.FreeBlades.AiController AiController;

		[Tooltip("Kończy natychmiast po usunięciu swojego targetu")]
		public FsmEvent FinishedEvent;
		
		public override void Reset()
		{
			AiController = null;
		}

		/// <summary>
		/// Sends the event only when it is assigned, so an empty FinishedEvent does nothing.
		/// </summary>
		private void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				Fsm.Event(_event);
			}
		}

		public override void OnEnter()
		{
			AiController = Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.AiController>();
			if (AiController != null)
			{
				AiController.CleanEnemyCommitment();
				StartFsm(FinishedEvent);
			}
			else
			{
				// With no controller the same event is still sent, so the FSM moves on either way.
				StartFsm(FinishedEvent);
			}
			
			Finish();
		}		
	}
}
