/*
 * Keeps the list of attached pad devices, tells listeners when one is attached or detached, and
 * tracks which pad was last used. Each frame UpdateDevices samples every device and makes the last
 * one with a fresh press the active device; IsAnyKeyDown reads the same fresh-press state, so it
 * reflects the latest UpdateDevices pass. ActiveDevice is never null and falls back to
 * InputDevice.Null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace BrataDor.InputControl
{
    /// <summary>
    /// The attached pads. InputDeviceManager attaches and detaches them; UnityInputManager samples
    /// them once a frame.
    /// </summary>
    public static class InputManager
    {
        /// <summary>
        /// Kept in attach order; DetachDevice uses that order to pick the replacement active
        /// device.
        /// </summary>
        static readonly List<InputDevice> devices = new List<InputDevice>();

        public static event Action<InputDevice> OnDeviceAttached;
        public static event Action<InputDevice> OnDeviceDetached;

        /// <summary>
        /// The pad that last had a control pressed; InputDevice.Null when none is attached.
        /// </summary>
        public static InputDevice ActiveDevice { get; private set; } = InputDevice.Null;

        public static void AttachDevice(InputDevice inputDevice)
        {
            // A duplicate attach is ignored and raises no event.
            if (devices.Contains(inputDevice))
            {
                return;
            }

            devices.Add(inputDevice);
            // Only the first pad becomes active on attach; later ones do so once one of their
            // controls is pressed.
            if (ActiveDevice == InputDevice.Null)
            {
                ActiveDevice = inputDevice;
            }

            OnDeviceAttached?.Invoke(inputDevice);
        }

        public static void DetachDevice(InputDevice inputDevice)
        {
            // An unknown device is ignored and raises no event.
            if (!devices.Remove(inputDevice))
            {
                return;
            }

            if (ActiveDevice == inputDevice)
            {
                // Falls back to the most recently attached remaining pad.
                ActiveDevice = devices.Count > 0 ? devices[devices.Count - 1] : InputDevice.Null;
            }

            OnDeviceDetached?.Invoke(inputDevice);
        }

        /// <summary>
        /// Returns InputDevice.Null, not null, for an id with no pad.
        /// </summary>
        public static InputDevice GetJoystickInputDeviceById(int joystickId)
        {
            // If two devices share an id, the one attached first is returned.
            for (int i = 0; i < devices.Count; i++)
            {
                if (devices[i].JoystickId == joystickId)
                {
                    return devices[i];
                }
            }

            return InputDevice.Null;
        }

        /// <summary>
        /// True in the frame a key or any pad control went down.
        /// </summary>
        public static bool IsAnyKeyDown()
        {
            if (Input.anyKeyDown)
            {
                return true;
            }

            for (int i = 0; i < devices.Count; i++)
            {
                if (AnyWasPressed(devices[i]))
                {
                    return true;
                }
            }

            return false;
        }

        public static void UpdateDevices(float deltaTime)
        {
            for (int i = 0; i < devices.Count; i++)
            {
                devices[i].Update(deltaTime);
                // Checked right after this device's Update, so when several pads are pressed in
                // one frame the last in list order becomes active.
                if (AnyWasPressed(devices[i]))
                {
                    ActiveDevice = devices[i];
                }
            }
        }

        static bool AnyWasPressed(InputDevice inputDevice)
        {
            for (int i = 0; i < inputDevice.Controls.Length; i++)
            {
                if (inputDevice.Controls[i].WasPressed)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
