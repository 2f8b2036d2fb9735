/*
 * Waits until the number of active enemies in the listed prefab groups drops to count or below,
 * then sends SuccessEvent. With everyFrame on, the check repeats each update and FailEvent is
 * never sent; with it off, a single check in OnEnter sends SuccessEvent or FailEvent and the state
 * ends.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Spawn Manager" )]
[Tooltip( "Sprawdza czy przeciwników z danej grupy jest mniej lub równa niż dana liczba" )]
public class FsmEnemyGroupNumberLessThan : FsmStateActionWithComment
{
	[RequiredField]
	[Tooltip( "grupa przeciwników" )]
	public string[] prefabGroup;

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
		prefabGroup = new string[ 1 ];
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
		// The test is inclusive: with count 2, two active group enemies already count as success.
		return ( GameManager.GetActiveEnemyCount( prefabGroup ) <= count.Value );
	}
}
