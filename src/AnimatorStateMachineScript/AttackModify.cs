/*
 * Drives the animator float "AttackModify" while this state runs: on entry it either resets it to
 * 0 or adopts its current value, then each update moves it by OverTime per second, clamped to
 * 0..1, and writes it back.
 */
using UnityEngine;

namespace AnimatorStateMachineScript {
    public class AttackModify : StateMachineBehaviour
    {
        public bool ResetOnEnter;
        public float OverTime;
        /// <summary>
        /// Local copy of the parameter. Updates add to this copy rather than rereading the animator
        /// each frame.
        /// </summary>
        float LastState;

        const string Parameter = "AttackModify";

        override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if(ResetOnEnter)
            {
                LastState = 0;
                animator.SetFloat(Parameter, LastState);
            }
            else
            {
                LastState = animator.GetFloat(Parameter);
            }
        }

        override public void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
            if (OverTime != 0)
            {
                // For example, OverTime 2 at 60 fps adds about 0.033 per frame, so 0 reaches 1 in
                // half a second; a negative OverTime counts down.
                LastState += OverTime * Time.deltaTime;
                LastState = Mathf.Clamp01(LastState);
                animator.SetFloat(Parameter, LastState);
            }
        }
    }
}
