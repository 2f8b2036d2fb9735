/*
 * On the server with an active Mirror NetworkServer, spawns the scene's network objects through
 * NetworkServer.SpawnObjects. On any other instance it does nothing, and in every case the action
 * finishes on entry.
 */
using Mirror;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Mirror Networking")]
    [Tooltip("Czeka, aż server zespawnuje wszystkie obiekty i to powie klientom")]
	public class FsmWaitForServerSpawnSceneObjects : FsmStateAction
	{     
        bool AllClientsAreReady()
        {
            if (MassPartyManager.IsServer())
            {
                if (NetworkServer.active)
                {
                    NetworkServer.SpawnObjects();
                }
            }

            // Always true, so the spawn runs once on entry and the action finishes before OnUpdate
            // runs.
            return true;
        }

        public override void OnEnter()
        {
            if (AllClientsAreReady())
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            if (AllClientsAreReady())
            {
                Finish();
            }
        }
	}
}
