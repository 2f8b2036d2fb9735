/*
 * Gives PlayStation 5 devices their own custom device type and handles vibration only by setting
 * the device's timer, without sending any motor speeds.
 */
using UnityEngine;
using UnityEngine.InputSystem;

namespace BrataDor.InputControl
{
  public class Playstation5InputDevice : CustomInputDevice { }
  public class Playstation5DeviceProfile : InputDeviceProfile
  {
    public int padId = -1;
    public override void InitializeCustomInputDevice(InputDevice inputDevice)
    {
      inputDevice.CustomInputDevice = new Playstation5InputDevice();
    }
    public override bool VibrationSupported(InputDevice inputDevice) { return true; }
    public override void SetVibration(InputDevice inputDevice, InputDeviceVibrationConfig vibrationConfig, float strength, float time)
    {
      // While padId keeps its default of -1, vibration requests are ignored, so a non-negative pad
      // id must be assigned first.
      if (padId >= 0)
        inputDevice.vibrationTimer = time;
    }

    public override void StopVibration(InputDevice inputDevice)
    {
      inputDevice.vibrationTimer = 0f;
    }

    public override void SetColor(InputDevice inputDevice, int _padId, Color color)
    {
    }
  }
}
