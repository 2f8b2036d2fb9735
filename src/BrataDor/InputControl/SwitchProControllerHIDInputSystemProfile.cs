/*
 * Switch Pro Controller profile built directly on InputSystemProfile, so it has no light-bar
 * setter from the DualShock base. Its SetVibration uses the Nintendo Switch entries of the
 * vibration config and stores only vibrationTimer.
 */
using BrataDor.InputControl;
using UnityEngine;
using UnityEngine.InputSystem;

namespace BrataDor.InputControl {
    public class SwitchProControllerHIDInputSystemProfile: InputSystemProfile {
        public SwitchProControllerHIDInputSystemProfile () {
            Name = "SwitchPro InputSystem Controller";
            Meta = "SwitchPro InputSystem Controller on Windows";
            ModuleType = InputModuleType.GamePadNintendoSwitch;
            SupportedPlatforms = new[] {
                RuntimePlatform.WindowsEditor,
                RuntimePlatform.WindowsPlayer,
                RuntimePlatform.OSXEditor,
                RuntimePlatform.OSXPlayer,
            };
            JoystickNames = new[] {"SwitchProControllerHID"};
        }

        public override void SetVibration(InputDevice inputDevice, InputDeviceVibrationConfig vibrationConfig, float strength, float time) {
            // Durations of zero or below become 0.01, so time 0 or -3 stores 0.01 in the timer.
            if (time <= 0) {
                time = 0.01f;
            }

            inputDevice.vibrationTimer = time;

            // Each motor level is its config value times strength; a null gamepad skips the call.
            inputDevice.gamepad?.SetMotorSpeeds(vibrationConfig.pcNintendoSwitch.leftMotor * strength, vibrationConfig.pcNintendoSwitch.rightMotor * strength);
        }
    }
}
