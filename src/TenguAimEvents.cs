/*
 * Animator state behaviour that triggers IK.TenguAim actions on the animated object. PlayOnEnter
 * runs once per state entry, either immediately or when normalized time reaches OnEnterDelay, and
 * PlayOnExit runs when the state exits. During transitions the next state's normalized time is
 * used for the delay check.
 */
using SolvaVo.FreeBlades;
using UnityEngine;

public class TenguAimEvents : StateMachineBehaviour
{
    public enum TenguAimClips
    {
        None,
        Shoot,
        BurstStart,
        KillAllLoops,
        Reload,
    }
    [Tooltip("Normalizedtime animacji kiedy efekt zostanie uruchomiony")]
    public float OnEnterDelay;
    public TenguAimClips PlayOnEnter;
    public TenguAimClips PlayOnExit;
    private bool OffsetPlayed;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        OffsetPlayed = false;
        if (OnEnterDelay <= 0)
        {
           Play(animator, PlayOnEnter);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float normalizedTime = stateInfo.normalizedTime;
        if (animator.IsInTransition(layerIndex))
        {
            normalizedTime = animator.GetNextAnimatorStateInfo(layerIndex).normalizedTime;
        }
        if (!OffsetPlayed)
        {
            if (normalizedTime >= OnEnterDelay)
            {
                Play(animator, PlayOnEnter);
            }
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        OffsetPlayed = false;
        // The exit action also depends on OnEnterDelay: it plays only when the delay is zero or
        // negative.
        if (OnEnterDelay <= 0)
        {
            Play(animator, PlayOnExit);
        }
    }

    public void Play(Animator animator, TenguAimClips PlayClip)
    {
        // Set even for None, which does nothing, so a None enter action still counts as played.
        OffsetPlayed = true;

        switch (PlayClip)
        {
            case TenguAimClips.Shoot:
                // Each case looks up IK.TenguAim on the animator's GameObject at call time.
                animator.GetComponent<IK.TenguAim>().PlayShoot();
                break;
            case TenguAimClips.Reload:
                animator.GetComponent<IK.TenguAim>().PlayReload();
                break;
            case TenguAimClips.BurstStart:
                animator.GetComponent<IK.TenguAim>().StartBurst();
                break;
            case TenguAimClips.KillAllLoops:
                animator.GetComponent<IK.TenguAim>().StopLoops();
                break;
            default:
                break;
        }
    }
}
