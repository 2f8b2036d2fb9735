/*
 * A PlayMaker action that finds HazardGroup on the target when the state is entered and calls
 * StartAttack with the anticipation and attack durations. It then finishes at once. A missing
 * object or component is skipped, and no event is sent.
 */
namespace SolvaVo.FreeBlades
{
    using UnityEngine;
    using HutongGames.PlayMaker;
    using Tooltip = HutongGames.PlayMaker.TooltipAttribute;

    [ActionCategory("Hazard")]
    [Tooltip("Odpala atak dla hazard group")]
    public class FsmHazardGroupStartAttack : FsmStateActionWithComment
    {

        [RequiredField]
        [Tooltip("game object z hazard group")]
        public FsmOwnerDefault hazardGroup;

        [Tooltip("anticipation time")]
        public FsmFloat anticipationTime;
        [Tooltip("attack time")]
        public FsmFloat attackTime;

        /// <summary>
        /// Only the target is cleared; anticipationTime and attackTime keep their values.
        /// </summary>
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
                    hazardGroupComponent.StartAttack(anticipationTime.Value, attackTime.Value);
                }
            }
            // Finishes whether or not an attack was started, so the state never waits for the
            // attack to end.
            Finish();
        }
    }

}
