/*
 * A sound-effect asset that picks a random clip and copies its volume, pitch, panning and 3D
 * settings onto an SFXManagerSource before playing it. With useVariants on, this asset only
 * forwards calls: its settings come from another SFXManagerClip, loaded asynchronously through the
 * english reference and reached via useClip. A load state per asset and the static
 * currentlyLoading flag allow only one LoadAsync started here at a time; extra requests go to
 * SFXManagerClipManager.StartLoading. Static sets track assets with a load or unload in flight and
 * assets loaded for a language, so SetLanguage can swap them and IsAllLoadingFinished can report
 * progress.
 */
using SolvaVo.AssetsManager;
using SolvaVo.FreeBlades;
using SFX;
using System;
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Gameplay/SFX/Clip")]
public class SFXManagerClip : ScriptableObject
{
    [Header("Variants")]
    public bool useVariants;
    public NetworkAudioClipAssetReference english;
    /// <summary>
    /// Array order matches GetLanguage: index 0 is English and index 1 is Japanese.
    /// </summary>
    public static readonly string[] Languages = new string[] { LANGUAGE_ENGLISH, LANGUAGE_JAPAN };
    /// <summary>
    /// Static, so one language is shared by every clip asset.
    /// </summary>
    private static languages language = languages.english;
    public enum languages
    {
        english,
        japan,
    }

    public const string LANGUAGE_ENGLISH = "English";
    public const string LANGUAGE_JAPAN = "日本語";

    [Header("Assets")]
    [Tooltip("Losowe klipy")]
    public AudioClip[] Clips;

    [Header("Subs")]
    [Tooltip("Napisy dla losowych clipów")]
    public Subtitles[] clipsSubtitles;

    [Header("Audio Source Settings")]

    [SerializeField]
    [Range(0, 1)]
    [Tooltip("Głośność odtwarzania klipu")]
    float Volume = 1;
    [SerializeField]
    [Range(-3, 3)]
    [Tooltip("Zmiana częstotliwości dzwięku (Default 1)")]
    float Pitch = 1;

    [SerializeField]
    [Tooltip("Czy ma wylosować pitch pomiędzy zwykłym, a maksymalnym")]
    bool RandomizePitch;


    [SerializeField]
    [Range(-3, 3)]
    [Tooltip("Dodatkowy parametr maksymalnej częstotliwości dzwięku (Default 1)")]
    float MaxPitch = 1;

    [SerializeField]
    [Range(-1, 1)]
    [Tooltip("Przesunięcie dzwięku w lewo / prawo")]
    float StereoPan = 0;

    [SerializeField]
    [Range(0, 1)]
    [Tooltip("2D / 3D")]
    float Spatial = 1;

    [SerializeField]
    [Range(0, 1.1f)]
    [Tooltip("Siła działania Reverb Zone")]
    float ReverbZoneMix = 1;

    [SerializeField]
    bool Loop;

    [Header("3D Sound Settings")]
    [SerializeField]
    [Tooltip("Modyfikacja częstotliwości dzwięku spowodowana przesunięciem w stosunku do źródła")]
    [Range(0, 5)]
    float DopplerLevel = 1;

    [SerializeField]
    [Tooltip("Rozciągnięcie kierunku dzwięku")]
    [Range(0, 360)]
    float Spread;
    [SerializeField]
    [Tooltip("Wygaszanie głośności w stosunku do dystansu od AudioListener")]
    AudioRolloffMode VolumeRolloff;
    [SerializeField]
    [Tooltip("Minimalny dystans, w którym głośność jest na maksymalnym poziomie")]
    float MinDistance = 1;
    [SerializeField]
    [Tooltip("Maksymalny dystans do którego głośność jest wygaszana do 0")]
    float MaxDistance = 500;
    [SerializeField]
    [Tooltip("Krzywa głośności dzwieku w stosunku do dystansu")]
    AnimationCurve CustomVolumeRolloff;


