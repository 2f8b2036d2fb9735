/*
 * Finishes the spawn manager found on this FSM's own GameObject and keeps the state running until
 * that manager reports IsFinished; spawned objects stay on the level. With no such component the
 * state ends at once, and no event is sent in either case.
 */
using HutongGames.PlayMaker;
using SolvaVo.FreeBlades;

[ActionCategory( "Spawn Manager" )]
[Tooltip( "Zatrzymuje Spawn Managera i jego akcje, ale nie obiekty czyli np. zespawnowani przeciwnicy zostają na levelu" )]
public class FsmEndCurrentSpawnManager : FsmStateActionWithComment
{
	SpawnManagerBase SpawnManagerBase;

	public override void Reset()
	{
		SpawnManagerBase = null;
	}

	public override void OnEnter()
	{
		SpawnManagerBase = base.Owner.GetComponent<SpawnManagerBase>();

		if( SpawnManagerBase != null )
		{
			SpawnManagerBase.FinishSpawnManager();
		}
		else
		{
			Finish();
		}
	}

	public override void OnUpdate()
	{
		base.OnUpdate();
		if( SpawnManagerBase == null || SpawnManagerBase.IsFinished() )
		{
			Finish();
		}
	}
}
