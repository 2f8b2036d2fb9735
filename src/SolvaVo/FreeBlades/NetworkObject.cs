/*
 * Sorts each networked object into a numeric network state from three inputs: whether this process
 * is server or client, whether networkPlayerId matches this machine's connection id, and whether
 * the object has authority. That state picks how updates are sent (Command or Rpc) and decides
 * through CanInterract whether a hit between two targets counts. SetNetworkState runs again on
 * enable, on Mirror's start-server, start-client and authority callbacks, and whenever the synced
 * networkPlayerId hook fires, and each run ends in the virtual NetworkStateChanged. Subclasses
 * hook in through DoOnEnable, DoOnDisable, DoOnDestroy and IsAlwaysInteractable, and stopping the
 * client resets the state to offline.
 */
using Mirror;
using UnityEngine;

namespace SolvaVo.FreeBlades
{
    public class NetworkObject : NetworkBehaviour
    {
        /// <summary>
        /// Disable is an alias of None, so the two compare equal.
        /// </summary>
        public enum SendType
        {
            None,
            Command,
            Rpc,
            Disable = None
        }

        public const float NETWORK_SEND_INTERVAL = 0.1f;

        /// <summary>
        /// Holds one of the NETWORK_STATE_* codes and stays offline until SetNetworkState assigns
        /// it.
        /// </summary>
        protected int networkState = NETWORK_STATE_OFFLINE;

        /// <summary>
        /// The local player sends commands to the server and server-side objects, plain or
        /// interact, send RPCs. Every other state, including offline, client copies of server
        /// objects and other players, sends nothing.
        /// </summary>
        public SendType GetSendType()
        {
            switch (networkState)
            {
                case NETWORK_STATE_LOCAL_PLAYER: return SendType.Command;
                case NETWORK_STATE_SERVER_OBJECT:
                case NETWORK_STATE_SERVER_OBJECT_INTERACT: return SendType.Rpc;
            }
            return SendType.None;
        }

        /// <summary>
        /// A null owner, a null hitbox or a hitbox with no owner returns false before any state is
        /// looked up.
        /// </summary>
        public static bool CanInterract(IWeaponHitTarget owner, WeaponHitbox lastDamageHitbox)
        {
            if (owner == null || lastDamageHitbox == null || lastDamageHitbox.Owner == null) return false;
            return NetworkObject.CanInterract(GetNetworkState(owner), GetNetworkState(lastDamageHitbox.Owner));
        }

        /// <summary>
        /// Looks up in order: the target's own NetworkObject state, then the NetworkChild's parent
        /// judged by Mirror's isServer/isClient, then offline. On a host isServer is checked first,
        /// so a child there reports a server object. This path never returns a local-player or
        /// interact code.
        /// </summary>
        public static int GetNetworkState(IWeaponHitTarget owner)
        {
            if (owner == null) return NETWORK_STATE_OFFLINE;

            var netObj = owner.GetNetworkObject();
            if (netObj != null) return netObj.networkState;

            var netChild = owner.NetworkChild;
            if (netChild != null)
            {
                var netParent = netChild.parent;
                if (netParent != null)
                {
                    if (netParent.isServer)
                        return NETWORK_STATE_SERVER_OBJECT;
                    else if (netParent.isClient)
                        return NETWORK_STATE_SERVER_OBJECT_REMOTE;
                }
            }
            return NETWORK_STATE_OFFLINE;
        }

