/*
 * A singleton that routes audio sources to mixer groups and plays MusicSet assets through
 * MusicChannel entries. PlayAsset either restarts the current channel or, with a crossfade length,
 * alternates between channel slots 0 and 1. The blend weights are then driven from outside through
 * CrossfadeLerp, which also fades out a stop begun by StopMusic. Update advances every channel
 * each frame so clips chain from the start section through the loops to the stop section. Music
 * volume is a product of a persisted setting, a runtime multiplier and each set's own volume,
 * while gameplay pitch, lowpass and volume go to exposed mixer parameters.
 */
using SolvaVo.Collections;
using BrataDor.Utils;
using UnityEngine;
using UnityEngine.Audio;

namespace SFX
{
    public class MusicManager : SingletonDestroyable<MusicManager>
    {
        public AudioMixer Mixer;

        public MusicChannel[] Channels;

        /// <summary>
        /// The slot currently playing; NextStep keeps it at 0 or 1.
        /// </summary>
        private int ChannelStep = 0;
        /// <summary>
        /// The slot being faded out; it stays -1 until the first crossfade.
        /// </summary>
        private int PreviousStep = -1;

        /// <summary>
        /// At most one of Crossfade and Stopping is set by PlayAsset or StopMusic, because
        /// RemoveCurrentCrossfade clears both before either is set.
        /// </summary>
        public bool Crossfade = false;
        public bool Stopping = false;

        public static AudioMixerGroup AUDIOMIXER_SFX { get; private set; }
        public static AudioMixerGroup AUDIOMIXER_VOICE { get; private set; }
        public static AudioMixerGroup AUDIOMIXER_UI { get; private set; }
        public static AudioMixerGroup AUDIOMIXER_MUSIC { get; private set; }

        /// <summary>
        /// Sources that registered before their mixer group was found; Awake drains this list.
        /// </summary>
        private static System.Collections.Generic.List<SFXManagerSource> SourcesToAudiomixer = new System.Collections.Generic.List<SFXManagerSource>(32);

        const string VolumeMusicSave = "VolumeMusic";
        private static bool MusicVolumeSet = false;
        /// <summary>
        /// The persisted user music level, written through ZalteVio; MusicVolume is the separate
        /// runtime multiplier exposed through the volume property.
        /// </summary>
        private static float SaveMusicVolume = 1.0f;
        private static float MusicVolume = 1.0f;

        [HeaderAttribute("Sound pitch")]
        public AnimationCurve GameplayPitch;
        public AnimationCurve MusicLowpass;

        public const string MIXER_MASTER_VOLUME = "MasterVolume";
        private const string MIXER_GAMEPLAY_PITCH = "GameplayPitch";
        private const string MIXER_MUSIC_LOWPASS = "MusicLowpasFreq";
        private const string MIXER_GAMEPLAY_VOLUME = "GameplayVolume";

        /// <summary>
        /// Linear level from 0 to 1, converted to decibels before it is sent to the mixer.
        /// </summary>
        private static float GameplayVolume = 0.0f;

        /// <summary>
        /// After the mixer groups are resolved, queued sources are reconnected. The list is copied
        /// and cleared first because ConnectAudiomixer may add a source back while the list is
        /// being iterated. FindMatchingGroups(...)[0] throws if a path has no match.
        /// </summary>
        public override void Awake()
        {
            base.Awake();

            UpdateGameplayVolume();

            GetGlobalMusicVolume();

            AUDIOMIXER_UI = Mixer.FindMatchingGroups("Master/UI")[0];
            AUDIOMIXER_MUSIC = Mixer.FindMatchingGroups("Master/UI")[0];
            AUDIOMIXER_VOICE = Mixer.FindMatchingGroups("Master/Voice")[0];
            AUDIOMIXER_SFX = Mixer.FindMatchingGroups("Master/Gameplay/SFX")[0];

            if (SourcesToAudiomixer.Count > 0)
            {
                var array = SourcesToAudiomixer.ToArray();
                SourcesToAudiomixer.Clear();

                for (int i = 0; i < array.Length; i++)
                {
                    ConnectAudiomixer(array[i]);
                }
            }
        }

