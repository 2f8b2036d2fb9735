namespace SolvaVo.FreeBlades
{
    // The states and options that a GameSynchronizationMessage carries between the menus and the
    // game flow of host and clients. All views share one numbering: 1 and 2 leave the level
    // (to the menu, to the lobby), 3 and 4 are the fade and load of the next level, 5 restarts or
    // reloads a level, 6 shows a splash.

    public enum GameFSMState
    {
        None = 0,
        ExitFromLastLevelToMenu = 1,
        ExitFromLastLevelToLobby = 2,
        NextLevelFade = 3,
        NextLevelLoad = 4,
        ReloadGameLevel = 5,
        ShowScoreSplash = 6
    }

    // Options share one numbering too: 5 and 7 are the literals that FsmStartGameStoryExtraLevel and
    // LoreButtonManager send, 6 and 7 are BasicNetworkManager.CustomGameState's in-game and story reloads.
    public enum GameFSMReloadGameLevelOption
    {
        None = 0,
        ReloadRestartBegin = 1,
        ReloadRestartHub = 2,
        ReloadRestartHubNoScore = 6,
        ReloadRestartNoHubNoScore = 7,
        NextLevelLoadHub = 5
    }

    public enum GameplayRestartLevelOptions
    {
        StartResume = 0,
        StartFromBegin = 1,
        StartFromStoryOrBegin = 2,
        StartFromStoryOrBeginNoHub = 6,
        StartFromStoryOrBeginNoHubNoScore = 7
    }

    public enum ScoreOptions
    {
        None = 0,
        StartExitDisplayCredits = 1
    }

    public enum MatchState
    {
        StartMatch = 1,
        GoToMatchMenu = 2,
        LevelFadeMatch = 5,
        AddClientToMatch = 6,
        SpawnLocalPlayer = 7,
        SpawnAllPlayersExceptLocal = 8
    }

    public enum LobbyState
    {
        GoToLobbyMenu = 2,
        LevelLoadLobby = 3,
        LevelLoadMatch = 4,
        LevelFadeLobby = 5,
        AddClientToMatch = 6,
        SpawnLobbyPlayers = 7
    }

    public enum ScoreState
    {
        StartSplash = 1,
        GoToMatchMenu = 2,
        NextLevelFade = 3,
        NextLevelLoad = 4,
        RestartLevel = 5,
        StartDisplayCredits = 6
    }

    public enum GameOverState
    {
        ExitToMenu = 1,
        ExitToLobby = 2,
        NextLevelFade = 3,
        NextLevelLoad = 4,
        RestartLevel = 5,
        StartDisplayCredits = 6
    }

    public enum InGameState
    {
        ExitToMenu = 1,
        ExitToLobby = 2,
        NextLevelFade = 3,
        NextLevelLoad = 4,
        RestartLevel = 5,
        ShowScoreSplash = 6
    }

    public enum StoryExtraGameOverState
    {
        ExitToMenu = 1,
        ExitToLobby = 2,
        NextLevelFade = 3,
        NextLevelLoad = 4,
        RestartLevel = 5,
        StartDisplayCredits = 6
    }

    public enum StoryExtraInGameState
    {
        ExitToMenu = 1,
        ExitToLobby = 2,
        NextLevelFade = 3,
        NextLevelLoad = 4,
        RestartLevel = 5,
        ShowScoreSplash = 6
    }

    public enum StoryExtraSummaryState
    {
        ExitToMenu = 1,
        ExitToLobby = 2,
        NextLevelFade = 3,
        NextLevelLoad = 4,
        RestartLevel = 5,
        StartDisplayCredits = 6
    }

    /// <summary>
    /// The summary menu's requests in the same numbering: quit to the menu, restart the level,
    /// or leave the story extra level for the story.
    /// </summary>
    public static class StateType
    {
        public const int QuitToMenu = (int)StoryExtraSummaryState.ExitToMenu;
        public const int RestartLevel = (int)StoryExtraSummaryState.RestartLevel;
    }

    public static class NetMsgEvents
    {
        public static class Event
        {
            public const int StateMenu = (int)GameplayRestartLevelOptions.StartResume;
            public const int StateGame = (int)GameplayRestartLevelOptions.StartFromStoryOrBeginNoHub;
            public const int QuitGameplayFromStoryExtra = (int)GameplayRestartLevelOptions.StartFromStoryOrBegin;
        }
    }

    /// <summary>
    /// The lobby's view: going back to the match menu, and the two level loads during which the
    /// server's story data is not copied.
    /// </summary>
    public static class GameSync
    {
        public enum ConnectionState
        {
            Offline = (int)LobbyState.GoToLobbyMenu,
            Loading = (int)LobbyState.LevelLoadLobby,
            OfflineLoading = (int)LobbyState.LevelLoadMatch
        }

        public enum ConnectionMenu
        {
            GameMenu = 0
        }
    }
}
