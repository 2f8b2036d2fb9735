/*
 * Reads one analog control of a device's gamepad, chosen by a fixed index, and reports it as a
 * float and as an on/off state derived from that float.
 */
using UnityEngine.InputSystem;

namespace BrataDor.InputControl {
    public class UnityInputSystemAnalogSource : InputControlSource {
        /// <summary>
        /// Index 0-3 selects left stick x, left stick y, right stick x and right stick y; 4 and 5
        /// select the left and right triggers; any other index yields 0.
        /// </summary>
        private readonly int analogId;

        public UnityInputSystemAnalogSource(int analogId) {
            this.analogId = analogId;
        }

        public float GetValue(InputDevice inputDevice) {
            var gamepad = inputDevice.gamepad;
            // A gamepad that is not added reads as 0, so callers see a released control.
            if (gamepad.added) {
                switch (analogId) {
                    case 0:
                        return gamepad.leftStick.x.ReadValue();
                    case 1:
                        return gamepad.leftStick.y.ReadValue();
                    case 2:
                        return gamepad.rightStick.x.ReadValue();
                    case 3:
                        return gamepad.rightStick.y.ReadValue();
                    case 4:
                        return gamepad.leftTrigger.ReadValue();
                    case 5:
                        return gamepad.rightTrigger.ReadValue();
                    default:
                        return 0f;
                }
            }

            return 0f;
        }


        public bool GetState(InputDevice inputDevice) {
            // Any reading not judged approximately zero counts as on, so a stick deflection of
            // -0.8 returns true just like 0.8.
            return !MassUtils.FastApproximately(GetValue(inputDevice), 0);
        }
    }
}
