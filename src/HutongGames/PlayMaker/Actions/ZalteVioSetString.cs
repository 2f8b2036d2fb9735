/*
 * Writes string preferences through FreeBladesNetworkPlayer.ZalteVioSetString for each key/value
 * pair, using the chosen storage and synchronization types, then finishes in the same frame. A
 * None value is written as an empty string.
 */
using BrataDor;
using BrataDor.Utils;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("ZalteVio")]
    [Tooltip("Sets the value of the preference identified by key.")]
    public class ZalteVioSetString : FsmStateAction
    {
        [CompoundArray("Count", "Key", "Value")]
        [Tooltip("Case sensitive key.")]
        public FsmString[] keys;
        public FsmString[] values;
        [Tooltip("typ save variable.")]
        public ZalteVioSaveType type;

        [Tooltip("Jaki jest typ synchronizacji networkingowej")]
        public SynchronizationType synchronization;

        /// <summary>
        /// Restores one key/value slot and Normal storage; synchronization keeps its current value.
        /// </summary>
        public override void Reset()
        {
            this.keys = new FsmString[1];
            this.values = new FsmString[1];
            this.type = ZalteVioSaveType.Normal;
        }

        public override void OnEnter()
        {
            for (int i = 0; i < keys.Length; i++)
            {
                // Skips a key only when it is both None and empty, the same check the get action
                // uses.
                if (!keys[i].IsNone || !keys[i].Value.Equals(""))
                {
                    FreeBladesNetworkPlayer.ZalteVioSetString(synchronization, type, keys[i].Value, values[i].IsNone ? "" : values[i].Value);
                }
            }
            Finish();
        }
    }
}
