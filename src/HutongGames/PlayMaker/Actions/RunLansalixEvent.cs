/*
 * Fires a one-shot event at EventPoint through StaticCutComponent, BirdGroup or both, chosen by
 * the StaticCut and Birds flags, passing the distance curve and EventType. It finishes in the same
 * frame. With both flags false, as after Reset, it only finishes.
 */
using UnityEngine;
using LANSALIX;

namespace HutongGames.PlayMaker.Actions
{

    [ActionCategory(ActionCategory.GameObject)]
    [Tooltip("Activates/deactivates a Game Object. Use this to hide/show areas, or enable/disable many Behaviours at once.")]
    public class RunLansalixEvent : FsmStateAction
    {
        [RequiredField]
        public GameObject EventPoint;
        /// <summary>
        /// Shared by both targets, so the bird event also receives a StaticCutComponent event type.
        /// </summary>
        public StaticCutComponent.EventTypes EventType;
        public FsmAnimationCurve DistanceCurve;
        public bool StaticCut;
        public bool Birds;

        public override void Reset()
        {
            StaticCut = false;
            Birds = false;
        }

        public override void OnEnter()
        {
            if (StaticCut)
            {
                StaticCutComponent.StartEvent(EventPoint.gameObject, DistanceCurve.curve, EventType);
            }

            if (Birds)
            {
                BirdGroup.StartEvent(EventPoint.gameObject, DistanceCurve.curve, EventType);
            }

            Finish();
        }
    }
}