    [Header("Custom Playback")]
    [SerializeField]
    [Tooltip("Przerwa czasowa przed uruchomieniem dzwięku")]
    float Delay;
    [SerializeField]
    [Tooltip("Minimalny odstęp czasowy przed odtworzeniem ponownie tego klipu")]
    float TimeStep;
    [NonSerialized]
    float LastTime;
    [SerializeField]
    bool UnscaledDeltaTime;
    [SerializeField]
    [Tooltip("Czy source powinien poruszać się z pivotem")]
    bool MoveWithPivot;

    [SerializeField]
    [Tooltip("Dzwięk nie zostanie odpalony, jeśli w opcjach wyłączymy krew")]
    private bool isGore;

    [Serializable]
    public class Subtitles
    {
        public SceneTalkManager.SubtitlesConfig[] subtitles;

        public void Init()
        {
            if (subtitles != null)
            {
                for (int subtitleId = subtitles.Length - 1; subtitleId >= 0; subtitleId--)
                {
                    subtitles[subtitleId].Init();
                }
            }
        }
    }


    /// <summary>
    /// The asset whose clips and settings are actually used; it is this asset without variants or
    /// when a load returned null, and null between an unload and the next finished load.
    /// </summary>
    SFXManagerClip _useClip;
    loadStates _loadState;
    languages loadedlanguage;
    SFXManagerClip useClip
    {
        get
        {
            if(useVariants)
            {
                // The loop body only decrements the counter, so the wait ends after at most 1001
                // passes and may return null while a load or unload is still pending.
                int a = 1000;
                while(_loadState == loadStates.loading || _loadState == loadStates.unloading || _loadState == loadStates.reloading)//Oczekiwanie na załadowanie klipu w zależności od języka
                {
                    a--;
                    if (a < 0)
                        break;
                }
                return _useClip;
            }
            else
            {
                return this;
            }
        }
    }

    /// <summary>
    /// Awake and OnEnable both call LoadClip; a second call while loading returns early on the
    /// state check.
    /// </summary>
    private void Awake()
    {
        SFXManagerClipManager.Init();
        LoadClip();
    }

    private void OnEnable()
    {
        SFXManagerClipManager.Init();
        LoadClip();
    }

    private void OnDisable()
    {
        UnloadClip();
    }

    /// <summary>
    /// Returns the index into Languages: 1 for Japanese, otherwise 0.
    /// </summary>
    public static int GetLanguage()
    {
        if (language == languages.japan)
        {
            return 1;
        }
        return 0;
    }

    public static void SetLanguage(string value)
    {
        // Both branches choose English, so any value results in English, and the stored language
        // only changes if it was Japanese.
        languages setLanguage = languages.english;
        if (value == LANGUAGE_ENGLISH)
        {
            setLanguage = languages.english;
        }
        else
        {
            setLanguage = languages.english;
        }
        if (language != setLanguage)
        {
            language = setLanguage;
            foreach (var clip in PreloadedLanguageClips)
            {
                if (clip == null)
                    continue;
                if (clip.loadedlanguage != language)
                {
                    // This condition reduces to the loaded state; such clips are unloaded with
                    // reload set, so OnUnloaded loads them again in the new language.
                    if (clip._loadState != loadStates.loading && clip._loadState != loadStates.reloading && clip._loadState == loadStates.loaded)
                        clip.UnloadClip(true);
                }
            }
        }
    }

    /// <summary>
    /// Returns English only when the system language string equals it exactly; any other value
    /// gives the caller's default.
    /// </summary>
    public static string GetDefaultLanguage(string systemLanguage, string defaultLanguage)
    {
        if (systemLanguage == LANGUAGE_ENGLISH)
        {
            return LANGUAGE_ENGLISH;
        }
        return defaultLanguage;
    }
    /// <summary>
    /// Set when a LoadAsync starts here and cleared in OnLoaded, so at most one such load runs
    /// across all clips.
    /// </summary>
    public static bool currentlyLoading = false;
    /// <summary>
    /// Holds assets between a load or unload request and its final callback; a HashSet, so repeated
    /// adds on the reload path keep a single entry.
    /// </summary>
    static HashSet<SFXManagerClip> LoadingClips = new HashSet<SFXManagerClip>();

