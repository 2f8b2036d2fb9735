/*
 * Drives the settings page and the stored values end to end: a page with one toggle row per named
 * value is submitted, and the result is read back through Settings.Values, the save file and
 * config reloads. xunit builds the class anew for each test, so each test starts from the default
 * config.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using BrataDor.Utils;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : InputTest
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
        // Rows are built in the order of values, so bindings[i], Buttons[i] and values[i] are the
        // same row, and the tests index bindings by that position.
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
                // The listener ignores the toggle's new state and always passes true.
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
        // Blood starts on under the default config, and one Submit is expected to turn it off and
        // raise the change callback exactly once.
        Assert.True(page.bindings[0].field.boolValue);

        page.Submit();
        Assert.False(Settings.Values.Gameplay_Blood);
        Assert.Equal(1, changes);
        EngineLoop.Frame();
        string saved = File.ReadAllText(SaveFolder.SaveFile);

        // Wiping the store and re-initialising with null brings the default back. Loading the
        // saved text and re-initialising again restores the off state, while Subtitles, the second
        // row, is still expected on.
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
        // Tutorials is saved off first, to show that a value the Steam Deck config leaves alone
        // survives the change of config.
        Settings.Values.Gameplay_Tutorials = false;
        Settings.Values.Save();

        Settings.InitSettings(Config("SettingsSteamDeck"));
        // Re-initialising with null keeps the Steam Deck values rather than going back to the
        // defaults.
        Settings.InitSettings(null);
        Assert.Equal(0, Settings.Values.Video_HeroShadows);
        Assert.False(Settings.Values.Video_HeroCloths);
        Assert.False(Settings.Values.Gameplay_Tutorials);
        Settings.InitSettings(Config("SettingsDefaultConfig"));
        Assert.Equal(1, Settings.Values.Video_HeroShadows);
        Assert.True(Settings.Values.Video_HeroCloths);
    }

    [Fact]
    public void EachOptionOfTheShippedConfigHasARowShownOnlyWhenOffered()
    {
        Level.Input();
        Level.Party();
        var rows = new List<string>();
        var offered = new List<bool>();
        SettingsConfig config = Config("SettingsDefaultConfig");
        // Reflection takes each group of SettingsConfig and each entry in it that has a Value
        // field. It names the row Group_Entry, in declaration order and in the shape of the
        // Settings.Values fields, and reads the entry's Avaiable flag from the loaded config.
        foreach (FieldInfo group in typeof(SettingsConfig).GetFields())
        {
            foreach (FieldInfo entry in group.FieldType.GetFields())
            {
                if (entry.FieldType.GetField("Value") != null)
                {
                    rows.Add(group.Name + "_" + entry.Name);
                    offered.Add((bool)entry.FieldType.GetField("Avaiable").GetValue(entry.GetValue(group.GetValue(config))));
                }
            }
        }
        var page = Page(rows.ToArray());

        for (int i = 0; i < rows.Count; i++)
        {
            Assert.Equal(offered[i], page.bindings[i].field.gameObject.activeSelf);
        }
    }

    [Fact]
    public void TheVibrationRowSwitchesThePlayersRumbleOffAndOnAndComesBackAfterAReload()
    {
        var pad = PlayOnPad();
        FlowScene.Make<VibrationConfigManager>("Vibrations", v =>
            JsonUtility.FromJsonOverwrite("{\"configs\":[{\"name\":\"hit\",\"vibration\":{\"pcPs5\":{\"leftMotor\":0.8}}}]}", v));
        var page = Page("Controls_Vibrations");

        // The first Submit turns vibrations off, so hit leaves the motor at 0, and the off state
        // survives re-initialising. The second Submit turns them back on, and hit runs at 0.8
        // again.
        page.Submit();
        VibrationConfigManager.SetVibration("hit", 0);
        Assert.Equal(0f, pad.lowFrequencyMotorSpeed);
        Settings.InitSettings(null);
        Assert.False(Settings.Values.Controls_Vibrations);

        page.Submit();
        VibrationConfigManager.SetVibration("hit", 0);
        Assert.Equal(0.8f, pad.lowFrequencyMotorSpeed);
    }
}
