/*
 * Groups the string, int and bool values synced for one FSM or for the global variables. Every
 * operation walks the three arrays in a fixed order: strings, then ints, then bools. Each value
 * occupies one bit position in the shared 64-bit mask, so the counter advances once per element
 * whether or not that element is written. The delta writer emits only dirty values and the delta
 * reader reads only values whose bit is set, so both ends must hold the same arrays in the same
 * order and with the same lengths. UpdateData with an FSM reads that FSM's variables, and without
 * one it reads the global variables.
 */
using System;
using Mirror;
using UnityEngine;
using HutongGames.PlayMaker;

namespace SolvaVo.Networking
{
    [Serializable]
    public class SynchronizedFsmVariables
    {
        /// <summary>
        /// Every method reads the Length of all three arrays, so none of them may be null.
        /// </summary>
        public FsmStringValue[] syncStrings;
        public FsmIntValue[] syncInts;
        public FsmBoolValue[] syncBools;

        public bool IsDirty()
        {
            // Stops at the first dirty value, so empty arrays simply report clean.
            for (int i = 0, c = syncStrings.Length; i < c; i++)
                if (syncStrings[i].IsDirty())
                    return true;
            for (int i = 0, c = syncInts.Length; i < c; i++)
                if (syncInts[i].IsDirty())
                    return true;
            for (int i = 0, c = syncBools.Length; i < c; i++)
                if (syncBools[i].IsDirty())
                    return true;
            return false;
        }

        public void ResetDirty()
        {
            for (int i = 0, c = syncStrings.Length; i < c; i++)
                syncStrings[i].ResetDirty();
            for (int i = 0, c = syncInts.Length; i < c; i++)
                syncInts[i].ResetDirty();
            for (int i = 0, c = syncBools.Length; i < c; i++)
                syncBools[i].ResetDirty();
        }

        /// <summary>
        /// Example: starting at counter 2 with two strings, where only the second is dirty, bit 3
        /// is set and 4 is returned for the ints.
        /// </summary>
        public int DirtyObjectBits(ref ulong dirtyObjects, int counter)
        {
            for (int i = 0, c = syncStrings.Length; i < c; i++)
            {
                if (syncStrings[i].IsDirty())
                    dirtyObjects |= 1ul << counter;
                counter++;
            }

            for (int i = 0, c = syncInts.Length; i < c; i++)
            {
                if (syncInts[i].IsDirty())
                    dirtyObjects |= 1ul << counter;
                counter++;
            }

            for (int i = 0, c = syncBools.Length; i < c; i++)
            {
                if (syncBools[i].IsDirty())
                    dirtyObjects |= 1ul << counter;
                counter++;
            }

            return counter;
        }

        /// <summary>
        /// Writes every value regardless of its flag, still counting one position each, so the
        /// total matches DirtyObjectBits.
        /// </summary>
        public int OnSerializeAll(NetworkWriter writer, int counter)
        {
            for (int i = 0, c = syncStrings.Length; i < c; i++)
            {
                syncStrings[i].OnSerialize(writer);
                counter++;
            }

            for (int i = 0, c = syncInts.Length; i < c; i++)
            {
                syncInts[i].OnSerialize(writer);
                counter++;
            }

            for (int i = 0, c = syncBools.Length; i < c; i++)
            {
                syncBools[i].OnSerialize(writer);
                counter++;
            }
            return counter;
        }

        /// <summary>
        /// Positions advance for clean values too. Only dirty values add bytes to the stream,
        /// matching the bits already set in the mask.
        /// </summary>
        public int OnSerializeDelta(NetworkWriter writer, int counter)
        {
            for (int i = 0, c = syncStrings.Length; i < c; i++)
            {
                if (syncStrings[i].IsDirty())
                    syncStrings[i].OnSerialize(writer);
                counter++;
            }

            for (int i = 0, c = syncInts.Length; i < c; i++)
            {
                if (syncInts[i].IsDirty())
                    syncInts[i].OnSerialize(writer);
                counter++;
            }

            for (int i = 0, c = syncBools.Length; i < c; i++)
            {
                if (syncBools[i].IsDirty())
                    syncBools[i].OnSerialize(writer);
                counter++;
            }

            return counter;
        }

        /// <summary>
        /// Reads in exactly the order OnSerializeAll wrote, so a different array length on either
        /// end would shift every later value.
        /// </summary>
        public int OnDeserializeAll(NetworkReader reader, int counter)
        {
            for (int i = 0, c = syncStrings.Length; i < c; i++)
            {
                syncStrings[i].OnDeserialize(reader);
                counter++;
            }

            for (int i = 0, c = syncInts.Length; i < c; i++)
            {
                syncInts[i].OnDeserialize(reader);
                counter++;
            }

            for (int i = 0, c = syncBools.Length; i < c; i++)
            {
                syncBools[i].OnDeserialize(reader);
                counter++;
            }

            return counter;
        }

        /// <summary>
        /// Checks the bit at each position before reading. The mask and the written values both
        /// come from the same dirty flags, which keeps the stream aligned.
        /// </summary>
        public int OnDeserializeDelta(NetworkReader reader, int counter, ulong dirtyBits)
        {
            for (int i = 0, c = syncStrings.Length; i < c; i++)
            {
                if ((dirtyBits & (1ul << counter)) != 0)
                    syncStrings[i].OnDeserialize(reader);
                counter++;
            }

            for (int i = 0, c = syncInts.Length; i < c; i++)
            {
                if ((dirtyBits & (1ul << counter)) != 0)
                    syncInts[i].OnDeserialize(reader);
                counter++;
            }

            for (int i = 0, c = syncBools.Length; i < c; i++)
            {
                if ((dirtyBits & (1ul << counter)) != 0)
                    syncBools[i].OnDeserialize(reader);
                counter++;
            }

            return counter;
        }

        /// <summary>
        /// Each value looks up its variable by name in the given FSM.
        /// </summary>
        public void UpdateData(PlayMakerFSM fsm)
        {
            for (int i = 0, c = syncStrings.Length; i < c; i++)
                syncStrings[i].UpdateData(fsm);
            for (int i = 0, c = syncInts.Length; i < c; i++)
                syncInts[i].UpdateData(fsm);
            for (int i = 0, c = syncBools.Length; i < c; i++)
                syncBools[i].UpdateData(fsm);
        }

        /// <summary>
        /// Used for the global set, where each value reads from PlayMaker's global variables.
        /// </summary>
        public void UpdateData()
        {
            for (int i = 0, c = syncStrings.Length; i < c; i++)
                syncStrings[i].UpdateData();
            for (int i = 0, c = syncInts.Length; i < c; i++)
                syncInts[i].UpdateData();
            for (int i = 0, c = syncBools.Length; i < c; i++)
                syncBools[i].UpdateData();
        }

        public void StartClientOnline(PlayMakerFSM fsm)
        {
        }
        public void StartClientOnline()
        {
        }
        
        public void StartClientOffline(PlayMakerFSM fsm)
        {
        }

        public void StartClientOffline()
        {
        }
    }
}
