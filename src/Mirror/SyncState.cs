namespace Mirror
{
    /// <summary>
    /// The party states of BasicNetworkManager.PartyStates, named by the game data that a
    /// GameSynchronizationMessage carries for them. Menu states carry none.
    /// </summary>
    public static class SyncState
    {
        public const byte No = 0;
        public const byte CurrentMapPosition = 1;
        public const byte GameSupport = 2;
        public const byte GameModeExit = 3;
        public const byte LevelExit = 4;
        public const byte GameModeStart = 5;
        public const byte NewCheckpoint = 6;
    }

    public static class SyncOption
    {
        public const byte None = 0;
    }

    public partial class GameSynchronizationMessage
    {
        /// <summary>
        /// The party's framework names for the states this game's server sends: a join is done
        /// once the server loads, plays or ends a level. This game never sends BackToLastCheckpoint.
        /// </summary>
        public static class GameState
        {
            public const byte Disconnected = (byte)BasicNetworkManager.PartyStates.Invalid;
            public const byte MainMenu = (byte)BasicNetworkManager.PartyStates.MenuMap;
            public const byte StartMultiplayerSplitscreen = (byte)BasicNetworkManager.PartyStates.MenuRooster;
            public const byte Restart = (byte)BasicNetworkManager.PartyStates.MenuGameOver;
            public const byte InEndLevelCutscene = (byte)BasicNetworkManager.PartyStates.MenuSummary;
            public const byte Loading = (byte)BasicNetworkManager.PartyStates.GameLoadLevel;
            public const byte InGame = (byte)BasicNetworkManager.PartyStates.GameInProgress;
            public const byte BackToLastCheckpoint = 7;
        }
    }
}
