/*
 * Asks LevelFlowConfig.current whether the level in activeLevel starts with a fade out and sends
 * FadeOutEvent if it does. If it does not, or there is no current config, FinishedEvent is sent.
 * The action finishes in OnEnter in every case.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
	[Tooltip("Pobiera czy aktywny level zaczyna się od fade out")]
	public class FsmIsFadeOutOnActiveLevelStarting : FsmStateAction
	{
        [RequiredField]
        [Tooltip("aktywny level")]
        public FsmInt activeLevel;
        [RequiredField]
        [Tooltip("Event: fade")]
        public FsmEvent FadeOutEvent;
        [RequiredField]
        [Tooltip("Event: zakończenie")]
        public FsmEvent FinishedEvent;
        
        private LevelFlowConfig LevelFlowConfig;

        public override void Reset()
        {
            LevelFlowConfig = null;
        }

        /// <summary>
        /// Null events are skipped, so an unassigned event finishes the action without a
        /// transition.
        /// </summary>
        private void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                this.Fsm.Event(_event);
            }
        }

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            // The config is read again on each entry, so the field always holds the config that is
            // current at that moment.
            LevelFlowConfig = LevelFlowConfig.current;
            if (LevelFlowConfig == null)
            {
                StartFsm(FinishedEvent);
                Finish();
                return;
            }

            if (LevelFlowConfig.IsFadeOutOnRunning(activeLevel.Value))
            {
                StartFsm(FadeOutEvent);
            }
            else
            {
                StartFsm(FinishedEvent);
            }
            Finish();
        }
	}
}
