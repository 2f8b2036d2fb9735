/*
 * Loads the checkpoint data stored for the current story level, then finishes at once.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Load Game Story Checkpoint" )]
public class FsmLoadGameStoryCheckpoint : FsmStateAction
{
	public override void OnEnter()
	{
		StoryData.LoadCheckpointData( StoryData.GetStoryLevel() );
		Finish();
	}
}
