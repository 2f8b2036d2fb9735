/*
 * Game-over menu that maps the shared exit, lobby and restart actions onto GameOverState values;
 * while enabled it refreshes its buttons, enters the game-over flow, and joins synchronization and
 * party updates.
 */
using SolvaVo.Networking;

namespace SolvaVo.FreeBlades
{
    /// <summary>
    /// Game-over menu of a level, with the level actions of LevelMenuView.
    /// </summary>
    public class GameOverMenu : LevelMenuView
    {
        protected override int ExitToMenuState { get { return (int)GameOverState.ExitToMenu; } }
        protected override int ExitToLobbyState { get { return (int)GameOverState.ExitToLobby; } }
        protected override int RestartLevelState { get { return (int)GameOverState.RestartLevel; } }

        void OnEnable()
        {
            RefreshMenuButtons();
            GameFlowFsm.StartGameOverMenu();
            FreeBladesSynchronization.StartSynchronizationGameOverMenu(this);
            Party.RegisterUpdateAction(PartyUpdateAction);
        }

        /// <summary>
        /// Undoes the synchronization and party registration made in OnEnable, so a disabled menu
        /// gets no more party updates.
        /// </summary>
        void OnDisable()
        {
            FreeBladesSynchronization.StopSynchronizationGameOverMenu(this);
            Party.UnregisterUpdateAction(PartyUpdateAction);
        }
    }
}
