/*
 * PlayMaker FSM action that, on entering its state, gets the AiController on the FSM's GameObject,
 * asks its player whether it is idle, sends IdleEvent or NotIdleEvent to match, and finishes at
 * once. A missing controller or missing player counts as not idle.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using HutongGames.PlayMaker;
using Debug = UnityEngine.Debug;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("Zwraca czy postać jest w stanie idle")]
    public class AiIsIdle : FsmStateAction
    {
        [Tooltip("Event: postać jest w stanie idle")]
        public FsmEvent IdleEvent;
        [Tooltip("Event: postać nie jest")]
        public FsmEvent NotIdleEvent;

        AiController AiController;

        public override void Reset()
        {
            AiController = null;
        }

        /// <summary>
        /// An event slot left empty sends nothing, so the action simply finishes without a
        /// transition.
        /// </summary>
        void StartFsm(FsmEvent _event)
        {
            if (_event != null)
                Fsm.Event(_event);
        }

        public override void OnEnter()
        {
            AiController = Fsm.GameObject.GetComponent<AiController>();
            if (AiController != null && AiController.GetPlayer() != null)
            {
                if (AiController.GetPlayer().IsIdle())
                {
                    StartFsm(IdleEvent);
                }
                else
                {
                    StartFsm(NotIdleEvent);
                }
            }
            else
            {
                StartFsm(NotIdleEvent);
            }

            Finish();
        }
    }
}
