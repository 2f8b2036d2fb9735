/*
 * A PlayMaker action that calls StopAttack on the target's IHazardGroup component when the state
 * is entered, then finishes. A missing object or component is skipped, and no event is sent.
 */
namespace SolvaVo.FreeBlades
{
    using UnityEngine;
    using HutongGames.PlayMaker;
    using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

    [ActionCategory("Hazard")]
    [Tooltip("Odpala stop atak dla hazard")]
    public class FsmHazardStopAttack : FsmStateActionWithComment
    {

        [RequiredField]
        [Tooltip("game object z hazard")]
        public FsmOwnerDefault hazard;


        public override void Reset()
        {
            hazard = null;
        }

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(hazard);
            if (go != null)
            {
                // Looked up by interface, so the call reaches whichever component implements
                // IHazardGroup on the object.
                IHazardGroup hazardInterface = go.GetComponent<IHazardGroup>();
                if (hazardInterface != null)
                {
                    hazardInterface.StopAttack();
                }
            }
            Finish();
        }
    }

}
