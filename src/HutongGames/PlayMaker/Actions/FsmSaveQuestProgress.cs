/*
 * On entry, calls QuestManager.SaveQuestProgress, raises FinishedEvent if one is assigned, and
 * finishes at once.
 */
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Klasa do loading stanów questów")]
    public class FsmSaveQuestProgress : FsmStateAction
    {
        [Tooltip("Event:ustawienie zostało ukończone")]
        public FsmEvent FinishedEvent;

        // Code that runs on entering the state.
        public override void OnEnter()
        {
            QuestManager.SaveQuestProgress();
            // The event is optional; without it the action just finishes.
            if (FinishedEvent != null)
            {
                this.Fsm.Event(FinishedEvent);
            }
            Finish();
        }
    }
}
