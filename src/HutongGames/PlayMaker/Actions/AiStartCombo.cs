/*
 * Ends at once on entry and sends FailEvent if one is set; SuccessEvent is never sent by this
 * code.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("WARNING: nie używać, aktualnie nie działa")]
    public class AiStartCombo : FsmStateAction
    {
        public FsmEvent SuccessEvent;
        public FsmEvent FailEvent;
        public FsmInt ComboNumber;
        public FsmInt ComboProbablity;

        public override void Reset()
        {
        }

        void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                Fsm.Event(_event);
            }
        }

        public override void OnEnter()
        {
            // StartFsm skips a null event, so with no FailEvent set the state finishes without a
            // transition.
            StartFsm(FailEvent);
            Finish();
        }
    }

}
