/*
 * Waits IdleTime seconds of frame time and then finishes, sending FinishEvent if one is set; no AI
 * state is touched. OnEnter zeroes the timer, and OnUpdate adds Time.deltaTime each frame and
 * compares the total with IdleTime.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("Tylko czeka, nie updatuje żadnego stanu. Można więc używać dla dowolnego obiektu")]
    public class AiWait : FsmStateAction
    {
        [RequiredField]
        [Tooltip("czas waita")]
        public FsmFloat IdleTime;
        [Tooltip("odpala się jak minie IdleTime")]
        public FsmEvent FinishEvent;

        private float timer;

        public override void Reset()
        {
            this.IdleTime = 1f;
            this.FinishEvent = null;
        }

        public override void OnEnter()
        {
            // An IdleTime of zero or below ends the wait at once; for example, 0 fires FinishEvent
            // on entry with no update.
            if (this.IdleTime.Value <= 0f)
            {
                this.Fsm.Event(this.FinishEvent);
                this.Finish();
                return;
            }
            this.timer = 0f;
        }

        public override void OnUpdate()
        {
            this.timer += Time.deltaTime;
            // IdleTime is read again every frame, so changing the variable during the wait moves
            // the deadline.
            if (this.timer >= this.IdleTime.Value)
            {
                this.Finish();
                if (this.FinishEvent != null)
                {
                    this.Fsm.Event(this.FinishEvent);
                }
            }
        }
    }
}
