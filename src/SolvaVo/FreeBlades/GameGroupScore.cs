/*
 * Tracks a group's score, damage taken and elapsed time for a level, each alongside a copy saved
 * at the last checkpoint. On construction it subscribes to the GameConfig singleton's
 * restart-level, restart-checkpoint, save-checkpoint and exit-level actions, which copy or reset
 * those values. The Add methods leave local state unchanged and pass the amount to
 * FreeBladesNetworkPlayer with a synchronization type, while the Synchronize methods apply an
 * increment to the local totals. Score changes are broadcast through a static listener, and the
 * whole state is written and read back in a fixed order for network sync.
 */
using System;

using UnityEngine;

using Mirror;

using SolvaVo.Collections;

namespace SolvaVo.FreeBlades
{
    [Serializable]
    public class GameGroupScore
    {
        /// <summary>
        /// Each checkpoint field holds the value captured at the last save, and the matching plain
        /// field holds the running total.
        /// </summary>
        private int checkpointScore = 0;
        private int score = 0;

        private int checkpointDamageTaken = 0;
        private int damageTaken = 0;

        /// <summary>
        /// Time is kept as a float so fractional increments accumulate, but Time() truncates it, so
        /// 12.9 is reported as 12.
        /// </summary>
        private float checkpointTime = 0;
        private float time = 0;

        public GameGroupScore(
            GameInputManager gameInputManager)
        {
            AddGameListeners();
        }

        private void AddGameListeners()
        {
            // If no GameConfig instance exists yet, nothing is registered and none of the level or
            // checkpoint actions will reach this object.
            GameConfig gameConfig = Singleton<GameConfig>.Instance;

            if(gameConfig != null)
            {
                gameConfig.RegisterActionRestartLevel(ActionRestartLevel);
                gameConfig.RegisterActionRestartCheckpoint(ActionRestartCheckpoint);
                gameConfig.RegisterActionSaveCheckpoint(ActionSaveCheckpoint);
                gameConfig.RegisterActionExitLevel(ActionExitLevel);
            }
        }

        private void RemoveGameListeners()
        {
            GameConfig gameConfig = Singleton<GameConfig>.Instance;

            if (gameConfig != null)
            {
                gameConfig.UnregisterActionRestartLevel(ActionRestartLevel);
                gameConfig.UnregisterActionRestartCheckpoint(ActionRestartCheckpoint);
                gameConfig.UnregisterActionSaveCheckpoint(ActionSaveCheckpoint);
                gameConfig.UnregisterActionExitLevel(ActionExitLevel);
            }
        }

        // GameConfig.
        private void ActionRestartLevel()
        {
            checkpointScore = 0;
            ResetScore();

            checkpointDamageTaken = 0;
            ResetDamageTaken();

            checkpointTime = 0;
            ResetTime();
        }

        private void ActionRestartCheckpoint()
        {
            SetScore(checkpointScore);

            checkpointDamageTaken = 0;
            SetDamageTaken(checkpointDamageTaken);

            checkpointTime = 0;
            SetTime(checkpointTime);
        }

        private void ActionSaveCheckpoint()
        {
            // Time() returns the truncated int, so a running time of 45.7 is saved as a checkpoint
            // time of 45.
            checkpointScore = Score();
            checkpointDamageTaken = DamageTaken();
            checkpointTime = Time();
        }

        private void ActionExitLevel()
        {
            checkpointScore = 0;
            ResetScore();

            checkpointDamageTaken = 0;
            SetDamageTaken(checkpointDamageTaken);

            checkpointTime = 0;
            SetTime(checkpointTime);
        }

        // Score.
        public int Score()
        {
            return score;
        }

        public void ResetScore()
        {
            SetScore(0);
        }

        public void LoadCheckpointScore(int _score)
        {
            // Setting both the checkpoint and the live value means a later checkpoint restart
            // returns to the loaded score.
            checkpointScore = _score;
            SetScore(checkpointScore);
        }

