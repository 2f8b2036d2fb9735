/*
 * Starts a cutscene through FreeBladesNetworkPlayer.StartCutsceneSynchronized and waits for it to
 * finish, then deactivates the cutscene object and sends FinishedEvent. A missing object or a
 * failed start finishes at once. In FromServerOnlySkippable mode it also manages all players'
 * ready state: set to waiting before the start, reset to none if the start fails, and required to
 * be none again before finishing.
 */
using HutongGames.PlayMaker;
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
	[ActionCategory("Level Flow")]
	[Tooltip("Czeka aż Cutscene się skończy")]
	public class FsmRunCutscene : FsmStateAction
	{
		[RequiredField]
		[Tooltip("odpala się po zakończeniu Cutscene")]
		public FsmEvent FinishedEvent;
		[RequiredField]
		[Tooltip("GameObject który ma CutsceneBase")]
		public FsmGameObject CutsceneGameObject;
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

			if (synchronization == SynchronizationType.FromServerOnlySkippable)
			{
				FreeBladesNetworkPlayer.SetAllReadyStateWaiting();
			}

			CutsceneBase = CutsceneGameObject.Value.GetComponent<CutsceneBase>();
			bool started = FreeBladesNetworkPlayer.StartCutsceneSynchronized(synchronization, CutsceneBase, Fsm.GameObject);
			if (!started)
			{
				if (synchronization == SynchronizationType.FromServerOnlySkippable)
				{
					FreeBladesNetworkPlayer.SetAllReadyStateNone();
				}
				StartFsm(FinishedEvent);
				Finish();
			}
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if (CutsceneBase == null || CutsceneBase.IsFinished())
			{
				if (synchronization == SynchronizationType.FromServerOnlySkippable)
				{
					// In that mode a finished cutscene is not enough on its own; the action keeps
					// polling until every ready state is back to none.
					if(!FreeBladesNetworkPlayer.AllReadyStateNone())
					{
						return;
					}
				}
				MassUtils.SetActive(CutsceneGameObject.Value, false);
				StartFsm(FinishedEvent);
				Finish();
			}
		}
	}
}
