/*
 * Reads the level difficulty index from StoryData and sends Easy, Normal, Hard or VeryHard for 0
 * to 3, then finishes.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Get Active Level Difficulty" )]
public class FsmGetLevelDifficulty : FsmStateAction
{
	[RequiredField]
	[Tooltip( "Easy" )]
	public FsmEvent Easy;

	[RequiredField]
	[Tooltip( "Normal" )]
	public FsmEvent Normal;

	[RequiredField]
	[Tooltip( "Hard" )]
	public FsmEvent Hard;

	[RequiredField]
	[Tooltip( "Very Hard" )]
	public FsmEvent VeryHard;

	void StartFsm( FsmEvent _event )
	{
		if( _event != null )
		{
			Fsm.Event( _event );
		}
	}

	public override void OnEnter()
	{
		var currentLevelDifficulty = StoryData.GetLevelDiffculty();

		switch( currentLevelDifficulty )
		{
			case 0:
				StartFsm( Easy );
				break;

			case 1:
				StartFsm( Normal );
				break;

			case 2:
				StartFsm( Hard );
				break;

			// default shares the case 3 branch, so any other value, such as 5 or -1, also sends
			// VeryHard.
			default:
			case 3:
				StartFsm( VeryHard );
				break;
		}
		Finish();
	}
}
