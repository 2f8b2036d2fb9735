/*
 * A Mirror network behaviour whose start and stop overrides only call the base implementations and
 * whose enable and disable handlers are empty, so it adds no behaviour of its own.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class TestNetworkBehaviour : NetworkBehaviour
    {
        public override void OnStartServer()
        {
            base.OnStartServer();
        }

        public override void OnStartClient()
        {
            base.OnStartClient();
        }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
        }

        public override void OnStopClient()
        {
            base.OnStopClient();
        }

        private void OnEnable()
        {
        }

        private void OnDisable()
        {
        }
    }
}
