/*
 * Copies the walking blend-tree direction and time parameters into the walk-stop parameters on an
 * animator state's enter, update or exit. Each of the three is switched on with an inspector flag
 * on the attached state.
 */
using UnityEngine;

/// <summary>
/// Handles StateMachine behaviour 
/// </summary>
public class DrillbotAnimatorParameters : StateMachineBehaviour
{
    /// <summary>
    /// Choose which state callbacks run the copy; any mix of the three may be on.
    /// </summary>
    public bool OnEnter;
    public bool OnUpdate;
    public bool OnExit;

    /// <summary>
    /// Parameter names are hashed once for the class, so each call passes ints rather than strings.
    /// </summary>
    private static readonly int WALK_DIRECTION_X = 
        Animator.StringToHash("walk_direction_x");
    private static readonly int WALK_DIRECTION_Z = 
        Animator.StringToHash("walk_direction_z");
    private static readonly int WALK_TIME =
        Animator.StringToHash("WalkTime");
    private static readonly int NORMALIZEDTIME =
        Animator.StringToHash("NormalizedTime");
    private static readonly int WALK_STOP_DIRECTION_X =
        Animator.StringToHash("walk_stop_x");
    private static readonly int WALK_STOP_DIRECTION_Z =
        Animator.StringToHash("walk_stop_z");
    private static readonly int WALK_STOP_TIME =
        Animator.StringToHash("walk_stop_time");

    public override void OnStateEnter(
        Animator animator, 
        AnimatorStateInfo stateInfo, 
        int layerIndex)
    {
        base.OnStateEnter(animator, stateInfo, layerIndex);

        if (OnEnter)
        {
            Transfer(animator, stateInfo);
        }
    }

    public override void OnStateUpdate(
        Animator animator,
        AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        base.OnStateUpdate(animator, stateInfo, layerIndex);

        if (OnUpdate)
        {
            Transfer(animator, stateInfo);
        }
    }

    public override void OnStateExit(
        Animator animator,
        AnimatorStateInfo stateInfo,
        int layerIndex)
    {
        base.OnStateExit(animator, stateInfo, layerIndex);

        if (OnExit)
        {
            Transfer(animator, stateInfo);
        }
    }

    /// <summary>
    /// Transws values from stopping walk blend tree
    /// to standing walk blend tree 
    /// </summary>
    private void Transfer(Animator animator, AnimatorStateInfo stateInfo)
    {
        // Only reads the walk values and writes the stop values; the walk parameters themselves
        // are never changed.
        animator.SetFloat(WALK_STOP_DIRECTION_X, animator.GetFloat(WALK_DIRECTION_X));
        animator.SetFloat(WALK_STOP_DIRECTION_Z, animator.GetFloat(WALK_DIRECTION_Z));
        animator.SetFloat(WALK_STOP_TIME, animator.GetFloat(WALK_TIME));
    }
}
