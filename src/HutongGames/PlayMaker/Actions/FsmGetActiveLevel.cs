/*
 * Reads the active level number from LevelFlowConfig.current into the activeLevel variable and
 * branches on the result. If there is no current config, or GetActiveLevelNumber returns a
 * negative number, FinishedEvent is sent and activeLevel keeps its old value. Otherwise the number
 * is stored and FoundLevelEvent is sent. Every path finishes inside OnEnter.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
	[Tooltip("Pobiera aktywny level i quest")]
	public class FsmGetActiveLevel : FsmStateAction
	{
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("zwraca aktywny level")]
		public FsmInt activeLevel;

        [RequiredField]
        [Tooltip("Event: zakończył pobieranie danych o kolejnym levelu")]
        public FsmEvent FoundLevelEvent;

        [RequiredField]
        [Tooltip("Event: error nie powinno się zdarzyć")]
        public FsmEvent FinishedEvent;

        private LevelFlowConfig LevelFlowConfig;

        public override void Reset()
        {
            activeLevel = null;
            LevelFlowConfig = null;
        }

        /// <summary>
        /// Sends only an assigned event, so an empty event slot finishes the action without a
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
            LevelFlowConfig = LevelFlowConfig.current;
            if (LevelFlowConfig == null)
            {
                StartFsm(FinishedEvent);
                Finish();
                return;
            }
            int level = LevelFlowConfig.GetActiveLevelNumber();
            // A negative level number means there is no active level, so nothing is written.
            if (level < 0)
            {
                StartFsm(FinishedEvent);
                Finish();
                return;
            }

            activeLevel.Value = level;
            StartFsm(FoundLevelEvent);
            Finish();
		}
	}
}
