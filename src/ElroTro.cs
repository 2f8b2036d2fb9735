using BrataDor.UnityVideoPlayer;

/// <summary>
/// Full-screen movie playback, forwarded to the Unity video player. A movie that was stopped or
/// has ended reads as NOT_PLAYING, which STOPPED and FINISHED also name.
/// </summary>
public static class ElroTro
{
    public enum VideoAspectRadio
    {
        FitInside,
        FitVertically
    }

    public enum MovieState
    {
        NOT_PLAYING = 0,
        STOPPED = NOT_PLAYING,
        FINISHED = NOT_PLAYING,
        INITIALIZING = 1,
        INITIALIZATION_FAILED = 2,
        PLAYING = 3,
        PAUSED = 4
    }

    public static void StartMovie(string path, VideoAspectRadio aspectRatio, bool looping, float volume)
    {
        ElroTroUnity.StartMovie(path, aspectRatio, looping, volume);
    }

    public static void StopMovie()
    {
        ElroTroUnity.StopMovie();
    }

    public static MovieState GetMovieState()
    {
        return (MovieState)ElroTroUnity.GetMovieState();
    }
}
