/*
 * Runs the title screen. On enable it resets the game mode, story level, party, inputs, time
 * scales and network state. It then plays the intro video with master volume muted, or, if the
 * intro already played this session, jumps straight to the end cutscene. Update watches for the
 * video to stop so it can restore audio, replays the intro after a minute of idle, and lets any
 * player start with Submit. Starting runs a 1.5 s hide animation that drives a loading action,
 * after which the match menu replaces this one. The intro flags are static, so they carry across
 * reopenings of the menu.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;
using UnityEngine.Audio;
using SolvaVo.FreeBlades.UI;
using BrataDor.Utils;
using BrataDor.InputControl;
using SolvaVo.Networking;
using Mirror;

namespace SolvaVo.FreeBlades
{
    public class StartMenu : StandardMenuView
    {
        public GameObject BuyGameButton;
        public GameObject DiscordButton;
        public UiSimpleAnimation HideText;
        public TextMeshProUGUI VersionNumber;
        public TextMeshProUGUI CodeNumber;

        public CutsceneTimeline IntroStartCutscene;
        public CutsceneTimeline IntroEndCutscene;
        public CutsceneTimeline HideBeginCutscene;
        public CanvasGroup ParticlesGroup;

        public AudioMixer Mixer;
        /// <summary>
        /// Seconds of idle on the title after the intro; above 60 the intro plays again.
        /// </summary>
        float CountForIntro;


        /// <summary>
        /// Static, so the intro plays once per session however often the menu is re-enabled.
        /// introAudioDisabled stays true from PlayIntro until Update or OnDisable sees that the
        /// video has stopped.
        /// </summary>
        private static bool introPlayed = false;
        private static bool introAudioDisabled = false;

        public HxVolumetricLight[] VolumeLights;
        private static readonly int SHADER_UiParticlesBlendOut = Shader.PropertyToID("_UiParticlesBlendOut");
        /// <summary>
        /// The last value written to the global shader float. It is shared by all instances, so
        /// unchanged values skip the write.
        /// </summary>
        private static float LastShaderValue = 0;

        public PostProcessingVolume Volume;

        const float HideTime = 1.5f;
        /// <summary>
        /// Remaining seconds of the hide animation. Above 0, a start is under way and Update
        /// ignores input.
        /// </summary>
        float CountHide;
        IngameLoadingMenu.LoadingAction LoadingAction;

        /// <summary>
        /// Turns the button off and then on, so it goes through a full deactivate and activate even
        /// if it was already active.
        /// </summary>
        void FixDiscord()
        {
            MassUtils.SetActive(DiscordButton, false);
            MassUtils.SetActive(DiscordButton, true);
        }

        private void OnEnable()
        {
            MassUtils.SetActive(BuyGameButton, false);
            MassUtils.SetActive(DiscordButton, false);
            CodeNumber.text = MassPack.CompilationCode();
            VersionNumber.text = "v" + MassPack.BundleVersion();

            SFX.MusicManager.ForceStopMusicStatic();
            MenuSounds.StartMusic(false);

            HideText.enabled = false;
            HideText.Visibility.alpha = 1;

            // Menu and game time both run at normal speed on the title; OnDisable sets menu time
            // back to 0.
            TimeScaleManager.SetMenuTimeScale(1);
            TimeScaleManager.SetGameTimeScale(1, true);
            
            ResetOnEnable();

            FreeBladesNetworkManager.SetCurrentStateInvalid();
            FreeBladesNetworkManager.SetTargetStateInvalid();



            // The first enable in a session plays the intro. Later enables stop any running intro
            // cutscene and start the end cutscene directly.
            if (!introPlayed)
            {
                PlayIntro();
            }
            else
            {
                CutsceneBase.StopCutscene(IntroStartCutscene);
                CutsceneBase.StartCutscene(IntroEndCutscene, gameObject);
                CountForIntro = 0;
            }
        }

        /// <summary>
        /// Resets the idle timer and marks the intro as played and the audio as muted. Update
        /// restores the volume once MainMenuCanvas reports that the video has stopped.
        /// </summary>
        private void PlayIntro()
        {
            CountForIntro = 0;
            introPlayed = true;
            introAudioDisabled = true;
            SetGameVolume(0);

            MainMenuCanvas.StartVideo("Intro.webm", true);
            CutsceneBase.StartCutscene(IntroStartCutscene, gameObject);
        }

        void ResetOnEnable()
        {
            InputKeys inputki = InputKeys.Instance;

            MassUtils.SetActive(DiscordButton, true);

            // Returning to the title clears the chosen mode and levels, so a new run starts from
            // nothing.
            GameConfig.SetActiveGameMode(GameMode.Invalid);
            StoryData.SetStoryLevel("");
            StoryData.SetStoryExtraLevel("", true);
            MassPartyManager.ResetParty();
            InputModuleManager.ResetAllInputs();
            
        }

        /// <summary>
        /// Converts a linear 0–1 level to decibels for the mixer. 1 gives 0 dB and 0.5 gives about
        /// -6 dB. 0 is clamped to 0.0001, which gives -80 dB instead of log10(0).
        /// </summary>
        public void SetGameVolume(float value)
        {
            Mixer.SetFloat("MasterVolume", Mathf.Log10(Mathf.Clamp(value, 0.0001f, 1f)) * 20);
        }

        private void OnDisable()
        {
            // If the menu closes after the video ended but before Update ran the restore, the same
            // restore runs here, so the volume is not left muted.
            if (!MainMenuCanvas.videoIsPlaying && introPlayed && introAudioDisabled)
            {
                SetGameVolume(1);
                SFX.MusicManager.ForceStopMusicStatic();
                MenuSounds.StartMusic(true);
                introAudioDisabled = false;
                CutsceneBase.StopCutscene(IntroStartCutscene);
                CutsceneBase.StartCutscene(IntroEndCutscene, gameObject);
                StartIcloudLoad();
            }

            // Once the title is gone, menu time is paused and the particle blend and bloom are set
            // to zero.
            TimeScaleManager.SetMenuTimeScale(0);
            SetParticleBlendOut(0);
            MainMenuCamera.SetMenuBloom(0);
        }


        void Start()
        {
            InitBackgroundCamera.DestroyInstance();
            var defaultInputType = InputModuleManager.GetDefaultInputModuleType();
            // If the default module is keyboard and mouse but player 0's inactive module is some
            // other type, that type becomes the default. None or keyboard leaves the default as it
            // is.
            if (defaultInputType == InputModuleType.KeyboardAndMouse)
            {
                var type = InputModuleManager.GetInactiveModuleType(0);
                switch (type)
                {
                    case InputModuleType.None:
                    case InputModuleType.KeyboardAndMouse:
                        break;
                    default:
                        {
                            InputModuleManager.SetDefaultInputModuleType(type);
                        }
                        break;
                }
            }
            FixDiscord();
            InputModuleManager.ResetAllInputs();
            FixDiscord();

            for (int i = 0; i < VolumeLights.Length; i++)
            {
                VolumeLights[i].ForceUpdate();
            }
        }

        /// <summary>
        /// 0 when both the particle group and the menu are fully visible, rising to 1 as either
        /// fades. For example, alphas of 1 and 0.5 give 0.5.
        /// </summary>
        float particlesBlend => 1 - ParticlesGroup.alpha * canvasGroup.alpha;

        bool CanSynchronizeIcloud()
        {
            return MassPackGameIcloud.IsIcloudEnabled();
        }

        void StartIcloudLoad()
        {
            // With manual sync the cloud refresh is skipped here; otherwise it runs only when
            // cloud is enabled.
            if (MassPack.isIcloudManual())
            {
                return;
            }
            if (CanSynchronizeIcloud())
            {
                MainMenuCanvas.RefreshIcloud(true, false);
            }
        }

        public static void SetParticleBlendOut(float value)
        {
            if (LastShaderValue != value)
            {
                LastShaderValue = value;
                Shader.SetGlobalFloat(SHADER_UiParticlesBlendOut, LastShaderValue);
            }
        }

        void Update()
        {
            // Bloom and particle blend follow the menu's alpha every frame, through fade-in and
            // fade-out too.
            MainMenuCamera.SetMenuBloom(canvasGroup.alpha);
            SetParticleBlendOut(particlesBlend);
            

            // The intro counts as over once the video stops while audio is still muted. This block
            // then runs once, because it clears introAudioDisabled.
            if (!MainMenuCanvas.videoIsPlaying && introPlayed && introAudioDisabled)
            {
                FixDiscord();
                SetGameVolume(1);
                SFX.MusicManager.ForceStopMusicStatic();
                MenuSounds.StartMusic(true);
                introAudioDisabled = false;
                CutsceneBase.StopCutscene(IntroStartCutscene);
                CutsceneBase.StartCutscene(IntroEndCutscene, gameObject);
                StartIcloudLoad();
            }

            TimeScaleManager.SetMenuTimeScale(1);
            TimeScaleManager.SetGameTimeScale(1, true);

            // During the hide animation, progress runs from 0 to 1; for example, 0.75 s left gives
            // 1 - 0.75 / 1.5 = 0.5. At zero the match menu is loaded. Until then the early return
            // skips input handling.
            if (CountHide > 0)
            {
                CountHide -= Time.unscaledDeltaTime;
                LoadingAction.Progress = 1 - (CountHide / HideTime);
                if (CountHide <= 0)
                {
                    MenuAnimFinished();
                }
                return;
            }

            if (!MainMenuCanvas.AllowMenuInput || !AllowUpdate())
                return;


            // Idle time is counted only outside the intro and while input is allowed; after 60 s
            // the intro replays.
            if (!introAudioDisabled)
            {
                CountForIntro += Time.unscaledDeltaTime;
                if(CountForIntro>60)
                {
                    PlayIntro();
                }
            }

            // Players are checked in order, and the first one pressing Submit starts the game. The
            // return ignores every later player for that frame.
            for (int playerNumber = 0; playerNumber < InputModuleManager.Instance.playerNumberMax; ++playerNumber)
            {
                if (InputModuleManager.ButtonPressed("Submit", playerNumber))
                {
                    MenuSounds.PlaySound("MenuStart");
                    StartGameForPlayer(playerNumber);
                    return;
                }
                else
                {
                    if (InputModuleManager.ButtonPressed("Settings", playerNumber))
                    {
                        MenuSounds.PlaySound("ButtonClick");
                        DiscordConnect();
                    }
                    else
                    {
                        // Cancel quits only where quitting to desktop is available.
                        if (MainMenuCanvas.IsQuitToDesktopAvailable() && InputModuleManager.ButtonPressed("Cancel", playerNumber))
                        {
                            MenuSounds.PlaySound("ButtonClick");
                            MainMenuCanvas.QuitToDesktop(false);
                            return;
                        }
                    }
                }
            }
        }

        void StartGameForPlayer(int playerNumber)
        {
            // The party is created from the number of the player who pressed Submit.
            MassPartyManager.CreateLocalParty(playerNumber);
            Continue();
        }

        /// <summary>
        /// Reloads save data, starts the hide cutscene and opens a loading action at progress 0.
        /// Setting CountHide hands control to Update, which later finishes the loading action
        /// through MenuAnimFinished.
        /// </summary>
        public void Continue()
        {
            StoryData.ReloadSaveData();
            
            CutsceneBase.StartCutscene(HideBeginCutscene, gameObject);
            HideText.enabled = true;
            CountHide = HideTime;
            LoadingAction = new IngameLoadingMenu.LoadingAction(0);
            IngameLoadingMenu.BeginLoading(LoadingAction);
        }


        public void BuyTheGame()
        {
            
        }

        const string DiscordLink = "https://discord.gg/exampleinvite";
        public void DiscordConnect()
        {
            Application.OpenURL(DiscordLink);
        }

        /// <summary>
        /// Loads the match menu asynchronously. Only when it is ready is it shown, this menu hidden
        /// and the loading action finished, so the loading screen covers the wait.
        /// </summary>
        public void MenuAnimFinished()
        {
            MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.MatchMenuAsset, delegate (GameObject _menuPrefab) {
                MainMenuCanvas.ShowMenu(_menuPrefab, null, false, null);
                MainMenuCanvas.HideMenu(this, null, false);
                IngameLoadingMenu.FinishLoading(LoadingAction);
            });
        }

        public string CD_LevelKey;

        /// <summary>
        /// Looks up the level for CD_LevelKey and returns with nothing changed if the config or the
        /// level is missing. Otherwise it sets difficulty 1 both locally and on the party, picks
        /// the game mode and level fields for the config type, and opens the match lobby. Story
        /// levels also clear any extra level and reset checkpoints; the other listed types store
        /// the id as the extra level. A type not listed leaves the mode unchanged but still opens
        /// the lobby.
        /// </summary>
        void RestartLevel()
        {
            GameConfigManager.ConfigData configData = GameConfigManager.GetConfigData(CD_LevelKey);
            if (configData == null)
            {
                return;
            }
            LevelConfig levelConfig = GameConfigManager.GetLevelConfig(configData);
            if (levelConfig == null)
            {
                return;
            }
            StoryData.SetStoryLevelDiffculty(1);
            SolvaVo.Networking.Party.RefreshStoryLevelDiffculty(1);

            string id = levelConfig.id;
            switch (configData.type)
            {
                case LevelFlowConfig.ConfigType.Story:
                    GameConfig.SetActiveGameMode(GameMode.Story);
                    StoryData.SetStoryLevel(id);
                    StoryData.SetStoryExtraLevel("", true);
                    StoryData.ResetCheckpointData(id);
                    break;
                case LevelFlowConfig.ConfigType.Lore:
                    GameConfig.SetActiveGameMode(GameMode.Lore);
                    StoryData.SetStoryExtraLevel(id, true);
                    break;
                case LevelFlowConfig.ConfigType.Challenge:
                    GameConfig.SetActiveGameMode(GameMode.Challenge);
                    StoryData.SetStoryExtraLevel(id, true);
                    break;
                case LevelFlowConfig.ConfigType.Survival:
                    GameConfig.SetActiveGameMode(GameMode.Survival);
                    StoryData.SetStoryExtraLevel(id, true);
                    break;
                case LevelFlowConfig.ConfigType.TimeAttack:
                    GameConfig.SetActiveGameMode(GameMode.TimeAttack);
                    StoryData.SetStoryExtraLevel(id, true);
                    break;
            }
            StartMatchLobby();
        }

        /// <summary>
        /// Loads the lobby menu, transits to it, and finishes the loading action once the
        /// transition completes.
        /// </summary>
        public void StartMatchLobby()
        {
            MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.MatchLobbyMenuAsset, delegate (GameObject _menuPrefab) {
                MainMenuCanvas.TransitBetweenMenus(this, _menuPrefab, delegate {
                    IngameLoadingMenu.FinishLoading(LoadingAction);
                });
            });
        }
    }
}