    /// <summary>
    /// Assets loaded for some language, walked by SetLanguage; entries leave only after a plain
    /// unload completes.
    /// </summary>
    static HashSet<SFXManagerClip> PreloadedLanguageClips = new HashSet<SFXManagerClip>();

    public static bool IsAllLoadingFinished()
    {
        return LoadingClips.Count == 0;
    }

    enum loadStates
    {
        none,
        loading,
        unloading,
        loaded,
        reloading,
    }
    void LoadClip()
    {
        // The states are handled in order: loading or reloading does nothing, unloading is turned
        // into reloading so OnUnloaded loads again, and loaded with a stale language or null clip
        // unloads with reload. Only none, or loaded and current, reaches a new load.
        if (useVariants)
        {
            if (_loadState == loadStates.loading || _loadState == loadStates.reloading)
                return;
            else if (_loadState == loadStates.unloading)
            {
                _loadState = loadStates.reloading;
                return;
            }
            else if (_loadState == loadStates.loaded && (loadedlanguage != language || _useClip == null))
            {
                UnloadClip(true);
                return;
            }
            LoadingClips.Add(this);
            _loadState = loadStates.loading;
            // Recording the language before the async load lets OnLoaded detect a language change
            // made while it ran.
            loadedlanguage = language;
            PreloadedLanguageClips.Add(this);
            if (!currentlyLoading)
            {
                currentlyLoading = true;
                // Only the english case exists, so only that reference starts a load.
                switch (loadedlanguage)
                {
                    case languages.english:
                        english.LoadAsync(OnLoaded);
                        break;
                }
            }
            else
            {
                // When a load is already running, this asset is handed to
                // SFXManagerClipManager.StartLoading instead of starting a second LoadAsync.
                SFXManagerClipManager.StartLoading(this);
            }
        }
        else
        {
            _useClip = this;
        }
    }

    /// <summary>
    /// Returns false without starting anything while another load runs; otherwise it claims the
    /// flag and returns true once the load for loadedlanguage has started.
    /// </summary>
    public bool LoadClipCoroutine()
    {
        if (currentlyLoading == true)
        {
            return false;
        }
        currentlyLoading = true;
        switch (loadedlanguage)
        {
            case languages.english:
                english.LoadAsync(OnLoaded);
                return true;
        }
        return false;
    }

    void OnLoaded(SFXManagerClip asset)
    {
        LoadingClips.Remove(this);
        // The shared flag is cleared first so the next load can start even if this result is
        // discarded.
        currentlyLoading = false;
        // If the language changed during the load, the result is thrown away and an unload with
        // reload fetches the right variant.
        if (loadedlanguage != language)
        {
            UnloadClip(true);
            return;
        }

        if (asset == null)
        {
            // A null result falls back to this asset's own clips and settings and returns to the
            // none state.
            _useClip = this;
            _loadState = loadStates.none;
            return;
        }
        
        _useClip = asset;
        // Init on the loaded asset prepares its subtitles, or starts its own load if it also uses
        // variants.
        _useClip.Init();
        _loadState = loadStates.loaded;
    }
    void UnloadClip(bool reload = false)
    {
        if (useVariants)
        {
            // Clearing _useClip at once makes the forwarding members return defaults until a new
            // load finishes.
            _useClip = null;
            _loadState = (reload) ? loadStates.reloading : loadStates.unloading;
            LoadingClips.Add(this);
            switch (loadedlanguage)
            {
                case languages.english:
                    english.UnloadAsync(OnUnloaded);
                    return;
            }
        }
    }
    void OnUnloaded()
    {
        // On the reload path, the asset stays in both static sets and a fresh load starts from the
        // none state.
        if (_loadState == loadStates.reloading)
        {
            _loadState = loadStates.none;
            LoadClip();
            return;
        }
        _loadState = loadStates.none;
        LoadingClips.Remove(this);;
        PreloadedLanguageClips.Remove(this);
        
    }

    public void Init()
    {
        // A variant front has no subtitles of its own to prepare, so it loads the variant instead.
        if (useVariants)
        {
            LoadClip();
        }
        else
        {
            if(clipsSubtitles != null)
            {
                for (int subtitleId = clipsSubtitles.Length - 1; subtitleId >= 0; subtitleId--)
                {
                    clipsSubtitles[subtitleId].Init();
                }
            }
        }
    }

