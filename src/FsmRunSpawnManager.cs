/*
 * Restarts the spawn manager on the chosen GameObject and keeps the state running until it reports
 * IsFinished, then sends FinishedEvent. A missing GameObject or a missing component sends
 * FinishedEvent and ends the state right in OnEnter.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Czeka aż Spawn Manager się skończy" )]
public class FsmRunSpawnManager : FsmStateAction
{
	[RequiredField]
	[Tooltip( "GameObject który ma spawn managera" )]
	public FsmGameObject SpawnManagerGameObject;

	[RequiredField]
	[Tooltip( "odpala się po zakończeniu wszystkich akcji ze spawn managera" )]
	public FsmEvent FinishedEvent;

	SpawnManagerBase SpawnManagerBase;

	public override void Reset()
	{
		SpawnManagerGameObject = null;
		SpawnManagerBase = null;
	}

	void StartFsm( FsmEvent _event )
	{
		if( _event != null )
		{
			Fsm.Event( _event );
		}
	}

	public override void OnEnter()
	{
		// This check comes first because calling GetComponent on a null Value would throw.
		if( SpawnManagerGameObject.Value == null )
		{
			StartFsm( FinishedEvent );
			Finish();
			return;
		}

		SpawnManagerBase = SpawnManagerGameObject.Value.GetComponent<SpawnManagerBase>();

		if( SpawnManagerBase != null )
		{
			SpawnManagerBase.ResetSpawnManager();
		}
		else
		{
			StartFsm( FinishedEvent );
			Finish();
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		// Polled each frame; FinishedEvent is sent and the state finishes in the first frame the
		// manager reports finished.
		if( SpawnManagerBase == null || SpawnManagerBase.IsFinished() )
		{
			StartFsm( FinishedEvent );
			Finish();
		}
	}
}
