/*
 * Holds named values that mirror PlayMaker FSM variables for network sync, each with a dirty flag
 * that starts set, is raised only on a real change, and is cleared by the caller once the value
 * has been sent. FsmStringValue pulls its string from an FSM or from the global variables, caches
 * the variable it found, and writes or reads the raw string with Mirror's writer and reader.
 */
using System;
using Mirror;
using HutongGames.PlayMaker;
using UnityEngine;

namespace SolvaVo.Networking
{
    [Serializable]
    public class FsmValue
    {
        /// <summary>
        /// Name of the PlayMaker variable this value reads from, looked up in a given FSM or in the
        /// global variables.
        /// </summary>
        public string name;
        protected bool dirty;

        public FsmValue(string name)
        {
            this.name = name;
            // Starting dirty means a fresh value counts as changed until the first ResetDirty.
            this.dirty = true;
        }

        public bool IsDirty()
        {
            return dirty;
        }

        public void SetDirty()
        {
            dirty = true;
        }

        public void ResetDirty()
        {
            dirty = false;
        }
    }

    [Serializable]
    public class FsmStringValue : FsmValue
    {
        public string value;
        private FsmString fsmValue;

        public FsmStringValue(string name) : base(name) { this.name = name; }

        public void SetValue(string value)
        {
            // The ordinal comparison raises the flag only when the characters differ, so writing
            // the same text again leaves it clear.
            if (string.CompareOrdinal(value, this.value) != 0)
            {
                this.value = value;
                dirty = true;
            }
        }

        public void OnSerialize(NetworkWriter writer)
        {
            writer.WriteString(value);
        }

        public void OnDeserialize(NetworkReader reader)
        {
            // Reading replaces the value and leaves the dirty flag as it was.
            value = reader.ReadString();
        }

        public void UpdateData(PlayMakerFSM fsm)
        {
            // The variable is found once and cached. A failed lookup leaves it null, so the search
            // repeats on the next call. Once found, later calls keep that first variable even if a
            // different FSM is passed.
            if (fsmValue == null)
                fsmValue = fsm.FsmVariables.GetFsmString(name);
            if (fsmValue != null)
            {
                SetValue(fsmValue.Value);
            }
        }

        public void UpdateData()
        {
            if (fsmValue == null)
                fsmValue = FsmVariables.GlobalVariables.GetFsmString(name);
            if (fsmValue != null)
            {
                SetValue(fsmValue.Value);
            }
        }
    }
}
