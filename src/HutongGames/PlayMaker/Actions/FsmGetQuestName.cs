/*
 * Looks up a quest name for a level name with LevelFlowConfig.GetQuestNameFromLevelName and stores
 * it in questName. The level name is FlowConfig.flowName when a SceneSet is assigned, and
 * levelName otherwise. The lookup runs on entry and again every frame. The action finishes only
 * once the lookup returns a non-null name, and it sends no event.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Quest")]
	[Tooltip("Pobiera quest name z nazwy levelu, powinno być na scenie GameFlow")]
	public class FsmGetQuestName : FsmStateAction
	{
        [RequiredField]
        [UIHint(UIHint.Variable)]
        [Tooltip("zwraca aktywny level")]
        public FsmString questName;
        public SceneSet FlowConfig;
        [RequiredField]
        public string levelName;
        public override void Reset()
        {
            questName = null;
        }
        private void GetQuestName()
        {
            if (FlowConfig != null)
            {
                questName.Value = LevelFlowConfig.GetQuestNameFromLevelName(FlowConfig.flowName);
            }
            else
            {
                questName.Value = LevelFlowConfig.GetQuestNameFromLevelName(levelName);
            }

            // A null result leaves the action running, so OnUpdate repeats the lookup on the next
            // frame.
            if (questName.Value != null)
            {
                Finish();
            }
        }

        // Code that runs on entering the state.
        public override void OnEnter()
		{
            GetQuestName();
        }

        // Code that runs every frame.
        public override void OnUpdate()
        {
            GetQuestName();
        }
    }
}