        /// <summary>
        /// Worked cases: owner 20 (another player) against target 30 (server object) matches
        /// neither interact code and returns false at the remote-player check. Owner 30 against
        /// target 40 returns true. Owner 40 against target 40 falls through to false.
        /// </summary>
        public static bool CanInterract(int networkStateOwner, int networkStateTarget)
        {
            // If either side is offline or the local player, the hit is always allowed.
            if (networkStateOwner == NETWORK_STATE_OFFLINE || networkStateTarget == NETWORK_STATE_OFFLINE ||
                networkStateOwner == NETWORK_STATE_LOCAL_PLAYER || networkStateTarget == NETWORK_STATE_LOCAL_PLAYER)
                return true;

            // Another player's object interacts only with the interact variants of server objects,
            // from either side.
            if (networkStateOwner == NETWORK_STATE_LOCAL_PLAYER_REMOTE)
            {
                if (networkStateTarget == NETWORK_STATE_SERVER_OBJECT_REMOTE_INTERACT
                    || networkStateTarget == NETWORK_STATE_SERVER_OBJECT_INTERACT)
                {
                    return true;
                }
            }

            if (networkStateTarget == NETWORK_STATE_LOCAL_PLAYER_REMOTE)
            {
                if (networkStateOwner == NETWORK_STATE_SERVER_OBJECT_REMOTE_INTERACT
                    || networkStateOwner == NETWORK_STATE_SERVER_OBJECT_INTERACT)
                {
                    return true;
                }
            }

            // Any other pairing that involves another player's object is refused here.
            if (networkStateOwner == NETWORK_STATE_LOCAL_PLAYER_REMOTE || networkStateTarget == NETWORK_STATE_LOCAL_PLAYER_REMOTE)
                return false;

            // Of the remaining server and client object pairings, only a server-side owner can
            // hit.
            if (networkStateOwner == NETWORK_STATE_SERVER_OBJECT)
                return true;

            return false;
        }

        public bool IsNetworkStateOffline()
        {
            return networkState == NETWORK_STATE_OFFLINE;
        }

        /// <summary>
        /// The shown code compares these codes only for equality; the gaps of ten carry no
        /// arithmetic meaning.
        /// </summary>
        public const int NETWORK_STATE_OFFLINE = 0;
        public const int NETWORK_STATE_NO_NETWORK = NETWORK_STATE_OFFLINE;
        
        public const int NETWORK_STATE_LOCAL_PLAYER = 10;

        /// <summary>
        /// An object owned by a player on another connection.
        /// </summary>
        public const int NETWORK_STATE_LOCAL_PLAYER_REMOTE = 20;

        public const int NETWORK_STATE_SERVER_OBJECT = 30;

        /// <summary>
        /// The client-side copy of a server-owned object.
        /// </summary>
        public const int NETWORK_STATE_SERVER_OBJECT_REMOTE = 40;
        
        //reszta aby w mpie można było wali obiektamii z gracza w inscenie 

        public const int NETWORK_STATE_SERVER_OBJECT_INTERACT = 50;
        /// <summary>
        /// The interact variants are chosen when IsAlwaysInteractable returns true, and they let
        /// another player's hits through in CanInterract.
        /// </summary>
        public const int NETWORK_STATE_SERVER_OBJECT_REMOTE_INTERACT = 60;




        /// <summary>
        /// SyncVar hook signature (old, new). The old value is ignored and the state is rebuilt
        /// from the new id.
        /// </summary>
        public void SetNetworkPlayerIdMethod(uint oldValue, uint newValue)
        {
            SetNetworkPlayerId(newValue);
        }

        public void SetNetworkPlayerId(uint value)
        {
            networkPlayerId = value;
            SetNetworkState();
        }

        /// <summary>
        /// Mirror runs this on the server when a client with authority calls it.
        /// </summary>
        [Command]
        private void CmdSetNetworkPlayerId(uint value)
        {
            networkPlayerId = value;
            SetNetworkState();
        }


