namespace BrataDor.Utils
{
    /// <summary>
    /// Which of ZalteVio's three tables a value goes to: the saved prefs, the cloud copy or this
    /// device only.
    /// </summary>
    public enum ZalteVioSaveType
    {
        Normal,
        Cloud,
        Local,
    }
}
