/*
 * Reads the active game mode from GameConfig and sends the matching event, one per mode, then
 * finishes the state; any mode outside the five listed sends Invalid.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Get Active Game Mode" )]
public class FsmGetActiveGameMode : FsmStateAction
{
	[RequiredField]
	[Tooltip( "Story" )]
	public FsmEvent Story;

	[RequiredField]
	[Tooltip( "Lore" )]
	public FsmEvent Lore;

	[RequiredField]
	[Tooltip( "Challenge" )]
	public FsmEvent Challenge;

	[RequiredField]
	[Tooltip( "Survival" )]
	public FsmEvent Survival;

	[RequiredField]
	[Tooltip( "TimeAttack" )]
	public FsmEvent TimeAttack;

	[RequiredField]
	[Tooltip( "Invalid" )]
	public FsmEvent Invalid;

	/// <summary>
	/// Unassigned events are skipped, so a mode whose event slot is empty only finishes the state
	/// without a transition.
	/// </summary>
	void StartFsm( FsmEvent _event )
	{
		if( _event != null )
		{
			Fsm.Event( _event );
		}
	}

	public override void OnEnter()
	{
		switch( GameConfig.GetActiveGameMode() )
		{
			case GameMode.Story:
				StartFsm( Story );
				break;

			case GameMode.Lore:
				StartFsm( Lore );
				break;

			case GameMode.Challenge:
				StartFsm( Challenge );
				break;

			case GameMode.Survival:
				StartFsm( Survival );
				break;

			case GameMode.TimeAttack:
				StartFsm( TimeAttack );
				break;

			// Catches any GameMode value without its own case.
			default:
				StartFsm( Invalid );
				break;
		}
		Finish();
	}
}
