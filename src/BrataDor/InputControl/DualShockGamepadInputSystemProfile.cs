/*
 * Base for the DualShock-family Input System profiles: it supplies the light-bar colour setter,
 * and each subclass sets its identity fields and its own vibration handling.
 */
using BrataDor.InputControl;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.DualShock;

namespace BrataDor.InputControl {
    /// <summary>
    /// 该类配置对于PC平台所有走InputSystem的DualShock手柄通用
    /// </summary>
    public abstract class DualShockGamepadInputSystemProfile: InputSystemProfile {
        //InputSystem手柄的震动需要持续循环设置，所以不能利用coroutine做计时器来自动结束震动，记录inputDevice.vibrationTimer代表震动时间


        public override void SetColor(InputDevice inputDevice, int padId, Color color) {
            inputDevice.vibrationTimer = 0;


            // Pads that are not a DualShockGamepad give null here, so the colour call is skipped.
            var dsInputDevice = inputDevice.gamepad as DualShockGamepad;
            dsInputDevice?.SetLightBarColor(color);
        }

        protected DualShockGamepadInputSystemProfile () {
        }
    }
}
