/*
 * Wraps one Input System gamepad as a fixed array of controls, one per InputControlType, each
 * bound in the constructor to a reader from CreateSource, so callers query buttons and axes by
 * enum value. Each frame Update samples every control through its source and then counts down the
 * rumble time, while the actual start, stop and colour calls go to the profile. Button and
 * stick-direction readers use GamepadSource, which clamps at 0 and counts more than 0.5 as
 * pressed; triggers and full axes use another source type. With no gamepad no control has a
 * source, and with no profile rumble and colour calls do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.InputSystem;

namespace BrataDor.InputControl
{
    /// <summary>
    /// One pad slot: the Input System pad, the profile that matched it and one control per
    /// InputControlType, indexed by the enum value.
    /// </summary>
    public class InputDevice
    {
        /// <summary>
        /// Stands for "no device": no profile, no pad, every control at rest.
        /// </summary>
        public static readonly InputDevice Null = new InputDevice(null, 0, null);

        /// <summary>
        /// Null for InputDevice.Null; vibration and colour calls check it before forwarding, and
        /// Update only reaches it after SetVibration found a profile.
        /// </summary>
        public InputDeviceProfile Profile;
        /// <summary>
        /// Looked up by InputManager.GetJoystickInputDeviceById, and one of the three values
        /// IsConfiguredWith compares.
        /// </summary>
        public int JoystickId;
        /// <summary>
        /// Read directly by GamepadSource on every sample; when it is null at construction no
        /// sources are created at all.
        /// </summary>
        public Gamepad gamepad;
        public CustomInputDevice CustomInputDevice;
        /// <summary>
        /// Input System rumble has to be stopped by hand, so the remaining rumble time is kept here
        /// and counted down in Update.
        /// </summary>
        public float vibrationTimer;
        public float vibrationTimerMax;
        /// <summary>
        /// Set only when SetVibration reached a profile and cleared in Update, so a rumble is
        /// stopped once when its time runs out rather than every frame.
        /// </summary>
        bool vibrating;
        /// <summary>
        /// Indexed by the enum's int value, so Controls[0] is the sourceless None control.
        /// </summary>
        public InputControl[] Controls;
        /// <summary>
        /// These hold the same InputControl objects as Controls, so X and Y change whenever Update
        /// samples them.
        /// </summary>
        public readonly Stick LeftStick;
        public readonly Stick RightStick;

        public InputDevice(InputDeviceProfile profile, int joystickId, Gamepad gamepad)
        {
            Profile = profile;
            JoystickId = joystickId;
            this.gamepad = gamepad;

            // Sized by AccelerationZ because it is the last enum member: 31 + 1 = 32 slots; a type
            // added after it would need this bound moved, or GetControl would index past the end.
            Controls = new InputControl[(int)InputControlType.AccelerationZ + 1];
            for (int i = 0; i < Controls.Length; i++)
            {
                // Without a gamepad each control gets a null source and reads 0, which is how
                // InputDevice.Null stays at rest.
                Controls[i] = new InputControl((InputControlType)i, gamepad != null ? CreateSource((InputControlType)i) : null);
            }

            // Must follow the Controls loop, since the stick properties fetch their controls from
            // the array.
            LeftStick = new Stick(LeftStickX, LeftStickY);
            RightStick = new Stick(RightStickX, RightStickY);

            // Runs last so the profile sees a fully built device with its controls and sticks in
            // place.
            if (profile != null)
            {
                profile.InitializeCustomInputDevice(this);
            }
        }

        public InputControl LeftStickX { get { return GetControl(InputControlType.LeftStickX); } }
        public InputControl LeftStickY { get { return GetControl(InputControlType.LeftStickY); } }
        public InputControl RightStickX { get { return GetControl(InputControlType.RightStickX); } }
        public InputControl RightStickY { get { return GetControl(InputControlType.RightStickY); } }

        /// <summary>
        /// No range check: a value outside 0..AccelerationZ throws IndexOutOfRangeException.
        /// </summary>
        public InputControl GetControl(InputControlType inputControlType)
        {
            return Controls[(int)inputControlType];
        }

        public bool IsPressed(InputControlType inputControlType)
        {
            return GetControl(inputControlType).IsPressed;
        }

        public bool WasPressed(InputControlType inputControlType)
        {
            return GetControl(inputControlType).WasPressed;
        }

        public bool WasReleased(InputControlType inputControlType)
        {
            return GetControl(inputControlType).WasReleased;
        }

        /// <summary>
        /// All three must match, so the same profile and id with a different pad object counts as a
        /// different setup.
        /// </summary>
        public bool IsConfiguredWith(InputDeviceProfile profile, int joystickId, Gamepad gamepad)
        {
            return Profile == profile && JoystickId == joystickId && this.gamepad == gamepad;
        }

        /// <summary>
        /// Samples every control and ends a rumble whose time is over, also one whose timer a
        /// profile cleared (a colour change).
        /// </summary>
        public void Update(float deltaTime)
        {
            // Controls are sampled first, so WasPressed already reflects this frame when
            // InputManager checks it after Update returns.
            for (int i = 0; i < Controls.Length; i++)
            {
                Controls[i].Update(this);
            }

            // Only a positive timer counts down; for example 0.02 with deltaTime 0.016 gives
            // 0.004, then -0.012 the next frame, which ends the rumble.
            if (vibrationTimer > 0f)
            {
                vibrationTimer -= deltaTime;
            }
            // Also true when the timer was never set, so a rumble whose profile left
            // vibrationTimer at 0 is stopped on the next Update.
            if (vibrating && vibrationTimer <= 0f)
            {
                vibrating = false;
                Profile.StopVibration(this);
            }
        }

        /// <summary>
        /// Clearing the maximum lifts the profiles' same-frame stop guard, so the motors stop.
        /// </summary>
        public void OnDestroy()
        {
            vibrationTimerMax = 0f;
            if (Profile != null)
            {
                Profile.StopVibration(this);
            }
        }

        /// <summary>
        /// A time of 0 or less takes the duration stored in the config.
        /// </summary>
        public void SetVibration(InputDeviceVibrationConfig vibrationConfig, float strength, float time)
        {
            // For example time 0 or -1 both fall back to vibrationConfig.time; any positive time
            // overrides it.
            if (time <= 0f)
            {
                time = vibrationConfig.time;
            }

            if (Profile != null)
            {
                // The device does not store the time itself; unless the profile sets
                // vibrationTimer, the next Update stops the rumble at once.
                Profile.SetVibration(this, vibrationConfig, strength, time);
                vibrating = true;
            }
        }

        public void SetColor(int padId, Color color)
        {
            if (Profile != null)
            {
                Profile.SetColor(this, padId, color);
            }
        }

        public bool VibrationSupported()
        {
            // False for InputDevice.Null and any device without a profile, before the profile is
            // asked.
            return Profile != null && Profile.VibrationSupported(this);
        }

        /// <summary>
        /// The Input System pads used here report no motion, so the acceleration controls have no
        /// source and stay at 0.
        /// </summary>
        public void ActivateAcceleration()
        {
        }

        static InputControlSource CreateSource(InputControlType inputControlType)
        {
            // Types with no case here, None and the three acceleration controls, get a null source
            // and read 0.
            switch (inputControlType)
            {
                case InputControlType.LeftStickUp: return new GamepadSource(p => p.leftStick.y.ReadValue());
                // Down and Left negate the axis so GamepadSource's clamp keeps only that
                // direction: y = -0.8 gives 0.8 and is pressed, y = 0.3 gives -0.3, clamped to 0.
                case InputControlType.LeftStickDown: return new GamepadSource(p => -p.leftStick.y.ReadValue());
                case InputControlType.LeftStickLeft: return new GamepadSource(p => -p.leftStick.x.ReadValue());
                case InputControlType.LeftStickRight: return new GamepadSource(p => p.leftStick.x.ReadValue());
                case InputControlType.LeftStickButton: return new GamepadSource(p => p.leftStickButton.ReadValue());
                case InputControlType.RightStickUp: return new GamepadSource(p => p.rightStick.y.ReadValue());
                case InputControlType.RightStickDown: return new GamepadSource(p => -p.rightStick.y.ReadValue());
                case InputControlType.RightStickLeft: return new GamepadSource(p => -p.rightStick.x.ReadValue());
                case InputControlType.RightStickRight: return new GamepadSource(p => p.rightStick.x.ReadValue());
                case InputControlType.RightStickButton: return new GamepadSource(p => p.rightStickButton.ReadValue());
                case InputControlType.DPadUp: return new GamepadSource(p => p.dpad.up.ReadValue());
                case InputControlType.DPadDown: return new GamepadSource(p => p.dpad.down.ReadValue());
                case InputControlType.DPadLeft: return new GamepadSource(p => p.dpad.left.ReadValue());
                case InputControlType.DPadRight: return new GamepadSource(p => p.dpad.right.ReadValue());
                // Triggers and the full stick axes use UnityInputSystemAnalogSource instead of
                // GamepadSource, so GamepadSource's 0 clamp and half-way threshold do not apply to
                // them.
                case InputControlType.LeftTrigger: return new UnityInputSystemAnalogSource(4);
                case InputControlType.RightTrigger: return new UnityInputSystemAnalogSource(5);
                case InputControlType.LeftBumper: return new GamepadSource(p => p.leftShoulder.ReadValue());
                case InputControlType.RightBumper: return new GamepadSource(p => p.rightShoulder.ReadValue());
                case InputControlType.Action1: return new GamepadSource(p => p.buttonSouth.ReadValue());
                case InputControlType.Action2: return new GamepadSource(p => p.buttonEast.ReadValue());
                case InputControlType.Action3: return new GamepadSource(p => p.buttonWest.ReadValue());
                case InputControlType.Action4: return new GamepadSource(p => p.buttonNorth.ReadValue());
                case InputControlType.Start: return new GamepadSource(p => p.startButton.ReadValue());
                case InputControlType.Select: return new GamepadSource(p => p.selectButton.ReadValue());
                case InputControlType.LeftStickX: return new UnityInputSystemAnalogSource(0);
                case InputControlType.LeftStickY: return new UnityInputSystemAnalogSource(1);
                case InputControlType.RightStickX: return new UnityInputSystemAnalogSource(2);
                case InputControlType.RightStickY: return new UnityInputSystemAnalogSource(3);
                default: return null;
            }
        }

        /// <summary>
        /// A button or one direction of a stick: the value is clamped at 0 and counts as pressed
        /// past half way.
        /// </summary>
        sealed class GamepadSource : InputControlSource
        {
            readonly Func<Gamepad, float> read;

            public GamepadSource(Func<Gamepad, float> read)
            {
                this.read = read;
            }

            public float GetValue(InputDevice inputDevice)
            {
                // A pad no longer added to the Input System reads 0, so its controls release
                // instead of holding their last values.
                return inputDevice.gamepad.added ? Mathf.Max(0f, read(inputDevice.gamepad)) : 0f;
            }

            public bool GetState(InputDevice inputDevice)
            {
                // Strictly greater: a value of exactly 0.5 does not count as pressed.
                return GetValue(inputDevice) > 0.5f;
            }
        }

        /// <summary>
        /// Two axis controls read together, as X and Y.
        /// </summary>
        public class Stick
        {
            readonly InputControl x;
            readonly InputControl y;

            public Stick(InputControl x, InputControl y)
            {
                this.x = x;
                this.y = y;
            }

            public float X { get { return x.Value; } }
            public float Y { get { return y.Value; } }
        }
    }
}
