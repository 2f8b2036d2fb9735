// Plain stand-in for the Windows-only system-parameters plugin (no such system setting on this machine).
namespace BrataDor.WindowsPlatform
{
    /// <summary>
    /// The system mouse-speed setting. This build has no such system setting to read or write, so
    /// the speed is reported as not available and a new speed is not applied.
    /// </summary>
    public static class WindowsSystemParametersPlugin
    {
        public static float GetMouseSpeed()
        {
            return MassPack.SET_MOUSE_SPEED_NOT_AVAILABLE;
        }

        public static void SetMouseSpeed(float mouseSpeed)
        {
        }
    }
}
