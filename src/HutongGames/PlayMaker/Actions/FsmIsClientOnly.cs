/*
 * Branches the FSM on whether MassPartyManager reports this instance as client only, sending
 * SuccessEvent if so and FailedEvent otherwise. Both branches finish the action, so the check
 * settles on entry.
 */
using SolvaVo.Networking;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("Networking")]
    [Tooltip("Check if is client only for networking")]
	public class FsmIsClientOnly : FsmStateAction
	{
        [RequiredField]
        [Tooltip("odpala się gdy jest client only")]
        public FsmEvent SuccessEvent;

        [RequiredField]
        [Tooltip("odpala się gdy nie jest klient only")]
        public FsmEvent FailedEvent;

        public override void Reset()
        {
            SuccessEvent = null;
            FailedEvent = null;
        }

        /// <summary>
        /// Null events are skipped, so an unset event finishes without a transition.
        /// </summary>
        void StartFsm(FsmEvent _event)
        {
            if(_event != null)
            {
                Fsm.Event(_event);
            }
        }

        public override void OnEnter()
        {
            CheckProgress();
        }

        bool IsClientOnly()
        {
            return MassPartyManager.IsClientOnly();
        }

        void CheckProgress()
        {
            if (IsClientOnly())
            {
                StartFsm(SuccessEvent);
                Finish();
            }
            else
            {
                StartFsm(FailedEvent);
                Finish();
            }
        }

        /// <summary>
        /// Runs the same check per frame, with the same result handling as OnEnter.
        /// </summary>
        public override void OnUpdate()
        {
            CheckProgress();
        }
	}
}
