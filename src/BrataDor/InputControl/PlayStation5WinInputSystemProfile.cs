/*
 * Wired DualSense profile whose SetVibration stores the duration in both vibrationTimer and
 * vibrationTimerMax. Its StopVibration uses that pair to ignore a stop request until the timer has
 * moved away from its starting value.
 */
using BrataDor.InputControl;
using UnityEngine;
using UnityEngine.InputSystem;

namespace BrataDor.InputControl {
    public class PlayStation5WinInputSystemProfile: DualShockGamepadInputSystemProfile {
        public PlayStation5WinInputSystemProfile () {
            Name = "PlayStation 5 InputSystem Controller";
            Meta = "PlayStation 5 InputSystem Controller on Windows";
            ModuleType = InputModuleType.GamePadPs5;
            SupportedPlatforms = new[] {
                RuntimePlatform.WindowsEditor,
                RuntimePlatform.WindowsPlayer,
                RuntimePlatform.OSXEditor,
                RuntimePlatform.OSXPlayer,
            };
            JoystickNames = new[] {"DualSenseGamepadHID"};
        }

        public override void SetVibration(InputDevice inputDevice, InputDeviceVibrationConfig vibrationConfig, float strength, float time) {
            if (time <= 0) {
                time = 0.01f;
            }

            inputDevice.vibrationTimer = time;
            inputDevice.vibrationTimerMax = time;

            inputDevice.gamepad?.SetMotorSpeeds(vibrationConfig.pcPs5.leftMotor * strength, vibrationConfig.pcPs5.rightMotor * strength);
        }

        public override void StopVibration(InputDevice inputDevice) {
            // The stop is skipped only while both fields hold the same positive value. For
            // example, right after SetVibration with time 0.5 both are 0.5 and the stop is
            // ignored. SetColor zeroing vibrationTimer lets it through.
            if (inputDevice.vibrationTimer == inputDevice.vibrationTimerMax && inputDevice.vibrationTimer > 0) {
                return;
            }

            base.StopVibration(inputDevice);
        }
    }
}
