/*
 * Tracks one PlayMaker FSM for sync: whether the component is enabled, the name of its active
 * state, and a set of its local variables, each with its own dirty flag. On the server, UpdateData
 * copies these from the FSM. The serializers write or read them at bit positions passed in by the
 * caller: two positions for enabled and state, followed by the variables' positions. On clients
 * the received values are held here, and the start and enable hooks switch the FSM component on or
 * off.
 */
using System;
using UnityEngine;
using Mirror;
using HutongGames.PlayMaker;

namespace SolvaVo.Networking
{
    [Serializable]
    public class SynchronizationObject
    {
        /// <summary>
        /// Starting empty means the first non-empty state name counts as a change.
        /// </summary>
        private string state = "";

        [Tooltip("FSM do synchronizacji")]
        public PlayMakerFSM fsm;
        /// <summary>
        /// The last enabled flag, either taken from the FSM on the server or received on a client.
        /// </summary>
        private bool enabled;

        private bool dirtyEnabled;
        private bool dirtyState;

        public SynchronizedFsmVariables variables;

        public bool IsDirty()
        {
            // Variables count too, so any changed FSM variable makes the whole object dirty.
            return dirtyEnabled || dirtyState || variables.IsDirty();
        }

        public void SetDirty()
        {
            // This marks only the enabled and state flags and leaves the variable flags as they
            // are.
            dirtyEnabled = true;
            dirtyState = true;
        }

        public void ResetDirty()
        {
            dirtyEnabled = false;
            dirtyState = false;
            variables.ResetDirty();
        }

        public void SetEnabled(bool enabled)
        {
            if (this.enabled != enabled)
            {
                this.enabled = enabled;
                dirtyEnabled = true;
            }
        }

        public void SetState(string state)
        {
            if (string.CompareOrdinal(state, this.state) != 0)
            {
                this.state = state;
                dirtyState = true;
            }
        }

        /// <summary>
        /// Uses two positions, counter and counter+1, then hands on to the variables. The returned
        /// position is where the next object begins. Example: at counter 4 with only the state
        /// dirty, bit 5 is set and the variables start at 6.
        /// </summary>
        public int DirtyObjectBits(ref ulong dirtyObjects, int counter)
        {
            if (dirtyEnabled)
                dirtyObjects |= 1ul << counter;
            counter++;
            if (dirtyState)
                dirtyObjects |= 1ul << counter;
            counter++;
            return variables.DirtyObjectBits(ref dirtyObjects, counter);
        }

        public int OnSerializeAll(NetworkWriter writer, int counter)
        {
            writer.WriteBoolean(enabled);
            counter++;
            writer.WriteString(state);
            counter++;
            return variables.OnSerializeAll(writer, counter);
        }

        public int OnSerializeDelta(NetworkWriter writer, int counter)
        {
            if (dirtyEnabled)
                writer.WriteBoolean(enabled);
            // The counter advances even for a clean field, so later positions still match the
            // mask.
            counter++;
            if (dirtyState)
                writer.WriteString(state);
            counter++;
            return variables.OnSerializeDelta(writer, counter);
        }

        public int OnDeserializeAll(NetworkReader reader, int counter)
        {
            enabled = reader.ReadBoolean();
            counter++;
            state = reader.ReadString();
            counter++;
            return variables.OnDeserializeAll(reader, counter);
        }
        public int OnDeserializeDelta(NetworkReader reader, int counter, ulong dirtyBits)
        {
            // A field is read only when its bit is set, in the same order it was written.
            if ((dirtyBits & (1ul << counter)) != 0)
                enabled = reader.ReadBoolean();
            counter++;
            if ((dirtyBits & (1ul << counter)) != 0)
                state = reader.ReadString();
            counter++;
            return variables.OnDeserializeDelta(reader, counter, dirtyBits);
        }

        public void UpdateData()
        {
            if (fsm == null)
                return;
            SetEnabled(fsm.enabled);
            SetState(fsm.ActiveStateName);
            variables.UpdateData(fsm);
        }

        public void StartClientOnline()
        {
            if (fsm == null)
                return;
            variables.StartClientOnline(fsm);
            // The component is switched off after the variables' hook runs, so the FSM stops
            // running on this client.
            fsm.enabled = false;
        }

        public void DoOnEnableClientOnly()
        {
            if (fsm == null)
                return;
            fsm.enabled = false;
        }

        public void StartClientOffline()
        {
            if (fsm == null)
                return;
            variables.StartClientOffline(fsm);
            // Restores the component to the last enabled value held here.
            fsm.enabled = enabled;
        }
    }
}
