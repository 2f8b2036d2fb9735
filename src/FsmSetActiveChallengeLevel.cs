/*
 * Stores levelName as the active challenge level in StoryData, with no check for an empty value,
 * and finishes.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Set Active Challenge Level" )]
public class FsmSetActiveChallengeLevel : FsmStateAction
{
	[Tooltip( "Story Level id" )]
	public FsmString levelName;

	public override void OnEnter()
	{
		StoryData.SetChallengeLevel( levelName.Value );
		Finish();
	}
}
