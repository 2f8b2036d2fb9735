/*
 * Starts the preload on entering and leaves the state through FinishedEvent once
 * PreloadableManager reports completion, either immediately in OnEnter or on a later frame from
 * OnUpdate.
 */
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Quest")]
    [Tooltip("Start preloadu i czekanie na koniec załadowania")]
    public class FsmInitPreloadables : FsmStateAction
    {
        private void FinishEvent()
        {
            this.Fsm.Event(this.FinishedEvent);
            this.Finish();
        }

        public override void OnEnter()
        {
            PreloadableManager.StartPreload();
            // Checking right after starting lets an already completed preload finish in the same
            // frame instead of waiting for the first update.
            if (this.IsPreloadFinished())
            {
                this.FinishEvent();
            }
        }

        public override void OnUpdate()
        {
            if (this.IsPreloadFinished())
            {
                this.FinishEvent();
            }
        }

        private bool IsPreloadFinished()
        {
           return PreloadableManager.IsPreloadFinished();
        }
        
        [Tooltip("Event ładowanie ukończone")] 
        public FsmEvent FinishedEvent;
    }
}