    public Subtitles[] GetClipSubtitles()
    {
        if(useVariants)
        {
            if(useClip == null)
            {
                return null;
            }
            return useClip.clipsSubtitles;
        }
        return clipsSubtitles;
    }

    public bool IsMoveWithPivot
    {
        get
        {
            // Without variants useClip is this asset, so the null check only matters for variants
            // that are not yet loaded.
            if (useVariants && useClip == null)
                return false;
            return useClip.MoveWithPivot;
        }
    }

    public bool IsLoop
    {
        get
        {
            if (useVariants && useClip == null)
                return false;
            return useClip.Loop;
        }
    }
    /// <summary>
    /// The clock used by TimeStep; realtimeSinceStartup ignores Time.timeScale, while Time.time
    /// follows it.
    /// </summary>
    float RealTime
    {
        get
        {
            if (UnscaledDeltaTime)
                return Time.realtimeSinceStartup;
            else
                return Time.time;
        }
    }

    public float GetPitch(float Lerp)
    {
        // Gives a neutral pitch of 1 while a variant is not loaded. Otherwise it returns a random
        // value in [Pitch, MaxPitch], or a blend of the two; for example, Pitch 1, MaxPitch 2 and
        // Lerp 0.25 give 1.25.
        if (useVariants && useClip == null)
            return 1;
        if (RandomizePitch)
            return UnityEngine.Random.Range(useClip.Pitch, useClip.MaxPitch);
        return Mathf.Lerp(useClip.Pitch, useClip.MaxPitch, Lerp);
    }

    /// <summary>
    /// Returns randomId when it is below the subtitle count, else -1; for example, with 3 entries
    /// an id of 4 gives -1, as does an asset with no subtitle array.
    /// </summary>
    public int GetSubtitleId(int randomId)
    {
        if(clipsSubtitles != null)
        {
            if (randomId >= clipsSubtitles.Length)
            {
                return -1;
            }
            return randomId;
        }
        return -1;
    }

    #region Playback
    /// <summary>
    /// Odtwarza losowy klip zdefiniownay w tym asecie, zwraca długość wylosowanego klipu, jeśli 0, to nie wylosowano klipu
    /// </summary>
    public float PlayRandomClip(SFXManagerSource Source, float pitchChange = 0)
    {
        // This overload works like the one below but discards the chosen index.
        if (Source == null)
            return 0;
        int randomId;
        if (useVariants)
        {
            if (useClip == null)
                return 0;
            return useClip._PlayRandomClip(Source, out randomId, pitchChange);
        }
        else
        {
            return _PlayRandomClip(Source, out randomId, pitchChange);
        }
        
    }


    /// <summary>
    /// Odtwarza losowy klip zdefiniownay w tym asecie, zwraca długość wylosowanego klipu, jeśli 0, to nie wylosowano klipu
    /// </summary>
    public float PlayRandomClip(SFXManagerSource Source, out int randomId, float pitchChange = 0)
    {
        if (Source == null)
        {
            randomId = -1;
            return 0;
        }
            
        if (useVariants)
        {
            if (useClip == null)
            {
                randomId = -1;
                return 0;
            }
            // Forwarding to the loaded variant means its clips, settings and TimeStep timer are
            // used, not this asset's.
            return useClip._PlayRandomClip(Source, out randomId, pitchChange);
        }
        else
        {
            return _PlayRandomClip(Source, out randomId, pitchChange);
        }
    }

