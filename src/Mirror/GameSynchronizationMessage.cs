/*
 * Carries a game synchronization snapshot over Mirror as a state byte, an option byte and, for the
 * five states NewCheckpoint, GameModeExit, GameModeStart, LevelExit and GameSupport, the active
 * game mode, two story level names and a checkpoint save. Refresh sets the state and, for those
 * five states, copies the current values from GameConfig and StoryData into the fields. Serialize
 * and Deserialize write and read the same fields in the same order. IsEqual compares exactly what
 * is sent. Any other state travels as just the two header bytes.
 */
using SolvaVo.FreeBlades;
using static SolvaVo.FreeBlades.StoryData;

namespace Mirror
{
    public partial class GameSynchronizationMessage
    {
        /// <summary>
        /// This selects the payload. Refresh, IsEqual, Serialize and Deserialize must list the same
        /// states in their switches, or sender and receiver will read a different byte layout.
        /// </summary>
        public byte state;
        public byte option;

        /// <summary>
        /// These four fields are filled only for the five data states. For other states they keep
        /// whatever was set last, but they are neither sent nor compared.
        /// </summary>
        public GameMode activeGameMode;
        public string activeStoryLevel;
        public string activeStoryExtraLevel;
        public CheckpointDataSave activeCheckpointDataSave;

        /// <summary>
        /// This leaves every field at its default. The reader extension uses it and then lets
        /// Deserialize overwrite everything it reads.
        /// </summary>
        public GameSynchronizationMessage()
        { }
        /// <summary>
        /// ResetWithoutState clears the payload and then calls Refresh. For example, new
        /// GameSynchronizationMessage(SyncState.LevelExit) already holds the current mode, level
        /// names and checkpoint when it returns.
        /// </summary>
        public GameSynchronizationMessage(byte state)
        {
            this.state = state;
            ResetWithoutState();
        }

        /// <summary>
        /// Only the state changes. The option and any captured data stay as they are.
        /// </summary>
        public void ResetState()
        {
            state = SyncState.No;
        }
        public void ResetWithoutState()
        {
            option = SyncOption.None;

            activeGameMode = GameMode.Invalid;
            activeStoryLevel = null;
            activeStoryExtraLevel = null;
            activeCheckpointDataSave = null;

            // This re-captures data for the current state right after clearing. For a data state
            // the fields then hold fresh values rather than Invalid or null.
            Refresh(state);
        }

        /// <summary>
        /// SyncOption.None is ignored, so passing it keeps the previous option. Use ResetOption to
        /// clear it.
        /// </summary>
        public void SetOption(byte option)
        {
            if (option != SyncOption.None)
                this.option = option;
        }
        public void ResetOption()
        {
            option = SyncOption.None;
        }

        public void Refresh(byte state)
        {           
            this.state = state;

            switch (state)
            {
                case SyncState.NewCheckpoint:
                case SyncState.GameModeExit:
                case SyncState.GameModeStart:
                case SyncState.LevelExit:
                    SetGameData();
                    SetCheckpointData();
                    break;
                case SyncState.GameSupport:
                    SetGameData();
                    SetCheckpointData();
                    break;
            }
        }


