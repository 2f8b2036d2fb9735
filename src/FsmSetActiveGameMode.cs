/*
 * Sets GameConfig's active game mode to the value chosen on the action and finishes at once.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Set Active Game Mode" )]
public class FsmSetActiveGameMode : FsmStateAction
{
	[Tooltip( "Game Mode" )]
	public GameMode gameMode;

	public override void OnEnter()
	{
		GameConfig.SetActiveGameMode( gameMode );
		Finish();
	}
}
