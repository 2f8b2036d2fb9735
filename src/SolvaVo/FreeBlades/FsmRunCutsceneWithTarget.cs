/*
 * Starts a synchronized cutscene with an extra target GameObject and waits for CutsceneBase to
 * finish, then deactivates the cutscene object and sends FinishedEvent. Unlike FsmRunCutscene, it
 * does no ready-state handling.
 */
using HutongGames.PlayMaker;
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("Czeka aż Cutscene się skończy, cutscene i nie odpala jak nie ma targetu")]
	public class FsmRunCutsceneWithTarget : FsmStateAction
	{
		[RequiredField]
		[Tooltip("odpala się po zakończeniu Cutscene")]
		public FsmEvent FinishedEvent;
		[RequiredField]
		[Tooltip("GameObject który ma CutsceneBase")]
		public FsmGameObject CutsceneGameObject;
		[Tooltip("Target")]
		public FsmOwnerDefault target;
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

			// The target is resolved through FsmOwnerDefault, so it can be the FSM owner or a
			// chosen object; if it resolves to null, the cutscene is never started and
			// FinishedEvent is sent.
			GameObject gameObject = this.Fsm.GetOwnerDefaultTarget(target);
			if (gameObject == null)
			{
				StartFsm(FinishedEvent);
				Finish();
				return;
			}

			// A false return means the cutscene did not start, so the action finishes instead of
			// waiting.
			bool started = FreeBladesNetworkPlayer.StartCutsceneSynchronized(synchronization, CutsceneBase, Fsm.GameObject, gameObject);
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
