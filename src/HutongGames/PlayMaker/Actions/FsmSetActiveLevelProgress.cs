/*
 * Writes a progress code for the active level into LevelFlowConfig.current and sends
 * FinishedEvent. The code is chosen as a member of the nested QuestProgress enum, whose values
 * come from QuestManager's constants, so the enum's raw value is the code that is stored. With no
 * current config nothing is written, but FinishedEvent is still sent.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Klasa do ustawienia stanu questa aktualnego levelu")]
    public class FsmSetActiveLevelProgress : FsmStateAction
    {
        /// <summary>
        /// Mirrors QuestManager's progress constants so that questProgress can be picked as an enum
        /// through ObjectType.
        /// </summary>
        public enum QuestProgress : int
        {
            NotStarted = QuestManager.QUEST_NOT_STARTED,
            Restarting = QuestManager.QUEST_RESTARTING,
            Running = QuestManager.QUEST_RUNNING,
            Finished = QuestManager.QUEST_FINISHED
        };

        [RequiredField]
        [Tooltip("aktywny level")]
        public FsmInt activeLevel;
        [RequiredField]
        [Tooltip("progress questu")]
        [ObjectType(typeof(QuestProgress))]
        public FsmEnum questProgress;
        
        [Tooltip("Event:ustawienie zostało ukończone")]
        public FsmEvent FinishedEvent;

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
                // RawValue is unboxed to int, then cast to byte, which keeps only the low 8 bits.
                // Codes must lie within 0 to 255 to arrive unchanged.
                LevelFlowConfig.SetActiveLevelProgress(activeLevel.Value, (byte)(int)questProgress.RawValue);
            }
            FinishEvent();
        }
    }
}
