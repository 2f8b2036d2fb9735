/*
 * Ends a game synchronization into the targetState chosen in the FSM. For a GameInProgress target
 * on server or client, it registers itself with FreeBladesSynchronization and waits; within this
 * class, finishing then comes only from a call to the public FinishGameSynchronization. Any other
 * target, or a session that is neither server nor client, finishes at once. While waiting, a
 * countdown of 40 seconds on the server or 30 on a client runs in unscaled time; on expiry it
 * stops the loading screen and leaves the public party. OnExit unregisters and stops the FSM game
 * synchronization.
 */
using Mirror;
using UnityEngine;
using SolvaVo.FreeBlades;
using SolvaVo.Networking;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Mirror Networking")]
    [Tooltip("Odpala, że koniec synchronizacji gry (np. po załadowaniu levelu) i czeka czy wszyscy są ready")]
	public class FsmFinishGameSynchronization : FsmStateAction
	{
        [RequiredField]
        [Tooltip("do jakiego stanu ma zacząć synchronizację")]
        [ObjectType(typeof(BasicNetworkManager.StateEnum))]
        public FsmEnum targetState;

        /// <summary>
        /// Seconds left before giving up. OnEnter sets it per role, and each expiry resets it to
        /// the same value, so the leave repeats every 40 or 30 seconds while the state stays
        /// active.
        /// </summary>
        float timeout;

        public override void OnEnter()
        {
            AddMultiplayerListeners();

            if (MassPartyManager.IsServer())
            {
                timeout = 40;

                if ((BasicNetworkManager.StateEnum)targetState.Value == BasicNetworkManager.StateEnum.GameInProgress)
                {
                    BasicNetworkManager.WaitForSupportedGameSynchronization();
                }
                else
                {
                    FinishGameSynchronization();
                }
            }
            else if (MassPartyManager.IsClient())
            {
                timeout = 30;

                if ((BasicNetworkManager.StateEnum)targetState.Value == BasicNetworkManager.StateEnum.GameInProgress)
                {
                    // A client moving into GameInProgress stops the add-to-game-in-progress flow
                    // before it starts waiting.
                    FreeBladesSynchronization.StopAddClientToGameInProgress();
                    BasicNetworkManager.WaitForSupportedGameSynchronization();
                }
                else
                {
                    FinishGameSynchronization();
                }
            }
            else
            {
                FinishGameSynchronization();
            }
        }

        /// <summary>
        /// Returns true only when the session is neither server nor client. For both networked
        /// roles it returns false, so OnUpdate never finishes them through this path.
        /// </summary>
        bool AllClientsAreReady()
        {
            if (MassPartyManager.IsServer())
            {
                return false;
            }
            else if (MassPartyManager.IsClient())
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        public override void OnUpdate()
        {
            // Unscaled time keeps the countdown running even when Time.timeScale is 0, e.g. while
            // the game is paused.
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
            if (AllClientsAreReady())
            {
                FinishGameSynchronization();
            }
        }

        public override void OnExit()
        {
            RemoveMultiplayerListeners();
            // Runs on every exit, including the non-GameInProgress paths that never registered a
            // listener.
            FreeBladesSynchronization.StopSynchronizationFsmGameSynchronization();
            base.OnExit();
        }

        void AddMultiplayerListeners()
        {
            if ((BasicNetworkManager.StateEnum)targetState.Value == BasicNetworkManager.StateEnum.GameInProgress)
            {
                FreeBladesSynchronization.StartSynchronizationFsmFinishGameSynchronization(this);
            }
        }

        void RemoveMultiplayerListeners()
        {
            if ((BasicNetworkManager.StateEnum)targetState.Value == BasicNetworkManager.StateEnum.GameInProgress)
            {
                FreeBladesSynchronization.StopSynchronizationFsmFinishGameSynchronization(this);
            }
        }

        /// <summary>
        /// Commits targetState as the current state, clears both the current and target option,
        /// marks every player ready, refreshes party authority and pushes the server target data,
        /// then finishes. The enum value is cast through int to fit the byte state id.
        /// </summary>
        public void FinishGameSynchronization()
        {
            FreeBladesNetworkManager.SetCurrentStateNow((byte)(int)targetState.RawValue);
            FreeBladesNetworkManager.ResetCurrentOptionNow();
            FreeBladesNetworkManager.ResetTargetOptionNow();
            FreeBladesNetworkPlayer.SetAllReady();
            FreeBladesNetworkPlayer.RefreshPartyAuthority();
            FreeBladesNetworkManager.SynchronizeServerTargetMessageData();
            Finish();
        }
	}
}