        /// <summary>
        /// Sources whose AS is null are ignored. Audio types other than UI, Music and Voice go to
        /// the SFX group. If the target group has not been resolved yet, the source is queued and
        /// connected on the next Awake.
        /// </summary>
        public static void ConnectAudiomixer(SFXManagerSource source)
        {
            if (source.AS == null)
                return;

            switch (source.RegisteredAudioType)
            {
                case SFXManager.AudioTypes.UI:
                    if (AUDIOMIXER_UI == null)
                    {
                        SourcesToAudiomixer.Add(source);
                        return;
                    }

                    source.AS.outputAudioMixerGroup = AUDIOMIXER_UI;

                    break;
                case SFXManager.AudioTypes.Music:
                    if (AUDIOMIXER_MUSIC == null)
                    {
                        SourcesToAudiomixer.Add(source);
                        return;
                    }

                    source.AS.outputAudioMixerGroup = AUDIOMIXER_MUSIC;

                    break;
                case SFXManager.AudioTypes.Voice:
                    if (AUDIOMIXER_VOICE == null)
                    {
                        SourcesToAudiomixer.Add(source);
                        return;
                    }

                    source.AS.outputAudioMixerGroup = AUDIOMIXER_VOICE;
                    break;
                default:
                    if (AUDIOMIXER_SFX == null)
                    {
                        SourcesToAudiomixer.Add(source);
                        return;
                    }

                    source.AS.outputAudioMixerGroup = AUDIOMIXER_SFX;
                    break;
            }
        }

        /// <summary>
        /// Any half-finished fade is cut off first. With a crossfade length, NextStep switches
        /// slots and the new channel starts at weight 0, so it stays silent until CrossfadeLerp
        /// raises it; Synchronize starts it at the old channel's playback position. Example: on the
        /// first crossfade PreviousStep goes from -1 to 0 and ChannelStep from 0 to 1; on the next
        /// one PreviousStep becomes 1 and ChannelStep 0.
        /// </summary>
        void PlayAsset(MusicSet set, float CrossfadeLength = 0, bool IgnoreStart = false, bool Synchronize = false)
        {
            RemoveCurrentCrossfade();

            if (CrossfadeLength > 0)
            {
                //Remove current fade, and crossfade
                Crossfade = true;
                NextStep();

                Channels[PreviousStep].FadeTime = CrossfadeLength;
                Channels[ChannelStep].FadeTime = CrossfadeLength;
                Channels[ChannelStep].Set = set;
                Channels[ChannelStep].Weight = 0.0f;
                if (Synchronize)
                    Channels[ChannelStep].Start(IgnoreStart, Channels[PreviousStep].Source.time);
                else
                    Channels[ChannelStep].Start(IgnoreStart);
            }
            else
            {
                // If Synchronize is set and the channel is playing, the set is only queued as
                // SwitchSet, and MusicChannel.Update switches to it when the current clip ends.
                if (Synchronize == false || Channels[ChannelStep].IsPlaying == false)
                {
                    Channels[ChannelStep].Set = set;
                    Channels[ChannelStep].Weight = 1.0f;
                    Channels[ChannelStep].Start(IgnoreStart);
                }
                else
                {
                    Channels[ChannelStep].SwitchSet = set;
                    Channels[ChannelStep].Weight = 1.0f;
                    Channels[ChannelStep].SwitchVales.IgnoreStart = IgnoreStart;
                }
            }
        }

        /// <summary>
        /// Static entry point that does nothing while instance is unset.
        /// </summary>
        public static void PlayAssetStatic(MusicSet set, float CrossfadeLength = 0, bool IgnoreStart = false, bool Synchronize = false)
        {
            if (instance)//Only does something if there is a sound manager in scene
                instance.PlayAsset(set, CrossfadeLength, IgnoreStart, Synchronize);
        }

        /// <summary>
        /// Returns every channel and the step counters to their starting state, ready for a fresh
        /// PlayAsset.
        /// </summary>
        void ForceStopMusic()
        {
            for (int i = 0; i < Channels.Length; i++)
            {
                Channels[i].StopAndClear();
            }

            Crossfade = false;
            Stopping = false;
            ChannelStep = 0;
            PreviousStep = -1;
        }

        public static void ForceStopMusicStatic()
        {
            if (instance)//Only does something if there is a sound manager in scene
                instance.ForceStopMusic();
        }

