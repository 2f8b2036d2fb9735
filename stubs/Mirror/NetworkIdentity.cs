// Stand-in for Mirror's NetworkIdentity (not the library): the netId, asset id, role flags and authority of one networked object.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Mirror
{
    public sealed class NetworkIdentity : MonoBehaviour
    {
        public static readonly Dictionary<uint, NetworkIdentity> spawned = new Dictionary<uint, NetworkIdentity>();

        [SerializeField] string m_AssetId;

        internal bool serverStarted;
        internal bool clientStarted;

        public uint netId { get; internal set; }
        public bool isServer { get; internal set; }
        public bool isClient { get; internal set; }
        public bool isLocalPlayer { get; internal set; }
        public bool hasAuthority { get; internal set; }
        public NetworkConnectionToClient connectionToClient { get; internal set; }

        /// <summary>
        /// In this stub the setter stores any id, and Guid.Empty clears the stored id. Mirror's
        /// setter refuses both an empty id and replacing an id that is already set, and logs an
        /// error instead.
        /// </summary>
        public Guid assetId
        {
            get { return string.IsNullOrEmpty(m_AssetId) ? Guid.Empty : new Guid(m_AssetId); }
            set { m_AssetId = value == Guid.Empty ? null : value.ToString("N"); }
        }

        public NetworkBehaviour[] NetworkBehaviours { get { return GetComponents<NetworkBehaviour>(); } }

        internal bool IsSpawned { get { return netId != 0 && spawned.TryGetValue(netId, out NetworkIdentity identity) && identity == this; } }

        public bool AssignClientAuthority(NetworkConnection conn)
        {
            return AssignClientAuthority(conn, false);
        }

        // force: take the object from a current owner first
        public bool AssignClientAuthority(NetworkConnection conn, bool force)
        {
            if (!isServer || !(conn is NetworkConnectionToClient client))
            {
                Debug.LogError("AssignClientAuthority needs a spawned server object and a client connection: " + name);
                return false;
            }
            if (connectionToClient != null && connectionToClient != conn)
            {
                if (!force)
                {
                    Debug.LogError("AssignClientAuthority: " + name + " is already owned by " + connectionToClient);
                    return false;
                }
                RemoveClientAuthority();
            }
            connectionToClient = client;
            client.clientOwnedObjects.Add(this);
            client.Send(new ChangeOwnerMessage { netId = netId, isOwner = true, isLocalPlayer = client.identity == this });
            return true;
        }

        public void RemoveClientAuthority()
        {
            if (!isServer || connectionToClient == null)
            {
                return;
            }
            if (connectionToClient.identity == this)
            {
                Debug.LogError("RemoveClientAuthority cannot remove authority from a player object: " + name);
                return;
            }
            NetworkConnectionToClient previous = connectionToClient;
            connectionToClient = null;
            previous.clientOwnedObjects.Remove(this);
            previous.Send(new ChangeOwnerMessage { netId = netId, isOwner = false });
        }

        // payload: a mask of the written components, then each one's bytes behind its length; returns the mask
        internal ulong Serialize(NetworkWriter writer, bool initialState)
        {
            NetworkBehaviour[] behaviours = NetworkBehaviours;
            ulong mask = 0;
            for (int i = 0; i < behaviours.Length; i++)
            {
                if (initialState || behaviours[i].IsDirty())
                {
                    mask |= 1UL << i;
                }
            }
            writer.WriteUInt64(mask);
            for (int i = 0; i < behaviours.Length; i++)
            {
                if ((mask & (1UL << i)) == 0)
                {
                    continue;
                }
                int start = writer.Position;
                writer.WriteInt32(0);
                try
                {
                    behaviours[i].OnSerialize(writer, initialState);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                int end = writer.Position;
                writer.Position = start;
                writer.WriteInt32(end - start - 4);
                writer.Position = end;
                if (!initialState)
                {
                    behaviours[i].ClearAllDirtyBits();
                }
            }
            return mask;
        }

        internal void Deserialize(NetworkReader reader, bool initialState)
        {
            NetworkBehaviour[] behaviours = NetworkBehaviours;
            ulong mask = reader.ReadUInt64();
            for (int i = 0; i < behaviours.Length; i++)
            {
                if ((mask & (1UL << i)) == 0)
                {
                    continue;
                }
                ArraySegment<byte> data = reader.ReadBytesSegment(reader.ReadInt32());
                try
                {
                    behaviours[i].OnDeserialize(new NetworkReader(data), initialState);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal void Call(Action<NetworkBehaviour> callback)
        {
            foreach (NetworkBehaviour behaviour in NetworkBehaviours)
            {
                try
                {
                    callback(behaviour);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal void SetAuthority(bool value)
        {
            if (hasAuthority == value)
            {
                return;
            }
            hasAuthority = value;
            if (clientStarted)
            {
                Call(value ? (Action<NetworkBehaviour>)(b => b.OnStartAuthority()) : b => b.OnStopAuthority());
            }
        }

        internal void Reset()
        {
            netId = 0;
            isServer = false;
            isClient = false;
            isLocalPlayer = false;
            hasAuthority = false;
            serverStarted = false;
            clientStarted = false;
            connectionToClient = null;
        }

        void OnDestroy()
        {
            if (!IsSpawned)
            {
                return;
            }
            if (isServer)
            {
                NetworkServer.DestroyObject(this, false);
            }
            else
            {
                ClientScene.DestroyObject(netId);
            }
        }
    }
}
