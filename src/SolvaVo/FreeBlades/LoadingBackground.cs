/*
 * Chooses what the loading screen shows each time it is enabled. A one-shot "LoadingColor" request
 * picks a white or black fade with no background. Otherwise the fade is black and the background
 * sprite comes from the level being loaded, resolved through story data and game config. The
 * enabled instance and its menu are published in static fields so other code can refresh the
 * background or hide the menu, and OnDisable withdraws them only if they still belong to this
 * instance.
 */
using BrataDor.Utils;
using UnityEngine;
using UnityEngine.TextCore;
using UnityEngine.UI;

namespace SolvaVo
{
    namespace FreeBlades
    {
        public class LoadingBackground : MonoBehaviour
        {
            public Image BG;

            public Image Fade;

            StoryModeConfig.StoryLevelConfig activeLevelConfig;

            private static CustomMenu loadingBackgroundMenuInstance;

            [Tooltip("Menu do którego jest dołączony LoadingBackground")]
            [SerializeField]
            private CustomMenu loadingBackgroundMenu;

            public static CustomMenu LoadingBackgroundMenu()
            {
                return loadingBackgroundMenuInstance;
            }

            public static void HideLoadingBackgroundMenu()
            {
                if(loadingBackgroundMenuInstance != null)
                {
                    MainMenuCanvas.HideMenu(loadingBackgroundMenuInstance);
                }
            }

            /// <summary>
            /// Runs on every enable, so the background is resolved again for each loading screen,
            /// and level gameplay is switched off at the same time.
            /// </summary>
            void OnEnable()
            {
                SetBackgroundLevel();
                MainMenuCanvas.SetLevelGameplayActive(false);
            }

            private void SetBackgroundLevel()
            {
                // The stored value is read and then blanked, so a colour request applies to one
                // loading screen only; later ones fall back to the level background.
                string loadingColor = ZalteVio.GetLocalString("LoadingColor", "");
                ZalteVio.SetLocalString("LoadingColor", "");

                // Registering here makes this instance the one that HideLoadingBackgroundMenu and
                // RefreshBackgroundLevel act on.
                loadingBackgroundMenuInstance = loadingBackgroundMenu;
                loadingBackgroundInstance = this;

                switch (loadingColor)
                {
                    case "White":
                        if (Fade != null)
                        {
                            Fade.color = Color.white;
                        }
                        SetDefaultBackground();
                        return;

                    case "Black":
                        if (Fade != null)
                        {
                            Fade.color = Color.black;
                        }
                        SetDefaultBackground();
                        return;
                }

                // Any other value, including the empty default, keeps a black fade and goes on to
                // look up the level background.
                if (Fade != null)
                {
                    Fade.color = Color.black;
                }


                string test = "";

                // Only story flow can supply an extra level id; when it is present it takes
                // priority over the active level config in the lookup below.
                if (LevelFlowConfig.GetConfigType() == LevelFlowConfig.ConfigType.Story) {

                    test = StoryData.GetStoryExtraLevel();


                }


                activeLevelConfig = StoryData.GetActiveLevelConfig();
                // With neither an extra level nor an active config there is no id to look up. Each
                // later missing link in the chain, config data or level config, also ends on the
                // empty background.
                if (activeLevelConfig == null && string.IsNullOrEmpty(test))
                {
                    SetDefaultBackground();
                    return;
                }
                GameConfigManager.ConfigData configData = GameConfigManager.GetConfigData(!string.IsNullOrEmpty(test) ? test :activeLevelConfig.id);
                if (configData == null)
                {
                    SetDefaultBackground();
                    return;
                }
                LevelConfig levelConfig = GameConfigManager.GetLevelConfig(configData);
                if (levelConfig == null)
                {
                    SetDefaultBackground();
                    return;
                }
                // BG has no null check here or in SetDefaultBackground, unlike Fade, so it must be
                // assigned.
                BG.sprite = (levelConfig.background);
                BG.color = Color.white;
            }

            public static void RefreshBackgroundLevel()
            {
                // Only an instance that is active and enabled is refreshed; otherwise the call
                // does nothing.
                if (loadingBackgroundInstance != null && loadingBackgroundInstance.isActiveAndEnabled)
                {
                    loadingBackgroundInstance.SetBackgroundLevel();
                    return;
                }
            }


            void OnDisable()
            {
                // Comparing before clearing means that if another instance has already registered
                // itself, disabling this one leaves that registration intact.
                if (loadingBackgroundMenuInstance == loadingBackgroundMenu)
                {
                    loadingBackgroundMenuInstance = null;
                }

                if (loadingBackgroundInstance == this)
                {
                    loadingBackgroundInstance = null;
                }
            }

            /// <summary>
            /// A null sprite with a fully transparent colour makes the image draw nothing.
            /// </summary>
            void SetDefaultBackground()
            {
                BG.sprite = null;
                BG.color = Color.clear;
                return;
            }

            public static Sprite backgroundSprite;

            private static LoadingBackground loadingBackgroundInstance;
        }
    }
}
