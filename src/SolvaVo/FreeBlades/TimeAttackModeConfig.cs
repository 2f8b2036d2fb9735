/*
 * An asset listing time-attack levels, each a LevelConfig with a leaderboard id. It holds only
 * data, with no lookup code of its own.
 */
using System;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [CreateAssetMenu(menuName = "Gameplay/Level/Time Attack Mode Config")]
    public class TimeAttackModeConfig : ScriptableObject, IFlowModeConfig {
        
        [Serializable]
        public class TimeAttackLevelConfig : LevelConfig
        {
            [Tooltip("Id leaderboardu")]
            public string leaderboardId;
        }

        public TimeAttackLevelConfig[] levelConfig = new TimeAttackLevelConfig[0];
    }
}
