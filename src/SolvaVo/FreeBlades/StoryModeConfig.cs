/*
 * Keeps story levels in play order and builds an id-to-index dictionary on first lookup. Lookups
 * by id return null, -100 or nothing for unknown ids. The next level is chosen by array position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [CreateAssetMenu(menuName = "Gameplay/Level/Story Mode Config")]
    public class StoryModeConfig : ScriptableObject, IFlowModeConfig {
        
        [Serializable]
        public class StoryLevelConfig : LevelConfig
        {
            [Tooltip("Id leaderboardu")]
            public string leaderboardId;
            [Tooltip("config dla podsumowania levelu")]
            public LevelScoreboardConfig levelScoreboardConfig;
            [Tooltip("Spis id challenges występujących w danym story chapter (do wypisywania monetek)")]
            [UnityEngine.Serialization.FormerlySerializedAs("challanges")]
            public string[] challenges = new string[0];
            [Tooltip("Spis id lore rooms występujących w danym story chapter (do wypisywania monetek)")]
            public string[] loreRooms = new string[0];
        }

        public StoryLevelConfig[] levelConfig = new StoryLevelConfig[0];

        /// <summary>
        /// Set after the dictionary is first built. Changes to levelConfig after that are not
        /// reflected in lookups.
        /// </summary>
        [NonSerialized]
        bool initialized;

        [NonSerialized]
        Dictionary<string, int> levelConfigDictionary = new Dictionary<string, int>();

        void Init () {
            if (initialized) return;

            levelConfigDictionary.Clear();
            for (int i = 0; i < levelConfig.Length; i++) {
                levelConfig[i].Init();
                // With duplicate ids, the later entry overwrites the index.
                levelConfigDictionary[levelConfig[i].id] = i;
            }

            initialized = true;
        }

        public StoryLevelConfig GetLevelConfig (string id) {
            Init();

            if (levelConfigDictionary.ContainsKey(id))
                return levelConfig[levelConfigDictionary[id]];

            return null;
        }

        public int GetLevelConfigPosition (string id) {
            Init();

            if (levelConfigDictionary.ContainsKey(id))
                return levelConfigDictionary[id];

            // -100 marks an unknown id, and callers check position >= 0.
            return -100;
        }

        public StoryLevelConfig GetFirstLevelConfig () {
            Init();

            if (levelConfig.Length == 0)
                return null;

            return levelConfig[0];
        }

        /// <summary>
        /// Returns null for the last level or an unknown id. With 3 levels, the id at position 2
        /// yields null.
        /// </summary>
        public StoryLevelConfig GetNextLevelConfig (string id) {
            int position = GetLevelConfigPosition(id);

            if (position >= 0 && position < levelConfig.Length - 1)
                return levelConfig[position + 1];

            return null;
        }

        /// <summary>
        /// Does nothing for an unknown id.
        /// </summary>
        public void LoadLevelFlowConfig (string id) {
            int position = GetLevelConfigPosition(id);

            if (position >= 0)
                levelConfig[position].LoadLevelFlowConfig();
            
        }


    }
}
