/*
 * Loads the level flow config for the stored story extra level, skipping the load when no name is
 * stored, and finishes.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Load Game StoryExtra GameFlowConfig" )]
public class FsmLoadGameStoryExtraGameFlowConfig : FsmStateAction
{
	public override void OnEnter()
	{
		var levelName = StoryData.GetStoryExtraLevel();
		if( !string.IsNullOrEmpty( levelName ) )
		{
			GameConfigManager.LoadLevelFlowConfig( levelName );
		}
		Finish();
	}
}