        /// <summary>
        /// With a Length, the current channel is marked Stopping so CrossfadeLerp fades it out.
        /// Synchronize false also jumps to the stop clips at once, while true changes nothing on
        /// the channel until the fade ends. Without a Length, End runs immediately. In both cases
        /// OnExit becomes the channel's ExitSet, which plays after the stop clips run out.
        /// </summary>
        void StopMusic(float Length = 0, bool Synchronize = true, MusicSet OnExit = null, bool IgnoreStart = false)
        {
            RemoveCurrentCrossfade();

            if (Length > 0)
            {              
                Stopping = true;

                Channels[ChannelStep].FadeTime = Length;
                Channels[ChannelStep].ExitSet = OnExit;
                // Unity object truth test: false for null or a destroyed asset, so IgnoreStart is
                // kept only when an exit set exists.
                if(OnExit)
                    Channels[ChannelStep].ExitVales.IgnoreStart = IgnoreStart;
                if (Synchronize == false)
                    Channels[ChannelStep].End(Synchronize);
            }
            else
            {
                Stopping = false;
                Channels[ChannelStep].ExitSet = OnExit;
                if (OnExit)
                    Channels[ChannelStep].ExitVales.IgnoreStart = IgnoreStart;
                Channels[ChannelStep].End(Synchronize);
            }
        }

        public static void StopMusicStatic(float Length = 0, bool Synchronize = true, MusicSet OnExit = null, bool IgnoreStart = false)
        {
            if (instance)
                instance.StopMusic(Length, Synchronize, OnExit, IgnoreStart);
        }

        /// <summary>
        /// Toggles ChannelStep between 0 and 1. The first call only moves PreviousStep from -1 to
        /// 0, and later calls copy the outgoing slot into it.
        /// </summary>
        void NextStep()
        {
            if (PreviousStep < 0)
                PreviousStep = 0;
            else
                PreviousStep = ChannelStep;

            ChannelStep++;

            if (ChannelStep >= 2)
                ChannelStep = 0;
        }

        /// <summary>
        /// An unfinished crossfade is resolved by silencing and stopping the old channel, so only
        /// the new one keeps playing. An unfinished stop is resolved by stopping the current
        /// channel outright.
        /// </summary>
        void RemoveCurrentCrossfade()
        {
            if (Crossfade)
            {
                if (Channels[PreviousStep].IsPlaying)
                {
                    Channels[PreviousStep].Weight = 0.0f;
                    Channels[PreviousStep].Stop();
                }
                       
                Crossfade = false;  
            }

            if (Stopping)
            {
                if (ChannelStep >= 0)
                    Channels[ChannelStep].Stop();
                Stopping = false;

            }
        }

        /// <summary>
        /// The caller drives value from 0 to 1. During a crossfade, value 0.25 gives the new
        /// channel weight 0.25 and the old one 0.75; at 1 the crossfade ends and the old channel
        /// stops. During a stop, the weight is 1 - value and the channel stops at 1.
        /// </summary>
        public static void CrossfadeLerp(float value)
        {
            value = Mathf.Clamp01(value);

            if (Instance.Crossfade)
            {
                Instance.Channels[Instance.ChannelStep].Weight = value;
                Instance.Channels[Instance.PreviousStep].Weight = 1.0f - value;

                if (Instance.Channels[Instance.ChannelStep].Weight >= 1.0f)
                {
                    Instance.Crossfade = false;
                    Instance.Channels[Instance.PreviousStep].Stop();
                }
            }
            if (Instance.Stopping)
            {
                Instance.Channels[Instance.ChannelStep].Weight = 1.0f - value;
                if (Instance.Channels[Instance.ChannelStep].Weight <= 0.0f)
                {
                    Instance.Stopping = false;
                    Instance.Channels[Instance.ChannelStep].Stop();
                }
            }
        }

        /// <summary>
        /// Converts a linear level to decibels as 20 * log10. A value of 1 gives 0 dB, 0.5 about -6
        /// dB, and anything at or below 0.0001 is floored at -80 dB.
        /// </summary>
        public static void SetGameVolume(float value)
        {
            if (Instance != null)
                Instance.Mixer.SetFloat(MIXER_MASTER_VOLUME, Mathf.Log10(Mathf.Clamp(value, 0.0001f, 1f)) * 20);
        }

        /// <summary>
        /// A repeat of the same value is skipped once any value has been set. Otherwise the value
        /// is persisted under VolumeMusicSave, and the self-assignment of volume reapplies the
        /// level to every channel.
        /// </summary>
        public static void SetGlobalMusicVolume(float value)
        {
            if (MusicVolumeSet == true && SaveMusicVolume == value)
                return;

            SaveMusicVolume = value;
            MusicVolumeSet = true;

            ZalteVio.SetFloat(VolumeMusicSave, SaveMusicVolume);

            volume = volume;
        }

