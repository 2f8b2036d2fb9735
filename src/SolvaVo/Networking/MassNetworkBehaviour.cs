/*
 * Classifies each networked object into one of six roles and stores the result in the public state
 * field. The role depends on whether the object runs on the server or a client, whether it is this
 * machine's local player, and whether it is some client's player as seen elsewhere. A client's
 * local player sends a command that sets the synced flag on the server, and Mirror carries the
 * flag to other clients, whose hook recomputes the role. SetState also runs on server start,
 * client start and local-player start.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.Networking
{
    public class MassNetworkBehaviour : NetworkBehaviour
    {
        /// <summary>
        /// Becomes true on the server when the owning client's local player sends its command, and
        /// is then synced to clients.
        /// </summary>
        [SyncVar(hook = nameof(SetIsClientLocalPlayerOnServerMethod))]
        bool isClientLocalPlayerOnServer;

        public int state;
        /// <summary>
        /// The six roles are spaced ten apart, and SetState assigns exactly one of them.
        /// </summary>
        public const int LOCAL_PLAYER_ON_SERVER = 0;
        public const int CLIENT_LOCAL_PLAYER_ON_SERVER = 10;
        public const int OBJECT_ON_SERVER = 20;
        public const int LOCAL_PLAYER_ON_CLIENT = 30;
        public const int CLIENT_LOCAL_PLAYER_ON_CLIENT = 40;
        public const int OBJECT_ON_CLIENT = 50;

        private void SetIsClientLocalPlayerOnServerMethod(bool valueOld, bool value)
        {
            // The hook stores the new value and recomputes the role, so clients update when the
            // flag arrives.
            isClientLocalPlayerOnServer = value;
            SetState();
        }

        [Command]
        private void CmdSetClientLocalPlayerOnServer()
        {
            isClientLocalPlayerOnServer = true;
            SetState();
        }

        public void SetClientLocalPlayerOnServer()
        {
            // Only the instance that owns the local player may send this command, so every other
            // instance skips it.
            if (isLocalPlayer)
                CmdSetClientLocalPlayerOnServer();
        }

        private bool IsLocalPlayerOnServer()
        {
            return isServer && isLocalPlayer;
        }
        private bool IsLocalPlayerOnClient()
        {
            return !isServer && isLocalPlayer;
        }
        private bool IsClientLocalPlayerOnServer()
        {
            return isServer && isClientLocalPlayerOnServer;
        }
        private bool IsClientLocalPlayerOnClient()
        {
            return !isServer && isClientLocalPlayerOnServer;
        }

        public void SetState()
        {
            // The local-player checks come first, so the player owned by this machine keeps its
            // local role even after its own command sets the flag. Example: on a host, the host's
            // player gets 0, and a remote client's player gets 10 once its command arrives. On a
            // third client, that remote player gets 40, and non-player objects get 20 on the
            // server and 50 on clients.
            if (IsLocalPlayerOnServer())
            {
                // 0 is the LOCAL_PLAYER_ON_SERVER value.
                state = 0;
            }
            else if (IsLocalPlayerOnClient())
            {
                state = LOCAL_PLAYER_ON_CLIENT;
            }
            else if (IsClientLocalPlayerOnServer())
            {
                state = CLIENT_LOCAL_PLAYER_ON_SERVER;
            }
            else if (IsClientLocalPlayerOnClient())
            {
                state = CLIENT_LOCAL_PLAYER_ON_CLIENT;
            }
            else if (isServer)
            {
                state = OBJECT_ON_SERVER;
            }
            else
            {
                state = OBJECT_ON_CLIENT;
            }
        }

        public override void OnStartServer()
        {
            base.OnStartServer();
            SetState();
        }

        public override void OnStartClient()
        {
            base.OnStartClient();
            SetState();
        }

        public override void OnStartLocalPlayer()
        {
            base.OnStartLocalPlayer();
            SetState();
            // The role is set first from what is known locally, and the command then marks this
            // player on the server.
            SetClientLocalPlayerOnServer();
        }

        public override void OnStopClient()
        {
            base.OnStopClient();
        }
    }
}
