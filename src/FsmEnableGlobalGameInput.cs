/*
 * Turns on global game input through the network player, passing on the chosen synchronization
 * type, and finishes the state in the same frame.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Enable Global GameInput" )]
public class FsmEnableGlobalGameInput : FsmStateAction
{
	[Tooltip( "Jaki jest typ synchronizacji networkingowej" )]
	public SynchronizationType synchronization;

	public override void OnEnter()
	{
		FreeBladesNetworkPlayer.EnableGlobalGameInput( synchronization );
		Finish();
	}
}
