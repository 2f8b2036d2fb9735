/*
 * Two DualSense Bluetooth profiles that differ only in name, description and device name; both
 * inherit the PS5 vibration, the stop check and the light-bar setter from
 * PlayStation5WinInputSystemProfile.
 */
using BrataDor.InputControl;
using UnityEngine;
using UnityEngine.InputSystem;

namespace BrataDor.InputControl {
    public class PlayStation5WinBluetoothInputSystemProfile: PlayStation5WinInputSystemProfile {
        public PlayStation5WinBluetoothInputSystemProfile () {
            Name = "PlayStation 5 Bluetooth InputSystem Controller";
            Meta = "PlayStation 5 Bluetooth InputSystem Controller on Windows";
            ModuleType = InputModuleType.GamePadPs5;
            SupportedPlatforms = new[] {
                RuntimePlatform.WindowsEditor,
                RuntimePlatform.WindowsPlayer,
                RuntimePlatform.OSXEditor,
                RuntimePlatform.OSXPlayer,
            };
            // The wired PS5 constructor runs first, so this list replaces its DualSense name.
            JoystickNames = new[] {"DualSenseGamepadHID_BT"};
        }
    }

    public class PlayStation5WinBluetoothInputSystemProfile2: PlayStation5WinInputSystemProfile {
        public PlayStation5WinBluetoothInputSystemProfile2 () {
            Name = "PlayStation 5 Bluetooth InputSystem 2 Controller";
            Meta = "PlayStation 5 Bluetooth InputSystem 2 Controller on Windows";
            ModuleType = InputModuleType.GamePadPs5;
            SupportedPlatforms = new[] {
                RuntimePlatform.WindowsEditor,
                RuntimePlatform.WindowsPlayer,
                RuntimePlatform.OSXEditor,
                RuntimePlatform.OSXPlayer,
            };
            // Apart from the texts, this device name is the only value that sets this class apart
            // from the first Bluetooth profile.
            JoystickNames = new[] {"DualSenseGamepadHID_BT2"};
        }
    }
}
