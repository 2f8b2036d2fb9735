using SolvaVo.AssetsManager;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// The menu that holds the gameplay HUD. While it is shown input goes to the game; the pause,
    /// game-over and summary menus replace it.
    /// </summary>
    public class GameHudMenu : StandardMenuView
    {
        public static bool isShowed;

        static GameHudMenu instance;

        void OnEnable()
        {
            instance = this;
            isShowed = true;
            MainMenuCanvas.SetLevelGameplayActive(true);
        }

        void OnDisable()
        {
            if (instance == this)
            {
                instance = null;
                isShowed = false;
            }
        }

        void Update()
        {
            if (AllowUpdate() && InputModuleManager.ButtonPressed("Game Options"))
            {
                MainMenuCanvas.StartInGameMenu();
            }
        }

        /// <summary>
        /// Leaves the HUD for the given menu, or just hides it when the prefab is null. Does
        /// nothing while no HUD is shown.
        /// </summary>
        public static void StartInGameMenuAction(GameObject menuPrefab)
        {
            GameHudMenu menu = instance;
            if (menu == null || !isShowed)
            {
                return;
            }
            isShowed = false;
            if (menuPrefab != null)
            {
                MainMenuCanvas.TransitBetweenMenus(menu, menuPrefab);
            }
            else
            {
                MainMenuCanvas.HideMenu(menu);
            }
        }

        public static void StartGameOverMenu()
        {
            StartMenu(IsChallenge() ? MainMenuCanvas.ChallengeGameOverMenuAsset : MainMenuCanvas.GameOverMenuAsset);
        }

        public static void StartGameSummaryMenu()
        {
            StartMenu(IsChallenge() ? MainMenuCanvas.ChallengeSummaryMenuAsset : MainMenuCanvas.SummaryMenuAsset);
        }

        public static void StartGameOverMenuSynchronized(SynchronizationType synchronization)
        {
            FreeBladesNetworkPlayer.StartGameOverMenuSynchronized(synchronization);
        }

        public static void StartGameSummaryMenuSynchronized(SynchronizationType synchronization)
        {
            FreeBladesNetworkPlayer.StartGameSummaryMenuSynchronized(synchronization);
        }

        static bool IsChallenge()
        {
            return LevelFlowConfig.GetConfigType() == LevelFlowConfig.ConfigType.Challenge;
        }

        static void StartMenu(GameObjectAssetReference menuAsset)
        {
            MainMenuCanvas.LoadMenuPrefab(menuAsset, StartInGameMenuAction);
        }
    }
}
