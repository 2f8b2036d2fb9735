/*
 * Stops the spawn manager on a chosen GameObject, deactivates that GameObject and sends
 * FinishedEvent once the manager reports IsFinished. If the object has no spawn manager component,
 * FinishedEvent fires and the state ends in OnEnter without waiting.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Level Flow" )]
[Tooltip( "Zatrzymuje Spawn Managera i jego akcje, ale nie obiekty czyli np. zespawnowani przeciwnicy zostają na levelu" )]
public class FsmEndSpawnManager : FsmStateAction
{
	[RequiredField]
	[Tooltip( "GameObject który ma spawn managera" )]
	public FsmGameObject SpawnManagerGameObject;

	[RequiredField]
	[Tooltip( "odpala się po end od razu" )]
	public FsmEvent FinishedEvent;

	SpawnManagerBase SpawnManagerBase;

	public override void Reset()
	{
		SpawnManagerGameObject = null;
		SpawnManagerBase = null;
	}

	/// <summary>
	/// Sends the event only when one is assigned, so an empty event slot ends the action without a
	/// transition.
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
		SpawnManagerBase = SpawnManagerGameObject.Value.GetComponent<SpawnManagerBase>();

		if( SpawnManagerBase != null )
		{
			SpawnManagerBase.FinishSpawnManager();
			MassUtils.SetActive( SpawnManagerGameObject.Value, false );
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
		// The cached component is still polled each frame after its GameObject was deactivated in
		// OnEnter.
		if( SpawnManagerBase == null || SpawnManagerBase.IsFinished() )
		{
			StartFsm( FinishedEvent );
			Finish();
		}
	}
}
