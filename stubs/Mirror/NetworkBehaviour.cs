// Stand-in for Mirror's NetworkBehaviour, remote call registry and attributes (not the library): sync vars, commands and RPCs written out as the weaver would.
using System;
using System.Collections.Generic;
using UnityEngine;
using Mirror.RemoteCalls;

namespace Mirror
{
    /// <summary>
    /// Provides Mirror-style channel ids, remote-call attributes, a NetworkBehaviour with dirty-bit
    /// sync vars and command and RPC sending, and a static registry that maps class-and-method
    /// hashes to delegates, which the components of spawned objects then invoke.
    /// </summary>
    public static class Channels
    {
        public const int Reliable = 0;
        public const int Unreliable = 1;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SyncVarAttribute : Attribute
    {
        public string hook;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class CommandAttribute : Attribute
    {
        public int channel = Channels.Reliable;
        public bool requiresAuthority = true;
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ClientRpcAttribute : Attribute
    {
        public int channel = Channels.Reliable;
        public bool includeOwner = true;
    }

    // only subclassed by the project; the weaver's sync-object code is not written out in src
    public class SyncList<T> : List<T> { }

    [RequireComponent(typeof(NetworkIdentity))]
    public class NetworkBehaviour : MonoBehaviour
    {
        NetworkIdentity identity;
        ulong hookGuard;

        public float syncInterval = 0.1f;
        internal double lastSyncTime;

        public NetworkIdentity netIdentity
        {
            get
            {
                if (identity == null)
                {
                    identity = GetComponent<NetworkIdentity>();
                }
                return identity;
            }
        }

        public bool isServer { get { return netIdentity != null && netIdentity.isServer; } }
        public bool isClient { get { return netIdentity != null && netIdentity.isClient; } }
        public bool isLocalPlayer { get { return netIdentity != null && netIdentity.isLocalPlayer; } }
        public bool hasAuthority { get { return netIdentity != null && netIdentity.hasAuthority; } }
        public uint netId { get { return netIdentity != null ? netIdentity.netId : 0; } }
        public NetworkConnectionToClient connectionToClient { get { return netIdentity?.connectionToClient; } }

        protected ulong syncVarDirtyBits { get; private set; }

        internal int ComponentIndex { get { return Array.IndexOf(netIdentity.NetworkBehaviours, this); } }

        /// <summary>
        /// Mirror also counts dirty sync objects here, but this version checks only the sync var
        /// bits.
        /// </summary>
        internal bool IsDirty()
        {
            return syncVarDirtyBits != 0 && NetworkTime.localTime - lastSyncTime >= syncInterval;
        }

        public void SetDirtyBit(ulong dirtyBit)
        {
            syncVarDirtyBits |= dirtyBit;
        }

        public void ClearAllDirtyBits()
        {
            lastSyncTime = NetworkTime.localTime;
            syncVarDirtyBits = 0;
        }

        protected bool SyncVarEqual<T>(T value, ref T fieldValue)
        {
            return EqualityComparer<T>.Default.Equals(value, fieldValue);
        }

        protected void SetSyncVar<T>(T value, ref T fieldValue, ulong dirtyBit)
        {
            SetDirtyBit(dirtyBit);
            fieldValue = value;
        }

        protected bool getSyncVarHookGuard(ulong dirtyBit)
        {
            return (hookGuard & dirtyBit) != 0;
        }

        protected void setSyncVarHookGuard(ulong dirtyBit, bool value)
        {
            hookGuard = value ? hookGuard | dirtyBit : hookGuard & ~dirtyBit;
        }

        public virtual bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            return SerializeSyncVars(writer, initialState);
        }

        public virtual void OnDeserialize(NetworkReader reader, bool initialState)
        {
            DeserializeSyncVars(reader, initialState);
        }

        public virtual bool SerializeSyncVars(NetworkWriter writer, bool forceAll)
        {
            return false;
        }

        public virtual void DeserializeSyncVars(NetworkReader reader, bool initialState) { }

        public virtual void OnStartServer() { }
        public virtual void OnStopServer() { }
        public virtual void OnStartClient() { }
        public virtual void OnStopClient() { }
        public virtual void OnStartLocalPlayer() { }
        public virtual void OnStartAuthority() { }
        public virtual void OnStopAuthority() { }

        protected void SendCommandInternal(Type invokeClass, string cmdName, NetworkWriter writer, int channelId, bool requiresAuthority = true)
        {
            if (!NetworkClient.active || NetworkClient.connection == null)
            {
                Debug.LogError("Command " + cmdName + " sent while the client is not active.");
                return;
            }
            if (requiresAuthority && !hasAuthority)
            {
                Debug.LogWarning("Command " + cmdName + " sent on " + name + " without authority.");
                return;
            }
            NetworkClient.connection.Send(new CommandMessage
            {
                netId = netId,
                componentIndex = ComponentIndex,
                functionHash = RemoteCallHelper.Hash(invokeClass, cmdName),
                payload = writer.ToArraySegment()
            }, channelId);
        }

        protected void SendRPCInternal(Type invokeClass, string rpcName, NetworkWriter writer, int channelId, bool includeOwner)
        {
            if (!NetworkServer.active)
            {
                Debug.LogError("RPC " + rpcName + " sent while the server is not active.");
                return;
            }
            RpcMessage message = new RpcMessage
            {
                netId = netId,
                componentIndex = ComponentIndex,
                functionHash = RemoteCallHelper.Hash(invokeClass, rpcName),
                payload = writer.ToArraySegment()
            };
            // Here the RPC goes to every ready connection. Mirror sends it only to the ready
            // observers of this object.
            foreach (NetworkConnectionToClient conn in NetworkServer.connections.Values)
            {
                if (conn.isReady && (includeOwner || conn != connectionToClient))
                {
                    conn.Send(message, channelId);
                }
            }
        }
    }
}

namespace Mirror.RemoteCalls
{
    public delegate void CmdDelegate(NetworkBehaviour obj, NetworkReader reader, NetworkConnectionToClient senderConnection);

