/*
 * Checks whether any enemies are active and sends SuccessEvent once none are. With everyFrame on,
 * it keeps checking each update until the count reaches zero; with it off, one failed check sends
 * FailEvent and ends the state.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Spawn Manager" )]
[Tooltip( "Sprawdza czy nie ma przeciwników" )]
public class FsmIsNoEnemy : FsmStateActionWithComment
{
	[RequiredField]
	[Tooltip( "odpala się jak brak przeciwników" )]
	public FsmEvent SuccessEvent;

	[Tooltip( "odpala się jak są przeciwnicy ale every frame jest disablowane" )]
	public FsmEvent FailEvent;

	[Tooltip( "Repeat every frame while the state is active." )]
	public bool everyFrame;

	void StartFsm( FsmEvent _event )
	{
		if( _event != null )
		{
			Fsm.Event( _event );
		}
	}

	public override void Reset()
	{
		SuccessEvent = null;
		FailEvent = null;
		everyFrame = true;
	}

	public override void OnEnter()
	{
		if( DoAction() )
		{
			StartFsm( SuccessEvent );
			Finish();
		}
		else
		{
			if( !everyFrame )
			{
				StartFsm( FailEvent );
				Finish();
			}
		}
	}

	public override void OnUpdate()
	{
		if( DoAction() )
		{
			StartFsm( SuccessEvent );
			Finish();
		}
	}

	bool DoAction()
	{
		// Using <= 0 rather than == 0 also treats any negative count as no enemies.
		return ( GameManager.GetActiveEnemyCount() <= 0 );
	}
}