        /// <summary>
        /// The server and client branches mirror each other, except the server uses SERVER_OBJECT
        /// codes and the client uses SERVER_OBJECT_REMOTE codes. Example on a client whose
        /// connection id is 3: networkPlayerId 3 with authority gives LOCAL_PLAYER, 3 without
        /// authority gives SERVER_OBJECT_REMOTE (or its interact variant), and 5 gives
        /// LOCAL_PLAYER_REMOTE.
        /// </summary>
        private void SetNetworkState()
        {
            if (isServer)
            {
                // Id zero means no owning player, so the object is treated as a server object.
                if (networkPlayerId != NETWORK_PLAYER_ID_IVALID)
                {
                    uint connectionId = FreeBladesNetworkPlayer.GetConnectionId();
                    if (networkPlayerId == connectionId)
                    {
                        if (hasAuthority)
                            networkState = NETWORK_STATE_LOCAL_PLAYER;
                        else
                            networkState = IsAlwaysInteractable() ? NETWORK_STATE_SERVER_OBJECT_INTERACT : NETWORK_STATE_SERVER_OBJECT;
                    }
                    else
                    {
                        networkState = NETWORK_STATE_LOCAL_PLAYER_REMOTE;
                    }
                }
                else
                {
                    networkState = IsAlwaysInteractable() ? NETWORK_STATE_SERVER_OBJECT_INTERACT : NETWORK_STATE_SERVER_OBJECT;
                }
            }
            else if (isClient)
            {
                if (networkPlayerId != NETWORK_PLAYER_ID_IVALID)
                {
                    uint connectionId = FreeBladesNetworkPlayer.GetConnectionId();
                    if (networkPlayerId == connectionId)
                    {
                        if (hasAuthority)
                            networkState = NETWORK_STATE_LOCAL_PLAYER;
                        else
                            networkState = IsAlwaysInteractable() ? NETWORK_STATE_SERVER_OBJECT_REMOTE_INTERACT : NETWORK_STATE_SERVER_OBJECT_REMOTE;
                    }
                    else
                    {
                        networkState = NETWORK_STATE_LOCAL_PLAYER_REMOTE;
                    }
                }
                else
                {
                    networkState = IsAlwaysInteractable() ? NETWORK_STATE_SERVER_OBJECT_REMOTE_INTERACT : NETWORK_STATE_SERVER_OBJECT_REMOTE;
                }
            }
            else
            {
                // When neither server nor client, the player id is cleared along with the state.
                networkPlayerId = NETWORK_PLAYER_ID_IVALID;
                networkState = NETWORK_STATE_OFFLINE;
            }

            // Subclasses are notified after every recompute, even when the state did not change.
            NetworkStateChanged();
        }

        private void ResetNetworkState()
        {
            networkPlayerId = NETWORK_PLAYER_ID_IVALID;
            networkState = NETWORK_STATE_OFFLINE;
            NetworkStateChanged();
        }

        /// <summary>
        /// Override to return true to get the interact state codes.
        /// </summary>
        public virtual bool IsAlwaysInteractable() { return false; }

        /// <summary>
        /// Changes are synced by Mirror and go through SetNetworkPlayerIdMethod, which re-sorts the
        /// object.
        /// </summary>
        [SyncVar(hook = nameof(SetNetworkPlayerIdMethod))]
        public uint networkPlayerId = NETWORK_PLAYER_ID_IVALID;

        public const uint NETWORK_PLAYER_ID_IVALID = 0;

        /// <summary>
        /// On a client this recomputes only while the state is still offline. Otherwise, on a
        /// server-only or unnetworked process, it recomputes only when a state is set.
        /// </summary>
        private void CheckNetworkState()
        {
            if (isClient)
            {
                if (networkState == NETWORK_STATE_OFFLINE)
                    SetNetworkState();
            }
            else
            {
                if (networkState != NETWORK_STATE_OFFLINE)
                    SetNetworkState();
            }
        }




        public virtual void NetworkStateChanged() { }

        /// <summary>
        /// The state is recomputed before the subclass hook, so DoOnEnable sees the current
        /// classification.
        /// </summary>
        private void OnEnable()
        {
            SetNetworkState();
            DoOnEnable();
        }

        public virtual void DoOnEnable() { }



        private void OnDisable()
        {
            DoOnDisable();
        }

        public virtual void DoOnDisable() { }



        private void OnDestroy()
        {
            DoOnDestroy();
        }

        public virtual void DoOnDestroy() { }

        /// <summary>
        /// isServer, isClient and hasAuthority change at these Mirror callbacks, so each one
        /// recomputes the state.
        /// </summary>
        public override void OnStartServer()
        {
            base.OnStartServer();
            SetNetworkState();
        }

        public override void OnStartClient()
        {
            base.OnStartClient();
            SetNetworkState();

            // On a pure client any PlayMakerFSM on the object is disabled, so its state machine
            // runs only where this process is also the server.
            var playMakerFSM = gameObject.GetComponent<PlayMakerFSM>();
            if (!isServer && playMakerFSM != null) 
            {
                playMakerFSM.enabled = false;
            }
        }

        /// <summary>
        /// Leaving the client drops the object back to offline with no player id.
        /// </summary>
        public override void OnStopClient()
        {
            base.OnStopClient();
            ResetNetworkState();
        }

        public override void OnStartAuthority()
        {
            base.OnStartAuthority();
            SetNetworkState();
        }

        public override void OnStopAuthority()
        {
            base.OnStopAuthority();
            SetNetworkState();
        }
    }
}
