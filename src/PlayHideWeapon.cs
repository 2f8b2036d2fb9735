/*
 * Animator state behaviour that hides the character's weapon when the state is entered, when it is
 * exited, and once at each configured normalized time. Every trigger goes through a Config, which
 * calls HideWeapon on the GameCharacter on the Animator's parent and then blocks repeats for
 * TimeStep seconds. Entry is skipped when the Animator's LastStateHash integer already equals this
 * state's hash, unless IgnoreReEnterCheck is set.
 */
using UnityEngine;
using SolvaVo.FreeBlades;

public class PlayHideWeapon : StateMachineBehaviour
{
    public static readonly int LastStateHash = GameCharacter.GetAnimatorParameterHash("LastStateHash");
    [System.Serializable]
    public class Config
    {
        public float TimeStep;
        float LastPlayTime;
        public void Play( GameCharacter gameCharacter )
        {
            if ( gameCharacter == null ) return;
            // LastPlayTime holds the next allowed time: with TimeStep 0.5, a play at 3.0 blocks
            // further calls until 3.5, while TimeStep 0 lets a second call in the same frame
            // through.
            if ( LastPlayTime > Time.time ) return;
            gameCharacter.HideWeapon();
            LastPlayTime = Time.time + TimeStep;
        }
    }
    [System.Serializable]
    public class NormalizedConfig
    {
        public bool Played = false;
        public float NormalizedTime = 0.2f;
        public Config Config = new Config();
    }
    GameCharacter gameCharacter;
    public bool IgnoreReEnterCheck = false;
    public Config EnterConfig = new Config();
    public Config ExitConfig = new Config();
    public NormalizedConfig[] TimeConfigs = new NormalizedConfig[0];
    // OnStateEnter is called when a transition starts and the state machine starts to evaluate this state
    public override void OnStateEnter( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        if ( gameCharacter == null )
        {
            gameCharacter = animator.transform.parent.GetComponent<GameCharacter>();
        }
        if ( !IgnoreReEnterCheck )
            if ( animator.GetInteger( LastStateHash ) == stateInfo.shortNameHash ) return;
        EnterConfig.Play( gameCharacter );
        // The hash is recorded only after an entry that played, so a direct re-entry of the same
        // state is skipped.
        animator.SetInteger( LastStateHash, stateInfo.shortNameHash );
    }

    // OnStateExit is called when a transition ends and the state machine finishes evaluating this state
    public override void OnStateExit( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        ExitConfig.Play( gameCharacter );
    }

    // OnStateUpdate is called on each Update frame between OnStateEnter and OnStateExit callbacks
    public override void OnStateUpdate( Animator animator, AnimatorStateInfo stateInfo, int layerIndex )
    {
        for ( int i = 0; i < TimeConfigs.Length; i++ )
        {
            // Played latches, so each entry fires at most once while the flag stays set.
            if ( !TimeConfigs[i].Played && stateInfo.normalizedTime >= TimeConfigs[i].NormalizedTime )
            {
                TimeConfigs[i].Played = true;
                TimeConfigs[i].Config.Play( gameCharacter );
            }
        }
    }
}
