namespace BrataDor.InputControl
{
    /// <summary>
    /// One control of an InputDevice, sampled once a frame from its source. A control without a
    /// source reads 0 and is never pressed.
    /// </summary>
    public class InputControl
    {
        public readonly InputControlType Type;
        readonly InputControlSource source;
        bool wasPressed;

        public float Value { get; private set; }
        public bool IsPressed { get; private set; }
        public bool WasPressed { get { return IsPressed && !wasPressed; } }
        public bool WasReleased { get { return !IsPressed && wasPressed; } }

        public InputControl(InputControlType type, InputControlSource source)
        {
            Type = type;
            this.source = source;
        }

        public float GetValue()
        {
            return Value;
        }

        /// <summary>
        /// Keeps the previous pressed state, so WasPressed and WasReleased hold for exactly the
        /// frame in which the state changed.
        /// </summary>
        public void Update(InputDevice inputDevice)
        {
            wasPressed = IsPressed;
            Value = source != null ? source.GetValue(inputDevice) : 0f;
            IsPressed = source != null && source.GetState(inputDevice);
        }
    }
}