        /// <summary>
        /// Static and shared by every instance, so a score change in any instance notifies all
        /// registered listeners.
        /// </summary>
        private static Action<int> actionSetGroupScore_ = null;

        private static void ActionSetGroupScore(int score)
        {
            actionSetGroupScore_?.Invoke(score);
        }

        public static void RegisterActionSetGroupScore(Action<int> _event)
        {
            // Removing before adding means that registering the same delegate twice still leaves
            // one subscription, so it is invoked once per change.
            actionSetGroupScore_ -= _event;
            actionSetGroupScore_ += _event;
        }

        public static void UnregisterActionSetGroupScore(Action<int> _event)
        {
            actionSetGroupScore_ -= _event;
        }

        private void SetScore(int _score)
        {
            score = _score;

            // Setting, resetting, synchronized adds and deserialization all raise this
            // notification, while damage and time changes raise none.
            ActionSetGroupScore(score);
        }

		// Sync.
        public void AddScore(int _score)
        {
            // The local score is not changed here; it grows only when SynchronizeAddScore applies
            // the increment.
            FreeBladesNetworkPlayer.NetworkGroupScoreAddScore(SynchronizationType.FromLocalPlayer, _score);
        }

        public void SynchronizeAddScore(int _score)
        {
            score += _score;
            ActionSetGroupScore(score);
        }

        // Damage taken.
        public int DamageTaken()
        {
            return damageTaken;
        }

        public void ResetDamageTaken()
        {
            SetDamageTaken(0);
        }

        public void LoadCheckpointDamageTaken(int _damageTaken)
        {
            checkpointDamageTaken = _damageTaken;
            SetDamageTaken(checkpointDamageTaken);
        }

        private void SetDamageTaken(int _damageTaken)
        {
            damageTaken = _damageTaken;
        }

        public void AddDamageTaken(int _damageTaken)
        {
            FreeBladesNetworkPlayer.NetworkGroupScoreAddDamageTaken(SynchronizationType.FromLocalPlayer, _damageTaken);
        }

        public void SynchronizeAddDamageTaken(int _damageTaken)
        {
            damageTaken += _damageTaken;
        }

        // Time.
        public int Time()
        {
            return (int)time;
        }

        public void ResetTime()
        {
            SetTime(0f);
        }

        public void LoadCheckpointTime(int _time)
        {
            checkpointTime = _time;
            SetTime(checkpointTime);
        }

        private void SetTime(float _time)
        {
            time = _time;
        }

        public void AddTime(float _time)
        {
            // Time increments are sent as FromServerOnly, whereas score and damage increments use
            // FromLocalPlayer.
            FreeBladesNetworkPlayer.NetworkGroupScoreAddTime(SynchronizationType.FromServerOnly, _time);
        }

        public void SynchronizeAddTime(float _time)
        {
            time += _time;
        }

        // Network synchronization.
        public void OnChildSerializeAll(NetworkWriter writer)
        {
            // The order here, checkpoint value then live value for score, damage and time (four
            // Int32 followed by two Single), must match the reads in OnChildDeserializeAll
            // exactly.
            writer.WriteInt32(checkpointScore);
            writer.WriteInt32(score);

            writer.WriteInt32(checkpointDamageTaken);
            writer.WriteInt32(damageTaken);

            writer.WriteSingle(checkpointTime);
            writer.WriteSingle(time);
        }

        public void OnChildDeserializeAll(NetworkReader reader)
        {
            checkpointScore = reader.ReadInt32();
            // Going through SetScore means a deserialized score also raises the group score
            // notification.
            SetScore(reader.ReadInt32());

            checkpointDamageTaken = reader.ReadInt32();
            SetDamageTaken(reader.ReadInt32());

            checkpointTime = reader.ReadSingle();
            SetTime(reader.ReadSingle());
        }
    }
}