        /// <summary>
        /// Refreshes SaveMusicVolume from ZalteVio under the key that SetGlobalMusicVolume writes,
        /// passing the current value as the second argument.
        /// </summary>
        public static float GetGlobalMusicVolume()
        {
           SaveMusicVolume = ZalteVio.GetFloat(VolumeMusicSave, SaveMusicVolume);

            return SaveMusicVolume;
        }

        /// <summary>
        /// The persisted music level scaled by SFXManager.GetMasterVolume().
        /// </summary>
        public static float CurrentMusicVolume
        {
            get
            {
                return SaveMusicVolume * SFXManager.GetMasterVolume();
            }
        }

        /// <summary>
        /// Options held for a queued set until it starts.
        /// </summary>
        public struct MusicStartValues
        {
            [System.NonSerialized]
            public bool IgnoreStart;

            public void Reset()
            {
                IgnoreStart = false;
            }
        }

        //Different channels that can play audio
        [System.Serializable]
        public class MusicChannel
        {
            MusicSet _Set = null;
            [System.NonSerialized]
            public MusicSet SwitchSet = null;
            [System.NonSerialized]
            public MusicSet ExitSet = null;
            [System.NonSerialized]
            public MusicStartValues SwitchVales;
            [System.NonSerialized]
            public MusicStartValues ExitVales;
            /// <summary>
            /// The AudioSource this channel plays through and controls.
            /// </summary>
            public AudioSource Source;

            /// <summary>
            /// Position in the set's combined start, loop and stop sequence, passed to
            /// MusicSet.GetNextClip; End(true) sets it to -1 so the next increment lands on the
            /// first stop clip.
            /// </summary>
            [System.NonSerialized]
            public int Count = 0;
            [System.NonSerialized]
            public bool IsPlaying = false;
            /// <summary>
            /// When true, GetNextClip draws from the stop section instead of the start and loop
            /// sections.
            /// </summary>
            bool Ending = false;
            public MusicSet Set
            {
                get
                {
                    return _Set;
                }
                set
                {
                    _Set = value;                  
                }
            }

            /// <summary>
            /// True if usedSet is the current set, the queued switch set or the exit set.
            /// </summary>
            public bool IsUsed(MusicSet usedSet)
            {
                return this._Set == usedSet || this.SwitchSet == usedSet || this.ExitSet == usedSet;
            }

            float _Weight = 0.0f;

            /// <summary>
            /// Clamped to 0..1, and the source volume is recomputed on every assignment.
            /// </summary>
            public float Weight
            {
                get
                {
                    return _Weight;
                }
                set
                {
                    _Weight = Mathf.Clamp01(value);
                    UpdateVolume();
                }
            }

            /// <summary>
            /// Example: MusicVolume 1, CurrentMusicVolume 0.8, set volume 0.5 and weight 0.5 give a
            /// source volume of 0.2.
            /// </summary>
            public void UpdateVolume()
            {
                if (Set)
                {
                    Source.volume = MusicManager.MusicVolume * MusicManager.CurrentMusicVolume * Set.volume * _Weight;
                }
                else
                {
                    Source.volume = MusicManager.MusicVolume * MusicManager.CurrentMusicVolume * _Weight;
                }
            }

            [System.NonSerialized]
            public float FadeTime;

            /// <summary>
            /// Resets per-play progress and the queued sets, but keeps Set, Weight and Source.
            /// </summary>
            void ClearMemory()
            {
                Count = 0;
                Ending = false;
                SwitchSet = null;
                ExitSet = null;

                SwitchVales.Reset();
                ExitVales.Reset();
            }

