/*
 * Wired DualShock 4 profile and the parent of both PS4 Bluetooth profiles, which inherit its
 * SetVibration. It lists two device names and drives the motors from the PS4 entries of the
 * vibration config.
 */
using BrataDor.InputControl;
using UnityEngine;
using UnityEngine.InputSystem;

namespace BrataDor.InputControl {
    /// <summary>
    /// PC/PS4
    /// </summary>
    public class PlayStation4WinInputSystemProfile: DualShockGamepadInputSystemProfile {
        public PlayStation4WinInputSystemProfile () {
            Name = "PlayStation 4 InputSystem Controller";
            Meta = "PlayStation 4 InputSystem Controller on Windows";
            ModuleType = InputModuleType.GamePadPs4;
            SupportedPlatforms = new[] {
                RuntimePlatform.WindowsEditor,
                RuntimePlatform.WindowsPlayer,
                RuntimePlatform.OSXEditor,
                RuntimePlatform.OSXPlayer,
            };
            JoystickNames = new[] {"DualShockGamepadHID", "DualShock4GamepadHID"};
        }

        public override void SetVibration(InputDevice inputDevice, InputDeviceVibrationConfig vibrationConfig, float strength, float time) {
            // Non-positive durations are raised to 0.01: time 0 or -2 stores 0.01, time 1.5 stores
            // 1.5.
            if (time <= 0) {
                time = 0.01f;
            }

            inputDevice.vibrationTimer = time;

            // Each motor level is its config value times strength, e.g. 0.6 × 0.5 gives 0.3; with
            // no gamepad nothing is sent.
            inputDevice.gamepad?.SetMotorSpeeds(vibrationConfig.pcPs4.leftMotor * strength, vibrationConfig.pcPs4.rightMotor * strength);
        }
    }
}
