/*
 * PlayMaker action that, on state entry, asks ChickenCounter whether the global counter meets its
 * achievement condition. If it does, the action unlocks the achievement and sends Success;
 * otherwise it sends Failure. Both branches reset the global counter before sending their event,
 * so the counter starts over whichever way the state leaves.
 */
using UnityEngine;
using HutongGames.PlayMaker;

#region PlayMaker
#endregion PlayMaker

namespace SolvaVo.FreeBlades
{
    [ActionCategory("Level Flow")]
    [Tooltip("Sprawdza czy może odpalić bassana. Jak tak to odblokowuje tez achievement i odpala success. W obu przypadkach resetuje globalny counter chickenów")]
    public class FsmStartBassan : FsmStateAction
    {
        [RequiredField]
        [Tooltip("Bassan jest odblokowany i odblokowuje achievement dla niego")]
        public FsmEvent Success;
        [RequiredField]
        [Tooltip("Bassan jest zablokowany i jest wyłączany")]
        public FsmEvent Failure;

        /// <summary>
        /// Sends the event only when it is assigned; a null event is skipped.
        /// </summary>
        void StartFsm(FsmEvent _event)
        {
            if (_event != null)
            {
                Fsm.Event(_event);
            }
        }

        public override void OnEnter()
        {
            if (ChickenCounter.IsGlobalCounterAchievement())
            {
                ChickenCounter.UnlockAchievement();
                ChickenCounter.ResetGlobalCounter();
                StartFsm(Success);
            }
            else
            {
                ChickenCounter.ResetGlobalCounter();
                StartFsm(Failure);
            }

            Finish();
        }
    }
}
