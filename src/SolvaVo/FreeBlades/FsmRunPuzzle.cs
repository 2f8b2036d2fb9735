/*
 * PlayMaker state action that starts the puzzle on a GameObject and holds the state until that
 * puzzle reports finished, then sends FinishedEvent. If the object has no PuzzleBase, it finishes
 * at once. When MassUtils.SetActive returns false, the puzzle is reset before it is activated.
 */
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("Czeka aż Puzzle się skończy")]
	public class FsmRunPuzzle : FsmStateAction
	{
		[RequiredField]
		[Tooltip("odpala się po zakończeniu puzzle")]
		public FsmEvent FinishedEvent;

		[RequiredField]
		[Tooltip("GameObject który ma PuzzleBase")]
		public FsmGameObject PuzzleGameObject;

		private PuzzleBase PuzzleBase;

		public override void Reset()
		{
			PuzzleGameObject = null;
			PuzzleBase = null;
		}

		private void StartFsm(FsmEvent _event)
		{
			if (_event != null)
			{
				base.Fsm.Event(_event);
			}
		}

		public override void OnEnter()
		{
			PuzzleBase = PuzzleGameObject.Value.GetComponent<PuzzleBase>();
			if (PuzzleBase != null)
			{
				if (!MassUtils.SetActive(PuzzleGameObject.Value, true))
				{
					PuzzleBase.ResetPuzzle();
				}
				PuzzleBase.Activate();
			}
			else
			{
				StartFsm(FinishedEvent);
				Finish();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();
			// A puzzle destroyed while waiting also ends the action, so the state cannot hang.
			if (PuzzleBase == null || PuzzleBase.IsFinished())
			{
				StartFsm(FinishedEvent);
				Finish();
			}
		}
	}
}
