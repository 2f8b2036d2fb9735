/*
 * XInput profile listing only the two Windows platforms. SetVibration scales the Xbox entries of
 * the vibration config by strength and records the duration twice. StopVibration compares those
 * two fields to decide whether to pass the stop on to the base.
 */
using BrataDor.InputControl;
using UnityEngine;
using UnityEngine.InputSystem;

namespace BrataDor.InputControl {
    /// <summary>
    /// PC/Xbox One
    /// </summary>
    public class XInputControllerInputSystemProfile: InputSystemProfile {
        public XInputControllerInputSystemProfile () {
            Name = "XInput Controller";
            Meta = "XInput Controller on Windows";
            ModuleType = InputModuleType.GamePadXboxOne;
            SupportedPlatforms = new[] {
                RuntimePlatform.WindowsEditor,
                RuntimePlatform.WindowsPlayer,
            };
            JoystickNames = new[] {"XInputControllerWindows"};
        }

        public override void SetVibration(InputDevice inputDevice, InputDeviceVibrationConfig vibrationConfig, float strength, float time) {
            if (time <= 0) {
                time = 0.01f;//XInput手柄的震动需要持续循环设置，所以不能利用coroutine做计时器来自动结束震动，记录inputDevice.vibrationTimer代表震动时间
            }

            inputDevice.vibrationTimer = time;
            inputDevice.vibrationTimerMax = time;

            inputDevice.gamepad?.SetMotorSpeeds(vibrationConfig.pcXbox.leftMotor * strength, vibrationConfig.pcXbox.rightMotor * strength);
        }

        public override void StopVibration(InputDevice inputDevice) {
            // With time 0, both fields become 0.01 and an immediate stop is ignored. Once
            // vibrationTimer changes or drops to 0, the base stop runs.
            if (inputDevice.vibrationTimer == inputDevice.vibrationTimerMax && inputDevice.vibrationTimer > 0) {
                return;
            }

            base.StopVibration(inputDevice);
        }
    }
}
