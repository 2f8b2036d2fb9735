/*
 * On entry, calls QuestManager.ResetQuestProgress, sends FinishedEvent when one is assigned, and
 * finishes in the same frame.
 */
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Klasa do resetu stanów questów")]
    public class FsmResetQuestProgress : FsmStateAction
    {
        [Tooltip("Event:ustawienie zostało ukończone")]
        public FsmEvent FinishedEvent;

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            QuestManager.ResetQuestProgress();
            // The event is optional; leaving it empty only finishes the action.
            if (FinishedEvent != null)
            {
                this.Fsm.Event(FinishedEvent);
            }
            Finish();
        }
    }
}
