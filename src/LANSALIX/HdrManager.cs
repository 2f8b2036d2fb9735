/*
 * Exposes HDR switching as static methods. On a "Cancel" press, Update calls the switch for the
 * opposite of IsHdr, prints time, state and log to DebugString, and enables ToHdrConverter to
 * match IsHdr.
 */
using UnityEngine;
using TMPro;
using UnityEngine.EventSystems;

namespace LANSALIX
{
    public class HdrManager : MonoBehaviour
    {
        /// <summary>
        /// Fixed at false, so SwitchHdr and the Cancel handler always take the SwitchToHdr branch
        /// and the converter ends up disabled.
        /// </summary>
        public static bool IsHdr { get => false; }

        public ToHDR ToHdrConverter;

        public TextMeshProUGUI DebugString;

        public TextMeshProUGUI Exposure;
        
        private static string DebugStringLog;

        private void OnEnable()
        {
            ToHdrConverter.enabled = IsHdr;
        }

        public static void SwitchHdr()
        {
            if (IsHdr)
            {
                SwitchToSdr();
            }
            else
            {
                SwitchToHdr();
            }
        }
        void Update()
        {
            if (InputModuleManager.ButtonPressed("Cancel"))
            {
                if (IsHdr)
                {
                    SwitchToSdr();
                }
                else
                {
                    SwitchToHdr();
                }
                DebugString.text = Time.realtimeSinceStartup + "\nIs hdr: " + IsHdr + "\n" + DebugStringLog;
                ToHdrConverter.enabled = IsHdr;
            }
        }

        public static bool SwitchToHdr()
        {
            // Only empties the shared log and returns true; IsHdr stays unchanged.
            DebugStringLog = "";
            return true;
        }

        public static bool SwitchToSdr()
        {
            return true;
        }
    }
}
