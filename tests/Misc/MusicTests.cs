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
        // 44100 × 60 samples at 44100 Hz make a 60 s stereo clip, so it never ends within a test.
        set.LoopClipsClips = new[] { AudioClip.Create(name, 44100 * 60, 2, 44100, false) };
        set.StopClips = new AudioClip[0];
        return set;
    }

    // The level's music manager, two channels, playing the level theme on the first.
    static MusicManager LevelMusic()
    {
        var music = FlowScene.Make<MusicManager>("MusicManager", m =>
        {
            m.Mixer = new AudioMixer();
            m.Channels = new[]
            {
                new MusicManager.MusicChannel { Source = m.gameObject.AddComponent<AudioSource>() },
                new MusicManager.MusicChannel { Source = m.gameObject.AddComponent<AudioSource>() },
            };
        });
        MusicManager.PlayAssetStatic(Theme("Level"));
        return music;
    }

    static CutsceneTimeline Crossfade(MusicSet to, bool synchronize)
    {
        // The crossfade starts at 0 s and lasts 1 s, so halfway it sits at 0.5 s.
        var fade = Event(MusicPlay, 0f, 1f);
        fade.objectValues = new Object[] { to };
        // The second flag asks for a synchronized start.
        fade.boolValues = new[] { false, synchronize };
        var cutscene = NewCutscene(Track(MusicTrack, null, fade));
        CutsceneBase.StartCutscene(cutscene, cutscene.gameObject);
        return cutscene;
    }

    [Fact]
    public void ACutsceneCrossfadesTheLevelThemeIntoTheBossThemeOnTheOtherChannel()
    {
        MusicManager music = LevelMusic();
        AudioSource level = music.Channels[0].Source, boss = music.Channels[1].Source;
        EngineLoop.Frame();
        // Full volume is the global volume times the current music volume.
        float full = MusicManager.volume * MusicManager.CurrentMusicVolume;
        Assert.Equal(full, level.volume);

        CutsceneTimeline cutscene = Crossfade(Theme("Boss"), false);
        RunUntil(() => Time.time >= 0.5f, 60);

        Assert.Equal("Boss", boss.clip.name);
        Assert.True(level.isPlaying && boss.isPlaying);
        // At 0.5 s the boss theme is near half of full volume.
        Assert.InRange(boss.volume, 0.3f * full, 0.7f * full);
        // The two channels together always add up to full volume.
        Assert.Equal(full, level.volume + boss.volume, 4);

        Assert.True(Play(cutscene, 120));
        // After the fade the old channel is stopped and the crossfade flag cleared.
        Assert.False(level.isPlaying);
        Assert.True(boss.isPlaying);
        Assert.Equal(full, boss.volume);
        Assert.False(music.Crossfade);
    }

    [Fact]
    public void ASynchronizedCrossfadeStartsTheNewLayerWhereTheOldOneIs()
    {
        MusicManager music = LevelMusic();
        // 120 frames come to about 2 s of playback (1.9 to 2.1 s).
        Run(120);
        AudioSource level = music.Channels[0].Source, layer = music.Channels[1].Source;
        Assert.InRange(level.time, 1.9f, 2.1f);

        Crossfade(Theme("Layer"), true);
        EngineLoop.Frame();

        Assert.Equal("Layer", layer.clip.name);
        // A synchronized layer starts at the old channel's play time.
        Assert.Equal(level.time, layer.time, 3);
    }
}
