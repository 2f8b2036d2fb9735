namespace BrataDor.InputControl
{
    /// <summary>
    /// Base of the profiles for pads read through the Input System: rumble goes to
    /// Gamepad.SetMotorSpeeds and is stopped by setting both motors to 0.
    /// </summary>
    public abstract class InputSystemProfile : InputDeviceProfile
    {
        public override bool VibrationSupported(InputDevice inputDevice)
        {
            return inputDevice.gamepad != null;
        }

        public override void StopVibration(InputDevice inputDevice)
        {
            inputDevice.vibrationTimer = 0f;
            inputDevice.gamepad?.SetMotorSpeeds(0f, 0f);
        }
    }
}
