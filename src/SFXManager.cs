/*
 * Keeps one scene-wide audio manager that owns a pool of sound sources for each sound category and
 * plays clips into the first idle source. Static entry points such as PlaySfx, PlayFxSfx and
 * PlayAnimationEventSound check for the singleton, convert a 1-based clip id to an array index and
 * pass the call to a category group, which calls SFXManagerClip.PlayRandomClip. Footstep, buff and
 * scene-sound lookups use the same Instance. Volume settings are saved through ZalteVio and
 * multiplied by master and runtime multipliers. UpdateVolumes caches the results and pushes them
 * to every registered SFXManagerSource, MusicManager and MenuSounds. Awake must build the pools
 * before any sound can play.
 */
using SolvaVo.FreeBlades;
using BrataDor;
using BrataDor.Utils;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using SFX;
using FX;

public class SFXManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first Awake, and any later duplicate destroys its own GameObject. While it is
    /// null, every static play or lookup method returns early, except GetFootstepVolumeForId and
    /// GetSfxForId, which read it without a check.
    /// </summary>
    public static SFXManager Instance;

    [Header("Custom")]
    public Footsteps FootstepsSfx;
    /// <summary>
    /// Maps a scene sound key to the last source started for it, so the sound can be stopped by key
    /// later. A key holds one source at a time. The map is static, so it outlives the manager
    /// object.
    /// </summary>
    public static Dictionary<string, SFXManagerSource> PlayedSceneAudio = new Dictionary<string, SFXManagerSource>();

    #region Structures
    [HeaderAttribute("Attacks")]
    [Tooltip("Dzwięki machnięcia bronią")]
    public AudioclipGroup Woosh;
    [Tooltip("Dzwięki rozcinania bronią")]
    public AudioclipGroup Slash;
    [Tooltip("Dzwięki uderzenia broni o cel")]
    public AudioclipGroup Hit;
    [Tooltip("Dzwięki zablokowania ciosu")]
    public AudioclipGroup Guards;
    [Tooltip("Dzwięki odbicia ciosu")]
    public AudioclipGroup Parry;
    [Tooltip("Dzwięki zablokowania ciosu")]
    public AudioclipGroup GuardBreak;
    [Tooltip("Dzwięk ostrzegania przed atakiem")]
    public AudioclipGroup Indicator;
    [Tooltip("Dzwięk wypalania się szczątków przeciwników")]
    public AudioclipGroup Dissolve;
    [Tooltip("Dzwięki loop ładowania ciosu")]
    public AudioclipGroup Charge;

    [HeaderAttribute("Animation events")]
    [Tooltip("Dzwięki broni uruchamiane przez event animacji 'PlaySFXWeapon'")]
    public AudioclipGroup AnimWeapon;
    [Tooltip("Dzwięki knockdownów uruchamiane przez event animacji 'PlaySFXKnockdown'")]
    public AudioclipGroup AnimKnockdown;
    [Tooltip("Dzwięki knockdownów uruchamiane przez event animacji 'PlaySFXVoice'")]
    public AudioclipGroup AnimVoice;

    [HeaderAttribute("FX")]
    [Tooltip("Dzwięki broni odpalane przez particle")]
    public AudioclipGroup FxWeapon;
    [Tooltip("Dzwięki krwi odpalane przez particle")]
    public AudioclipGroup FxBloods;
    [Tooltip("Dzwięki rozbryzgów odpalane przez particle")]
    public AudioclipGroup FxLocomotion;
    [Tooltip("Dzwięki inne odpalane przez particle")]
    public AudioclipGroup FxCustom;

    [HeaderAttribute("Buffs")]
    public BuffsParticles Buffs;

    /// <summary>
    /// Each array is indexed directly by the id passed to the footstep lookups, with no range
    /// check. Callers must keep the id within the length of every material's array.
    /// </summary>
    [System.Serializable]
    public class Footsteps
    {
        public SFXManagerFootstep[] Dirt;
        public SFXManagerFootstep[] Grass;
        public SFXManagerFootstep[] Rock;
        public SFXManagerFootstep[] Wood;
        public SFXManagerFootstep[] Metal;
        public SFXManagerFootstep[] Water;
    }

    /// <summary>
    /// A fixed pool of sources for one sound category, plus the clip assets it can play. Every play
    /// method takes the first source that is not playing. When all sources are busy, the request is
    /// dropped and nothing is queued or cut off.
    /// </summary>
    [System.Serializable]
    public class AudioclipGroup
    {
        /// <summary>
        /// The constructor body runs after the field initializers, so a group created with new
        /// starts with 5 sources rather than the declared 3. Serialized inspector values then
        /// replace both.
        /// </summary>
        public AudioclipGroup()
        {
            ClipAssets = new SFXManagerClip[0];
            AvaiableSources = new SFXManagerSource[0];
            MaxAvaiableSources = 5;
            Output = null;
        }

        public AudioMixerGroup Output;
        [Tooltip("Typ dzwięku do zarządzania globalnego")]
        public AudioTypes AudioType;
        public SFXManagerClip[] ClipAssets = new SFXManagerClip[0];
        [HideInInspector]
        public SFXManagerSource[] AvaiableSources = new SFXManagerSource[0];
        /// <summary>
        /// This is the pool size, and so the most sounds of this group that can play at once.
        /// </summary>
        public int MaxAvaiableSources = 3;
        [Range(0, 256)]
        public int Priority = 128;

        /// <summary>
        /// Plays a clip passed in by the caller instead of one from ClipAssets. It never loops. If
        /// the clip moves with its pivot, the source is attached to parent so it follows it.
        /// </summary>
        public void PlayCustom(SFXManagerClip Clip, Transform parent)
        {
            for (int i = 0; i < AvaiableSources.Length; i++)
            {
                if (!AvaiableSources[i].isPlaying)
                {
                    AvaiableSources[i].loop = false;
                    AvaiableSources[i].transform.position = parent.position;
                    Clip.PlayRandomClip(AvaiableSources[i]);
                    if (Clip.IsMoveWithPivot)
                    {
                        AudioConnectToTransform.AddToSource(AvaiableSources[i], parent);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Works like PlayCustom, but uses the clip's own loop flag and returns the chosen source,
        /// or null when every source is busy. The caller can keep the source to stop it later, as
        /// the scene-sound memory does.
        /// </summary>
        public SFXManagerSource PlayCustomAsset(SFXManagerClip Clip, Transform parent)
        {
            for (int i = 0; i < AvaiableSources.Length; i++)
            {
                if (!AvaiableSources[i].isPlaying)
                {
                    AvaiableSources[i].loop = Clip.IsLoop;
                    AvaiableSources[i].transform.position = parent.position;
                    Clip.PlayRandomClip(AvaiableSources[i]);
                    if (Clip.IsMoveWithPivot)
                    {
                        AudioConnectToTransform.AddToSource(AvaiableSources[i], parent);
                    }
                    return AvaiableSources[i];
                }
            }
            return null;
        }

        /// <summary>
        /// The id here is 0-based. Only the upper bound is checked, so negative ids must be
        /// filtered out by the caller, as the static wrappers do. The source is only placed at the
        /// position and never follows anything.
        /// </summary>
        public void Play(int id, Vector3 position, float PitchLerp = 0f)
        {
            if (id >= ClipAssets.Length)
            {
                return;
            }

            for (int i = 0; i < AvaiableSources.Length; i++)
            {
                if (!AvaiableSources[i].isPlaying)
                {
                    AvaiableSources[i].loop = false;
                    AvaiableSources[i].transform.position = position;
                    ClipAssets[id].PlayRandomClip(AvaiableSources[i], PitchLerp);
                    return;
                }
            }
        }

        /// <summary>
        /// Same as the position overload, but it starts at parent's position and, for clips marked
        /// IsMoveWithPivot, stays attached to parent.
        /// </summary>
        public void Play(int id, Transform parent, float PitchLerp = 0f)
        {
            if (id >= ClipAssets.Length)
            {
                return;
            }

            for (int i = 0; i < AvaiableSources.Length; i++)
            {
                if (!AvaiableSources[i].isPlaying)
                {
                    AvaiableSources[i].loop = false;
                    AvaiableSources[i].transform.position = parent.position;
                    ClipAssets[id].PlayRandomClip(AvaiableSources[i], PitchLerp);
                    if (ClipAssets[id].IsMoveWithPivot)
                    {
                        AudioConnectToTransform.AddToSource(AvaiableSources[i], parent);
                    }
                    return;
                }
            }
        }

        /// <summary>
        /// Starts a looping clip and returns the pool index of the source as a handle for StopLoop.
        /// It returns -1 when there are no clips, the id is out of range, or every source is busy.
        /// </summary>
        public int PlayLoop(int id, Transform parent)
        {
            if (ClipAssets.Length == 0)
            {
                return -1;
            }

            if (id < 0)
            {
                return -1;
            }

            if (id >= ClipAssets.Length)
            {
                return -1;
            }

            for (int i = 0; i < AvaiableSources.Length; i++)
            {
                if (!AvaiableSources[i].isPlaying)
                {
                    AvaiableSources[i].loop = true;
                    AvaiableSources[i].transform.position = parent.position;
                    ClipAssets[id].PlayRandomClip(AvaiableSources[i]);
                    if (ClipAssets[id].IsMoveWithPivot)
                    {
                        AudioConnectToTransform.AddToSource(AvaiableSources[i], parent);
                    }
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// A handle of -1, which is what PlayLoop returns on failure, is ignored. Any other value
        /// is used directly as an index into the pool.
        /// </summary>
        public void StopLoop(int loopId)
        {
            if (loopId < 0)
            {
                return;
            }

            AvaiableSources[loopId].Stop(true);
        }

        /// <summary>
        /// Builds labels for an id popup. Entry 0 is "None", which matches the 1-based ids used by
        /// the static wrappers, where 0 plays nothing. Underscores become slashes, which Unity
        /// popups show as submenus; for example "Sword_Heavy" appears as Heavy under Sword. A
        /// missing asset at index 3 is labelled "Clip 3".
        /// </summary>
        public GUIContent[] GetAllNames()
        {
            GUIContent[] content = new GUIContent[ClipAssets.Length + 1];
            content[0] = new GUIContent("None");

            if (ClipAssets == null)
            {
                ClipAssets = new SFXManagerClip[0];
            }

            for (int i = 0; i < ClipAssets.Length; i++)
            {
                if (ClipAssets[i] == null)
                {
                    content[i + 1] = new GUIContent("Clip " + i);
                    continue;
                }
                content[i + 1] = new GUIContent(ClipAssets[i].name.Replace("_", "/"));
            }

            return content;

        }


        /// <summary>
        /// Rebuilds the pool. It removes the previous source components, then creates
        /// MaxAvaiableSources child objects under the singleton. Each gets a silent, non-looping
        /// AudioSource routed to Output, wrapped in an SFXManagerSource registered with this
        /// group's AudioType and left disabled. Instance must already be set, because the new
        /// objects are parented to it.
        /// </summary>
        public void Generate(string name)
        {
            if (AvaiableSources.Length != 0)
            {
                for (int i = 0; i < AvaiableSources.Length; i++)
                {
                    Destroy(AvaiableSources[i]);
                }
            }
            AvaiableSources = new SFXManagerSource[MaxAvaiableSources];
            for (int i = 0; i < AvaiableSources.Length; i++)
            {
                GameObject temp = new GameObject();
                temp.transform.SetParent(Instance.transform, false);
                AudioSource newSfxSource = temp.AddComponent<AudioSource>();
                newSfxSource.playOnAwake = false;
                newSfxSource.loop = false;
                newSfxSource.outputAudioMixerGroup = this.Output;

                AvaiableSources[i] = temp.AddComponent<SFXManagerSource>();
                AvaiableSources[i].RegisterSource(newSfxSource, AudioType);
                AvaiableSources[i].SetSourceEnabled(false);

            }
        }
    }

    /// <summary>
    /// Holds one sound config per buff type, returned by GetBuffEffectData. Group is the shared
    /// pool that is built in GenerateBuffSfx.
    /// </summary>
    [System.Serializable]
    public class BuffsParticles
    {
        public AudioclipGroup Group;
        public BuffSoundConfig Electric;
        public BuffSoundConfig Fire;
        public BuffSoundConfig Ice;
        public BuffSoundConfig Stone;
        public BuffSoundConfig Wind;
        public BuffSoundConfig Water;
        public BuffSoundConfig Poison;
        public BuffSoundConfig Daze;
        public BuffSoundConfig Overload;
        public BuffSoundConfig HP;
        public BuffSoundConfig ElectrifiedWeapon;
        public BuffSoundConfig Fortify;
        public BuffSoundConfig Haste;
        public BuffSoundConfig Overcharge;
        public BuffSoundConfig RageCharge;
        public BuffSoundConfig Granade;

        public BuffSoundConfig KinEaterNormal;
        public BuffSoundConfig KinEaterBlinded;
        public BuffSoundConfig KinEaterRage;
        public BuffSoundConfig KinEaterPoisoned;
        public BuffSoundConfig KinEaterDying;

        /// <summary>
        /// Indexed by the id argument of GetBuffEffectData, with no range check.
        /// </summary>
        public BuffSoundConfig[] HeavyAttack;
    }

    [System.Serializable]
    public class BuffSoundConfig
    {
        public SFXManagerClip[] BeginSfx;
        public SFXManagerClip[] EndSfx;
        public void PlayStart()
        {

        }

        public void PlayEnd()
        {
        }

        public void Generate()
        {

        }

        public void Play(CharacterFxManager cfm)
        {
        }

    }


    public enum FootstepGroups
    {
        PlayerWalk,
        PlayerRun
    }

    /// <summary>
    /// Chooses one of the four particle-driven groups in PlayFxSfx and PlayFxSfxAtPosition. None is
    /// rejected before the singleton is checked.
    /// </summary>
    public enum SfxFxType
    {
        None,
        Weapon,
        Bloods,
        Locomotion,
        Custom
    }

    /// <summary>
    /// Chooses the group in PlaySfx and PlaySfxAtPosition. FX, CharacterSFX and SceneSFX have no
    /// case there; SfxSelection.Play routes them instead. Any value without a case plays nothing.
    /// </summary>
    public enum SfxType
    {
        None,
        FX,
        Woosh,
        Slash,
        Hit,
        Guards,
        Parry,
        GuardBreak,
        Indicator,
        AnimWeapon,
        AnimKnockdown,
        AnimVoice,
        Dissolve,
        CharacterSFX,
        SceneSFX,
    }

    #endregion

    /// <summary>
    /// Instance is assigned before the pools are built, because Generate parents each new source
    /// under Instance.transform. The Charge group and the buff group get pools here too, even
    /// though no static wrapper routes to them.
    /// </summary>
    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;

            Woosh.Generate("Woosh");
            Slash.Generate("Slash");
            Hit.Generate("Hit");
            Guards.Generate("Guards");
            Parry.Generate("Parry");
            Indicator.Generate("Indicator");
            Dissolve.Generate("Dissolve");
            Charge.Generate("Charge");
            GuardBreak.Generate("GuardBreak");

            AnimWeapon.Generate("AnimWeapon");
            AnimKnockdown.Generate("AnimKnockdown");
            AnimVoice.Generate("AnimVoice");

            FxWeapon.Generate("FxWeapon");
            FxBloods.Generate("FxBloods");
            FxLocomotion.Generate("FxLocomotion");
            FxCustom.Generate("FxCustom");

            GenerateBuffSfx();
        }
        else
        {
            Destroy(gameObject);
        }
    }

    #region SFXmanager functions

    /// <summary>
    /// Picks the footstep array for the ground material and asks entry id for a clip, passing the
    /// run flag on. It returns null when there is no manager or the material is not one of the six
    /// handled.
    /// </summary>
    public static AudioClip GetFootstepForId(DynamicPlatform.MaterialType groundType, int id, bool Run)
    {
        if (Instance == null)
        {
            return null;
        }
        switch (groundType)
        {
            case DynamicPlatform.MaterialType.Dirt:
                return Instance.FootstepsSfx.Dirt[id].GetRandomAudioclip(Run);
            case DynamicPlatform.MaterialType.Grass:
                return Instance.FootstepsSfx.Grass[id].GetRandomAudioclip(Run);
            case DynamicPlatform.MaterialType.Rock:
                return Instance.FootstepsSfx.Rock[id].GetRandomAudioclip(Run);
            case DynamicPlatform.MaterialType.Wood:
                return Instance.FootstepsSfx.Wood[id].GetRandomAudioclip(Run);
            case DynamicPlatform.MaterialType.Metal:
                return Instance.FootstepsSfx.Metal[id].GetRandomAudioclip(Run);
            case DynamicPlatform.MaterialType.Water:
                return Instance.FootstepsSfx.Water[id].GetRandomAudioclip(Run);
        }
        return null;
    }
    /// <summary>
    /// Unlike the clip lookup, this reads Instance without a null check. For unhandled materials it
    /// returns 1, a neutral volume multiplier.
    /// </summary>
    public static float GetFootstepVolumeForId(DynamicPlatform.MaterialType groundType, int id, float RunLerp)
    {
        switch (groundType)
        {
            case DynamicPlatform.MaterialType.Dirt:
                return Instance.FootstepsSfx.Dirt[id].GetVolume(RunLerp);
            case DynamicPlatform.MaterialType.Grass:
                return Instance.FootstepsSfx.Grass[id].GetVolume(RunLerp);
            case DynamicPlatform.MaterialType.Rock:
                return Instance.FootstepsSfx.Rock[id].GetVolume(RunLerp);
            case DynamicPlatform.MaterialType.Wood:
                return Instance.FootstepsSfx.Wood[id].GetVolume(RunLerp);
            case DynamicPlatform.MaterialType.Metal:
                return Instance.FootstepsSfx.Metal[id].GetVolume(RunLerp);
            case DynamicPlatform.MaterialType.Water:
                return Instance.FootstepsSfx.Water[id].GetVolume(RunLerp);
        }
        return 1f;
    }

    //funcja zwraca pojedynczy dźwięk z podanego surface'a
    public static SFXManagerClip GetSfxForId(int FxType, DynamicPlatform.MaterialType groundType, int id)
    {
        // The id indexes the material's footstep array, and FxType is passed on to GetOfId
        // unchanged. An unhandled material gives null, which PlayAnimationEventSound treats as
        // nothing to play.
        switch (groundType)
        {
            case DynamicPlatform.MaterialType.Dirt:
                return Instance.FootstepsSfx.Dirt[id].GetOfId(FxType);
            case DynamicPlatform.MaterialType.Grass:
                return Instance.FootstepsSfx.Grass[id].GetOfId(FxType);
            case DynamicPlatform.MaterialType.Rock:
                return Instance.FootstepsSfx.Rock[id].GetOfId(FxType);
            case DynamicPlatform.MaterialType.Wood:
                return Instance.FootstepsSfx.Wood[id].GetOfId(FxType);
            case DynamicPlatform.MaterialType.Metal:
                return Instance.FootstepsSfx.Metal[id].GetOfId(FxType);
            case DynamicPlatform.MaterialType.Water:
                return Instance.FootstepsSfx.Water[id].GetOfId(FxType);
        }
        return null;
    }

    /// <summary>
    /// Plays through the FxLocomotion pool, so these sounds compete with particle locomotion sounds
    /// for the same sources.
    /// </summary>
    public static void PlayAnimationEventSound(int FxType, DynamicPlatform.MaterialType groundType, int id, Transform pivot)
    {
        if (Instance == null)
        {
            return;
        }
        SFXManagerClip temp = GetSfxForId(FxType, groundType, id);

        if (temp != null)
        {
            Instance.FxLocomotion.PlayCustom(temp, pivot);
        }
    }

    /// <summary>
    /// The id is 1-based, so 0 means "None", as in GetAllNames. The check comes before the
    /// singleton check, and the id is decremented once; for example, id 3 plays ClipAssets[2] of
    /// the chosen group.
    /// </summary>
    public static void PlaySfxAtPosition(SfxType ST, int id, Vector3 worldPosition, float PitchLerp = 0f)
    {
        if (id < 1)
        {
            return;
        }

        if (Instance == null)
        {
            return;
        }
        else
        {
            id -= 1;
            switch (ST)
            {
                default:
                    break;
                case SfxType.Woosh:
                    Instance.Woosh.Play(id, worldPosition, PitchLerp);
                    break;
                case SfxType.Slash:
                    Instance.Slash.Play(id, worldPosition, PitchLerp);
                    break;
                case SfxType.Hit:
                    Instance.Hit.Play(id, worldPosition, PitchLerp);
                    break;
                case SfxType.Guards:
                    Instance.Guards.Play(id, worldPosition, PitchLerp);
                    break;
                case SfxType.Parry:
                    Instance.Parry.Play(id, worldPosition, PitchLerp);
                    break;
                case SfxType.GuardBreak:
                    Instance.GuardBreak.Play(id, worldPosition, PitchLerp);
                    break;
                case SfxType.Indicator:
                    Instance.Indicator.Play(id, worldPosition, PitchLerp);
                    break;
                case SfxType.AnimWeapon:
                    Instance.AnimWeapon.Play(id, worldPosition, PitchLerp);
                    break;
                case SfxType.AnimKnockdown:
                    Instance.AnimKnockdown.Play(id, worldPosition, PitchLerp);
                    break;
                case SfxType.AnimVoice:
                    Instance.AnimVoice.Play(id, worldPosition, PitchLerp);
                    break;
                case SfxType.Dissolve:
                    Instance.Dissolve.Play(id, worldPosition, PitchLerp);
                    break;
            }
        }
    }

    /// <summary>
    /// Same 1-based id rule as PlaySfxAtPosition. The transform version lets clips marked
    /// IsMoveWithPivot follow parent after they start.
    /// </summary>
    public static void PlaySfx(SfxType ST, int id, Transform parent, float PitchLerp = 0f)
    {
        if (id < 1)
        {
            return;
        }

        if (Instance == null)
        {
            return;
        }
        else
        {
            id -= 1;
            switch (ST)
            {
                default:
                    break;
                case SfxType.Woosh:
                    Instance.Woosh.Play(id, parent, PitchLerp);
                    break;
                case SfxType.Slash:
                    Instance.Slash.Play(id, parent, PitchLerp);
                    break;
                case SfxType.Hit:
                    Instance.Hit.Play(id, parent, PitchLerp);
                    break;
                case SfxType.Guards:
                    Instance.Guards.Play(id, parent, PitchLerp);
                    break;
                case SfxType.Parry:
                    Instance.Parry.Play(id, parent, PitchLerp);
                    break;
                case SfxType.GuardBreak:
                    Instance.GuardBreak.Play(id, parent, PitchLerp);
                    break;
                case SfxType.Indicator:
                    Instance.Indicator.Play(id, parent, PitchLerp);
                    break;
                case SfxType.AnimWeapon:
                    Instance.AnimWeapon.Play(id, parent, PitchLerp);
                    break;
                case SfxType.AnimKnockdown:
                    Instance.AnimKnockdown.Play(id, parent, PitchLerp);
                    break;
                case SfxType.AnimVoice:
                    Instance.AnimVoice.Play(id, parent, PitchLerp);
                    break;
            }
        }
    }

    /// <summary>
    /// The id is 1-based, as in the other wrappers. No pitch argument is passed, so the groups use
    /// their default of 0.
    /// </summary>
    public static void PlayFxSfxAtPosition(SfxFxType ST, int id, Vector3 worldPosition)
    {
        if (id < 1)
        {
            return;
        }
        if (ST == SfxFxType.None)
        {
            return;
        }

        if (Instance == null)
        {
            return;
        }
        else
        {
            id -= 1;
            switch (ST)
            {
                default:
                    break;
                case SfxFxType.Weapon:
                    Instance.FxWeapon.Play(id, worldPosition);
                    break;
                case SfxFxType.Bloods:
                    Instance.FxBloods.Play(id, worldPosition);
                    break;
                case SfxFxType.Locomotion:
                    Instance.FxLocomotion.Play(id, worldPosition);
                    break;
                case SfxFxType.Custom:
                    Instance.FxCustom.Play(id, worldPosition);
                    break;
            }
        }
    }

    /// <summary>
    /// Same as PlayFxSfxAtPosition, except that it follows parent for clips marked IsMoveWithPivot.
    /// </summary>
    public static void PlayFxSfx(SfxFxType ST, int id, Transform parent)
    {
        if (id < 1)
        {
            return;
        }
        if (ST == SfxFxType.None)
        {
            return;
        }

        if (Instance == null)
        {
            return;
        }
        else
        {
            id -= 1;
            switch (ST)
            {
                default:
                    break;
                case SfxFxType.Weapon:
                    Instance.FxWeapon.Play(id, parent);
                    break;
                case SfxFxType.Bloods:
                    Instance.FxBloods.Play(id, parent);
                    break;
                case SfxFxType.Locomotion:
                    Instance.FxLocomotion.Play(id, parent);
                    break;
                case SfxFxType.Custom:
                    Instance.FxCustom.Play(id, parent);
                    break;
            }
        }
    }

    /// <summary>
    /// A null source is ignored. When the key is already stored, the old source is stopped only if
    /// it is still playing a loop. A loop would otherwise keep running with no handle left to stop
    /// it, while a one-shot is left to finish.
    /// </summary>
    public static void AddToSceneSfxMemory(string SceneFxKey, SFXManagerSource UsedAudio)
    {
        if (UsedAudio != null)
        {
            if (PlayedSceneAudio == null)
            {
                PlayedSceneAudio = new Dictionary<string, SFXManagerSource>();
            }

            if (PlayedSceneAudio.ContainsKey(SceneFxKey))
            {
                if (PlayedSceneAudio[SceneFxKey].isPlaying && PlayedSceneAudio[SceneFxKey].AS.loop)
                {
                    PlayedSceneAudio[SceneFxKey].Stop(true);
                }
                PlayedSceneAudio[SceneFxKey] = UsedAudio;
            }
            else
            {
                PlayedSceneAudio.Add(SceneFxKey, UsedAudio);
            }
        }
    }

    /// <summary>
    /// An unknown key does nothing. A known key is stopped and forgotten, so a second call with the
    /// same key does nothing.
    /// </summary>
    public static void StopSceneSFX(string SceneFxKey)
    {
        if (PlayedSceneAudio != null)
        {
            if (PlayedSceneAudio.ContainsKey(SceneFxKey))
            {
                PlayedSceneAudio[SceneFxKey].Stop(true);
                PlayedSceneAudio.Remove(SceneFxKey);
            }
        }
    }
    #endregion

    #region FX functions
    /// <summary>
    /// Builds the buff group's pool. Awake calls it last, after the other pools are built.
    /// </summary>
    void GenerateBuffSfx()
    {
        Buffs.Group.Generate("BuffSfx");
    }

    /// <summary>
    /// The id only matters for HeavyAttack, where it indexes the array. The method returns null
    /// when there is no manager or the buff type is not mapped.
    /// </summary>
    public static BuffSoundConfig GetBuffEffectData(FXManager.BuffTypes BuffType, int id = 0)
    {
        if (Instance == null)
        {
            return null;
        }
        switch (BuffType)
        {
            case FXManager.BuffTypes.Electric:
                return Instance.Buffs.Electric;
            case FXManager.BuffTypes.Fire:
                return Instance.Buffs.Fire;
            case FXManager.BuffTypes.Ice:
                return Instance.Buffs.Ice;
            case FXManager.BuffTypes.Stone:
                return Instance.Buffs.Stone;
            case FXManager.BuffTypes.Wind:
                return Instance.Buffs.Wind;
            case FXManager.BuffTypes.Water:
                return Instance.Buffs.Water;
            case FXManager.BuffTypes.Poison:
                return Instance.Buffs.Poison;
            case FXManager.BuffTypes.Daze:
                return Instance.Buffs.Daze;
            case FXManager.BuffTypes.Overload:
                return Instance.Buffs.Overload;
            case FXManager.BuffTypes.HP:
                return Instance.Buffs.HP;
            case FXManager.BuffTypes.ElectrifiedWeapon:
                return Instance.Buffs.ElectrifiedWeapon;
            case FXManager.BuffTypes.Fortify:
                return Instance.Buffs.Fortify;
            case FXManager.BuffTypes.Haste:
                return Instance.Buffs.Haste;
            case FXManager.BuffTypes.Overcharge:
                return Instance.Buffs.Overcharge;
            case FXManager.BuffTypes.RageCharge:
                return Instance.Buffs.RageCharge;
            case FXManager.BuffTypes.Granade:
                return Instance.Buffs.Granade;
            case FXManager.BuffTypes.KinEaterNormal:
                return Instance.Buffs.KinEaterNormal;
            case FXManager.BuffTypes.KinEaterBlinded:
                return Instance.Buffs.KinEaterBlinded;
            case FXManager.BuffTypes.KinEaterRage:
                return Instance.Buffs.KinEaterRage;
            case FXManager.BuffTypes.KinEaterPoisoned:
                return Instance.Buffs.KinEaterPoisoned;
            case FXManager.BuffTypes.KinEaterDying:
                return Instance.Buffs.KinEaterDying;
            case FXManager.BuffTypes.HeavyAttack:
                return Instance.Buffs.HeavyAttack[id];
            default:
                return null;
        }
    }
    #endregion

    #region Global Volume Handling
    /// <summary>
    /// Every source registered through RegisterSource. Volume pushes, pausing and stopping on
    /// return to menu all iterate this set, so a source that never registers is never updated by
    /// them.
    /// </summary>
    private static HashSet<SFXManagerSource> AllSources = new HashSet<SFXManagerSource>();
    /// <summary>
    /// Cached products from StoreVolumes. They stay at 1 until the first UpdateVolumes, which
    /// OnEnable triggers.
    /// </summary>
    private static float LastMusicVolume = 1f;
    private static float LastVoiceVolume = 1f;
    private static float LastUiVolume = 1f;
    private static float LastSfxVolume = 1f;

    public enum AudioTypes
    {
        SFX,
        Music,
        Voice,
        UI
    }

    /// <summary>
    /// Hooks the game-flow events, then computes volumes at once so cached values reflect saved
    /// settings before anything plays. OnDisable removes the same five handlers.
    /// </summary>
    void OnEnable()
    {
        GameFlowFsm.RegisterActionStartMenu(ReturnToMenu);
        GameFlowFsm.RegisterActionPauseGame(PauseSounds);
        GameFlowFsm.RegisterActionResumeGame(UnpauseSounds);
        GameFlowFsm.RegisterActionLoadGame(ResetSounds);
        GameFlowFsm.RegisterActionLoadingFinished(ResetSounds);
        UpdateVolumes();
    }

    void OnDisable()
    {
        GameFlowFsm.UnregisterActionStartMenu(ReturnToMenu);
        GameFlowFsm.UnregisterActionPauseGame(PauseSounds);
        GameFlowFsm.UnregisterActionResumeGame(UnpauseSounds);
        GameFlowFsm.UnregisterActionLoadGame(ResetSounds);
        GameFlowFsm.UnregisterActionLoadingFinished(ResetSounds);
    }

    /// <summary>
    /// The set is a HashSet, so registering a source twice keeps a single entry.
    /// </summary>
    public static void RegisterSource(SFXManagerSource source)
    {
        AllSources.Add(source);
    }

    public static void UnregisterSource(SFXManagerSource source)
    {
        AllSources.Remove(source);
    }

    /// <summary>
    /// Saved settings default to 1 when nothing is stored. Music volume comes from MusicManager
    /// instead of these keys.
    /// </summary>
    public static float GetMasterVolume() { return ZalteVio.GetFloat(MasterVolumeKey, 1f); }
    public static float GetSfxVolume() { return ZalteVio.GetFloat(SfxVolumeKey, 1f); }
    public static float GetVoiceVolume() { return ZalteVio.GetFloat(VoiceVolumeKey, 1f); }
    public static float GetUiVolume() { return ZalteVio.GetFloat(UiVolumeKey, 1f); }
    public static float GetMusicVolume() { return SFX.MusicManager.GetGlobalMusicVolume(); }

    /// <summary>
    /// A runtime multiplier, separate from the saved SFX setting and never saved. Setting it
    /// recomputes all volumes; for example, 0.5 here with a saved 0.8 and master 1 gives an SFX
    /// volume of 0.4.
    /// </summary>
    public static float SfxLocalVolume
    {
        get
        {
            return SfxVolume;
        }
        set
        {
            SfxVolume = value;
            UpdateVolumes();
        }
    }

    public static float UiLocalVolume
    {
        get
        {
            return UiVolume;
        }
        set
        {
            UiVolume = value;
            UpdateVolumes();
        }
    }

    public static float VoiceLocalVolume
    {
        get
        {
            return VoiceVolume;
        }
        set
        {
            VoiceVolume = value;
            UpdateVolumes();
        }
    }

    private const string MasterVolumeKey = "Volume_Master";
    private const string SfxVolumeKey = "Volume_SFX";
    private const string VoiceVolumeKey = "Volume_VOICE";
    private const string UiVolumeKey = "Volume_UI";

    /// <summary>
    /// Each setter saves the value and then pushes new volumes at once, so the change is heard
    /// without a restart.
    /// </summary>
    public static void SetMasterVolume(float newVolume)
    {
        ZalteVio.SetFloat(MasterVolumeKey, newVolume);
        UpdateVolumes();
    }
    public static void SetSfxVolume(float newVolume)
    {
        ZalteVio.SetFloat(SfxVolumeKey, newVolume);
        UpdateVolumes();
    }
    public static void SetVoiceVolume(float newVolume)
    {
        ZalteVio.SetFloat(VoiceVolumeKey, newVolume);
        UpdateVolumes();
    }
    public static void SetUiVolume(float newVolume)
    {
        ZalteVio.SetFloat(UiVolumeKey, newVolume);
        UpdateVolumes();
    }
    public static void SetMusicVolume(float newVolume)
    {
        SFX.MusicManager.SetGlobalMusicVolume(newVolume);
        UpdateVolumes();
    }

    /// <summary>
    /// The cache is refreshed before the sources are walked, so any read of the stored values
    /// during the walk already sees the new numbers.
    /// </summary>
    public static void UpdateVolumes()
    {
        StoreVolumes();

        foreach (var source in AllSources)
        {
            source.UpdateVolume(true);
        }

        SFX.MusicManager.UpdateVolumes();
        MenuSounds.UpdateVolumes();
    }

    static void StoreVolumes()
    {
        LastMusicVolume = VolumeByType(AudioTypes.Music);
        LastVoiceVolume = VolumeByType(AudioTypes.Voice);
        LastUiVolume = VolumeByType(AudioTypes.UI);
        LastSfxVolume = VolumeByType(AudioTypes.SFX);
    }


    /// <summary>
    /// With Stored set, it returns the cached products. Otherwise it computes the product from the
    /// saved setting, the master volume and the runtime multiplier. For example, Voice 0.5 with
    /// master 0.8 and runtime 1 gives 0.4. Music has no runtime multiplier, and SFX is the fallback
    /// for any other type.
    /// </summary>
    public static float VolumeByType(AudioTypes AudioType, bool Stored = false)
    {
        if (Stored)
        {
            switch (AudioType)
            {
                case AudioTypes.Music:
                    return LastMusicVolume;
                case AudioTypes.Voice:
                    return LastVoiceVolume;
                case AudioTypes.UI:
                    return LastUiVolume;
                default:
                    return LastSfxVolume;
            }
        }
        else
        {
            switch (AudioType)
            {
                case AudioTypes.Music:
                    return GetMusicVolume() * GetMasterVolume();
                case AudioTypes.Voice:
                    return GetVoiceVolume() * GetMasterVolume() * VoiceVolume;
                case AudioTypes.UI:
                    return GetUiVolume() * GetMasterVolume() * UiVolume;
                default:
                    return GetSfxVolume() * GetMasterVolume() * SfxVolume;
            }
        }
    }

    /// <summary>
    /// Resets the SFX multiplier, which itself triggers UpdateVolumes, then lets each registered
    /// source decide through StopIfNeeded whether to stop.
    /// </summary>
    public static void ReturnToMenu()
    {
        SfxLocalVolume = 1;
        foreach (var source in AllSources)
        {
            source.StopIfNeeded(true);
        }
    }

    /// <summary>
    /// Only Voice sources are paused. SFX, Music and UI sources keep playing during a pause, and
    /// UnpauseSounds resumes the same subset.
    /// </summary>
    public static void PauseSounds()
    {
        foreach (var source in AllSources)
        {
            if (source.RegisteredAudioType == AudioTypes.Voice)
            {
                source.Pause();
            }
        }
    }

    public static void UnpauseSounds()
    {
        foreach (var source in AllSources)
        {
            if (source.RegisteredAudioType == AudioTypes.Voice)
            {
                source.Unpause();
            }
        }
    }

    /// <summary>
    /// Acts only when Base is true. It resets the SFX multiplier and MusicManager.volume, but not
    /// the UI or Voice multipliers.
    /// </summary>
    public static void ResetSounds(bool Base)
    {
        if (Base)
        {
            SfxLocalVolume = 1;
            SFX.MusicManager.volume = 1;
        }
    }

    /// <summary>
    /// SFX, Voice and UI come from the cache. Music is read live from
    /// MusicManager.CurrentMusicVolume instead of the cached music product.
    /// </summary>
    public static float GlobalVolume(AudioTypes AudioType)
    {
        switch (AudioType)
        {
            case AudioTypes.SFX:
                return LastSfxVolume;
            case AudioTypes.Voice:
                return LastVoiceVolume;
            case AudioTypes.UI:
                return LastUiVolume;
            case AudioTypes.Music:
                return SFX.MusicManager.CurrentMusicVolume;
        }

        return 1;
    }

    /// <summary>
    /// Runtime multipliers. They start at 1, are not saved, and feed VolumeByType for SFX, UI and
    /// Voice.
    /// </summary>
    static float SfxVolume = 1;
    static float UiVolume = 1;
    static float VoiceVolume = 1;

    /// <summary>
    /// Recomputes volumes only if some multiplier actually changed, which avoids walking every
    /// source for nothing.
    /// </summary>
    public static void ResetLocalVolumes()
    {
        if (SfxVolume != 1 || UiVolume != 1 || VoiceVolume != 1)
        {
            SfxVolume = 1;
            UiVolume = 1;
            VoiceVolume = 1;
            UpdateVolumes();
        }
    }
    #endregion
}
