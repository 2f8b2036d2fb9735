/*
 * Holds a per-scene table of named talks and plays them on talk targets, showing timed subtitles
 * while the audio runs. Play asks every registered manager, newest first, to start the key. The
 * manager that accepts it checks the target and the shared global talk mode, stops whatever the
 * target was saying, and creates a CurrentTalk, which starts its clip and raises the global mode.
 * Each manager's Update advances its own talks; a talk that ends lowers the global mode and is
 * dropped from both the manager's list and the static per-target map.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using SFX;
using System;
using UnityEngine.Rendering.VirtualTexturing;
using SolvaVo.FreeBlades;

/// <summary>
/// activation talks and displaying subtitles
/// </summary>
[PreferBinarySerialization]
public class SceneTalkManager : MonoBehaviour
{
    public SceneTalk[] talks = new SceneTalk[0];
    /// <summary>
    /// Built from talks in BakeDictionary, mapping each key to its array index; _Play uses it to
    /// find a talk.
    /// </summary>
    public Dictionary<string, int> indexDictionary;

    #region class
    [Serializable]
    public class SceneTalk
    {
        public string key;
        public SceneTalkConfig config;
    }

    [Serializable]
    public class SceneTalkConfig
    {
        public SFXManagerClip clipManaged;

        public void Init()
        {
            if (clipManaged != null)
            {
                clipManaged.Init();
            }
        }
    }

    [Serializable]
    public class SubtitlesConfig
    {
        public float time = 0;

        [Tooltip("jak 0 to trwa do kolejnego napisu, jak inne to tyle trwa")]
        public float length = 0;

        public string packId;
        public string textId;

        [NonSerialized]
        public int _packId;
        [NonSerialized]
        public int _textId;

        /// <summary>
        /// Resolves pack and text names to ids. When the pack is not found, _textId is left
        /// unchanged, and Run then shows an empty line because _packId is negative.
        /// </summary>
        public void Init()
        {
            _packId = MassText.GetPackId(packId, true);
            if (_packId < 0)
            {
                return;
            }

            _textId = MassText.GetTextId(_packId, textId, true);
        }
    }

    /// <summary>
    /// One playing talk on one target; the owning manager keeps it in its list, and the static map
    /// keys it by target.
    /// </summary>
    public class CurrentTalk
    {
        public int id;//id of talk
        public float timer;
        public SFXManagerSource audioSource;
        public int subtitleCount = 0;
        public int index;
        public SceneTalkManager manager;
        public TalkPriority priority;
        public ITalkTarget talkTarget;
        public int subtitleId;
        public float clipLength = 0;

        public CurrentTalk(int id, int index, SFXManagerSource audioSource, SceneTalkManager manager, ITalkTarget talkTarget, TalkPriority priority)
        {
            // Raised before the clip starts; only OneShot and Interrupt touch the global mode.
            if (priority == TalkPriority.OneShot)
            {
                StartGlobalTalkMode(TalkPriority.OneShot);
            }
            else if (priority == TalkPriority.Interrupt)
            {
                StartGlobalTalkMode(TalkPriority.Interrupt);
            }

            this.id = id;
            this.index = index;
            this.audioSource = audioSource;
            this.manager = manager;
            this.priority = priority;
            this.talkTarget = talkTarget;

            timer = 0.0f;
            subtitleCount = 0;
            subtitleId = -1;
            clipLength = 0;

            // subtitleId stays -1 when there is no managed clip, and Run then shows no subtitles.
            // clipLength is the length returned for the clip actually chosen and sets how long the
            // last subtitle lasts.
            if (manager.talks[index].config.clipManaged)
            {
                int clipId = -1;
                clipLength = manager.talks[index].config.clipManaged.PlayRandomClip(audioSource, out clipId, 0f);

                subtitleId = manager.talks[index].config.clipManaged.GetSubtitleId(clipId);
            }
            
            talkTarget.PlayTalk(this);
        }

        /// <summary>
        /// activate talks, returns false when the talk has finished and can be deleted
        /// </summary>
        /// <returns></returns>
        public bool Run(float time)
        {
            // A paused source freezes the talk: the timer is not advanced, so subtitles stay
            // aligned with the audio, and the talk is kept.
            if (audioSource && audioSource.IsPaused)
            {
                return true;
            }

            timer += time;

            if (subtitleId >= 0)
            {
                SFXManagerClip.Subtitles[] clipSubtitles = manager.talks[index].config.clipManaged.GetClipSubtitles();
                if (clipSubtitles != null)
                {
                    SubtitlesConfig[] subtitles = clipSubtitles[subtitleId].subtitles;

                    // At most one subtitle is shown per call, so several cues that are already due
                    // are shown on successive frames.
                    if ((subtitleCount < subtitles.Length) && (timer >= subtitles[subtitleCount].time))
                    {
                        int subtitlePackId = -1;
                        int subtitleTextId = -1;
                        if (!(subtitleCount >= subtitles.Length) &&
                            (subtitleCount >= 0))
                        {
                            subtitlePackId = subtitles[subtitleCount]._packId;
                            subtitleTextId = subtitles[subtitleCount]._textId;
                        }


                        float length = subtitles[subtitleCount].length;
                        // A length of 0 or less lasts until the next cue, or until the clip ends
                        // for the last one. For example, cues at 0 and 2.5 s in a 6 s clip, shown
                        // at timer 0.02 and 2.51, get 2.48 s and 3.49 s.
                        if (length <= 0)
                        {
                            if (subtitleCount >= subtitles.Length - 1)
                            {
                                length = clipLength - timer;
                            }
                            else
                            {
                                length = (subtitles[subtitleCount + 1].time - timer);
                            }
                        }

                        if ((subtitlePackId < 0) || (subtitleTextId < 0))
                        {
                            SubtitlesText.Show(talkTarget, audioSource, length, "");
                        }
                        else
                        {
                            SubtitlesText.Show(talkTarget, audioSource, length, MassText.Text(subtitlePackId, subtitleTextId));
                        }

                        subtitleCount++;
                    }
                }
            }

            // Ending releases the global mode while this talk is still in the per-target map, as
            // StopGlobalTalkMode's count needs; returning false makes RunTalk remove it.
            if (!audioSource || !audioSource.isPlaying)
            {
                if (priority == TalkPriority.OneShot)
                {
                    StopGlobalTalkMode(TalkPriority.OneShot);
                }
                else if (priority == TalkPriority.Interrupt)
                {
                    StopGlobalTalkMode(TalkPriority.Interrupt);
                }

                HudDialogueRenderer.StopRenderer(talkTarget);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stops the audio and clears subtitles but leaves the collections alone. StopTalk and
        /// StopAll remove the entries after calling this, and that order keeps the talk counted in
        /// StopGlobalTalkMode.
        /// </summary>
        public void Stop()
        {
            if (priority == TalkPriority.OneShot)
            {
                StopGlobalTalkMode(TalkPriority.OneShot);
            }
            else if (priority == TalkPriority.Interrupt)
            {
                StopGlobalTalkMode(TalkPriority.Interrupt);
            }

            if (audioSource)
            {
                audioSource.Stop(true);
            }

            SubtitlesText.Skip(talkTarget, audioSource);
            SubtitlesText.Hide(talkTarget);
        }
    }
    #endregion

    #region static
    public static List<SceneTalkManager> sceneTalkManagers = new List<SceneTalkManager>();
    private static TalkPriority globalTalkMode = TalkPriority.None;
    private static int currentIdCounter = 0;
    /// <summary>
    /// The mode only rises: starting a priority not greater than the current one leaves it
    /// unchanged, so the mode is the highest priority started since it was last cleared.
    /// </summary>
    public static void StartGlobalTalkMode(TalkPriority priority)
    {
        if (globalTalkMode < priority)
        {
            globalTalkMode = priority;
        }
    }

    /// <summary>
    /// Only a mode equal to the given priority is cleared, so a lower talk ending never clears a
    /// higher mode. The mode drops straight to None rather than to the next-highest talk still
    /// playing.
    /// </summary>
    public static void StopGlobalTalkMode(TalkPriority priority)
    {
        if (globalTalkMode == priority)
        {
            if (priority == TalkPriority.OneShot || priority == TalkPriority.Interrupt)
            {
                // The stopping talk is still in the map, so more than one means another still plays.
                int playing = 0;
                foreach (CurrentTalk talk in currentTargetTalks.Values)
                {
                    if (talk.priority == priority)
                    {
                        playing++;
                    }
                }

                if (playing > 1)
                {
                    return;
                }
            }

            globalTalkMode = TalkPriority.None;
        }
    }

    public static void ResetGlobalTalkMode()
    {
        if (globalTalkMode != TalkPriority.None)
        {
            globalTalkMode = TalkPriority.None;
        }
    }

    public static TalkPriority GetGlobalTalkMode()
    {
        return globalTalkMode;
    }

    public const int ID_INVALID = -1;

    /// <summary>
    /// Dictionary.Add throws on a duplicate or null key, so keys in talks must be unique and
    /// non-null; each config's clip is initialised here as well.
    /// </summary>
    public void BakeDictionary()
    {
        indexDictionary = new Dictionary<string, int>();
        for (int i = 0; i < talks.Length; i++)
        {
            indexDictionary.Add(talks[i].key, i);
            talks[i].config.Init();
        }
    }

    public void UnbakeDictionary()
    {
        if (indexDictionary != null)
        {
            indexDictionary.Clear();
        }
    }

    /// <summary>
    /// Baking on enable means a manager answers Play only while enabled; OnDisable stops its talks
    /// and empties the dictionary.
    /// </summary>
    void OnEnable()
    {
        BakeDictionary();

        if (!sceneTalkManagers.Contains(this))
        {
            sceneTalkManagers.Add(this);
        }
    }

    void OnDisable()
    {
        if (sceneTalkManagers.Contains(this))
        {
            sceneTalkManagers.Remove(this);
        }

        StopAll();

        UnbakeDictionary();
    }

    /// <summary>
    /// Searches from the most recently added manager backwards, so a key defined in several enabled
    /// managers plays from the latest one, and destroyed entries are skipped. The HUD renderer
    /// starts only for an accepted talk.
    /// </summary>
    public static int Play(string key, ITalkTarget talkTarget, TalkPriority priority)
    {
        int managersCount = sceneTalkManagers.Count;
        if (managersCount <= 0)
        {
            return ID_INVALID;
        }

        for (int i = managersCount - 1; i >= 0; i--)
        {
            if (sceneTalkManagers[i])
            {
                int talkID = sceneTalkManagers[i]._Play(key, talkTarget, priority);
                if (talkID != ID_INVALID)
                {
                    HudDialogueRenderer.StartRender(talkTarget);
                    return talkID;
                }
            }
        }

        return ID_INVALID;
    }

    /// <summary>
    /// Checks run in this order: target, key, target permission, audio source, then the global-mode
    /// rules for each priority. The first failure returns ID_INVALID without touching any playing
    /// talk.
    /// </summary>
    int _Play(string key, ITalkTarget talkTarget, TalkPriority priority)
    {
        if (talkTarget == null)
        {
            return ID_INVALID;
        }

        if (!indexDictionary.ContainsKey(key))
        {
            return ID_INVALID;
        }

        if (!talkTarget.CanTalkWithPriority(priority))
        {
            return ID_INVALID;
        }

        SFXManagerSource audioSource = talkTarget.GetTalkAudioSource();
        if (!audioSource)
        {
            return ID_INVALID;
        }

        //jeśli jest jakiś taki tryb globalny, to nie można grać innych kwestii niż w tym trybie
        TalkPriority gtm = GetGlobalTalkMode();
        switch (priority)
        {
            case TalkPriority.None:
                return ID_INVALID;

            // Barks never interrupt: any talk already on the target, even another bark, blocks
            // them.
            case TalkPriority.Bark:
                if (gtm == TalkPriority.Cutscene)
                {
                    return ID_INVALID;
                }

                if (GetTalk(talkTarget) != null)
                {
                    return ID_INVALID;
                }
                break;

            case TalkPriority.OneShot:
                // The limits 10, 15 and 20 in this switch compare the enum's integer values, so
                // they depend on how TalkPriority numbers its members.
                if ((int)gtm >= 10)
                {
                    return ID_INVALID;
                }
                break;

            case TalkPriority.Interrupt:
                {
                    //przerwania
                    if (gtm == TalkPriority.Cutscene)
                    {
                        return ID_INVALID;
                    }

                    // An Interrupt replaces the target's current talk unless that talk's priority
                    // value is 15 or more.
                    CurrentTalk talk = GetTalk(talkTarget);
                    if (talk != null)
                    {
                        if ((int)talk.priority >= 15)
                        {
                            return ID_INVALID;
                        }
                    }
                }
                break;

            case TalkPriority.Banter:
                //docinki
                if ((int)gtm > 20)
                {
                    return ID_INVALID;
                }
                break;
        }

        // The audio type is chosen from the mode read before this talk starts, so a talk that
        // itself raises the mode from None plays as SFX.
        if (gtm == TalkPriority.None)
        {
            audioSource.ChangeAudioType(SFXManager.AudioTypes.SFX);
        }
        else
        {
            audioSource.ChangeAudioType(SFXManager.AudioTypes.Voice);
        }

        // Ids come from one static counter, so they are unique across managers; a rejected call
        // uses none.
        int id = currentIdCounter++;

        CurrentTalk ct = AddTalk(id, indexDictionary[key], audioSource, talkTarget, priority);
        if (ct != null)
        {
            return ct.id;
        }

        return ID_INVALID;
    }

    /// <summary>
    /// Iterates backwards so RemoveAt does not skip entries, and stops each talk before it leaves
    /// the per-target map.
    /// </summary>
    void StopAll()
    {
        for (int i = currentTalks.Count - 1; i >= 0; i--)
        {
            currentTalks[i].Stop();

            currentTargetTalks.Remove(currentTalks[i].talkTarget);
            currentTalks.RemoveAt(i);
        }

        currentTalks.Clear();
    }

    CurrentTalk AddTalk(int id, int index, SFXManagerSource audioSource, ITalkTarget talkTarget, TalkPriority priority)
    {
        // Stopping first frees the target's key, since Dictionary.Add throws on duplicates. It
        // also drops the old talk from its own manager's list, which may belong to another
        // manager.
        StopTalk(talkTarget);

        CurrentTalk ct = new CurrentTalk(id, index, audioSource, this, talkTarget, priority);
        currentTalks.Add(ct);
        currentTargetTalks.Add(talkTarget, ct);

        return ct;
    }

    /// <summary>
    /// Works across managers through the static map; returns false when the target has no talk.
    /// </summary>
    public static bool StopTalk(ITalkTarget talkTarget)
    {
        if (currentTargetTalks.ContainsKey(talkTarget))
        {
            CurrentTalk ct = currentTargetTalks[talkTarget];
            ct.manager.currentTalks.Remove(currentTargetTalks[talkTarget]);
            ct.Stop();

            currentTargetTalks.Remove(talkTarget);
            return true;
        }

        return false;
    }

    public static CurrentTalk GetTalk(ITalkTarget talkTarget)
    {
        if (currentTargetTalks.ContainsKey(talkTarget))
        {
            return currentTargetTalks[talkTarget];
        }
        return null;
    }

    /// <summary>
    /// Returns priority2 minus priority1, so the result is positive when priority2 has the larger
    /// value and zero when they are equal.
    /// </summary>
    public static int ComparePriority(TalkPriority priority1, TalkPriority priority2)
    {
        return (int)priority2 - (int)priority1;
    }

    /// <summary>
    /// Shared by every manager, so one target holds at most one talk at a time across the scene.
    /// </summary>
    public static Dictionary<ITalkTarget, CurrentTalk> currentTargetTalks = new Dictionary<ITalkTarget, CurrentTalk>();

    List<CurrentTalk> currentTalks = new List<CurrentTalk>();

    /// <summary>
    /// run all activated talks
    /// </summary>
    void RunTalk(float time)
    {
        for (int i = currentTalks.Count - 1; i >= 0; i--)
        {
            if (!currentTalks[i].Run(time))
            {
                currentTargetTalks.Remove(currentTalks[i].talkTarget);
                currentTalks.RemoveAt(i);
            }
        }
    }

    void Update()
    {
        RunTalk(Time.deltaTime);
    }
    #endregion
}
