/*
 * Loads the level flow config named by the stored challenge level; when no name is stored, it
 * finishes without loading anything.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Load Game Challenge GameFlowConfig" )]
public class FsmLoadGameChallengeGameFlowConfig : FsmStateAction
{
	public override void OnEnter()
	{
		var levelName = StoryData.GetChallengeLevel();
		if( !string.IsNullOrEmpty( levelName ) )
		{
			GameConfigManager.LoadLevelFlowConfig( levelName );
		}
		Finish();
	}
}
