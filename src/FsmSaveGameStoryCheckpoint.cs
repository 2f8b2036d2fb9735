/*
 * Saves the story checkpoint through the network player, passing on the chosen synchronization
 * type, and finishes the state at once.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Save Game Story Checkpoint" )]
public class FsmSaveGameStoryCheckpoint : FsmStateAction
{
	[Tooltip( "Jaki jest typ synchronizacji networkingowej" )]
	public SynchronizationType synchronization;

	public override void OnEnter()
	{
		FreeBladesNetworkPlayer.SaveGameStoryCheckpoint( synchronization );
		Finish();
	}
}
