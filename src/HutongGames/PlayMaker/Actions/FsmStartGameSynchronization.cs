/*
 * Starts a game synchronization toward targetState. The target state is recorded and FSM game
 * synchronization started before the role is checked. The server starts the synchronization with
 * the target id and finishes at once. A client registers itself with FreeBladesSynchronization and
 * waits under a 30-second unscaled-time countdown that, on expiry, stops loading and leaves the
 * public party. With neither role, the action finishes immediately.
 */
using UnityEngine;
using Mirror;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Mirror Networking")]
    [Tooltip("Odpala, że początek synchronizacji gry (np. po załadowaniu levelu) i czeka czy wszyscy są ready")]
	public class FsmStartGameSynchronization : FsmStateAction
	{
        [RequiredField]
        [Tooltip("do jakiego stanu ma zacząć synchronizację")]
        [ObjectType(typeof(BasicNetworkManager.StateEnum))]
        public FsmEnum targetState;

        /// <summary>
        /// Set to 40 for the server and 30 for a client. The server path finishes within OnEnter,
        /// so the client's countdown is the one OnUpdate runs.
        /// </summary>
        float timeout;

        public override void OnEnter()
        {
            // Records the target before either role acts on it. The same byte id is what the
            // server passes on below.
            SetTargetStateNow();
            FreeBladesSynchronization.StartSynchronizationFsmGameSynchronization();
            if (MassPartyManager.IsServer())
            {
                timeout = 40;

                BasicNetworkManager.ServerGameSynchronization((byte)(int)targetState.RawValue);
                Finish();
            }
            else if (MassPartyManager.IsClient())
            {             
                timeout = 30;

                AddMultiplayerListeners();
                BasicNetworkManager.WaitForSupportedGameSynchronization();
            }
            else
            {
                Finish();
            }
        }

        public override void OnUpdate()
        {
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
                // If the session loses its networked role while waiting, the action finishes
                // instead of timing out.
                Finish();
            }
        }

        public override void OnExit()
        {
            // Unregisters on every exit path, including server and offline ones that never
            // registered.
            RemoveMultiplayerListeners();
            base.OnExit();
        }

        void AddMultiplayerListeners()
        {
            FreeBladesSynchronization.StartSynchronizationFsmStartGameSynchronization(this);
        }

        void RemoveMultiplayerListeners()
        {
            FreeBladesSynchronization.StopSynchronizationFsmStartGameSynchronization(this);
        }

        void SetTargetStateNow()
        {
            FreeBladesNetworkManager.SetTargetStateNow((byte)(int)targetState.RawValue);
        }
	}
}
