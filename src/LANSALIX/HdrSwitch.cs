/*
 * Shows either the SDR or the HDR set of GameObjects. It applies the current state on enable and
 * again each time ToHDR reports a change while enabled.
 */
using UnityEngine;

namespace LANSALIX
{
    public class HdrSwitch : MonoBehaviour
    {
        public GameObject[] SDR;
        public GameObject[] HDR;

        private void OnEnable()
        {
            OnHdrChanged(HdrManager.IsHdr);
            // Registered here and unregistered in OnDisable, paired with the enabled lifetime.
            ToHDR.RegisterHdrChangedAction(OnHdrChanged);
        }

        private void OnDisable()
        {
            ToHDR.UnregisterHdrChangedAction(OnHdrChanged);
        }

        public void OnHdrChanged(bool On)
        {
            for (int i = 0; i < SDR.Length; i++)
            {
                SDR[i].SetActive(!On);
            }

            for (int i = 0; i < HDR.Length; i++)
            {
                HDR[i].SetActive(On);
            }
        }
    }
}