    public static class RemoteCallHelper
    {
        class Invoker
        {
            public Type invokeClass;
            public bool isCommand;
            public bool requiresAuthority;
            public CmdDelegate function;
        }

        static readonly Dictionary<int, Invoker> invokers = new Dictionary<int, Invoker>();

        internal static int Hash(Type invokeClass, string name)
        {
            return Serializers.StableHash(invokeClass.FullName + ":" + name);
        }

        static int Register(Type invokeClass, string name, bool isCommand, CmdDelegate func, bool requiresAuthority)
        {
            int hash = Hash(invokeClass, name);
            invokers[hash] = new Invoker { invokeClass = invokeClass, isCommand = isCommand, requiresAuthority = requiresAuthority, function = func };
            return hash;
        }

        public static int RegisterCommandDelegate(Type invokeClass, string cmdName, CmdDelegate func, bool requiresAuthority)
        {
            return Register(invokeClass, cmdName, true, func, requiresAuthority);
        }

        public static int RegisterRpcDelegate(Type invokeClass, string rpcName, CmdDelegate func)
        {
            return Register(invokeClass, rpcName, false, func, false);
        }

        internal static bool Invoke(int functionHash, bool isCommand, NetworkBehaviour target, NetworkReader reader, NetworkConnectionToClient sender)
        {
            if (!invokers.TryGetValue(functionHash, out Invoker invoker) || invoker.isCommand != isCommand || !invoker.invokeClass.IsInstanceOfType(target))
            {
                Debug.LogWarning("No " + (isCommand ? "command" : "RPC") + " with hash " + functionHash + " on " + target.GetType().Name);
                return false;
            }
            if (isCommand && invoker.requiresAuthority && target.connectionToClient != sender)
            {
                Debug.LogWarning("Command for " + target.name + " from a connection without authority.");
                return false;
            }
            invoker.function(target, reader, sender);
            return true;
        }

        // a command or RPC message: the component of the spawned object it names runs the call
        internal static void InvokeSpawned(uint netId, int componentIndex, int functionHash, bool isCommand, ArraySegment<byte> payload, NetworkConnectionToClient sender)
        {
            if (!NetworkIdentity.spawned.TryGetValue(netId, out NetworkIdentity identity) || identity == null)
            {
                Debug.LogWarning((isCommand ? "Command" : "RPC") + " for an object that is not spawned: netId " + netId);
                return;
            }
            NetworkBehaviour[] behaviours = identity.NetworkBehaviours;
            if (componentIndex >= 0 && componentIndex < behaviours.Length)
            {
                Invoke(functionHash, isCommand, behaviours[componentIndex], new NetworkReader(payload), sender);
            }
        }
    }
}
