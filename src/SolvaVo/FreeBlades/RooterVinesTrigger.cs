/*
 * Watches a trigger collider for local players and hands each one to the RooterVines in its slot.
 * On entry, the player is stored under the index of its playerName. Update retries
 * StartCatchGamePlayer every frame and clears the slot once a catch succeeds, so a player who is
 * not yet catchable is grabbed as soon as the checks pass while still inside. Leaving clears the
 * slot; disabling the action clears all slots and sends active vines to Dying.
 */
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    [RequireComponent(typeof(Collider))]
    public class RooterVinesTrigger : ExternalAction
    {
        [Tooltip("Rooter Vines dla poszczególnych postaci")]
        public RooterVines[] rootVines = new RooterVines[GamePlayersNumberMax];

        private const int GamePlayersNumberMax = 4;
        GamePlayer[] currentGamePlayers = new GamePlayer[GamePlayersNumberMax];

        private void Update()
        {
            for (int i = 0; i < GamePlayersNumberMax; i++)
            {
                if(currentGamePlayers[i] && rootVines[i] && rootVines[i].StartCatchGamePlayer(currentGamePlayers[i]))
                {
                    currentGamePlayers[i] = null;
                }
            }
        }

        protected override void OnDisableAction()
        {
            base.OnDisableAction();
            for (int i = 0; i < GamePlayersNumberMax; i++)
            {
                if (currentGamePlayers[i])
                {
                    currentGamePlayers[i] = null;
                }
                if (rootVines[i] && rootVines[i].IsActive())
                {
                    rootVines[i].GoToState(Hazard.State.Dying);
                }
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (enabled == false)
                return;

            ExternalActionUser externalActionUser = other.GetComponent<ExternalActionUser>();
            if (externalActionUser != null)
            {
                GamePlayer gamePlayer = externalActionUser as GamePlayer;
                // Remote players are skipped, so only the peer that controls a player starts its
                // catch; other peers learn of it through the network call in StartCatchGamePlayer.
                if (gamePlayer != null && GamePlayer.IsRemotePlayer(gamePlayer) == false)
                {
                    // playerName must cast to a value from 0 to 3 to fit the four slots.
                    int id = (int)gamePlayer.playerName;
                    currentGamePlayers[id] = gamePlayer;
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            ExternalActionUser externalActionUser = other.GetComponent<ExternalActionUser>();
            if (externalActionUser != null)
            {
                GamePlayer gamePlayer = externalActionUser as GamePlayer;
                if(gamePlayer != null)
                {
                    int id = (int)gamePlayer.playerName;
                    currentGamePlayers[id] = null;
                }
            }
        }
    }

}
