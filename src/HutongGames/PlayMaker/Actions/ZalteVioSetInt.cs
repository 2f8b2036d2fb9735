/*
 * Writes integer preferences through FreeBladesNetworkPlayer.ZalteVioSetInt, pairing keys[i] with
 * values[i] and passing the chosen storage type and network synchronization type. Every key is
 * written without an empty-key check, and a None value is written as 0. It finishes in the same
 * frame.
 */
using BrataDor;
using BrataDor.Utils;
using SolvaVo.FreeBlades;

namespace HutongGames.PlayMaker.Actions
{
    [ActionCategory("ZalteVio")]
    [Tooltip("Sets the value of the preference identified by key.")]
    public class ZalteVioSetInt : FsmStateAction
    {
        [CompoundArray("Count", "Key", "Value")]
        [Tooltip("Case sensitive key.")]
        public FsmString[] keys;
        public FsmInt[] values;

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
            this.values = new FsmInt[1];
            this.type = ZalteVioSaveType.Normal;
        }

        public override void OnEnter()
        {
            for (int i = 0; i < keys.Length; i++)
            {
                FreeBladesNetworkPlayer.ZalteVioSetInt(synchronization, type, keys[i].Value, values[i].IsNone ? 0 : values[i].Value);
            }

            Finish();
        }
    }
}
