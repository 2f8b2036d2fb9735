using System;
using System.Text.RegularExpressions;
using UnityEngine;

namespace BrataDor.InputControl
{
    /// <summary>
    /// Describes one kind of pad: the layout names it matches, the platforms it runs on and how it
    /// rumbles and lights. Concrete profiles are built by type name, so each needs a public
    /// parameterless constructor.
    /// </summary>
    public abstract class InputDeviceProfile
    {
        public string Name;
        public string Meta;
        public InputModuleType ModuleType;
        /// <summary>
        /// Null means every platform.
        /// </summary>
        public RuntimePlatform[] SupportedPlatforms;
        public string[] JoystickNames;
        /// <summary>
        /// Tried, case-insensitively, only when no profile has the exact name.
        /// </summary>
        public string LastResortRegex;
        public bool Skip;
        public bool IsNotJoystick;

        public bool IsSupportedOnThisPlatform
        {
            get { return SupportedPlatforms == null || Array.IndexOf(SupportedPlatforms, Application.platform) >= 0; }
        }

        public bool HasJoystickName(string joystickName)
        {
            return JoystickNames != null && Array.IndexOf(JoystickNames, joystickName) >= 0;
        }

        public bool HasLastResortRegex(string joystickName)
        {
            return !string.IsNullOrEmpty(LastResortRegex) && Regex.IsMatch(joystickName, LastResortRegex, RegexOptions.IgnoreCase);
        }

        public virtual void InitializeCustomInputDevice(InputDevice inputDevice)
        {
        }

        public virtual bool VibrationSupported(InputDevice inputDevice)
        {
            return false;
        }

        public virtual void SetVibration(InputDevice inputDevice, InputDeviceVibrationConfig vibrationConfig, float strength, float time)
        {
        }

        public virtual void StopVibration(InputDevice inputDevice)
        {
            inputDevice.vibrationTimer = 0f;
        }

        public virtual void SetColor(InputDevice inputDevice, int padId, Color color)
        {
        }
    }
}