            /// <summary>
            /// IgnoreStart skips the start section by moving Count past the set's start clips. A
            /// null first clip stops the channel. A StartTime at or beyond the clip length falls
            /// back to 0; for example, syncing to 95 s of a 60 s clip starts at 0.
            /// </summary>
            public void Start(bool IgnoreStart, float StartTime = 0.0f)
            {
                ClearMemory();
                IsPlaying = true;

                if (IgnoreStart)
                    Count = Set.GetAfterStartClipsCount();

                Source.clip = Set.GetNextClip(Count, Ending);

                if (Source.clip == null)
                {
                    Stop();
                    return;
                }

                if (StartTime > 0.0f && StartTime >= Source.clip.length)
                    StartTime = 0.0f;

                Source.time = StartTime;

                // The weight set by the caller is kept, so a crossfade start stays silent;
                // only the volume is refreshed for the new set.
                UpdateVolume();
                Source.Play();
            }
            /// <summary>
            /// A clip counts as finished once no more than DeltaTime of it remains, or when the
            /// source has stopped. A queued SwitchSet then takes over; Start clears it, so the
            /// switch happens only once. Otherwise Count advances, and when the set returns no
            /// clip, the ExitSet starts or the channel stops.
            /// </summary>
            public void Update(float DeltaTime)
            {
                if (IsPlaying)
                {
                    if (Source.clip == null)
                        Stop();
                    else if (Source.clip.length - Source.time <= DeltaTime || !Source.isPlaying)
                    {
                        Source.Stop();

                        if (SwitchSet)
                        {
                            Set = SwitchSet;
                            Start(SwitchVales.IgnoreStart);
                        }
                        else
                        {
                            Count++;
                            Source.clip = Set.GetNextClip(Count, Ending);

                            if (Source.clip == null)
                            {
                                if (ExitSet != null)
                                {
                                    Set = ExitSet;
                                    Start(ExitVales.IgnoreStart);
                                }
                                else
                                    Stop();
                            }
                            else
                            {
                                Source.time = 0.0f;
                                Source.Play();
                            }
                        }
                    }
                }

            }

            /// <summary>
            /// Synchronize true only sets Count to -1 and Ending, so the current clip finishes and
            /// Update then plays stop clip 0. Synchronize false cuts to the first stop clip
            /// immediately, or stops if the set has none.
            /// </summary>
            public void End(bool Synchronize)
            {
                if (Synchronize == true)
                {
                    Count = -1;
                    Ending = true;
                }
                else
                {
                    Source.Stop();
                    Count = 0;
                    Ending = true;

                    Source.clip = Set.GetNextClip(Count, Ending);

                    if (Source.clip == null)
                    {
                        Stop();
                    }
                    else
                    {
                        Source.time = 0.0f;
                        Source.Play();
                    }
                }
            }

            /// <summary>
            /// Halts playback but keeps Set, the clip and Count, unlike StopAndClear.
            /// </summary>
            public void Stop()
            {
                Source.Stop();
                IsPlaying = false;
            }

            public void StopAndClear()
            {
                Source.Stop();
                Source.clip = null;
                IsPlaying = false;
                Count = 0;
                _Weight = 0.0f;
                Set = null;

                ClearMemory();
            }
        }

        /// <summary>
        /// Assigning volume (even to itself) recomputes the volume of every channel.
        /// </summary>
        public static float volume { get { return MusicVolume; } set 
            {
                MusicVolume = value;

                if (Instance)
                {
                    for (int i = 0; i < Instance.Channels.Length; i++)
                    {
                        Instance.Channels[i].UpdateVolume();
                    }
                }
            } }

        /// <summary>
        /// Uses unscaled time so clip changes follow real time even when the game's time scale
        /// changes.
        /// </summary>
        private void Update()
        {
            for(int i = 0; i < Channels.Length; i++)
            {
                Channels[i].Update(Time.unscaledDeltaTime);
            }
        }

        public static void UpdateVolumes()
        {
            volume = volume;
        }

        /// <summary>
        /// Maps the game time scale through the two curves onto the mixer's pitch and lowpass
        /// parameters.
        /// </summary>
        public static void SetGameplayPitch()
        {
            float value = TimeScaleManager.GetGameTimeScale();

            if(Instance == null)
            {
                return;
            }

            Instance.Mixer.SetFloat(MIXER_GAMEPLAY_PITCH, Instance.GameplayPitch.Evaluate(value));
            Instance.Mixer.SetFloat(MIXER_MUSIC_LOWPASS, Instance.MusicLowpass.Evaluate(value));
        }

        /// <summary>
        /// The level is stored even without an instance, and Awake applies it once the manager
        /// exists.
        /// </summary>
        public static void SetGameplayVolume(float vol)
        {
            if(vol != GameplayVolume)
            {
                GameplayVolume = vol;
            }

            UpdateGameplayVolume();
        }

        private static void UpdateGameplayVolume()
        {
            if (Instance == null)
            {
                return;
            }

            Instance.Mixer.SetFloat(MIXER_GAMEPLAY_VOLUME, Mathf.Log10(Mathf.Clamp(GameplayVolume, 0.0001f, 1f)) * 20);
        }
    }
}
