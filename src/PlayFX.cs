/*
 * Animator state behaviour that fires one configured effect action per state entry. The action
 * runs either immediately on entry or once the state's normalized time reaches OnEnterDelay.
 * Ground-event types call the matching PlatformSampler method on the animated object, passing
 * OnEnterValue. CharacterFX, SceneFX and SceneDecal go through the character's
 * FX.CharacterFxManager and SceneFxManager, and None can stop all looping effects. Parent and cfm
 * are cached from the animator's GameObject, and OffsetPlayed records whether the action has
 * already run during the current entry.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

public class PlayFX : StateMachineBehaviour
{
    /// <summary>
    /// Order matters: Unity stores enum fields as their numeric value, and the ground events sit
    /// one above their FxManagerParticleLayer.GetOfId ids because None takes 0.
    /// </summary>
    public enum FxEventTypes
    {
        None,
        FootstepSmall,
        FootstepBig,
        Jump,
        JumpBig,
        Land,
        LandBig,
        Dash,
        Attack01,
        Attack02,
        Attack03,
        Attack04,
        Attack05,
        Attack06,
        Attack07,
        Attack08,
        Attack09,
        Attack10,
        KnockdownLandSmall,
        KnockdownLandBig,
        Extra01,
        Extra02,
        Extra03,
        Extra04,
        Extra05,
        Extra06,
        Extra07,
        Extra08,
        Extra09,
        Extra10,
        CharacterFX,
        SceneFX,
        SceneDecal,
    }

    public FxEventTypes OnEnterFx;
    [Tooltip("Vartość eventu animacji, definiuje jaki pivot wybrać z PlatformSampler")]
    public int OnEnterValue;
    [Tooltip("Normalizedtime animacji kiedy efekt zostanie uruchomiony")]
    public float OnEnterDelay;
    [Tooltip("Pivot dla FX z CharacterFxManager")]
    public int Pivot;
    public int FxId;
    public bool KillLoops;
    public string SceneFxKey;

    /// <summary>
    /// For CharacterFX and SceneFX, false turns the action into a stop of the named effect instead
    /// of a play.
    /// </summary>
    public bool Active = true;
    private GameObject Parent;
    private bool OffsetPlayed;
    /// <summary>
    /// Set by GetCharacterFxManager on each call; it may be null afterwards.
    /// </summary>
    private FX.CharacterFxManager cfm;

    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Parent = animator.gameObject;
        // Cleared on every entry so a delayed action can fire again on each visit to the state.
        OffsetPlayed = false;
        // A zero or negative delay plays right away. Play then sets OffsetPlayed, so OnStateUpdate
        // will not repeat it.
        if (OnEnterDelay <= 0)
        {
            Play(animator);
        }
    }

    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        float normalizedTime = stateInfo.normalizedTime;
        // While the layer is transitioning, the next state's normalized time replaces the one in
        // stateInfo.
        if (animator.IsInTransition(layerIndex))
        {
            normalizedTime = animator.GetNextAnimatorStateInfo(layerIndex).normalizedTime;
        }
        // For OnEnterDelay 0.4, the first update at or past 40% of the clip plays the action.
        // Normalized time keeps growing past 1 on loops, but OffsetPlayed blocks a second play
        // until the next entry.
        if (!OffsetPlayed)
        {
            if (normalizedTime >= OnEnterDelay)
            {
                Play(animator);
            }
        }
    }

    public void Play(Animator animator)
    {
        // Play is public and may run before OnStateEnter has set Parent, so it falls back to the
        // animator's object.
        if (Parent == null)
            Parent = animator.gameObject;
        OffsetPlayed = true;

        switch (OnEnterFx)
        {
            case FxEventTypes.FootstepSmall:
                // Ground cases fetch PlatformSampler afresh on every call and pass OnEnterValue
                // through unchanged.
                Parent.GetComponent<PlatformSampler>().RunFootstepManual(OnEnterValue);
                break;
            case FxEventTypes.FootstepBig:
                Parent.GetComponent<PlatformSampler>().RunFootstepManual(OnEnterValue);
                break;
            case FxEventTypes.Jump:
                Parent.GetComponent<PlatformSampler>().Jump(OnEnterValue);
                break;
            case FxEventTypes.JumpBig:
                Parent.GetComponent<PlatformSampler>().JumpBig(OnEnterValue);
                break;
            case FxEventTypes.Land:
                Parent.GetComponent<PlatformSampler>().Land(OnEnterValue);
                break;
            case FxEventTypes.LandBig:
                Parent.GetComponent<PlatformSampler>().LandBig(OnEnterValue);
                break;
            case FxEventTypes.Dash:
                Parent.GetComponent<PlatformSampler>().Dash(OnEnterValue);
                break;
            case FxEventTypes.Attack01:
                Parent.GetComponent<PlatformSampler>().Attack01(OnEnterValue);
                break;
            case FxEventTypes.Attack02:
                Parent.GetComponent<PlatformSampler>().Attack02(OnEnterValue);
                break;
            case FxEventTypes.Attack03:
                Parent.GetComponent<PlatformSampler>().Attack03(OnEnterValue);
                break;
            case FxEventTypes.Attack04:
                Parent.GetComponent<PlatformSampler>().Attack04(OnEnterValue);
                break;
            case FxEventTypes.Attack05:
                Parent.GetComponent<PlatformSampler>().Attack05(OnEnterValue);
                break;
            case FxEventTypes.Attack06:
                Parent.GetComponent<PlatformSampler>().Attack06(OnEnterValue);
                break;
            case FxEventTypes.Attack07:
                Parent.GetComponent<PlatformSampler>().Attack07(OnEnterValue);
                break;
            case FxEventTypes.Attack08:
                Parent.GetComponent<PlatformSampler>().Attack08(OnEnterValue);
                break;
            case FxEventTypes.Attack09:
                Parent.GetComponent<PlatformSampler>().Attack09(OnEnterValue);
                break;
            case FxEventTypes.Attack10:
                Parent.GetComponent<PlatformSampler>().Attack10(OnEnterValue);
                break;
            case FxEventTypes.KnockdownLandSmall:
                Parent.GetComponent<PlatformSampler>().Attack10(OnEnterValue);
                break;
            case FxEventTypes.KnockdownLandBig:
                Parent.GetComponent<PlatformSampler>().Attack10(OnEnterValue);
                break;
            case FxEventTypes.Extra01:
                Parent.GetComponent<PlatformSampler>().Extra01(OnEnterValue);
                break;
            case FxEventTypes.Extra02:
                Parent.GetComponent<PlatformSampler>().Extra02(OnEnterValue);
                break;
            case FxEventTypes.Extra03:
                Parent.GetComponent<PlatformSampler>().Extra03(OnEnterValue);
                break;
            case FxEventTypes.Extra04:
                Parent.GetComponent<PlatformSampler>().Extra04(OnEnterValue);
                break;
            case FxEventTypes.Extra05:
                Parent.GetComponent<PlatformSampler>().Extra05(OnEnterValue);
                break;
            case FxEventTypes.Extra06:
                Parent.GetComponent<PlatformSampler>().Extra06(OnEnterValue);
                break;
            case FxEventTypes.Extra07:
                Parent.GetComponent<PlatformSampler>().Extra07(OnEnterValue);
                break;
            case FxEventTypes.Extra08:
                Parent.GetComponent<PlatformSampler>().Extra08(OnEnterValue);
                break;
            case FxEventTypes.Extra09:
                Parent.GetComponent<PlatformSampler>().Extra09(OnEnterValue);
                break;
            case FxEventTypes.Extra10:
                Parent.GetComponent<PlatformSampler>().Extra10(OnEnterValue);
                break;
            case FxEventTypes.CharacterFX:
                // Acts only when the character has a CharacterFxManager; otherwise the event is
                // ignored.
                if (GetCharacterFxManager())
                {
                    if (Active)
                        cfm.PlayAtPivot(Pivot, FxId);
                    else
                        cfm.StopPlayedParticle(FxId, ParticleSystemStopBehavior.StopEmitting);
                }
                break;
            case FxEventTypes.SceneFX:
                if (GetCharacterFxManager())
                {
                    if (Active)
                    {
                        // An out-of-range Pivot is reset to 0, or to -1 when there are no pivots.
                        // The field itself is overwritten, so the change persists for later plays.
                        // For example, Pivot 5 with 3 pivots becomes 0, and with no pivots it
                        // becomes -1 and nothing plays. A negative Pivot set in the asset also
                        // plays nothing.
                        if (Pivot >= cfm.Pivots.Length) Pivot = cfm.Pivots.Length > 0 ? 0 : -1;

                        if (Pivot >= 0)
                        {
                            FX.ParticleData particle = SceneFxManager.Play(SceneFxKey, cfm.Pivots[Pivot]);
                            // Registers the returned particle with the manager under SceneFxKey,
                            // the same key that StopSceneFX receives when Active is false.
                            cfm.AddToSceneFxMemory(SceneFxKey, particle);
                        }
                    }
                    else
                    {
                        cfm.StopSceneFX(SceneFxKey);
                    }
                }
                break;
            case FxEventTypes.SceneDecal:
                if (GetCharacterFxManager())
                {
                    // Uses Pivot as stored, without the range adjustment that SceneFX applies.
                    SceneFxManager.PlayDecal(SceneFxKey, cfm.Pivots[Pivot]);
                }
                break;
            case FxEventTypes.None:
                // With None, KillLoops decides whether anything happens at all.
                if (KillLoops)
                {
                    if (GetCharacterFxManager())
                    {
                        cfm.KillAllLoops();
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Return true if character has CharacterFxManager. Also it seted it to local variable cfm
    /// </summary>
    private bool GetCharacterFxManager()
    {
        if (Parent == null) return false;
        // Overwrites cfm on each call, so a manager cached from another animator is never reused.
        cfm = Parent.GetComponent<FX.CharacterFxManager>();

        if (cfm == null)
        {
            SkinCut skinCut = Parent.GetComponent<SkinCut>();
            if (skinCut && skinCut.IsCutPart)
            {
                return false;
            }
        }

        return cfm != null;
        
    }
}
