/*
 * An asset listing survival-mode levels, each a LevelConfig with a leaderboard id. It holds only
 * data, with no lookup code of its own.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [CreateAssetMenu(menuName = "Gameplay/Level/Survival Mode Config")]
    public class SurvivalModeConfig : ScriptableObject, IFlowModeConfig {
        
        [Serializable]
        public class SurvivalLevelConfig : LevelConfig
        {
            [Tooltip("Id leaderboardu")]
            public string leaderboardId;
        }

        public SurvivalLevelConfig[] levelConfig = new SurvivalLevelConfig[0];
    }
}
