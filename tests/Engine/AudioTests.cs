/*
 * Covers two audio paths. Lip sync reads a voice clip and drives the jaw blend shape of a skinned
 * mesh. SFXManager plays sounds from a fixed pool of sources and frees each source once its clip
 * ends.
 */
using SolvaVo.LipSync;
using UnityEngine;
using Xunit;

public class AudioTests : EngineTest
{
    [Fact]
    public void LipSyncOpensTheJawWithTheVoiceBand()
    {
        var mesh = new Mesh { vertices = new Vector3[3] };
        // Each blend shape is named "blendShape4." plus its entry in BlendShapeIdToName. The mesh
        // has three empty vertices, since only the weights are checked.
        foreach (string shape in GameCharacterBlendShapeLocation.BlendShapeIdToName)
            mesh.AddBlendShapeFrame("blendShape4." + shape, 100f, new Vector3[3], null, null);
        const int rate = 48000;
        var samples = new float[rate];
        // One second of a 400 Hz sine at amplitude 0.5, which is 48000 samples.
        for (int i = 0; i < samples.Length; i++) samples[i] = 0.5f * Mathf.Sin(2f * Mathf.PI * 400f * i / rate);
        var clip = AudioClip.Create("voice", rate, 1, rate, false);
        clip.SetData(samples, 0);

        var head = new GameObject("head");
        head.SetActive(false);
        var skin = head.AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = mesh;
        head.AddComponent<GameCharacterSimpleLipSync>().audioClip = clip;
        head.SetActive(true);
        Run(10);

        // The jaw is entry 3 of BlendShapeIdToName. After ten frames its weight is above 50, while
        // shape 0 stays at 0.
        int jaw = mesh.GetBlendShapeIndex("blendShape4." + GameCharacterBlendShapeLocation.BlendShapeIdToName[3]);
        Assert.True(skin.GetBlendShapeWeight(jaw) > 50f);
        Assert.Equal(0f, skin.GetBlendShapeWeight(0));
    }

    [Fact]
    public void SoundPoolPlaysOnIdleSourcesAndFreesThemWhenTheClipEnds()
    {
        var clip = AudioClip.Create("woosh", 4800, 1, 48000, false);
        var sfx = ScriptableObject.CreateInstance<SFXManagerClip>();
        sfx.Clips = new[] { clip };
        var manager = FlowScene.Make<SFXManager>("sfx", m =>
        {
            m.Woosh.ClipAssets = new[] { sfx };
            // The Woosh pool holds only two sources.
            m.Woosh.MaxAvaiableSources = 2;
        });
        var pool = manager.Woosh.AvaiableSources;

        // Three plays are requested at x 0, 1 and 2. The two pooled sources keep x 0 and 1, so the
        // third request did not take over a busy source.
        for (int i = 0; i < 3; i++) SFXManager.PlaySfxAtPosition(SFXManager.SfxType.Woosh, 1, new Vector3(i, 0f, 0f));

        Assert.All(pool, s => Assert.True(s.isPlaying && s.AS.enabled && s.clip == clip));
        Assert.Equal(new[] { 0f, 1f }, new[] { pool[0].transform.position.x, pool[1].transform.position.x });
        // The clip is 4800 samples at 48000 Hz, which is 0.1 s. Source 0 must stop and be disabled
        // within 600 frames.
        Assert.True(RunUntil(() => !pool[0].isPlaying && !pool[0].AS.enabled, 600));
        // The next play reuses the freed source 0 and moves it to x 5.
        SFXManager.PlaySfxAtPosition(SFXManager.SfxType.Woosh, 1, new Vector3(5f, 0f, 0f));
        Assert.True(pool[0].isPlaying);
        Assert.Equal(5f, pool[0].transform.position.x);
    }
}