    float _PlayRandomClip(SFXManagerSource Source, out int randomId, float pitchChange = 0)
    {
        // The source is stopped and tagged with this asset before any early return, so a blocked
        // play still stops the previous sound.
        Source.StopIfNeeded();
        Source.LastPlayedClip = this;

        randomId = -1;
        
        // LastTime is the earliest time a replay is allowed. For example, with TimeStep 0.5 a play
        // at 10 sets 10.5; a call at 10.2 returns 0 and a call at 10.6 plays. If LastTime lies
        // more than 0.01 past now plus TimeStep, as when the clock has restarted lower, the block
        // is cleared.
        if (TimeStep > 0)
        {
            if (LastTime > RealTime)
            {
                if(LastTime - 0.01f > RealTime + TimeStep)
                {
                    LastTime = 0;
                }
                else
                {
                    return 0;
                }
            }
        }

        if (isGore && !Settings.Values.Gameplay_Blood)
        {
            return 0;
        }

        if (Clips.Length == 0)
        {
            return 0;
        }
        
        AudioClip lastClip = Source.clip;
        randomId = 0;
        int i = 0;
        bool gotRandomId = false;
        // Up to 20 random draws try to avoid repeating the clip already on the source. If all of
        // them match, the index steps to the next one modulo the count; with a single clip, (0 +
        // 1) % 1 keeps index 0.
        for(; i < 20; i++)
        {
            randomId = UnityEngine.Random.Range(0, Clips.Length);
            if (lastClip != Clips[randomId])
            {
                gotRandomId = true;
                break;
            }
        }

        if (!gotRandomId)
        {
            randomId = (randomId + 1) % Clips.Length;
        }
        

        Source.clip = Clips[randomId];
        // A null entry in Clips plays nothing and reports no clip chosen.
        if (Source.clip == null)
        {
            randomId = -1;
            return 0;
        }
        // The returned length is the clip's own length and does not account for pitch.
        float scale = Source.clip.length;

        Source.volume = Volume;
        Source.AS.pitch = GetPitch(pitchChange);
        Source.AS.loop = Loop;
        Source.AS.panStereo = StereoPan;
        Source.AS.spatialBlend = Spatial;
        Source.AS.reverbZoneMix = ReverbZoneMix;

        // 3D settings are applied only for a partly or fully spatial sound; a fully 2D sound
        // leaves the source's previous 3D values in place.
        if (Spatial > 0)
        {
            Source.AS.dopplerLevel = DopplerLevel;
            Source.AS.spread = Spread;
            Source.AS.rolloffMode = VolumeRolloff;
            Source.AS.minDistance = MinDistance;
            Source.AS.maxDistance = MaxDistance;
            if (VolumeRolloff == AudioRolloffMode.Custom)
                Source.AS.SetCustomCurve(AudioSourceCurveType.CustomRolloff, CustomVolumeRolloff);
        }

        if (Delay > 0)
            Source.PlayDelayed(Delay);
        else
        {
            Source.Play();
            // A looping sound with several clips starts InvokedUpdateLoop on the source every
            // 0.016 s; delayed playback does not start it.
            if (Loop && Clips.Length > 1)
            {
                Source.InvokeRepeating("InvokedUpdateLoop", 0.016f, 0.016f);
            }
        }
        
        // The replay window is measured from the moment of playing, on the same clock that
        // RealTime uses.
        if (TimeStep > 0)
            LastTime = RealTime + TimeStep;

        return scale;
    }

    /// <summary>
    /// Plays the given clip with every setting, including 3D ones whatever Spatial is, and returns
    /// its length; it skips the TimeStep, gore and variant checks.
    /// </summary>
    float PlayClip(SFXManagerSource Source, AudioClip audioClip, float pitchChange = 0)
    {
        Source.StopIfNeeded();
        Source.LastPlayedClip = this;

        Source.clip = audioClip;

        Source.volume = Volume;
        Source.AS.pitch = GetPitch(pitchChange);
        Source.AS.loop = Loop;
        Source.AS.panStereo = StereoPan;
        Source.AS.spatialBlend = Spatial;
        Source.AS.reverbZoneMix = ReverbZoneMix;
        Source.AS.dopplerLevel = DopplerLevel;
        Source.AS.spread = Spread;
        Source.AS.rolloffMode = VolumeRolloff;
        Source.AS.minDistance = MinDistance;
        Source.AS.maxDistance = MaxDistance;
        if (VolumeRolloff == AudioRolloffMode.Custom)
            Source.AS.SetCustomCurve(AudioSourceCurveType.CustomRolloff, CustomVolumeRolloff);

        if (Delay > 0)
            Source.PlayDelayed(Delay);
        else
            Source.Play();
        
        return Source.clip.length;
    }
    #endregion
}
