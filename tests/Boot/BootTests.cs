using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Video;
using Xunit;

public class BootTests : EngineTest
{
    [Fact]
    public void BootPlaysTheIntroMoviesThenLoadsThePreloadSceneAndGoes()
    {
        Assert.True(Program.Boot(600));

        Assert.Equal(Program.PreloadScene, SceneManager.GetActiveScene().name);
        Assert.Null(GameObject.Find(Program.BootScene));
        // Both intro movies were tried in turn; the last one failed to play, as the stand-in cannot decode.
        VideoPlayer video = Object.FindObjectOfType<VideoPlayer>();
        Assert.EndsWith("MadeWithUnityLogo.webm", video.url);
        Assert.Equal(ElroTro.MovieState.INITIALIZATION_FAILED, ElroTro.GetMovieState());
    }
}
