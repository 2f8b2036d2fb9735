namespace BrataDor.InputControl
{
    /// <summary>
    /// Kind of device behind an input module; pad kinds pick the button prompts.
    /// </summary>
    public enum InputModuleType
    {
        None,
        KeyboardAndMouse,
        Touch,
        GamePadPs4,
        GamePadPs5,
        GamePadXboxOne,
        GamePadXbox360,
        GamePadNintendoSwitch,
        GamePadUnknown,
    }
}
