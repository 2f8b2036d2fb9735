using SolvaVo.LipSync;
using UnityEngine;
using Xunit;

public class AudioTests : EngineTest
{
    [Fact]
    public void LipSyncOpensTheJawWithTheVoiceBand()
    {
        var mesh = new Mesh { vertices = new Vector3[3] };
        foreach (string shape in GameCharacterBlendShapeLocation.BlendShapeIdToName)
            mesh.AddBlendShapeFrame("blendShape4." + shape, 100f, new Vector3[3], null, null);
        const int rate = 48000;
        var samples = new float[rate];
        for (int i = 0; i < samples.Length; i++) samples[i] = 0.5f * Mathf.Sin(2f * Mathf.PI * 400f * i / rate);
        var clip = AudioClip.Create("voice", rate, 1, rate, false);
        clip.SetData(samples, 0);

        var head = new GameObject("head");
        head.SetActive(false);
        var skin = head.AddComponent<SkinnedMeshRenderer>();
        skin.sharedMesh = mesh;
        head.AddComponent<GameCharacterSimpleLipSync>().audioClip = clip;
        head.SetActive(true);
        EngineLoop.Run(10);

        int jaw = mesh.GetBlendShapeIndex("blendShape4." + GameCharacterBlendShapeLocation.BlendShapeIdToName[3]);
        Assert.True(skin.GetBlendShapeWeight(jaw) > 50f);
        Assert.Equal(0f, skin.GetBlendShapeWeight(0));
    }
}
