/*
 * Passes vibration and colour requests for one pad to the chosen custom config, whose vibration
 * option can block rumble.
 */
using UnityEngine;
using BrataDor.InputControl;

namespace UnityEngine.EventSystems
{
    public partial class GamePadInputModule
    {
        public void SetVibration(int padId, int configId, InputDeviceVibrationConfig vibrationConfig, float strength, float time)
        {
            customConfigs[configId].SetVibration(GetActiveDevice(padId), vibrationConfig, strength, time);
        }
        
        public void SetColor(int padId, int configId, Color color)
        {
            customConfigs[configId].SetColor(GetActiveDevice(padId), padId, color);
        }
    }
}
