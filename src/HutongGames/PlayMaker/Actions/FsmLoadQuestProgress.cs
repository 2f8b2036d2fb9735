/*
 * On entry, calls QuestManager.LoadQuestProgress, then sends FinishedEvent if one is set and
 * finishes in the same frame.
 */
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Klasa do loading stanów questów")]
    public class FsmLoadQuestProgress : FsmStateAction
    {
        [Tooltip("Event:ustawienie zostało ukończone")]
        public FsmEvent FinishedEvent;

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            QuestManager.LoadQuestProgress();
            // The event is optional; without it the action only finishes.
            if (FinishedEvent != null)
            {
                this.Fsm.Event(FinishedEvent);
            }
            Finish();
        }
    }
}
