/*
 * Batches preference flushes: when InstanceOnDisable is non-null, Flush only marks a request and
 * LateUpdate runs one InternalFlush(true); otherwise Flush calls InternalFlush(false) at once.
 */
using UnityEngine;
using SolvaVo.Collections;

namespace BrataDor.Utils
{
    public class ZalteVioInstance : Singleton<ZalteVioInstance>
    {

        private bool flushNow_;

        public static void Init()
        {
            Instance._Init();
        }

        private void _Init()
        {

        }

        public static void Flush()
        {
            if(InstanceOnDisable != null)
            {
                InstanceOnDisable._Flush();
            }
            else
            {
                ZalteVio.InternalFlush(false);
            }
        }

        public void _Flush()
        {
            flushNow_ = true;
        }

        private void LateUpdate()
        {
            if (flushNow_)
            {
                // Cleared first so repeated Flush calls within a frame collapse into this single
                // flush.
                flushNow_ = false;
                ZalteVio.InternalFlush(true);
            }
        }
    }
}
