/*
 * An animator state behaviour that sends a distance-curve event for the animated object to both
 * StaticCutComponent and BirdGroup. It can fire once on entering the state, either at once or
 * after EnterDelay seconds of state time. It can also fire repeatedly while the object moves,
 * whenever it is more than UpdateMinDistance from where it last fired. LastPos is shared by both
 * paths, so the enter firing also resets the movement reference.
 */
using LANSALIX;
using UnityEngine;

public class StaticCutEvent : StateMachineBehaviour
{
    [System.Serializable]
    public class EventInstance
    {
        public StaticCutComponent.EventTypes EventType;
        public AnimationCurve DistanceCurve;
    }

    public EventInstance EventData;

    public float EnterDelay;

    public bool OnEnter;

    public bool OnUpdate;
    public float UpdateMinDistance = 0.5f;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // Cleared on each entry, so a delayed enter event fires once per entry.
        EnterPlayed = false;
        if (OnEnter && EnterDelay <= 0)
        {
            PlayOnEnter(animator);            
        }
    }

    Vector3 LastPos = Vector3.zero;

    bool EnterPlayed;

    void PlayOnEnter(Animator animator)
    {
        LastPos = animator.transform.position;
        StaticCutComponent.StartEvent(animator.gameObject, EventData.DistanceCurve, EventData.EventType);
        BirdGroup.StartEvent(animator.gameObject, EventData.DistanceCurve, EventData.EventType);
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        if (EnterDelay > 0)
        {
            // Computes seconds spent in the state. For example, a 2 s clip at normalizedTime 0.25
            // gives 0.5 s, and with EnterDelay 1 this returns early, which also holds back the
            // movement check.
            if (stateInfo.length * stateInfo.normalizedTime < EnterDelay)
                return;

            if (OnEnter && !EnterPlayed)
            {
                EnterPlayed = true;
                PlayOnEnter(animator);
            }
        }

        if (OnUpdate)
        {
            Vector3 Pos = animator.transform.position;

            // Compares squared lengths. With UpdateMinDistance 0.5, a move of 0.6 gives 0.36 >
            // 0.25 and fires.
            if ((LastPos - Pos).sqrMagnitude > UpdateMinDistance * UpdateMinDistance)
            {
                LastPos = Pos;

                StaticCutComponent.StartEvent(animator.gameObject, EventData.DistanceCurve, EventData.EventType);
                BirdGroup.StartEvent(animator.gameObject, EventData.DistanceCurve, EventData.EventType);
            }
        }
    }

}
