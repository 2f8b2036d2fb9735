namespace BrataDor.InputControl
{
    /// <summary>
    /// Where an InputControl reads its value from on a device.
    /// </summary>
    public interface InputControlSource
    {
        float GetValue(InputDevice inputDevice);
        bool GetState(InputDevice inputDevice);
    }
}
