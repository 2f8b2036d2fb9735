/*
 * Fallback profile for an unrecognised joystick: it names the device after the joystick, treats it
 * as an Xbox One gamepad and drives rumble through the PC Xbox motor settings.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace BrataDor.InputControl
{
  public class UnknownInputSystemProfile : InputSystemProfile
  {
    public UnknownInputSystemProfile(string joystickName)
    {
      Name = "Unknown Device";
      if (joystickName != "")
      {
        Name = $"{Name} ({joystickName})";
      }
      Meta = "";
      ModuleType = InputModuleType.GamePadXboxOne;
      SupportedPlatforms = null;
      JoystickNames = new[] { joystickName };
    }

    public override void SetVibration(InputDevice inputDevice, InputDeviceVibrationConfig vibrationConfig, float strength, float time)
    {
      // A zero or negative duration becomes 0.01, so the timer and its max start equal and
      // positive.
      if (time <= 0f) { time = 0.01f; }
      inputDevice.vibrationTimer = time;
      inputDevice.vibrationTimerMax = time;
      var gamepad = inputDevice.gamepad;
      gamepad?.SetMotorSpeeds(
        vibrationConfig.pcXbox.leftMotor * strength,
        vibrationConfig.pcXbox.rightMotor * strength);
    }

    public override void StopVibration(InputDevice inputDevice)
    {
      // While the timer is positive and still equals the max that SetVibration stored, the stop is
      // skipped, leaving a vibration that has just started running.
      if (inputDevice.vibrationTimer == inputDevice.vibrationTimerMax && inputDevice.vibrationTimer > 0) { return; }
      inputDevice.vibrationTimer = 0;
      var gamepad = inputDevice.gamepad;
      gamepad?.SetMotorSpeeds(0, 0);
    }
  }
}
