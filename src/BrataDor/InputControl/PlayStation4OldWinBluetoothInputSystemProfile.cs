/*
 * Profile for an older DualShock 4 on Bluetooth; it inherits the PS4 vibration and the DualShock
 * light-bar setter and changes only the identity fields.
 */
using BrataDor.InputControl;
using UnityEngine;

namespace BrataDor.InputControl {
    /// <summary>
    /// PC/PS4
    /// </summary>
    public class PlayStation4OldWinBluetoothInputSystemProfile: PlayStation4WinInputSystemProfile {
        public PlayStation4OldWinBluetoothInputSystemProfile () {
            Name = "PlayStation 4 Old Bluetooth InputSystem Controller";
            Meta = "PlayStation 4 Old Bluetooth InputSystem Controller on Windows";
            ModuleType = InputModuleType.GamePadPs4;
            SupportedPlatforms = new[] {
                RuntimePlatform.WindowsEditor,
                RuntimePlatform.WindowsPlayer,
                RuntimePlatform.OSXEditor,
                RuntimePlatform.OSXPlayer,
            };
            // The PS4 constructor runs first, so this single name replaces its two-name list.
            JoystickNames = new[] {"DualShock4OldGamepadHID_BT"};
        }
    }
}
