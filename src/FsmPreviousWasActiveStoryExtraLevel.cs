/*
 * Compares the previously loaded story extra level id with levelName and sends SuccessEvent on an
 * exact match, otherwise FailEvent, then finishes. A null or empty value on either side counts as
 * a mismatch.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Sprawdza czy story extra poprzedni był załadowany z daną nazwą" )]
public class FsmPreviousWasActiveStoryExtraLevel : FsmStateAction
{
	[RequiredField]
	[Tooltip( "Story Extra Level id" )]
	public FsmString levelName;

	[RequiredField]
	[Tooltip( "odpala się jak story extra jest aktywny" )]
	public FsmEvent SuccessEvent;

	[RequiredField]
	[Tooltip( "odpala się jak story extra nie jest aktywny" )]
	public FsmEvent FailEvent;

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
		var extraLevelId = StoryData.GetPreviousStoryExtraLevel();
		if( string.IsNullOrEmpty( extraLevelId ) ||
			string.IsNullOrEmpty( levelName.Value ) )
		{
			StartFsm( FailEvent );
		}
		else
		{
			// The ordinal comparison is case-sensitive: Lore1 and lore1 differ and send FailEvent.
			if( string.CompareOrdinal( extraLevelId, levelName.Value ) == 0 )
			{
				StartFsm( SuccessEvent );
			}
			else
			{
				StartFsm( FailEvent );
			}
		}

		Finish();
	}
}
