/*
 * Holds the FSM in its state while the AI's player character is staggered and sends FinishEvent
 * once it no longer is. OnEnter caches the AiController and checks at once, so a character that is
 * not staggered finishes in the same frame. Otherwise OnUpdate repeats the check every frame
 * through CheckFinish.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("Czeka na zakonczenie staggera")]
    public class AiStaggerWait : FsmStateAction
    {
        protected SolvaVo.FreeBlades.AiController AiController;

        [RequiredField]
        [Tooltip("Event: postać nie jest już w staggerze")]
        public FsmEvent FinishEvent;

        public override void Reset()
        {
            this.FinishEvent = null;
        }

        public override void OnEnter()
        {
            this.AiController = Fsm.GameObject.GetComponent<SolvaVo.FreeBlades.AiController>();
            // With no AiController or no player there is nothing to wait for, so FinishEvent is sent at once.
            if (this.AiController == null || this.AiController.GetPlayer() == null)
            {
                this.Fsm.Event(this.FinishEvent);
                this.Finish();
                return;
            }
            this.CheckFinish();
        }

        bool IsFinished()
        {
            // The player is fetched from the controller on every check rather than cached, so each
            // frame reads the current character.
            return !this.AiController.GetPlayer().IsStagger();
        }
        
        /// <summary>
        /// Returns true when it has sent FinishEvent and finished; both callers ignore the result.
        /// </summary>
        bool CheckFinish()
        {
            if (IsFinished())
            {
                this.Fsm.Event(this.FinishEvent);
                this.Finish();
                return true;
            }

            return false;
        }

        public override void OnUpdate()
        {
            this.CheckFinish();
        }
    }

}
