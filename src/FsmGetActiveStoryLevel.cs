/*
 * Copies the current story level name from StoryData into the chosen string variable and finishes
 * in the same frame.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Get Active Story Level" )]
public class FsmGetActiveStoryLevel : FsmStateAction
{
	[Tooltip( "Story Level variable" )]
	[UIHint( UIHint.Variable )]
	public FsmString levelName;

	public override void OnEnter()
	{
		levelName.Value = StoryData.GetStoryLevel();
		Finish();
	}
}
