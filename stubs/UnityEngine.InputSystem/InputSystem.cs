// Stand-in for Unity's Input System package (not the package): devices that tests attach, controls whose values tests set, haptics kept.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.InputSystem.Controls;
using UnityEngine.InputSystem.Utilities;

namespace UnityEngine.InputSystem.Utilities
{
    public struct ReadOnlyArray<TValue> : IReadOnlyList<TValue>
    {
        private readonly TValue[] m_Array;

        public ReadOnlyArray(TValue[] array)
        {
            m_Array = array;
        }

        public int Count { get { return m_Array != null ? m_Array.Length : 0; } }
        public TValue this[int index] { get { return m_Array[index]; } }

        public IEnumerator<TValue> GetEnumerator()
        {
            return ((IEnumerable<TValue>)(m_Array ?? new TValue[0])).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

namespace UnityEngine.InputSystem.Controls
{
    public class AxisControl : InputControl
    {
        private float m_Value;

        public float ReadValue()
        {
            return m_Value;
        }

        public void SetValue(float value)
        {
            m_Value = value;
        }

        public override bool IsPressed(float buttonPressPoint = 0.5f)
        {
            return Mathf.Abs(m_Value) >= buttonPressPoint;
        }
    }

    public class ButtonControl : AxisControl
    {
        /// <summary>
        /// This compares the absolute value with 0.5, so a value of -0.6 reads as pressed. The
        /// package's button compares the value itself with its press point, which is 0.5 unless
        /// settings change it.
        /// </summary>
        public bool isPressed { get { return IsPressed(); } }
    }

    public class DpadControl : InputControl
    {
        public ButtonControl up { get; } = new ButtonControl();
        public ButtonControl down { get; } = new ButtonControl();
        public ButtonControl left { get; } = new ButtonControl();
        public ButtonControl right { get; } = new ButtonControl();
    }

    public class StickControl : InputControl
    {
        public AxisControl x { get; } = new AxisControl();
        public AxisControl y { get; } = new AxisControl();

        /// <summary>
        /// This gives the two axes as they were set, with no dead zone. The package's gamepad
        /// sticks apply a stick dead zone processor to what they read.
        /// </summary>
        public Vector2 ReadValue()
        {
            return new Vector2(x.ReadValue(), y.ReadValue());
        }
    }
}

namespace UnityEngine.InputSystem
{
    public enum InputDeviceChange
    {
        Added,
        Removed
    }

    public class InputControl
    {
        public string layout { get; protected set; }
        public string name { get; set; }
        public string path { get { return "/" + name; } }

        public virtual bool IsPressed(float buttonPressPoint = 0.5f)
        {
            return false;
        }
    }

    public class InputDevice : InputControl
    {
        public bool added { get; internal set; }
        public int deviceId { get; internal set; }

        public InputDevice()
        {
            layout = GetType().Name;
            name = layout;
        }
    }

    public class Gamepad : InputDevice
    {
        private static readonly List<Gamepad> s_Gamepads = new List<Gamepad>();

        public static Gamepad current { get; private set; }
        public static ReadOnlyArray<Gamepad> all { get { return new ReadOnlyArray<Gamepad>(s_Gamepads.ToArray()); } }

        public ButtonControl buttonSouth { get; } = new ButtonControl();
        public ButtonControl buttonEast { get; } = new ButtonControl();
        public ButtonControl buttonWest { get; } = new ButtonControl();
        public ButtonControl buttonNorth { get; } = new ButtonControl();
        public ButtonControl leftShoulder { get; } = new ButtonControl();
        public ButtonControl rightShoulder { get; } = new ButtonControl();
        public ButtonControl leftTrigger { get; } = new ButtonControl();
        public ButtonControl rightTrigger { get; } = new ButtonControl();
        public ButtonControl startButton { get; } = new ButtonControl();
        public ButtonControl selectButton { get; } = new ButtonControl();
        public ButtonControl leftStickButton { get; } = new ButtonControl();
        public ButtonControl rightStickButton { get; } = new ButtonControl();
        public DpadControl dpad { get; } = new DpadControl();
        public StickControl leftStick { get; } = new StickControl();
        public StickControl rightStick { get; } = new StickControl();

        public float lowFrequencyMotorSpeed { get; private set; }
        public float highFrequencyMotorSpeed { get; private set; }
        public bool hapticsPaused { get; private set; }

        public virtual void SetMotorSpeeds(float lowFrequency, float highFrequency)
        {
            lowFrequencyMotorSpeed = lowFrequency;
            highFrequencyMotorSpeed = highFrequency;
        }

        public virtual void PauseHaptics()
        {
            hapticsPaused = true;
        }

        public virtual void ResumeHaptics()
        {
            hapticsPaused = false;
        }

        public virtual void ResetHaptics()
        {
            SetMotorSpeeds(0f, 0f);
            hapticsPaused = false;
        }

        internal static void Track(Gamepad pad, bool add)
        {
            if (add)
            {
                s_Gamepads.Add(pad);
                current = pad;
            }
            else
            {
                s_Gamepads.Remove(pad);
                if (current == pad)
                {
                    // Removing the current pad falls back to the most recently added pad that
                    // remains. The package sets current to null at that point, and it also makes a
                    // pad current when the pad receives input, which never happens here.
                    current = s_Gamepads.Count > 0 ? s_Gamepads[s_Gamepads.Count - 1] : null;
                }
            }
        }
    }

    public class Keyboard : InputDevice
    {
        public static Keyboard current { get; private set; }

        public ButtonControl anyKey { get; } = new ButtonControl();

        internal static void Track(Keyboard keyboard, bool add)
        {
            current = add ? keyboard : (current == keyboard ? null : current);
        }
    }

    public static class InputSystem
    {
        private static readonly List<InputDevice> s_Devices = new List<InputDevice>();
        private static int s_NextId = 1;

        public static event Action<InputDevice, InputDeviceChange> onDeviceChange;

        public static ReadOnlyArray<InputDevice> devices { get { return new ReadOnlyArray<InputDevice>(s_Devices.ToArray()); } }

        public static TDevice AddDevice<TDevice>(string name = null) where TDevice : InputDevice, new()
        {
            var device = new TDevice();
            // Names are not made unique here, so two added gamepads are both named Gamepad and
            // share the path /Gamepad. The package appends a number to repeated names.
            if (name != null)
            {
                device.name = name;
            }
            device.deviceId = s_NextId++;
            device.added = true;
            s_Devices.Add(device);
            Track(device, true);
            onDeviceChange?.Invoke(device, InputDeviceChange.Added);
            return device;
        }

        public static void RemoveDevice(InputDevice device)
        {
            if (!s_Devices.Remove(device))
            {
                return;
            }
            device.added = false;
            Track(device, false);
            onDeviceChange?.Invoke(device, InputDeviceChange.Removed);
        }

        private static void Track(InputDevice device, bool add)
        {
            if (device is Gamepad pad)
            {
                Gamepad.Track(pad, add);
            }
            if (device is Keyboard keyboard)
            {
                Keyboard.Track(keyboard, add);
            }
        }

        public static void PauseHaptics()
        {
            foreach (Gamepad pad in Gamepad.all)
            {
                pad.PauseHaptics();
            }
        }

        public static void ResumeHaptics()
        {
            foreach (Gamepad pad in Gamepad.all)
            {
                pad.ResumeHaptics();
            }
        }

        public static void ResetHaptics()
        {
            foreach (Gamepad pad in Gamepad.all)
            {
                pad.ResetHaptics();
            }
        }
    }
}

namespace UnityEngine.InputSystem.DualShock
{
    public class DualShockGamepad : Gamepad
    {
        public Color lightBarColor { get; private set; }

        public void SetLightBarColor(Color color)
        {
            lightBarColor = color;
        }
    }
}

namespace UnityEngine.InputSystem.XInput
{
    public class XInputController : Gamepad
    {
    }
}

namespace UnityEngine.InputSystem.HID
{
    public class HID : InputDevice
    {
    }
}
