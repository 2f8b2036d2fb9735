/*
 * Profile for a DualShock 3 pad read through the Unity Input System. The constructor sets its
 * identity, the PS4 module type, platforms and device name, and SetVibration drives the motors
 * from the PS4 entries of the vibration config.
 */
using BrataDor.InputControl;
using UnityEngine;
using UnityEngine.InputSystem;

namespace BrataDor.InputControl {
    /// <summary>
    /// PC/PS3
    /// </summary>
    public class PlayStation3WinInputSystemProfile: DualShockGamepadInputSystemProfile {
        public PlayStation3WinInputSystemProfile () {
            Name = "PlayStation 3 InputSystem Controller";
            Meta = "PlayStation 3 InputSystem Controller on Windows";
            ModuleType = InputModuleType.GamePadPs4;
            SupportedPlatforms = new[] {
                RuntimePlatform.WindowsEditor,
                RuntimePlatform.WindowsPlayer,
                RuntimePlatform.OSXEditor,
                RuntimePlatform.OSXPlayer,
            };
            JoystickNames = new[] {"DualShock3GamepadHID"};
        }

        public override void SetVibration(InputDevice inputDevice, InputDeviceVibrationConfig vibrationConfig, float strength, float time) {
            // A zero or negative duration becomes 0.01, so time 0 or -1 stores 0.01 in
            // vibrationTimer, while 2 stays 2.
            if (time <= 0) {
                time = 0.01f;
            }

            inputDevice.vibrationTimer = time;

            // Each motor level is its config value times strength, e.g. 0.8 × 0.5 gives 0.4.
            inputDevice.gamepad?.SetMotorSpeeds(vibrationConfig.pcPs4.leftMotor * strength, vibrationConfig.pcPs4.rightMotor * strength);
        }
    }
}
