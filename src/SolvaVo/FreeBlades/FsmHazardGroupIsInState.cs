/*
 * A PlayMaker action that checks whether the HazardGroup component on the target object reports
 * being in the chosen Hazard.State, and sends SuccessEvent and finishes once it does. On entry, a
 * missing object or component sends FailEvent and finishes at once. A first check that fails sends
 * FailEvent when everyFrame is off; otherwise OnUpdate repeats the check every frame. OnEnter
 * caches the component, and OnUpdate reuses it through DoAction.
 */
namespace SolvaVo.FreeBlades
{
    using UnityEngine;
    using HutongGames.PlayMaker;
    using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

    [ActionCategory("Spawn Manager")]
    [Tooltip("Sprawdza czy hazard group jakiś element jest w danej grupie")]
    public class FsmHazardGroupIsInState : FsmStateActionWithComment
    {

        [RequiredField]
        [Tooltip("game object z hazard group")]
        public FsmOwnerDefault hazardGroup;

        [ObjectType(typeof(Hazard.State))]
        public FsmEnum state;

        [RequiredField]
        [Tooltip("odpala się jak wszyscy w danym stanie")]
        public FsmEvent SuccessEvent;

        [Tooltip("odpala się jak jakiś nie jest w danym stanie ale every frame jest disablowane")]
        public FsmEvent FailEvent;

        [Tooltip("Repeat every frame while the state is active.")]
        public bool everyFrame;

        /// <summary>
        /// Sends the event only when one is assigned, so the optional FailEvent can be left empty.
        /// </summary>
        private void StartFsm(FsmEvent _event)
        {
            if(_event != null)
                Fsm.Event(_event);
        }

        /// <summary>
        /// Polling every frame is the default; state keeps whatever value it had.
        /// </summary>
        public override void Reset()
        {
            hazardGroup = null;
            SuccessEvent = null;
            FailEvent = null;
            everyFrame = true;
        }

        

        /// <summary>
        /// Set in OnEnter and reused by every OnUpdate call; it stays null when the target has no
        /// HazardGroup.
        /// </summary>
        HazardGroup hazardGroupComponent;
        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(hazardGroup);
            if (go != null)
            {
                hazardGroupComponent = go.GetComponent<HazardGroup>();
                if (hazardGroupComponent != null)
                {
                    // Success on the first check ends the action before any per-frame polling
                    // starts.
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

            
            // Reached only when the component exists and the first check failed. With polling off,
            // this is the only check, so the failure is reported now. With polling on, the action
            // stays running and OnUpdate takes over.
            if (everyFrame == false)
            {
                StartFsm(FailEvent);
                Finish();
                return;
            }
        }

        
        /// <summary>
        /// Only success is reported here, so FailEvent is never sent while polling. The action
        /// waits with no event until the state matches.
        /// </summary>
        public override void OnUpdate()
        {
            if (DoAction())
            {
                StartFsm(SuccessEvent);
                Finish();
            }
        }

        /// <summary>
        /// The cast reads the enum picked in the editor as a Hazard.State, and HazardGroup decides
        /// what counts as being in that state.
        /// </summary>
        bool DoAction()
        {
            return hazardGroupComponent != null && hazardGroupComponent.IsInState((Hazard.State)state.Value);
        }
    }

}
