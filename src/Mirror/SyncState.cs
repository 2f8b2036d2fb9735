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
}
