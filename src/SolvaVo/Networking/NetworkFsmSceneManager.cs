/*
 * Synchronizes a list of PlayMaker FSMs and a set of global FSM variables from the server to
 * clients through Mirror's custom serialization. Every LateUpdate, the server pulls current values
 * from the FSMs and globals, and if any changed it raises the behaviour's dirty bit so Mirror
 * calls OnSerialize. The first send writes every value in a fixed order. Later sends write a
 * 64-bit mask followed by only the changed values, and clients read them back in that same order.
 * On pure clients the listed FSM components are switched off.
 */
using UnityEngine;
using Mirror;

namespace SolvaVo.Networking
{
    public class NetworkFsmSceneManager : NetworkBehaviour
    {
        /// <summary>
        /// Values are matched by position, not by name, so this array and the globals must have the
        /// same order and layout on server and clients.
        /// </summary>
        [Tooltip("Lista wszytkich networkingowych obiektów do synchronizacji")]
        public SynchronizationObject[] networkSynchronizationObjects = new SynchronizationObject[] { };
        private bool clientStarted = false;
        [Tooltip("Zmienne globalne do synchronizacji")]
        public SynchronizedFsmVariables networkGlobalVariables;

        public override bool OnSerialize(NetworkWriter writer, bool initialState)
        {
            if (initialState)
            {
                // The initial state writes every value and always reports that data was written.
                return SerializeFsmObjectsAll(writer);
            }
            else
            {
                return SerializeFsmObjectsDelta(writer);
            }
        }

        public override void OnDeserialize(NetworkReader reader, bool initialState)
        {
            if (initialState)
            {
                DeserializeFsmObjectsAll(reader);
            }
            else
            {
                DeserializeFsmObjectsDelta(reader);
            }
        }

        /// <summary>
        /// Each synchronized flag gets one bit, numbered by walking the objects and then the
        /// globals in the order the serializers use, with the running position c threaded through
        /// every call. Example: one object with one string and one int takes bit 0 (enabled), bit 1
        /// (state), and bits 2 and 3, so the globals start at 4. Positions must stay below 64,
        /// because a ulong shift uses only the low six bits of the count, so position 64 would land
        /// on bit 0.
        /// </summary>
        private ulong DirtyFsmObjectBits()
        {
            ulong syncObjectChangedMask = 0;
            int c = 0;
            for (int i = 0, c2 = networkSynchronizationObjects.Length; i < c2; i++)
            {
                c = networkSynchronizationObjects[i].DirtyObjectBits(ref syncObjectChangedMask, c);
            }
            c = networkGlobalVariables.DirtyObjectBits(ref syncObjectChangedMask, c);
            return syncObjectChangedMask;
        }

        public bool SerializeFsmObjectsAll(NetworkWriter writer)
        {
            int c = 0;
            for (int i = 0, c2 = networkSynchronizationObjects.Length; i < c2; i++)
            {
                c = networkSynchronizationObjects[i].OnSerializeAll(writer, c);
                // Clearing the flags after a full send means the next delta carries only later
                // changes.
                networkSynchronizationObjects[i].ResetDirty();
            }
            c = networkGlobalVariables.OnSerializeAll(writer, c);
            networkGlobalVariables.ResetDirty();
            return true;
        }

        public bool SerializeFsmObjectsDelta(NetworkWriter writer)
        {
            bool wroteSyncVar = false;
            // write bits
            writer.WriteUInt64(DirtyFsmObjectBits());

            // The mask was built above, before any flag is cleared here. The values below follow
            // in bit order, so the reader can match them to the set bits.
            int c = 0;
            for (int i = 0, c2 = networkSynchronizationObjects.Length; i < c2; i++)
            {
                // A clean object writes nothing and does not advance c. The written values depend
                // only on each value's own flags, and their positions were already fixed in the
                // mask.
                if (networkSynchronizationObjects[i].IsDirty())
                {
                    c = networkSynchronizationObjects[i].OnSerializeDelta(writer, c);
                    networkSynchronizationObjects[i].ResetDirty();
                    wroteSyncVar = true;
                }
            }

            if (networkGlobalVariables.IsDirty())
            {
                c = networkGlobalVariables.OnSerializeDelta(writer, c);
                networkGlobalVariables.ResetDirty();
                wroteSyncVar = true;
            }
            // Returning false tells Mirror that nothing changed in this pass.
            return wroteSyncVar;
        }

