/*
 * Turns the AI character toward its current target and finishes only after the turn ends. While
 * Waiting, it waits for any current rotation to stop. It then finishes if already facing the
 * target, or, when allowed, clears the facing lock, starts FaceTarget and stops walking.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("AI")]
	[Tooltip("Odwraca się w kierunku aktualnego celu/wroga.\nJak jest już obrócony to wychodzi natychmiast")]
	public class AiFaceEnemy : FsmStateAction
	{
		[Tooltip("Odpala się po zakończeniu obracania, nie po rozpoczęciu obracania")]
		public FsmEvent FinishEvent;

		protected AiController AiController;

		private bool Waiting;

		public override void Reset()
		{
			FinishEvent = null;
			AiController = null;
		}

		public override void OnEnter()
		{
			AiController = Fsm.GameObject.GetComponent<AiController>();

			Waiting = true;
		}

		/// <summary>
		/// Finish runs before FinishEvent is sent; derived actions may override this virtual
		/// method.
		/// </summary>
		protected virtual void StartFinish()
		{
			Finish();
			if (FinishEvent != null) {
				Fsm.Event(FinishEvent);
			}
		}

		private void CheckIsRotating()
		{
			if (
				Waiting &&
				!AiController.IsRotating()
			)
			{
				if (AiController.IsFacingTarget(AiController.GetTarget()))
				{
					StartFinish();
					return;
				} else if (AiController.CanStartFacingTarget()) {
					AiController.RemoveLockFacingTarget();
					AiController.FaceTarget(AiController.GetTarget());
					AiController.StopWalking();
					Waiting = false;
				}
			}

			// This test also runs in the update that started the turn. If IsRotating is still
			// false right after FaceTarget, the action finishes in that same update.
			if (
				!Waiting &&
				!AiController.IsRotating()
			)
			{
				StartFinish();
				return;
			}
		}

		public override void OnUpdate()
		{
			CheckIsRotating();
		}
	}
}
