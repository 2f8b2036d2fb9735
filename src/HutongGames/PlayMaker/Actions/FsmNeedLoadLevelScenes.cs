/*
 * Sets needLoadLevel to true when at least one scene in the active level's LoadLevels list from
 * LevelFlowConfig.current is not loaded, and finishes on entry without loading anything. With no
 * current config, or an empty list, the result is false.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;
using UnityEngine.SceneManagement;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
    [Tooltip("Klasa do sprawdzenia konieczności ładowania scen z aktywnego levelu")]
    public class FsmNeedLoadLevelScenes : FsmStateAction
	{
        [RequiredField]
        [Tooltip("aktywny level")]
        public FsmInt activeLevel;
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("zwraca czy trzeba ładować sceny dla aktywnego levelu")]
        public FsmBool needLoadLevel;

        // Code that runs on entering the state.
        public override void OnEnter()
		{
            bool need = false;
            LevelFlowConfig flowConfig = LevelFlowConfig.current;
            if (flowConfig != null)
            {
                int actLevel = activeLevel.Value;
                int cnt = flowConfig.levelConfig[actLevel].LoadLevels.Length;
                for (int j = 0; j < cnt; j++)
                {
                    // Stops at the first missing scene. Example: for {A, B, C} with B absent, A
                    // and B are checked and the result is true.
                    if (!IsSceneLoaded(flowConfig.levelConfig[actLevel].LoadLevels[j]))
                    {
                        need = true;
                        break;
                    }
                }
            }
            needLoadLevel.Value = need;
            Finish();
        }

        /// <summary>
        /// GetSceneByName gives an unnamed scene when nothing matches, so the empty-name check
        /// reports it as not loaded.
        /// </summary>
        private bool IsSceneLoaded(string sceneName)
        {
            Scene tmpScene = SceneManager.GetSceneByName(sceneName);

            return !string.IsNullOrEmpty(tmpScene.name) && tmpScene.isLoaded;
        }
    }
}
