/*
 * Sets a named quest's progress through FreeBladesNetworkPlayer.SetQuestProgress with the chosen
 * synchronization type, then raises FinishedEvent if assigned and finishes on entry. The nested
 * QuestProgress enum takes its values from QuestManager's constants, so the selected member
 * converts straight into the progress code. The event and finish run in the same frame as the
 * call.
 */
using SolvaVo.AssetsManager;
using SolvaVo.FreeBlades;
using Mirror;
using static SolvaVo.FreeBlades.QuestManager;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Klasa do ustawienia stanu questa")]
    public class FsmSetQuestProgress : FsmStateAction
    {
        public enum QuestProgress : int
        {
            NotStarted = QuestManager.QUEST_NOT_STARTED,
            Restarting = QuestManager.QUEST_RESTARTING,
            Running = QuestManager.QUEST_RUNNING,
            Finished = QuestManager.QUEST_FINISHED
        };

        [RequiredField]
        [Tooltip("Nazwa questu")]
        public FsmString questName;
        [RequiredField]
        [Tooltip("progress questu")]
        [ObjectType(typeof(QuestProgress))]
        public FsmEnum questProgress;
        [Tooltip("Event:ustawienie zostało ukończone")]
        public FsmEvent FinishedEvent;

        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            // A null or empty quest name skips the network call, but FinishedEvent is still sent
            // so the FSM can move on.
            if (string.IsNullOrEmpty(questName.Value))
            {
                if (FinishedEvent != null)
                {
                    this.Fsm.Event(FinishedEvent);
                }
                Finish();
                return;
            }
            
            // The enum is unboxed to int and narrowed to byte, so only codes from 0 to 255 pass
            // through unchanged.
            FreeBladesNetworkPlayer.SetQuestProgress(
                synchronization,
                questName.Value,
                (byte)(int)questProgress.RawValue);

            if (FinishedEvent != null)
            {
                this.Fsm.Event(FinishedEvent);
            }
            Finish();
        }
    }
}
