/*
 * PlayMaker FSM action that, on state entry, gets the AiController and tests whether the player's
 * cached ground position lies in the controller's attack area, measured from the controller's own
 * position. It sends NearEvent or FarEvent and finishes in the same call. No controller or no
 * player always yields FarEvent.
 */
using UnityEngine;
using SolvaVo.FreeBlades;
using HutongGames.PlayMaker;
using Debug = UnityEngine.Debug;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("AI")]
    [Tooltip("Zwraca czy jest w attack area")]
    public class AiIsInAttackArea : FsmStateAction
    {
        [Tooltip("Event: jest postac w attack area")]
        public FsmEvent NearEvent;
        [Tooltip("Event: nie ma postaci w attack area")]
        public FsmEvent FarEvent;

        AiController AiController;

        public override void Reset()
        {
            AiController = null;
        }

        void StartFsm(FsmEvent _event)
        {
            if (_event != null)
                Fsm.Event(_event);
        }

        public override void OnEnter()
        {
            AiController = Fsm.GameObject.GetComponent<AiController>();
            if (AiController != null)
            {
                // GetPlayer is checked first, so short-circuit evaluation keeps
                // GetCachedGroundPosition from being called on a missing player.
                if (AiController.GetPlayer() != null && AiController.IsInAttackArea(AiController.transform.position, AiController.GetPlayer().GetCachedGroundPosition(),0f, false))
                {
                    StartFsm(NearEvent);
                }
                else
                {
                    StartFsm(FarEvent);
                }
            }
            else
            {
                StartFsm(FarEvent);
            }

            Finish();
        }
    }
}
