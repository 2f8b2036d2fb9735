/*
 * A PlayMaker action that compares the Hazard component's GetState() with the chosen Hazard.State,
 * and sends SuccessEvent and finishes on a match. On entry, a missing object or component sends
 * FailEvent at once. A first check that fails sends FailEvent when everyFrame is off; otherwise
 * OnUpdate repeats the check every frame. The component found in OnEnter is cached for OnUpdate.
 */
namespace SolvaVo.FreeBlades
{
    using UnityEngine;
    using HutongGames.PlayMaker;
    using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

    [ActionCategory("Spawn Manager")]
    [Tooltip("Sprawdza czy nie ma przeciwników")]
    public class FsmHazardIsInState : FsmStateActionWithComment
    {

        [RequiredField]
        [Tooltip("game object z hazardem")]
        public FsmOwnerDefault hazard;

        [ObjectType(typeof(Hazard.State))]
        public FsmEnum state;

        [RequiredField]
        [Tooltip("odpala się jak brak przeciwników")]
        public FsmEvent SuccessEvent;

        [Tooltip("odpala się jak są przeciwnicy ale every frame jest disablowane")]
        public FsmEvent FailEvent;

        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;

        /// <summary>
        /// The event is skipped when none is assigned, so FailEvent can stay empty.
        /// </summary>
        private void StartFsm(FsmEvent _event)
        {
            if(_event != null)
                Fsm.Event(_event);
        }

        /// <summary>
        /// Polling every frame is the default; state is not touched.
        /// </summary>
        public override void Reset()
        {
            hazard = null;
            SuccessEvent = null;
            FailEvent = null;
            everyFrame = true;
        }

        

        /// <summary>
        /// Set in OnEnter and read by DoAction on every frame; null when the target has no Hazard.
        /// </summary>
        Hazard hazardComponent;
        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(hazard);
            if (go != null)
            {
                hazardComponent = go.GetComponent<Hazard>();
                if (hazardComponent != null)
                {
                    if (DoAction())
                    {
                        StartFsm(SuccessEvent);
                        Finish();
                        return;
                    }
                }
                else
                {
                    StartFsm(FailEvent);
                    Finish();
                    return;
                }
            }
            else
            {
                StartFsm(FailEvent);
                Finish();
                return;
            }

            
            // Reached only when the Hazard exists and its state did not match. With polling off,
            // the failure is reported at once; with polling on, OnUpdate continues checking.
            if (everyFrame == false)
            {
                StartFsm(FailEvent);
                Finish();
                return;
            }
        }

        
        /// <summary>
        /// Only a match ends the action here, so FailEvent is never sent while polling.
        /// </summary>
        public override void OnUpdate()
        {
            if (DoAction())
            {
                StartFsm(SuccessEvent);
                Finish();
            }
        }

        bool DoAction()
        {
            // An exact equality test against the single chosen state, unlike the group version,
            // which delegates to IsInState.
            return hazardComponent != null && hazardComponent.GetState() == (Hazard.State)state.Value;
        }
    }

}
