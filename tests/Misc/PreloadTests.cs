using BrataDor.Utils;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class PreloadTests : EngineTest
{
    int settingsChanges;

    void SettingsChanged()
    {
        settingsChanges++;
    }

    [Fact]
    public void PreloadReadiesSaveAndSettingsThenQuitsAtTheSteamLicenceCheck()
    {
        Settings.RegisterSettingsChanged(SettingsChanged);
        Assert.True(Program.Boot(600));
        Debug.unityLogger.logEnabled = true;
        var scene = new GameObject("PreloadMenu");
        scene.SetActive(false);
        var preload = scene.AddComponent<PreloadMenu>();
        preload.Fill = FlowScene.Obj(preload, "Fill").transform;
        preload.GlowPivot = FlowScene.Obj(preload.Fill, "GlowPivot").transform;
        preload.Glow = FlowScene.Obj(preload, "Glow").transform;
        preload.SettingsDefaultConfig = Resources.Load<SettingsConfig>("Settings/SettingsDefaultConfig");
        preload.SettingsSteamDeck = Resources.Load<SettingsConfig>("Settings/SettingsSteamDeck");
        preload.nextSceneName = "multiplayer_menu";
        scene.SetActive(true);
        Assert.Equal(-723f, preload.Fill.localPosition.x);

        Assert.False(EngineLoop.RunUntil(() => scene == null, 600));

        Assert.True(EngineLoop.QuitRequested);
        Assert.True(ZalteVio.IsInitialized());
        // the device language's folder, registered at start-up, names the shipped English texts
        Assert.Equal("English", MassText.GetDeviceLanguageName());
        // Steam never came up, so the settings were set up once, from the default (not the Steam Deck) config
        Assert.Equal(1, settingsChanges);
        Assert.True(Settings.Values.Video_HeroCloths);
        Assert.Equal(1, Settings.Values.Video_HeroShadows);
        // the bar never reached the scene load, and the next scene was never loaded
        Assert.Equal(-723f, preload.Fill.localPosition.x);
        Assert.Equal(preload.Glow.position, preload.GlowPivot.position);
        Assert.Equal(Program.PreloadScene, SceneManager.GetActiveScene().name);
    }
}
