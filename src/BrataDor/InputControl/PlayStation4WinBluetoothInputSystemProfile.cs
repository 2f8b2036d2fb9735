/*
 * Bluetooth DualShock 4 profile that reuses the PS4 vibration and the light-bar setter, changing
 * only name, description, module type, platforms and device name.
 */
using BrataDor.InputControl;
using UnityEngine;

namespace BrataDor.InputControl {
    /// <summary>
    /// PC/PS4
    /// </summary>
    public class PlayStation4WinBluetoothInputSystemProfile: PlayStation4WinInputSystemProfile {
        public PlayStation4WinBluetoothInputSystemProfile () {
            Name = "PlayStation 4 Bluetooth InputSystem Controller";
            Meta = "PlayStation 4 Bluetooth InputSystem Controller on Windows";
            ModuleType = InputModuleType.GamePadPs4;
            SupportedPlatforms = new[] {
                RuntimePlatform.WindowsEditor,
                RuntimePlatform.WindowsPlayer,
                RuntimePlatform.OSXEditor,
                RuntimePlatform.OSXPlayer,
            };
            // Replaces, rather than adds to, the two names the PS4 constructor assigned before
            // this one ran.
            JoystickNames = new[] {"DualShock4GamepadHID_BT"};
        }
    }
}
