/*
 * Sends SuccessEvent when StoryData holds a story extra level name and FailEvent when that name is
 * null or empty, then finishes; nothing is polled afterward.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Sprawdza czy story extra jest aktywny" )]
public class FsmIsActiveStoryExtraLevel : FsmStateAction
{
	[RequiredField]
	[Tooltip( "odpala się jak story extra jest aktywny" )]
	public FsmEvent SuccessEvent;

	[RequiredField]
	[Tooltip( "odpala się jak story extra nie jest aktywny" )]
	public FsmEvent FailEvent;

	/// <summary>
	/// An unassigned event is skipped rather than sent.
	/// </summary>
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
	}

	public override void OnEnter()
	{
		var extraLevel = StoryData.GetStoryExtraLevel();
		if( string.IsNullOrEmpty( extraLevel ) )
		{
			StartFsm( FailEvent );
		}
		else
		{
			StartFsm( SuccessEvent );
		}

		Finish();
	}
}
