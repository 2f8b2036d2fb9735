/*
 * Scene singleton, also run in edit mode, that declares the flow types: the ConfigType enum of
 * game modes and the serializable LevelConfig entry. LevelConfig pairs a SceneSet with lists of
 * levels to load and leave, and reads its name, quest name and fade-out flag from that SceneSet.
 */
using SolvaVo.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace SolvaVo.FreeBlades
{
    [ExecuteInEditMode]
    public class GameFlowConfig : SingletonDestroyable<GameFlowConfig> {

        #region data configuration

        /// <summary>
        /// Values are spaced by ten, and Invalid is negative so it sits below every real mode.
        /// </summary>
        public enum ConfigType
        {
            Invalid = -10, 
            Story = 0,
            Lore = 10,
            Challenge = 20,
            Survival = 30,
            TimeAttack = 40
        }
        #endregion
        
        [System.Serializable]
        public class LevelConfig
        {
            public SceneSet sceneSet;

            public string name
            {
                get
                {
                    // name falls back to an empty string when no SceneSet is assigned. questName
                    // and fadeOutOnRunning read sceneSet directly, so they need it to be set.
                    if (sceneSet == null) return "";
                    return sceneSet.flowName;
                }
            }
            public string questName
            {
                get
                {
                    return sceneSet.questName;
                }
            }

            public bool fadeOutOnRunning
            {
                get
                {
                    return sceneSet.fadeOutOnStart;
                }
            }
            public string[] LoadLevels;
            public string[] LeaveLevels;
            public bool UnloadLevelsAfterLoad = false;
        }
    }
}
