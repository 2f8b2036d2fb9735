/*
 * Reads string values from ZalteVio into FSM variables, pairing keys[i] with variables[i] and
 * choosing normal, cloud or local storage by type. Each read passes the variable's current value
 * as the default, or an empty string when the variable is None. The action finishes in the same
 * frame.
 */
using System;
using BrataDor;
using BrataDor.Utils;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("ZalteVio")]
    [Tooltip("Returns the value corresponding to key in the preference file if it exists.")]
    public class ZalteVioGetString : FsmStateAction
    {
        /// <summary>
        /// The compound array pairs each key with the variable at the same index, so variables
        /// needs at least as many entries as keys.
        /// </summary>
        [CompoundArray("Count", "Key", "Variable")]
        [Tooltip("Case sensitive key.")]
        public FsmString[] keys;

        [UIHint(UIHint.Variable)]
        public FsmString[] variables;

        [Tooltip("typ save variable.")]
        public ZalteVioSaveType type;

        public override void Reset()
        {
            this.keys = new FsmString[1];
            this.variables = new FsmString[1];
            this.type = ZalteVioSaveType.Normal;
        }

        public override void OnEnter()
        {
            // The three branches differ only in which ZalteVio getter they call; an unlisted type
            // matches no case and reads nothing before finishing.
            ZalteVioSaveType typeBak = type;
            switch (typeBak)
            {
                case ZalteVioSaveType.Normal:
                    for (int i = 0; i < keys.Length; i++)
                    {
                        // A key is skipped only when it is both None and empty. A key that is None
                        // but holds text, or set but empty, is still read.
                        if (!keys[i].IsNone || !keys[i].Value.Equals(""))
                        {
                            variables[i].Value = ZalteVio.GetString(keys[i].Value, variables[i].IsNone ? "" : variables[i].Value);
                        }
                    }
                    break;
                case ZalteVioSaveType.Cloud:
                    for (int i = 0; i < keys.Length; i++)
                    {
                        if (!keys[i].IsNone || !keys[i].Value.Equals(""))
                        {
                            variables[i].Value = ZalteVio.GetCloudString(keys[i].Value, variables[i].IsNone ? "" : variables[i].Value);
                        }
                    }
                    break;
                case ZalteVioSaveType.Local:
                    for (int i = 0; i < keys.Length; i++)
                    {
                        if (!keys[i].IsNone || !keys[i].Value.Equals(""))
                        {
                            variables[i].Value = ZalteVio.GetLocalString(keys[i].Value, variables[i].IsNone ? "" : variables[i].Value);
                        }
                    }
                    break;
            }
            Finish();
        }
    }
}
