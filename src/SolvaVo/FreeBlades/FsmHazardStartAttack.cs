/*
 * A PlayMaker action that calls StartAttack with the anticipation and attack durations on the
 * target's IHazardGroup component when the state is entered, then finishes at once. A missing
 * object or component is skipped silently.
 */
namespace SolvaVo.FreeBlades
{
    using UnityEngine;
    using HutongGames.PlayMaker;
    using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

    [ActionCategory("Hazard")]
    [Tooltip("Odpala atak dla hazard")]
    public class FsmHazardStartAttack : FsmStateActionWithComment
    {

        [RequiredField]
        [Tooltip("game object z hazard")]
        public FsmOwnerDefault hazard;

        [Tooltip("anticipation time")]
        public FsmFloat anticipationTime;
        [Tooltip("attack time")]
        public FsmFloat attackTime;

        public override void Reset()
        {
            hazard = null;
        }

        public override void OnEnter()
        {
            var go = Fsm.GetOwnerDefaultTarget(hazard);
            if (go != null)
            {
                // The lookup goes through the IHazardGroup interface, so any component
                // implementing it receives the call.
                IHazardGroup hazardInterface = go.GetComponent<IHazardGroup>();
                if (hazardInterface != null)
                {
                    hazardInterface.StartAttack(anticipationTime.Value, attackTime.Value);
                }
            }
            // Finishes right away in every case, without waiting for the attack.
            Finish();
        }
    }

}
