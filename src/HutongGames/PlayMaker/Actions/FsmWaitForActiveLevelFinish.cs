/*
 * Waits until the current LevelFlowConfig reports the level at activeLevel finished, then sends
 * FinishedEvent and finishes. On entry it refreshes post-processing and captures
 * LevelFlowConfig.current. With no current config, the event is sent at once. Otherwise the
 * finished check runs on entry and then every frame against the captured config.
 */
using UnityEngine.Rendering.PostProcessing;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Klasa do sprawdzania czy active level się skończył")]
	public class FsmWaitForActiveLevelFinish : FsmStateAction
	{
        [RequiredField]
        [Tooltip("aktywny level")]
        public FsmInt activeLevel;

        [RequiredField]
		[Tooltip("Event:level został ukończony")]
		public FsmEvent FinishedEvent;

        LevelFlowConfig LevelFlowConfig;

        public override void Reset()
		{
            LevelFlowConfig = null;
        }

        void FinishEvent()
        {
            Fsm.Event(FinishedEvent);
            Finish();
        }

        public override void OnEnter()
        {
            PostProcessManagerRefresh.Refresh();
            // Captured once, so later changes to LevelFlowConfig.current do not affect this wait.
            LevelFlowConfig = LevelFlowConfig.current;
            if (LevelFlowConfig != null)
            {
                if (LevelFlowConfig.IsActiveLevelFinished(activeLevel.Value))
                {
                    FinishEvent();
                }
            }
            else
            {
                FinishEvent();
            }
        }
        public override void OnUpdate()
        {
            if (LevelFlowConfig.IsActiveLevelFinished(activeLevel.Value))
            {
                FinishEvent();
            }
        }
	}
}