        /// <summary>
        /// This returns true for the five data states and also for CurrentMapPosition.
        /// CurrentMapPosition has no payload, so its message is only the state and option bytes.
        /// </summary>
        public bool CanBeSynchronized()
        {
            switch (state)
            {
                case SyncState.CurrentMapPosition:
                    return true;
                case SyncState.NewCheckpoint:
                    return true;
                case SyncState.GameModeExit:
                case SyncState.GameModeStart:
                    return true;
                case SyncState.LevelExit:
                    return true;
                case SyncState.GameSupport:
                    return true;
                default:
                    return false;
            }
        }
        public bool IsEqual(GameSynchronizationMessage msg)
        {
            // A different state or option makes the messages unequal before any payload is looked
            // at.
            if (state != msg.state || option != msg.option)
                return false;

            switch (state)
            {
                case SyncState.NewCheckpoint:
                    if (false == IsGameDataEqual(msg)) return false;
                    if (false == IsCheckpointDataEqual(msg)) return false;
                    break;
                case SyncState.GameModeExit:
                case SyncState.GameModeStart:
                    if (false == IsGameDataEqual(msg)) return false;
                    if (false == IsCheckpointDataEqual(msg)) return false;
                    break;
                case SyncState.LevelExit:
                    if (false == IsGameDataEqual(msg)) return false;
                    if (false == IsCheckpointDataEqual(msg)) return false;
                    break;
                case SyncState.GameSupport:
                    if (false == IsGameDataEqual(msg)) return false;
                    if (false == IsCheckpointDataEqual(msg)) return false;
                    break;
            }

            return true;
        }
        private bool IsGameDataEqual(GameSynchronizationMessage msg)
        {
            if (activeGameMode != msg.activeGameMode) return false;
            // The != operator on strings compares their content, so equal level names held in
            // different instances still match, and null matches only null.
            if (activeStoryLevel != msg.activeStoryLevel) return false;
            if (activeStoryExtraLevel != msg.activeStoryExtraLevel) return false;

            return true;
        }
        private bool IsCheckpointDataEqual(GameSynchronizationMessage msg)
        {
            // Equality of the checkpoint save is left to CheckpointDataSave.IsEqual.
            return activeCheckpointDataSave.IsEqual(msg.activeCheckpointDataSave);
        }


        private void SetGameData()
        {
            // These values are read from global game state at the moment of the call, so the
            // message is a snapshot taken at Refresh time.
            activeGameMode = GameConfig.GetActiveGameMode();
            activeStoryLevel = StoryData.GetStoryLevel();
            activeStoryExtraLevel = StoryData.GetStoryExtraLevel();
        }
        private void SetCheckpointData()
        {
            activeCheckpointDataSave = StoryData.GetCheckpointDataSave();
        }

        /// <summary>
        /// This must mirror Serialize exactly: two bytes, then the game data and the checkpoint
        /// only for the same five states.
        /// </summary>
        public void Deserialize(NetworkReader reader)
        {
            state = reader.ReadByte();
            option = reader.ReadByte();

            switch (state)
            {
                case SyncState.NewCheckpoint:
                    DeserializeGameData(reader);
                    DeserializeCheckpointData(reader);
                    break;
                case SyncState.GameModeExit:
                case SyncState.GameModeStart:
                    DeserializeGameData(reader);
                    DeserializeCheckpointData(reader);
                    break;
                case SyncState.LevelExit:
                    DeserializeGameData(reader);
                    DeserializeCheckpointData(reader);
                    break;
                case SyncState.GameSupport:
                    DeserializeGameData(reader);
                    DeserializeCheckpointData(reader);
                    break;
            }
        }
        private void DeserializeGameData(NetworkReader reader)
        {
            // The game mode arrives as an Int16 and is cast back to the enum.
            activeGameMode = (GameMode)reader.ReadInt16();
            activeStoryLevel = reader.ReadString();
            activeStoryExtraLevel = reader.ReadString();
        }
        private void DeserializeCheckpointData(NetworkReader reader)
        {
            // A new instance is created on every read, so each deserialized message holds its own
            // checkpoint object.
            activeCheckpointDataSave = new CheckpointDataSave();

            activeCheckpointDataSave.Deserialize(reader);
        }

        public void Serialize(NetworkWriter writer)
        {
            writer.WriteByte(state);
            writer.WriteByte(option);

            switch (state)
            {
                case SyncState.NewCheckpoint:
                    SerializeGameData(writer);
                    SerializeCheckpointData(writer);
                    break;
                case SyncState.GameModeExit:
                case SyncState.GameModeStart:
                    SerializeGameData(writer);
                    SerializeCheckpointData(writer);
                    break;
                case SyncState.LevelExit:
                    SerializeGameData(writer);
                    SerializeCheckpointData(writer);
                    break;
                case SyncState.GameSupport:
                    SerializeGameData(writer);
                    SerializeCheckpointData(writer);
                    break;
            }
        }
        private void SerializeGameData(NetworkWriter writer)
        {
            // The enum is narrowed to short, so game mode values must fit in the Int16 range to
            // survive the round trip.
            writer.WriteInt16((short)activeGameMode);
            writer.WriteString(activeStoryLevel);
            writer.WriteString(activeStoryExtraLevel);
        }
        private void SerializeCheckpointData(NetworkWriter writer)
        {
            activeCheckpointDataSave.Serialize(writer);
        }
    }
}
