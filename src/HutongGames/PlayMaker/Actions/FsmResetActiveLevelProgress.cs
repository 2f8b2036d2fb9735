/*
 * On entry, asks LevelFlowConfig.current to reset the progress of the level in activeLevel, then
 * sends FinishedEvent and finishes. With no current config nothing is reset, but FinishedEvent is
 * still sent.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Resetuje progress aktualnego levelu")]
	public class FsmResetActiveLevelProgress : FsmStateAction
	{
        [RequiredField]
        [Tooltip("aktywny level")]
        public FsmInt activeLevel;
        [RequiredField]
        [Tooltip("Event: został ukończony")]
        public FsmEvent FinishedEvent;

        /// <summary>
        /// Filled from LevelFlowConfig.current on each entry and cleared by Reset.
        /// </summary>
        private LevelFlowConfig LevelFlowConfig;

        public override void Reset()
        {
            LevelFlowConfig = null;
        }

        private void FinishEvent()
        {
            Fsm.Event(FinishedEvent);
            Finish();
        }

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            LevelFlowConfig = LevelFlowConfig.current;
            if (LevelFlowConfig != null)
            {
                LevelFlowConfig.ResetActiveLevelProgress(activeLevel.Value);
            }
            FinishEvent();
        }
	}
}
