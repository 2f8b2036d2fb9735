/*
 * Plays camera shakes when an animator state is entered, when it is exited, and at set normalized
 * times within it. An Animator integer parameter stores the last entered state's hash, so
 * re-entering the same state skips the enter shake and the timed reset unless IgnoreReEnterCheck
 * is set. Each timed shake fires at most once per reset.
 */
using System;
using SolvaVo.FreeBlades;
using UnityEngine;

public class PlayCameraShake : StateMachineBehaviour
{
    [Serializable]
    public class NormalizedTimeShake
    {
        public bool Played;
        public float NormalizedTime = 0.2f;
        public CameraShakeConfig TimeShake = new CameraShakeConfig();
    }

    /// <summary>
    /// The re-enter check reads and writes the Animator integer parameter with this name.
    /// </summary>
    public static readonly int LastStateHash = GameCharacter.GetAnimatorParameterHash("LastStateHash");
    public bool IgnoreReEnterCheck;

    public CameraShakeConfig EnterShake = new CameraShakeConfig();
    public CameraShakeConfig ExitShake = new CameraShakeConfig();
    public NormalizedTimeShake[] TimeShakes = new NormalizedTimeShake[0];

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // prevent play double
        if (!IgnoreReEnterCheck && animator.GetInteger(LastStateHash) == stateInfo.shortNameHash) return;

        // Reset shake update
        foreach (var _timeShake in TimeShakes)
        {
            // Shakes with a negative id start out marked as played, so they never fire.
            _timeShake.Played = _timeShake.TimeShake.id < 0;
        }

        EnterShake.Shake(animator.transform);
        animator.SetInteger(LastStateHash, stateInfo.shortNameHash);
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The exit shake plays even when the enter check skipped the enter shake.
        ExitShake.Shake(animator.transform);
    }

    // OnStateUpdate is called at Update frequency of the animator controller.
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (var _i = 0; _i < TimeShakes.Length; _i++)
        {
            // With NormalizedTime 0.2, this fires on the first update past a fifth of the state;
            // normalizedTime keeps rising on loops, so it won't fire again.
            if (!TimeShakes[_i].Played && stateInfo.normalizedTime >= TimeShakes[_i].NormalizedTime)
            {
                TimeShakes[_i].Played = true;
                TimeShakes[_i].TimeShake.Shake(animator.transform);
            }
        }
    }

}
