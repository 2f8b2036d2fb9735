/*
 * Works like FsmRunCutsceneWithTarget but passes two targets to StartCutsceneSynchronized. The
 * cutscene object is required, then both targets, and any missing one sends FinishedEvent without
 * starting anything. Once started, OnUpdate waits until CutsceneBase reports finished or is null,
 * hides the cutscene object and sends FinishedEvent.
 */
using HutongGames.PlayMaker;
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("Czeka aż Cutscene się skończy, cutscene i nie odpala jak nie ma targetu 1 lub targetu 2")]
	public class FsmRunCutsceneWithTarget2 : FsmStateAction
	{
		[RequiredField]
		[Tooltip("odpala się po zakończeniu Cutscene")]
		public FsmEvent FinishedEvent;
		[RequiredField]
		[Tooltip("GameObject który ma CutsceneBase")]
		public FsmGameObject CutsceneGameObject;
		[Tooltip("Target 1")]
		public FsmOwnerDefault target1;
		[Tooltip("Target 2")]
		public FsmOwnerDefault target2;
		[Tooltip("Jaki jest typ synchronizacji networkingowej")]
		public SynchronizationType synchronization;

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
			if (CutsceneGameObject.Value == null)
			{
				StartFsm(FinishedEvent);
				Finish();
				return;
			}

			CutsceneBase = CutsceneGameObject.Value.GetComponent<CutsceneBase>();

			// Both targets are resolved before either is checked; the first missing one ends the
			// action, and the event alone does not say which target was absent.
			GameObject firstTarget = this.Fsm.GetOwnerDefaultTarget(target1);
			GameObject secondTarget = this.Fsm.GetOwnerDefaultTarget(target2);

			if (firstTarget == null)
			{
				StartFsm(FinishedEvent);
				Finish();
				return;
			}

			if (secondTarget == null)
			{
				StartFsm(FinishedEvent);
				Finish();
				return;
			}

			// A refused start finishes at once with the same event used for a normal end.
			bool started = FreeBladesNetworkPlayer.StartCutsceneSynchronized(synchronization, CutsceneBase, Fsm.GameObject, firstTarget, secondTarget);
			if (!started)
			{
				StartFsm(FinishedEvent);
				Finish();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if (CutsceneBase == null || CutsceneBase.IsFinished())
			{
				MassUtils.SetActive(CutsceneGameObject.Value, false);
				StartFsm(FinishedEvent);
				Finish();
			}
		}
	}
}
