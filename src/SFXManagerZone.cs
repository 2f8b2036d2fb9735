/*
 * Blends reverb zones by distance into an AudioReverbFilter and drives sounds and talk lines from
 * animation states and component activation. Enabled SFXManagerZone components register
 * themselves, and Evaluate adds each zone in range to static running sums weighted by nearness. A
 * zone flagged as default seeds those sums at full weight. SfxSelection is one configured sound
 * action with a chance and cooldown, routed to character, scene, particle or category sounds.
 * PlaySFX fires these on state enter, exit and normalized times, and uses an animator integer to
 * avoid replaying on re-entry. PlayTalk does the same for scene talk lines, and two small
 * components play once on enable.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using FX;
using SFX;
using UnityEngine.Audio;
using SolvaVo.FreeBlades;
using UnityEngine.SceneManagement;

public class SFXManagerZone : MonoBehaviour
{
    /// <summary>
    /// Holds only enabled, non-default zones. The default zone is kept apart in Default.
    /// </summary>
    public static HashSet<SFXManagerZone> Zones = new HashSet<SFXManagerZone>();
    /// <summary>
    /// Cached in OnEnable for non-default zones only, so Evaluate can read distances without
    /// calling GetComponent again.
    /// </summary>
    AudioReverbZone Zone;
    Transform Tr;
    public bool IsDefault;
    /// <summary>
    /// Set by the most recently enabled default-flagged zone. Its distance range is never used; it
    /// seeds every Evaluate at weight 1.
    /// </summary>
    static AudioReverbZone Default;

    /// <summary>
    /// The default path returns before caching Tr and Zone and before registering, so the default
    /// zone is never distance-tested.
    /// </summary>
    void OnEnable()
    {
        if (IsDefault)
        {
            Default = GetComponent<AudioReverbZone>();
            return;
        }
        Zone = GetComponent<AudioReverbZone>();
        Tr = transform;
        Zones.Add(this);
    }

    void OnDisable()
    {
        Zones.Remove(this);
    }

    /// <summary>
    /// Running weighted sums of every reverb parameter. Lerp is the total weight, used to divide
    /// the sums back into averages.
    /// </summary>
    struct ReverbValues
    {
        public float Room;
        public float RoomHF;
        public float RoomLF;
        public float DecayTime;
        public float DecayHfRatio;
        public float Reflections;
        public float ReflectionsDelay;
        public float Reverb;
        public float ReverbDelay;
        public float HfReference;
        public float LfReference;
        public float Diffusion;
        public float Density;

        public float Lerp;

        public void Reset()
        {
            Room = 0;
            RoomHF = 0;
            RoomLF = 0;
            DecayTime = 0;
            DecayHfRatio = 0;
            Reflections = 0;
            ReflectionsDelay = 0;
            Reverb = 0;
            ReverbDelay = 0;
            HfReference = 0;
            LfReference = 0;
            Diffusion = 0;
            Density = 0;
            Lerp = 0;
        }

        /// <summary>
        /// Seeds the sums with one zone's values at a total weight of exactly 1.
        /// </summary>
        public void SetDefault(AudioReverbZone Zone)
        {
            Room = Zone.room;
            RoomHF = Zone.roomHF;
            RoomLF = Zone.roomLF;
            DecayTime = Zone.decayTime;
            DecayHfRatio = Zone.decayHFRatio;
            Reflections = Zone.reflections;
            ReflectionsDelay = Zone.reflectionsDelay;
            Reverb = Zone.reverb;
            ReverbDelay = Zone.reverbDelay;
            HfReference = Zone.HFReference;
            LfReference = Zone.LFReference;
            Diffusion = Zone.diffusion;
            Density = Zone.density;
            Lerp = 1;
        }

        /// <summary>
        /// Adds a zone's parameters scaled by its weight and adds the weight to the total. A weight
        /// above 1 counts that zone more than a full zone.
        /// </summary>
        public void Blend(AudioReverbZone Zone, float lerp)
        {
            Room += Zone.room * lerp;
            RoomHF += Zone.roomHF * lerp;
            RoomLF += Zone.roomLF * lerp;
            DecayTime += Zone.decayTime * lerp;
            DecayHfRatio += Zone.decayHFRatio * lerp;
            Reflections += Zone.reflections * lerp;
            ReflectionsDelay += Zone.reflectionsDelay * lerp;
            Reverb += Zone.reverb * lerp;
            ReverbDelay += Zone.reverbDelay * lerp;
            HfReference += Zone.HFReference * lerp;
            LfReference += Zone.LFReference * lerp;
            Diffusion += Zone.diffusion * lerp;
            Density += Zone.density * lerp;
            Lerp += lerp;
        }

        public void Assign(AudioReverbFilter Filter)
        {
            // With no weight at all, the filter keeps its current values.
            if (Lerp <= 0)
                return;

            // Switching the preset to User lets the explicit parameter values below take effect.
            Filter.reverbPreset = AudioReverbPreset.User;
            // With a total weight of at least 1, which always holds when a default zone exists,
            // the filter gets the plain weighted average. For example, a default room of -1000 at
            // weight 1 plus a zone room of -2000 at weight 0.5 gives -2000 / 1.5 = -1333.3.
            if (Lerp >= 1)
            {
                Filter.room = Room / Lerp;
                Filter.roomHF = RoomHF / Lerp;
                Filter.roomLF = RoomLF / Lerp;
                Filter.decayTime = DecayTime / Lerp;
                Filter.decayHFRatio = DecayHfRatio / Lerp;
                Filter.reflectionsLevel = Reflections / Lerp;
                Filter.reflectionsDelay = ReflectionsDelay / Lerp;
                Filter.reverbLevel = Reverb / Lerp;
                Filter.reverbDelay = ReverbDelay / Lerp;
                Filter.hfReference = HfReference / Lerp;
                Filter.lfReference = LfReference / Lerp;
                Filter.diffusion = Diffusion / Lerp;
                Filter.density = Density / Lerp;
                return;
            }
            // With a total weight below 1 there is no default and only partial zones, so the
            // filter moves from its current value toward the average by the weight. For example, a
            // weight of 0.25, a filter room of -1000 and a zone room of -2000 give -1250. Each
            // further call at that spot closes another quarter of the gap.
            Filter.room = Mathf.Lerp(Filter.room, Room / Lerp, Lerp);
            Filter.roomHF = Mathf.Lerp(Filter.roomHF, RoomHF / Lerp, Lerp);
            Filter.roomLF = Mathf.Lerp(Filter.roomLF, RoomLF / Lerp, Lerp);
            Filter.decayTime = Mathf.Lerp(Filter.decayTime, DecayTime / Lerp, Lerp);
            Filter.decayHFRatio = Mathf.Lerp(Filter.decayHFRatio, DecayHfRatio / Lerp, Lerp);
            Filter.reflectionsLevel = Mathf.Lerp(Filter.reflectionsLevel, Reflections / Lerp, Lerp);
            Filter.reflectionsDelay = Mathf.Lerp(Filter.reflectionsDelay, ReflectionsDelay / Lerp, Lerp);
            Filter.reverbLevel = Mathf.Lerp(Filter.reverbLevel, Reverb / Lerp, Lerp);
            Filter.reverbDelay = Mathf.Lerp(Filter.reverbDelay, ReverbDelay / Lerp, Lerp);
            Filter.hfReference = Mathf.Lerp(Filter.hfReference, HfReference / Lerp, Lerp);
            Filter.lfReference = Mathf.Lerp(Filter.lfReference, LfReference / Lerp, Lerp);
            Filter.diffusion = Mathf.Lerp(Filter.diffusion, Diffusion / Lerp, Lerp);
            Filter.density = Mathf.Lerp(Filter.density, Density / Lerp, Lerp);
        }
    }

    /// <summary>
    /// Shared static scratch space for every Evaluate call. Each call either seeds it or clears it
    /// before the first blend, so values from an earlier call never leak in.
    /// </summary>
    static ReverbValues ReverbValuesHold;

    public static void Evaluate(AudioReverbFilter Filter, Vector3 WorldPosition)
    {
        var zoneEnumerator = Zones.GetEnumerator();
        bool hasValues = false;
        if (Default != null)
        {
            // The default zone seeds the sums with its own values at a weight of 1, so it is
            // blended with any zone in range like any other zone.
            ReverbValuesHold.SetDefault(Default);
            hasValues = true;
        }
        else
        {
            // With no default zone, the filter falls back to the Generic preset. It keeps that
            // preset when no zone is in range, because Assign is then skipped.
            Filter.reverbPreset = AudioReverbPreset.Generic;
        }
        while (zoneEnumerator.MoveNext())
        {
            var zone = zoneEnumerator.Current;
            var Distance = Vector3.Distance(zone.Tr.position, WorldPosition);
            // The test is strict, so a listener exactly at maxDistance gets nothing from that
            // zone.
            if (Distance < zone.Zone.maxDistance)
            {
                // Only reached when no default was seeded. It clears sums left over from the
                // previous call before the first blend.
                if (!hasValues)
                {
                    ReverbValuesHold.Reset();
                    hasValues = true;
                }
                // The weight is 1 at minDistance and falls linearly to 0 at maxDistance. With min
                // 2 and max 10, a distance of 6 gives 1 - 4/8 = 0.5. Inside minDistance the weight
                // goes above 1; a distance of 0 gives 1.25.
                var Lerp = 1 - ((Distance - zone.Zone.minDistance) / (zone.Zone.maxDistance - zone.Zone.minDistance));
                ReverbValuesHold.Blend(zone.Zone, Lerp);
            }
        }
        zoneEnumerator.Dispose();
        // If there is no default and no zone is in range, the filter keeps its current parameters.
        if (hasValues)
        {
            ReverbValuesHold.Assign(Filter);
        }
    }
}

/// <summary>
/// One configured sound action. LastPlayTime is private and not serialized, so the cooldown exists
/// only at runtime. Because this is a struct, the cooldown persists only when Play is called on a
/// stored field, not on a copy.
/// </summary>
[Serializable]
public struct SfxSelection
{
    public SFXManager.SfxType Type;
    public SFXManager.SfxFxType FxType;
    public int SfxId;
    public string SfxKey;
    public int Chance;
    public float TimeStep;
    private float LastPlayTime;
    public bool Active;
    public bool KillAllLoops;
    public bool SaveState;

    /// <summary>
    /// The defaults give a 100 percent chance, no cooldown and an active, start-type action.
    /// </summary>
    public SfxSelection(SFXManager.SfxType Type = SFXManager.SfxType.None)
    {
        this.Type = Type;
        FxType = SFXManager.SfxFxType.None;
        SfxId = 0;
        SfxKey = "";
        Chance = 100;
        TimeStep = 0;
        LastPlayTime = 0;
        Active = true;
        KillAllLoops = false;
        SaveState = false;
    }

    public void Play(Transform pivot, CharacterFxManager Parent)
    {
        // With no type, the only possible effect is killing the character's loops. Chance and
        // cooldown are not applied and not updated.
        if (Type == SFXManager.SfxType.None)
        {
            if (Parent == null)
            {
                return;
            }
            if (KillAllLoops)
            {
                Parent.KillAllLoopsSfx();
            }
            return;
        }
        // Random.Range with ints returns 0 to 99, so Chance 100 always plays, 0 never plays, and
        // 30 plays for draws 0 to 29, about 30 percent of the time.
        if (UnityEngine.Random.Range(0, 100) >= Chance)
        {
            return;
        }
        // LastPlayTime holds the earliest time of the next play, so calls before it are skipped.
        if (LastPlayTime > Time.time)
        {
            return;
        }
        if (Type == SFXManager.SfxType.CharacterSFX)
        {
            // A character sound needs the character's FX manager. Without one, the method returns
            // before the cooldown is updated.
            if (Parent == null)
            {
                return;
            }
            if (Active)
            {
                Parent.PlaySfx(SfxKey);
            }
            else
            {
                Parent.StopSfx(SfxKey);
            }
        }
        else if (Type == SFXManager.SfxType.SceneSFX)
        {
            // With a character FX manager, the started source is remembered per character.
            // Otherwise it goes into the global SFXManager memory, so it can still be stopped by
            // key later.
            if (Parent)
            {
                if (Active)
                {
                    var Source = SceneFxManager.PlaySfx(SfxKey, pivot);
                    if (Source)
                    {
                        Parent.AddToSceneSfxMemory(SfxKey, Source);
                    }
                }
                else
                {
                    Parent.StopSceneSFX(SfxKey);
                }
            }
            else
            {
                if (Active)
                {
                    var Source = SceneFxManager.PlaySfx(SfxKey, pivot);
                    if (Source)
                    {
                        SFXManager.AddToSceneSfxMemory(SfxKey, Source);
                    }
                }
                else
                {
                    SFXManager.StopSceneSFX(SfxKey);
                }
            }
        }
        else if (Type == SFXManager.SfxType.FX)
        {
            // Uses FxType instead of Type to pick the particle group. SfxId is 1-based, as in the
            // manager's wrappers.
            SFXManager.PlayFxSfx(FxType, SfxId, pivot);
        }
        else
        {
            SFXManager.PlaySfx(Type, SfxId, pivot);
        }
        // The cooldown starts only after a path that did not return early, including stop actions
        // where Active is false.
        LastPlayTime = Time.time + TimeStep;
    }
}

/// <summary>
/// Plays configured sounds when an animator state is entered, left, or passes set points of its
/// normalized time. It stores the current state's short name hash in an animator integer so that
/// re-entering the same state does not replay the enter sound.
/// </summary>
public class PlaySFX : StateMachineBehaviour
{
    /// <summary>
    /// The hash of the animator integer that records which state last played, or was saved by, a
    /// sound. The controller needs an integer parameter with this name.
    /// </summary>
    public static readonly int LastStateHash = GameCharacter.GetAnimatorParameterHash("LastStateHash");
    [Serializable]
    public class NormalizedTimeSfx
    {
        public bool Played;
        public float NormalizedTime = 0.2f;
        /// <summary>
        /// Defaults to no sound. Such entries are marked as played on entry and never fire.
        /// </summary>
        public SfxSelection TimeSfx = new SfxSelection(SFXManager.SfxType.None);
    }

    public bool IgnoreReEnterCheck;
    public SfxSelection EnterSfx;
    public SfxSelection ExitSfx;
    public NormalizedTimeSfx[] TimeSfxs = new NormalizedTimeSfx[0];

    GameObject Parent;
    int i;


    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        Parent = animator.gameObject;
        // A re-entry returns before the timed entries are reset, so timed sounds that already
        // fired in this state do not fire again.
        if (
            !IgnoreReEnterCheck && 
            animator.GetInteger(LastStateHash) == stateInfo.shortNameHash)
        {
            return;
        }
        // An action that only kills loops still counts as a sound to play here and marks the
        // state.
        if (EnterSfx.Type != SFXManager.SfxType.None || EnterSfx.KillAllLoops)
        {
            GetCharacterFxManager();
            EnterSfx.Play(animator.transform, cfm);

            animator.SetInteger(LastStateHash, stateInfo.shortNameHash);
        }
        else if(EnterSfx.SaveState)
        {
            animator.SetInteger(LastStateHash, stateInfo.shortNameHash);
        }
        for (i = 0; i < TimeSfxs.Length; i++)
        {
            // Every timed entry is re-armed for this entry into the state, except those with no
            // sound.
            TimeSfxs[i].Played = TimeSfxs[i].TimeSfx.Type == SFXManager.SfxType.None;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The mark is cleared only when the layer is now in a different state. A transition back
        // into the same state keeps it, so that re-entry stays silent.
        if (
            !IgnoreReEnterCheck && 
            animator.GetInteger(LastStateHash) == stateInfo.shortNameHash)
        {
            if (animator.GetCurrentAnimatorStateInfo(layerIndex).shortNameHash != stateInfo.shortNameHash)
            {
                animator.SetInteger(LastStateHash, 0);
            }
        }


        if (ExitSfx.Type != SFXManager.SfxType.None || ExitSfx.KillAllLoops)
        {
            Parent = animator.gameObject;
            GetCharacterFxManager();
            ExitSfx.Play(animator.transform, cfm);
        }
        else if (EnterSfx.SaveState)
        {
            animator.SetInteger(LastStateHash, stateInfo.shortNameHash);
        }
    }

    /// <summary>
    /// Each timed entry fires once per entry into the state, when the normalized time first reaches
    /// its threshold. Looping past 1 does not re-arm it.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (i = 0; i < TimeSfxs.Length; i++)
        {
            if (!TimeSfxs[i].Played && stateInfo.normalizedTime >= TimeSfxs[i].NormalizedTime)
            {
                Parent = animator.gameObject;
                TimeSfxs[i].Played = true;
                // Marks the state so a later re-entry counts as a repeat.
                animator.SetInteger(LastStateHash, stateInfo.shortNameHash);
                GetCharacterFxManager();
                TimeSfxs[i].TimeSfx.Play(animator.transform, cfm);
            }
        }
    }

    CharacterFxManager cfm;
    /// <summary>
    /// Refreshes cfm from the animated object, and leaves it null when that object has no
    /// CharacterFxManager. Callers ignore the return value and pass cfm on. SfxSelection.Play skips
    /// character sounds and stores scene sounds globally when cfm is null.
    /// </summary>
    bool GetCharacterFxManager()
    {
        if (Parent == null)
        {
            return false;
        }
        cfm = Parent.GetComponent<CharacterFxManager>();
        if (cfm == null)
        {
            var s = Parent.GetComponent<SkinCut>();
            if (s && s.IsCutPart)
            {
                return false;
            }
        }

        return cfm != null;
    }
}

/// <summary>
/// When enabled, sets the loop flag and makes sure an SFXManagerSource wraps AS, adding one if
/// needed. It then registers the source under AudioType and plays a random variant of Clip.
/// </summary>
public class PlaySFXClip : MonoBehaviour
{
    public SFXManagerClip Clip;
    public AudioSource AS;
    public SFXManagerSource Source;
    public SFXManager.AudioTypes AudioType;
    public bool loop;
    public void OnEnable()
    {
        AS.loop = loop;
        if (Source == null && AS!=null)
        {
            Source = gameObject.AddComponent<SFXManagerSource>();
        }
        Source.RegisterSource(AS, AudioType);
        if (Source)
        {
            Clip.PlayRandomClip(Source);
        }
    }

}

/// <summary>
/// Plays its selection each time it is enabled, with no character FX manager. Character sounds are
/// skipped, and scene sounds go into the global SFXManager memory.
/// </summary>
public class PlaySFXNow : MonoBehaviour
{
    public SfxSelection Sfx;
    public void OnEnable()
    {
        Sfx.Play(transform, null);
    }
}

/// <summary>
/// Triggers scene talk lines on state enter, on exit and at normalized times, for the character
/// found from the animator.
/// </summary>
public class PlayTalk : StateMachineBehaviour
{
    [Serializable]
    public class Config
    {
        [SceneTalkKey]
        public string key;
        [Range(0, 100)]
        public int Chance = 100;
        public TalkPriority priority;
        public float TimeStep;

        public Config()
        {
            Chance = 100;
            priority = TalkPriority.Bark;
            TimeStep = 0;
        }

        /// <summary>
        /// Nothing plays without a character or a key.
        /// </summary>
        public void Play(GameCharacter gameCharacter)
        {
            if (gameCharacter == null || string.IsNullOrEmpty(key))
            {
                return;
            }
            
            // A line plays when the random draw from 0 to 99 is below Chance. For example, Chance
            // 100 always passes and Chance 0 never does.
            if (Chance <= UnityEngine.Random.Range(0, 100))
            {
                return;
            }
            var talk = SceneTalkManager.GetTalk(gameCharacter);
            // A line plays when the character is silent, or when comparing the current talk's
            // priority with this one returns a positive value.
            if (talk == null || 0 < SceneTalkManager.ComparePriority(talk.priority,priority))
            {
                SceneTalkManager.Play(key, gameCharacter, priority);
            }
        }
    }

    [Serializable]
    public class NormalizedConfig
    {
        public bool Played;
        public float NormalizedTime = 0.2f;
        public Config Config = new Config();
    }

    public Config EnterConfig = new Config();
    public Config ExitConfig = new Config();
    public NormalizedConfig[] TimeConfigs = new NormalizedConfig[0];


    GameCharacter gameCharacter;
    public override void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        // The character is looked up once and cached. It comes from the animator's parent when
        // there is one, and otherwise from the FX manager's Gc. If that lookup finds nothing, it
        // is tried again on the next entry.
        if (gameCharacter == null)
        {
            if (animator != null && animator.transform.parent != null)
            {
                gameCharacter = animator.transform.parent.GetComponent<GameCharacter>();
            }
            else
            {
                var cfm = animator.GetComponent<CharacterFxManager>();
                if (cfm != null && cfm.Gc!=null)
                {
                    gameCharacter = cfm.Gc;
                }
            }
        }
        EnterConfig.Play(gameCharacter);

        // Re-arms every timed line for this entry. Unlike PlaySFX, there is no re-entry guard
        // here.
        for (int i = 0; i < TimeConfigs.Length; i++)
        {
            TimeConfigs[i].Played = false;
        }
    }

    public override void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        ExitConfig.Play(gameCharacter);
    }

    /// <summary>
    /// Each timed line fires once per entry, when the normalized time first reaches its threshold.
    /// </summary>
    public override void OnStateUpdate(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
    {
        for (int i = 0; i < TimeConfigs.Length; i++)
        {
            if (!TimeConfigs[i].Played && stateInfo.normalizedTime >= TimeConfigs[i].NormalizedTime)
            {
                TimeConfigs[i].Played = true;
                TimeConfigs[i].Config.Play(gameCharacter);
            }
        }
    }
}
