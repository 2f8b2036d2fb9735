/*
 * Waits IdleTime seconds of frame time and then finishes, sending FinishEvent if one is set; no
 * spawning logic runs here. OnEnter resets the timer, and OnUpdate adds Time.deltaTime until the
 * timer reaches IdleTime.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("TODO: Spawnowanie przeciwnika. Aktualnie to zwykły idle nic nie robiący.")]
    public class AiSpawn : FsmStateAction
    {
        [RequiredField]
        public FsmFloat IdleTime;
        public FsmEvent FinishEvent;

        float timer;

        public override void Reset()
        {
            this.IdleTime = 1f;
            this.FinishEvent = null;
        }

        public override void OnEnter()
        {
            // A zero or negative IdleTime skips the wait and fires FinishEvent on entry.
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
            // Example: IdleTime 1 at 60 frames per second ends after about 60 updates.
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
