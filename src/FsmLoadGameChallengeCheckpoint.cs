/*
 * Finishes the state immediately without any other work.
 */
using HutongGames.PlayMaker;

[ActionCategory( "Level Flow" )]
[Tooltip( "Load Game Challenge Checkpoint" )]
public class FsmLoadGameChallengeCheckpoint : FsmStateAction
{
	public override void OnEnter()
	{
		Finish();
	}
}
