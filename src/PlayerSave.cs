public delegate void LoadingBegin();
public delegate void LoadingFinished(string error);
public delegate void SavingBegin();
public delegate void SavingFinished(string error);

/// <summary>
/// Save and load notifications for the busy icons. A null or empty error means success.
/// </summary>
public static class PlayerSave
{
    public static event LoadingBegin OnLoadBegin;
    public static event LoadingFinished OnLoadFinish;
    public static event SavingBegin OnSaveBegin;
    public static event SavingFinished OnSaveFinish;
}
