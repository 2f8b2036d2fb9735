using System;
using System.IO;
using BrataDor.Utils;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : EngineTest
{
    public SettingsTests()
    {
        ZalteVioInstance.Init();
        Settings.InitSettings(Config("SettingsDefaultConfig"));
    }

    static SettingsConfig Config(string name)
    {
        return Resources.Load<SettingsConfig>("Settings/" + name);
    }

    // A settings page with one toggle row per value, wired as the menu prefab wires it.
    static Settings Page(params string[] values)
    {
        return FlowScene.Make<Settings>("Settings", settings =>
        {
            var group = settings.gameObject.AddComponent<ButtonsGroup>();
            group.Buttons = new EnchancedButton[values.Length];
            settings.bindings = new Settings.Binding[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                var row = FlowScene.Obj(settings, values[i]);
                var field = row.AddComponent<SettingsToggleField>();
                field.toggle = row.AddComponent<Toggle>();
                field.toggle.onValueChanged.AddListener(on => field.ValueChanged(true));
                group.Buttons[i] = field.btn = row.AddComponent<EnchancedButton>();
                settings.bindings[i] = new Settings.Binding { field = field, value = values[i] };
            }
            settings.pageFields = new[] { group };
        });
    }

    [Fact]
    public void AValueChangedOnTheSettingsPageIsSavedAndReadBackThroughValues()
    {
        Level.Input();
        Level.Party();
        int changes = 0;
        Action changed = () => changes++;
        Settings.RegisterSettingsChanged(changed);
        var page = Page("Gameplay_Blood", "Gameplay_Subtitles");
        Assert.True(page.bindings[0].field.boolValue);

        page.Submit();
        Assert.False(Settings.Values.Gameplay_Blood);
        Assert.Equal(1, changes);
        EngineLoop.Frame();
        string saved = File.ReadAllText(SaveFolder.SaveFile);

        ZalteVio.DeleteAllFromAllTypes();
        Settings.InitSettings(null);
        Assert.True(Settings.Values.Gameplay_Blood);
        ZalteVio.LoadFromEncryptedString(saved);
        Settings.InitSettings(null);
        Assert.False(Settings.Values.Gameplay_Blood);
        Assert.True(Settings.Values.Gameplay_Subtitles);
    }

    [Fact]
    public void TheSteamDeckConfigDecidesTheOptionsItDoesNotOfferAndALevelKeepsIt()
    {
        Settings.Values.Gameplay_Tutorials = false;
        Settings.Values.Save();

        Settings.InitSettings(Config("SettingsSteamDeck"));
        Settings.InitSettings(null);
        Assert.Equal(0, Settings.Values.Video_HeroShadows);
        Assert.False(Settings.Values.Video_HeroCloths);
        Assert.False(Settings.Values.Gameplay_Tutorials);
        Settings.InitSettings(Config("SettingsDefaultConfig"));
        Assert.Equal(1, Settings.Values.Video_HeroShadows);
        Assert.True(Settings.Values.Video_HeroCloths);
    }

    [Fact]
    public void TheRowOfAnOptionTheConfigDoesNotOfferIsHidden()
    {
        Level.Input();
        Level.Party();
        var page = Page("Gameplay_Blood", "Gameplay_FootstepIk");

        Assert.True(page.bindings[0].field.gameObject.activeSelf);
        Assert.False(page.bindings[1].field.gameObject.activeSelf);
    }
}
