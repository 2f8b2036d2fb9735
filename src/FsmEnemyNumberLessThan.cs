/*
 * Applies the same threshold test as the group variant but over all active enemies: SuccessEvent
 * fires once the count is at or below count. everyFrame decides whether a failed first check sends
 * FailEvent and ends, or keeps polling in OnUpdate until success.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Spawn Manager" )]
[Tooltip( "Sprawdza czy przeciwników jest mniej lub równa niż dana liczba" )]
public class FsmEnemyNumberLessThan : FsmStateActionWithComment
{
	[RequiredField]
	[Tooltip( "odpala się jak mniej przeciwników" )]
	public FsmEvent SuccessEvent;

	[Tooltip( "odpala się jak więcej przeciwników ale every frame jest disablowane" )]
	public FsmEvent FailEvent;

	[Tooltip( "o tylu przeciwników mniej ma być" )]
	public FsmInt count;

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
		count = null;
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

	/// <summary>
	/// This runs only while everyFrame is on, because with it off OnEnter has already finished the
	/// state.
	/// </summary>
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
		return ( GameManager.GetActiveEnemyCount() <= count.Value );
	}
}
