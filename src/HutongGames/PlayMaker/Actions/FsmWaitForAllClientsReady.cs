/*
 * Runs a two-phase handshake between server and clients, keyed by id, through flags on
 * FreeBladesNetworkPlayer. The server marks all players to start, sets its own finish flag and
 * waits for all to finish, then sets itself synchronized and waits for all to be synchronized. A
 * client waits for the start flag, sets finish and synchronized together, then waits to see itself
 * synchronized. Reaching None ends the action on the next update. The server waits under a
 * 40-second countdown and a client under a 30-second one; on expiry they stop loading and leave
 * the public party. Without a networked role, or when a client is being added to a game in
 * progress, the action finishes immediately.
 */
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Mirror Networking")]
    [Tooltip("Odpala, jak wszyscy klienci są ready")]
	public class FsmWaitForAllClientsReady : FsmStateAction
	{
        /// <summary>
        /// Passed to every set and query on FreeBladesNetworkPlayer made by this handshake.
        /// </summary>
        public int id;

        float timeout;

        enum SyncState
        {
            None,
            ServerStartSynchronize,
            ServerWaitForAllFinishSynchronize,
            ServerSynchronized,
            ClientWaitForStartSynchronize,
            ClientFinishSynchronize,
            ClientSynchronized,
        }
        /// <summary>
        /// Starts at None. OnEnter moves it into a server or client state, and returning to None
        /// finishes the action through RunState's default branch.
        /// </summary>
        SyncState state = SyncState.None;

        public override void OnEnter()
        {
            if (MassPartyManager.IsServer())
            {
                timeout = 40;
                StartState(SyncState.ServerStartSynchronize);
            }
            else if (MassPartyManager.IsClient())
            {
                timeout = 30;
                if (FreeBladesSynchronization.IsAddClientToGameInProgress())
                {
                    Finish();
                }
                else
                {
                    StartState(SyncState.ClientWaitForStartSynchronize);
                }
            }
            else
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
            RunState();
        }

        /// <summary>
        /// Records the state, then performs its entry action. States with nothing to wait for chain
        /// straight into the next one by recursion; for example, ServerStartSynchronize immediately
        /// becomes ServerWaitForAllFinishSynchronize.
        /// </summary>
        void StartState(SyncState state)
        {
            this.state = state;
            switch (state)
            {
                case SyncState.ServerStartSynchronize:
                    FreeBladesNetworkPlayer.ServerSetAllStartSynchronize(id);
                    StartState(SyncState.ServerWaitForAllFinishSynchronize);
                    break;
                case SyncState.ServerWaitForAllFinishSynchronize:
                    // The server sets its own finish flag through the same call the client path
                    // uses.
                    FreeBladesNetworkPlayer.ClientSetFinishSynchronize(id);
                    break;
                case SyncState.ServerSynchronized:
                    FreeBladesNetworkPlayer.ClientSetSynchronized(id);
                    break;
                case SyncState.ClientFinishSynchronize:
                    FreeBladesNetworkPlayer.ClientSetFinishSynchronize(id);
                    StartState(SyncState.ClientSynchronized);
                    break;
                case SyncState.ClientSynchronized:
                    FreeBladesNetworkPlayer.ClientSetSynchronized(id);
                    break;
            }
        }

        void RunState()
        {
            // The countdown runs every frame in every state and is reset only on expiry, so a
            // handshake that takes longer than 40 or 30 seconds triggers the leave.
            timeout -= Time.unscaledDeltaTime;
            if (MassPartyManager.IsServer())
            {
                if (timeout <= 0)
                {
                    MainMenuCanvas.StopLoading();
                    timeout = 40;
                    MassPartyManager.LeaveParty(MassPartyManager.PartyType.PUBLIC, GameConfig.GetCrossplay(), null, null);
                }
            }
            else if (MassPartyManager.IsClient())
            {
                if (timeout <= 0)
                {
                    MainMenuCanvas.StopLoading();
                    timeout = 30;
                    MassPartyManager.LeaveParty(MassPartyManager.PartyType.PUBLIC, GameConfig.GetCrossplay(), null, null);
                }
            }
            else
            {
                // Losing the networked role mid-wait ends the action rather than leaving it
                // waiting.
                Finish();
                return;
            }

            switch (state)
            {
                case SyncState.ServerWaitForAllFinishSynchronize:
                    if (FreeBladesNetworkPlayer.AreAllFinishedSynchronize(id))
                    {
                        StartState(SyncState.ServerSynchronized);
                    }
                    break;
                case SyncState.ServerSynchronized:
                    if (FreeBladesNetworkPlayer.AreAllSynchronized(id))
                    {
                        StartState(SyncState.None);
                    }
                    break;
                case SyncState.ClientWaitForStartSynchronize:
                    if (FreeBladesNetworkPlayer.IsStartSynchronize(id))
                    {
                        StartState(SyncState.ClientFinishSynchronize);
                    }
                    break;
                case SyncState.ClientSynchronized:
                    if (FreeBladesNetworkPlayer.IsSynchronized(id))
                    {
                        StartState(SyncState.None);
                    }
                    break;
                // These states hand off inside StartState before RunState sees them. They are
                // listed so they do not fall into default and finish early.
                case SyncState.ServerStartSynchronize:
                case SyncState.ClientFinishSynchronize:
                    break;
                // Reached with None after the final step, which ends the action.
                default:
                    Finish();
                    break;
            }
        }
	}
}
