/*
 * Loads the level flow config named by the current story level; a null or empty name skips the
 * load.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Load Game Story GameFlowConfig" )]
public class FsmLoadGameStoryGameFlowConfig : FsmStateAction
{
	public override void OnEnter()
	{
		var levelName = StoryData.GetStoryLevel();
		if( !string.IsNullOrEmpty( levelName ) )
		{
			GameConfigManager.LoadLevelFlowConfig( levelName );
		}
		Finish();
	}
}
