/*
 * Restores the game player data saved at the last checkpoint through StoryData and finishes in the
 * same frame.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Load GamePlayer data (health, buffs) from last checkpoint before entering story extra level (lore, challenge)" )]
public class FsmLoadGamePlayerDataAfterStoryExtraLevel : FsmStateAction
{
	public override void OnEnter()
	{
		StoryData.LoadCheckpointGamePlayerData();
		Finish();
	}
}
