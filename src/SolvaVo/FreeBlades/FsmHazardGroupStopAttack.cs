/*
 * A PlayMaker action that calls StopAttack on the HazardGroup of the target object when the state
 * is entered, then finishes. A missing object or component is skipped, and no event is sent.
 */
namespace SolvaVo.FreeBlades
{
    using UnityEngine;
    using HutongGames.PlayMaker;
    using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

    [ActionCategory("Hazard")]
    [Tooltip("Odpala stop atak dla hazard group")]
    public class FsmHazardGroupStopAttack : FsmStateActionWithComment
    {

        [RequiredField]
        [Tooltip("game object z hazard group")]
        public FsmOwnerDefault hazardGroup;


        public override void Reset()
        {
            hazardGroup = null;
        }

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(hazardGroup);
            if (go != null)
            {
                HazardGroup hazardGroupComponent = go.GetComponent<HazardGroup>();
                if (hazardGroupComponent != null)
                {
                    hazardGroupComponent.StopAttack();
                }
            }
            // Finishes in every case, including when no HazardGroup was found.
            Finish();
        }
    }

}
