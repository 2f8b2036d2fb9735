using SolvaVo.Networking;
using UnityEngine;
using UnityEngine.EventSystems;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Pause menu of a level: the level actions of LevelMenuView, and resuming goes back to the HUD.
    /// </summary>
    public class InGameMenu : LevelMenuView
    {
        protected override int ExitToMenuState { get { return (int)InGameState.ExitToMenu; } }
        protected override int ExitToLobbyState { get { return (int)InGameState.ExitToLobby; } }
        protected override int RestartLevelState { get { return (int)InGameState.RestartLevel; } }

        void OnEnable()
        {
            RefreshMenuButtons();
            MenuSounds.PlaySound("ButtonBack");
            FreeBladesSynchronization.StartSynchronizationInGameMenu(this);
            Party.RegisterUpdateAction(PartyUpdateAction);
        }

        void OnDisable()
        {
            FreeBladesSynchronization.StopSynchronizationInGameMenu(this);
            Party.UnregisterUpdateAction(PartyUpdateAction);
        }

        void Update()
        {
            if (AllowUpdate() && InputModuleManager.ButtonPressed("Cancel"))
            {
                StartGameHud();
            }
        }

        /// <summary>
        /// Resumes the game and shows the HUD again; force skips the input gate for synced resumes.
        /// </summary>
        public void StartGameHud(bool force = false)
        {
            if (!AllowUpdate() && !force)
            {
                return;
            }
            MenuSounds.PlaySound("ButtonClick");
            GameFlowFsm.ResumeGame();
            MainMenuCanvas.LoadMenuPrefab(MainMenuCanvas.GameHudMenuAsset, delegate (GameObject _menuPrefab)
            {
                MainMenuCanvas.TransitBetweenMenus(this, _menuPrefab);
            });
        }
    }
}
