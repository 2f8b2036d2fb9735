using SFX;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.Audio;
using Xunit;

public class MusicTests : CutsceneTest
{
    const int MusicTrack = CT_Music_Factory.ID, MusicPlay = CTE_MusicPlay_Factory.ID;

    static MusicSet Theme(string name)
    {
        var set = ScriptableObject.CreateInstance<MusicSet>();
        set.StartClips = new AudioClip[0];
        set.LoopClipsClips = new[] { AudioClip.Create(name, 44100 * 60, 2, 44100, false) };
        set.StopClips = new AudioClip[0];
        return set;
    }

    [Fact]
    public void ACutsceneCrossfadesTheLevelThemeIntoTheBossThemeOnTheOtherChannel()
    {
        var go = new GameObject("MusicManager");
        go.SetActive(false);
        var music = go.AddComponent<MusicManager>();
        music.Mixer = new AudioMixer();
        music.Channels = new[]
        {
            new MusicManager.MusicChannel { Source = go.AddComponent<AudioSource>() },
            new MusicManager.MusicChannel { Source = go.AddComponent<AudioSource>() },
        };
        go.SetActive(true);
        AudioSource level = music.Channels[0].Source, boss = music.Channels[1].Source;
        MusicSet levelTheme = Theme("Level"), bossTheme = Theme("Boss");
        MusicManager.PlayAssetStatic(levelTheme);
        EngineLoop.Frame();
        float full = MusicManager.volume * MusicManager.CurrentMusicVolume;
        Assert.Equal(full, level.volume);

        var fade = Event(MusicPlay, 0f, 1f);
        fade.objectValues = new Object[] { bossTheme };
        fade.boolValues = new[] { false, false };
        var cutscene = NewCutscene(Track(MusicTrack, null, fade));
        CutsceneBase.StartCutscene(cutscene, go);
        RunUntil(() => Time.time >= 0.5f, 60);

        Assert.Equal("Boss", boss.clip.name);
        Assert.True(level.isPlaying && boss.isPlaying);
        Assert.InRange(boss.volume, 0.3f * full, 0.7f * full);
        Assert.Equal(full, level.volume + boss.volume, 4);

        Assert.True(Play(cutscene, 120));
        Assert.False(level.isPlaying);
        Assert.True(boss.isPlaying);
        Assert.Equal(full, boss.volume);
        Assert.False(music.Crossfade);
    }
}