        private void DeserializeFsmObjectsAll(NetworkReader reader)
        {
            int c = 0;
            for (int i = 0, c2 = networkSynchronizationObjects.Length; i < c2; i++)
            {
                c = networkSynchronizationObjects[i].OnDeserializeAll(reader, c);
            }
            c = networkGlobalVariables.OnDeserializeAll(reader, c);
        }

        private void DeserializeFsmObjectsDelta(NetworkReader reader)
        {
            // read bits
            ulong dirty = reader.ReadUInt64();

            // Every object and the globals are walked, so positions advance exactly as on the
            // writer, and only fields whose bit is set are read from the stream.
            int c = 0;
            for (int i = 0, c2 = networkSynchronizationObjects.Length; i < c2; i++)
            {
                c = networkSynchronizationObjects[i].OnDeserializeDelta(reader, c, dirty);
            }
            
            c = networkGlobalVariables.OnDeserializeDelta(reader, c, dirty);
        }

        private void OnEnable()
        {
            // When MassPartyManager.IsClientOnly() returns true, each listed FSM component is
            // switched off as soon as this behaviour is enabled.
            if (MassPartyManager.IsClientOnly())
                DoOnEnableClientOnly();
        }

        public override void OnStartServer()
		{
			base.OnStartServer();
            // The server reads the current FSM and global values before the first full send.
            UpdateData();
		}

        public override void OnStartClient()
        {
            base.OnStartClient();
            // On a host the server side owns the FSMs, so only pure clients switch them off.
            if (!isServer)
                StartClientOnline();
        }
        public override void OnStopClient()
        {
        }

        private void LateUpdate()
        {
            // LateUpdate runs after the frame's Update calls, so the values read here include
            // changes made this frame.
            if (isServer)
            {
                clientStarted = false;
                UpdateData();
                SetDirtyAll();
            }
            else if (isClient)
                clientStarted = true;
        }

        private void StartClientOffline()
        {
            clientStarted = false;
            for (int i = 0, c = networkSynchronizationObjects.Length; i < c; i++)
            {
                networkSynchronizationObjects[i].StartClientOffline();
            }
            networkGlobalVariables.StartClientOffline();
        }

        private void StartClientOnline()
        {
            clientStarted = true;
            for (int i = 0, c = networkSynchronizationObjects.Length; i < c; i++)
            {
                networkSynchronizationObjects[i].StartClientOnline();
            }
            networkGlobalVariables.StartClientOnline();
        }

        private void DoOnEnableClientOnly()
        {
            for (int i = 0, c = networkSynchronizationObjects.Length; i < c; i++)
            {
                networkSynchronizationObjects[i].DoOnEnableClientOnly();
            }
        }

        private void UpdateData()
        {
            for (int i = 0, c = networkSynchronizationObjects.Length; i < c; i++)
            {
                networkSynchronizationObjects[i].UpdateData();
            }
            networkGlobalVariables.UpdateData();
        }

        private void SetDirtyAll()
        {
            for (int i = 0, c = networkSynchronizationObjects.Length; i < c; i++)
            {
                if (networkSynchronizationObjects[i].IsDirty())
                {
                    // A single behaviour-level bit is enough to make Mirror call OnSerialize,
                    // where the per-value mask records what actually changed. The first dirty
                    // entry ends the scan.
                    SetDirtyBit(1ul);
                    return;
                }
            }
            if (networkGlobalVariables.IsDirty())
            {
                SetDirtyBit(1ul);
                return;
            }
        }
    }
}
