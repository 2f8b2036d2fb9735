namespace BrataDor.InputControl
{
    /// <summary>
    /// One control of a pad. Configs store inclusive begin..end ranges of these, so related
    /// controls stay next to each other.
    /// </summary>
    public enum InputControlType
    {
        None,

        LeftStickUp,
        LeftStickDown,
        LeftStickLeft,
        LeftStickRight,
        LeftStickButton,

        RightStickUp,
        RightStickDown,
        RightStickLeft,
        RightStickRight,
        RightStickButton,

        DPadUp,
        DPadDown,
        DPadLeft,
        DPadRight,

        LeftTrigger,
        RightTrigger,
        LeftBumper,
        RightBumper,

        Action1,
        Action2,
        Action3,
        Action4,

        Start,
        Select,

        LeftStickX,
        LeftStickY,
        RightStickX,
        RightStickY,

        AccelerationX,
        AccelerationY,
        AccelerationZ,
    }
}
