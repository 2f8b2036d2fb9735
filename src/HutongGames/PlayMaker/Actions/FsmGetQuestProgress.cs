/*
 * Turns a quest's stored progress code from QuestManager into one of four FSM events and finishes
 * at once. The restarting, running and finished codes each have their own event. The quest name
 * must be set; a null or empty name is reported as not started without asking QuestManager.
 */
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Klasa do sprawdzania stanu questa")]
    public class FsmGetQuestProgress : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Nazwa questu")]
        public FsmString questName;
        [RequiredField]
        [Tooltip("Event:quest nie został rozpoczęty")]
        public FsmEvent IsQuestNotStartedEvent;
        [RequiredField]
        [Tooltip("Event:quest jest restartowany")]
        public FsmEvent IsQuestRestartingEvent;
        [RequiredField]
        [Tooltip("Event:quest został rozpoczęty")]
        public FsmEvent IsQuestRunningEvent;
        [RequiredField]
        [Tooltip("Event:quest został ukończony")]
        public FsmEvent IsQuestFinishedEvent;

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            // Short-circuits before GetQuestProgress, so an unset name never reaches QuestManager.
            if (string.IsNullOrEmpty(questName.Value))
            {
                Fsm.Event(IsQuestNotStartedEvent);
                Finish();
                return;
            }
            int n = QuestManager.GetQuestProgress(questName.Value);
            switch(n)
            {
                case QuestManager.QUEST_RESTARTING:
                    Fsm.Event(IsQuestRestartingEvent);
                    break;
                case QuestManager.QUEST_RUNNING:
                    Fsm.Event(IsQuestRunningEvent);
                    break;
                case QuestManager.QUEST_FINISHED:
                    Fsm.Event(IsQuestFinishedEvent);
                    break;
                // Any code other than the three matched above, unknown values included, is
                // reported as not started.
                default:
                    Fsm.Event(IsQuestNotStartedEvent);
                    break;
            }
            Finish();
        }
    }
}
