/*
 * Turns off the attached AiController on pure clients, so AI stays enabled only where this object
 * is the server or is not a client.
 */
using SolvaVo.FreeBlades;

namespace SolvaVo.Networking
{
    [UnityEngine.DisallowMultipleComponent]
    [UnityEngine.RequireComponent(typeof(AiController))]
    public class NetworkAiController : MassNetworkBehaviour
    {
        private AiController AiController_;
        private AiController AiController
        {
            get
            {
                // Looks the component up once and caches it for later calls.
                if (AiController_ == null)
                {
                    AiController_ = GetComponent<AiController>();
                }

                return AiController_;
            }
        }

        public bool CanBeAiEnabled()
        {
            // True on a host, which is both server and client, or when not a client at all. False
            // only for a client that is not the server.
            return isServer || !isClient;
        }

        public override void OnStartServer()
        {
            base.OnStartServer();
        }

        public override void OnStartClient()
        {
            base.OnStartClient();
            if (!CanBeAiEnabled())
            {
                AiController.DisableAi();
            }
        }

        private void MirrorProcessed()
        {
        }
    }
}
