/*
 * Leaves the story extra level through LoreButtonManager, going to the menu when exitToMenu is
 * true and back to the story otherwise.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Quit Story Extra Level (aktualnie tylko dla Lore)" )]
public class FsmQuitFromStoryExtra : FsmStateAction
{
	[Tooltip( "Exit to menu" )]
	public FsmBool exitToMenu;

	public override void OnEnter()
	{
		if( exitToMenu.Value )
		{
			LoreButtonManager.QuitToMenuAction();
		}
		else
		{
			LoreButtonManager.QuitToStoryAction();
		}

		Finish();
	}
}
