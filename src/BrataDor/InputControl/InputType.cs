namespace BrataDor.InputControl
{
    /// <summary>
    /// Coarse input family; InputModuleTypeUtils maps every pad kind to GamePad.
    /// </summary>
    public enum InputType
    {
        None,
        KeyboardAndMouse,
        Touch,
        GamePad,
    }
}
