using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using BrataDor;
using BrataDor.SteamPlatform;
using BrataDor.Utils;
using SolvaVo.Collections;
using SolvaVo.FreeBlades;
using Steamworks;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SocialPlatforms;
using Xunit;

public class SteamTests : EngineTest
{
    // What SteamManager's init sets once the licence check lets the game through (the check itself still refuses, as
    // shipped): the API's answer and its once-a-process flag, each callback and call result bound to its On... handler,
    // and the request for the user's stats, which arrive on the next frame.
    internal static void PastLicenceCheck()
    {
        SteamManager steam = Singleton<SteamManager>.Instance;
        BindingFlags own = BindingFlags.Instance | BindingFlags.NonPublic;
        // The flag takes SteamAPI.Init()'s actual result, not a forced true.
        typeof(SteamManager).GetField("m_bInitialized", own).SetValue(steam, SteamAPI.Init());
        // A static field, hence the null target.
        typeof(SteamManager).GetField("s_EverInialized", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, true);
        // Each generic Steamworks field is filled by the static Create of its own type, bound to
        // the matching handler. For example, a type named UserStatsReceived_t binds
        // OnUserStatsReceived. Replace drops every "_t" in the name, not just the suffix.
        // CreateDelegate throws if no such handler exists.
        foreach (FieldInfo field in typeof(SteamManager).GetFields(own).Where(f => f.FieldType.IsGenericType && f.FieldType.Namespace == "Steamworks"))
        {
            MethodInfo create = field.FieldType.GetMethod("Create");
            string handler = "On" + field.FieldType.GetGenericArguments()[0].Name.Replace("_t", "");
            field.SetValue(steam, create.Invoke(null, new object[] { Delegate.CreateDelegate(create.GetParameters()[0].ParameterType, steam, handler) }));
        }
        // Requested only after the handlers above are bound, so the reply has somewhere to land.
        typeof(SteamManager).GetMethod("ReceiveUserStats", own).Invoke(steam, null);
    }

    // A board as Steam holds it, put into the Steamworks stand-in's store on this machine: each player's score and name.
    internal static void SteamBoard(string board, params (ulong user, string name, int score)[] entries)
    {
        string folder = Path.Combine(Application.persistentDataPath, "Steam");
        Directory.CreateDirectory(folder);
        // Overwrites the whole store, so each call leaves exactly one board. A repeated user id
        // makes ToDictionary throw.
        File.WriteAllText(Path.Combine(folder, "store.json"), JsonSerializer.Serialize(new
        {
            leaderboards = new Dictionary<string, Dictionary<ulong, int>> { [board] = entries.ToDictionary(e => e.user, e => e.score) },
            names = entries.ToDictionary(e => e.user, e => e.name),
        }));
    }

    [Fact]
    public void MassPackStartsAsASteamPcFromTheShippedConfigWhoseLicenceCheckQuitsTheGameOutsideSteam()
    {
        // Set before Initialization, because the language is read there.
        Application.systemLanguage = SystemLanguage.German;
        int resolutionChanges = 0;

        MassPack.Initialization();
        Assert.True(EngineLoop.QuitRequested);
        Assert.False(SteamManager.Initialized);
        MassPack.AddEventResolutionChange(() => resolutionChanges++);
        EngineLoop.Frame();
        Screen.SetResolution(1280, 720, FullScreenMode.Windowed);
        EngineLoop.Frame();
        EngineLoop.Frame();

        MassPack.DeviceData device = MassPack.GetDeviceData();
        Assert.Equal(MassPack.DEVICE_PLATFORM_PC_STEAM, device.platform_);
        Assert.Equal(MassPack.DEVICE_TYPE_PC, device.type_);
        Assert.Equal("1.0", MassPack.BundleVersion());
        Assert.Equal("1", MassPack.CompilationCode());
        // Steam is not up behind the licence check, so the system language decides.
        Assert.Equal(MassPack.DeviceLocalization.german, MassPack.GetDeviceLocalization());
        Assert.Same(SteamSocialPlatform.Instance, Social.Active);
        Assert.True(MassPack.isIcloudAvailable());
        Assert.Equal("Best Score", MassPack.GetGameCenterLeaderdoardId("Best Score"));
        Assert.Equal(2, resolutionChanges);
    }

    [Fact]
    public void CloudSaveWithTheHigherCloudCounterWins()
    {
        MassPack.Initialization();
        MassPackGameIcloud.IcloudTurnOnFirstPopup();
        // The cloud save is taken at counter 5, then the local counter drops to 3, so the cloud is
        // ahead (5 > 3).
        ZalteVio.SetCloudLong(FreeBladesPlayerPrefsCloudComparer.CLOUD_COUNTER_ID, 5);
        string cloudSave = ZalteVio.SerializeCloud();
        ZalteVio.SetCloudLong(FreeBladesPlayerPrefsCloudComparer.CLOUD_COUNTER_ID, 3);

        // The read of "save_icloud" arrives as SteamCloudManager reports it.
        Singleton<IcloudManager>.Instance.onReadFileSuccessDirect(MassPackGameIcloud.ICLOUD_SAVE_FILE_NAME, cloudSave);
        var comparer = new FreeBladesPlayerPrefsCloudComparer();
        Assert.Equal(MassPackGameIcloud.SynchronizationResult.ICLOUD_IS_MORE_PROGRESS_THAN_PLAYER_PREFS, comparer.Compare());

        // Local 6 now beats the cloud's 5, which flips the result.
        ZalteVio.SetCloudLong(FreeBladesPlayerPrefsCloudComparer.CLOUD_COUNTER_ID, 6);
        Assert.Equal(MassPackGameIcloud.SynchronizationResult.ICLOUD_IS_LESS_PROGRESS_THAN_PLAYER_PREFS, comparer.Compare());
    }

    [Fact]
    public void AnAchievementUnlockedInTheGameIsSetOnSteam()
    {
        MassPack.Initialization();
        // Without this, Initialization leaves Steam uninitialized and nothing reaches
        // SteamUserStats.
        PastLicenceCheck();
        Level.Party(GamePlayer.PlayerName.Tetsuo);
        Run(1);

        AchievementsManager.UnlockAchievementStoryLevel("Chapter2Level1", true, false);

        // GetAchievement's return only says the call succeeded, so the achieved flag is checked
        // too.
        Assert.True(SteamUserStats.GetAchievement("Complete Level 2", out bool achieved) && achieved);
    }

    [Fact]
    public void LeaderboardCachePagesThroughTheBoard()
    {
        // 25 players scoring 2500, 2400, ... 100; the local player is rank 12.
        ulong me = SteamUser.GetSteamID().m_SteamID;
        // Score is 2600 - 100·r: rank 1 has 2500 and rank 25 has 100. Rank 12 is the local user,
        // with 1400. Every other id is me + r, so none collides with me.
        SteamBoard("Best Score", Enumerable.Range(1, 25).Select(r => (r == 12 ? me : me + (ulong)r, "player" + r, 2600 - 100 * r)).ToArray());
        MassPack.Initialization();
        PastLicenceCheck();
        string board = SocialScoreManager.InitLeaderboard("Best Score", UserScope.Global, 10);
        Func<SocialScoreManager.SocialScoreCacheGetType, SocialScoreManager.SocialScoreCache> get = type =>
        {
            SocialScoreManager.SocialScoreCache cache = null;
            Assert.True(SocialScoreManager.GetSocialCustomScoreCache(board, type, (id, result) => cache = result, (id, error) => Assert.Fail("error " + error)));
            // The cache comes through the callback rather than the return value, so the test runs
            // until it is set.
            Assert.True(RunUntil(() => cache != null, 20));
            return cache;
        };

        SocialScoreManager.SocialScoreCache page = get(SocialScoreManager.SocialScoreCacheGetType.USER_SCORE);
        // Ten rows around rank 12: five above it (7 to 11), then 12 to 16.
        Assert.Equal(new[] { 7, 16, 12 }, new[] { page.startRank_, page.endRank_, page.localUserRank_ });
        page = get(SocialScoreManager.SocialScoreCacheGetType.NEXT_SCORE);
        // Only ranks 17 to 25 remain, fewer than a page of ten, so there is no next page.
        Assert.Equal(new[] { 17, 25 }, new[] { page.startRank_, page.endRank_ });
        Assert.False(page.AreNextScores());
        page = get(SocialScoreManager.SocialScoreCacheGetType.FIRST_SCORE);
        Assert.Equal("player1", page.GetName(0));
        Assert.Equal(2500, page.GetScore(0));
        Assert.False(page.ArePreviousScores());
    }

    [Fact]
    public void PostProcessSettingsGoUpAndComeBackOverFtp()
    {
        // Disposal clears FTP_ADDRESS and deletes the folder even when an assert throws.
        using (var server = new LocalFtpServer())
        {
            // Fails if FtpManager does not pick up the address the server published.
            Assert.Equal(server.Address, FtpManager.FTP_ADDRESS);
            var volume = new GameObject("Volume").AddComponent<PostProcessVolume>();
            volume.sharedProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
            volume.sharedProfile.AddSettings<Bloom>().intensity.value = 3f;
            var tool = new GameObject("Tool").AddComponent<UpdateObjectData>();
            tool.postProcessVolumeData = new[] { new UpdateObjectData.PostProcessVolumeData { volume = volume, fileName = "Volume.json" } };

            tool.UploadData();
            Bloom bloom = volume.profile.GetSetting<Bloom>();
            // Zeroed locally, so a 3 after DownloadData can only have come back from the server.
            bloom.intensity.value = 0f;
            tool.DownloadData();

            Assert.Contains("\"intensity\":3", File.ReadAllText(Path.Combine(server.Folder, "Volume.json")));
            Assert.Equal(3f, bloom.intensity.value);
        }
    }
}

public class SteamLeaderboardsMenuTests : FlowTest
{
    // The map's leaderboards page as the menu prefab holds it: texts, the row prefab and its pivot, the difficulty choice.
    static LeaderboardsMenu Leaderboards(MatchMenu map)
    {
        LeaderboardsMenu menu = FlowScene.Child<LeaderboardsMenu>(map.Submenus[1], "Leaderboards");
        menu.Subtitle.text = FlowScene.Child<TextMeshProUGUI>(menu, "Subtitle");
        menu.errorText = FlowScene.Child<TextMeshProUGUI>(FlowScene.Obj(menu, "Error").transform, "Text");
        menu.AnyValue = FlowScene.Obj(menu, "AnyValue");
        menu.BestPlayer = new TMP_Text[] { FlowScene.Child<TextMeshProUGUI>(menu, "BestPlayer") };
        menu.Prefab = FlowScene.Prefab<LeaderboardsField>("Row", f =>
        {
            f.Position = FlowScene.Child<TextMeshProUGUI>(f, "Position");
            f.Name = FlowScene.Child<TextMeshProUGUI>(f, "Name");
            f.Score = FlowScene.Child<TextMeshProUGUI>(f, "Score");
        });
        menu.Pivot = FlowScene.Obj(menu, "Pivot").transform;
        menu.Space = FlowScene.Obj(menu, "Space").transform;
        menu.Loading = FlowScene.Obj(menu, "Loading");
        menu.NoLeaderboards = FlowScene.Obj(menu, "NoLeaderboards");
        menu.DifficultyLevels = FlowScene.Buttons(menu, "Difficulty", "Easy", "Normal", "Hard", "VeryHard");
        menu.FilterText = FlowScene.Child<TextMeshProUGUI>(menu, "Filter");
        map.Leaderboards = menu;
        // Without this listener the shoulder press below would not switch submenus.
        map.TopUi.OnSwitch.AddListener(map.SwitchSubmenu);
        return menu;
    }

    [Fact]
    public void LeaderboardsPageListsEveryPlayerOfTheBoardByName()
    {
        ulong me = SteamUser.GetSteamID().m_SteamID;
        // Scores 900 > 700 > 500 > 300 give the order the rows are expected in.
        SteamTests.SteamBoard("Chapter1Level1_1", (me + 1, "Aiko", 900), (me, "Player", 700), (me + 2, "Bram", 500), (me + 3, "Chen", 300));
        UnityEngine.InputSystem.Gamepad pad = Pad();
        MenuScene();
        SteamTests.PastLicenceCheck();
        // The level catalogue (FlowScene.Levels) is the test's, and so is its board's Steam name: the shipped config maps only Best Score.
        MassPack.GetMassPackConfig().gameCenterLeaderboardId_.Add(new MassPackConfig.Id { id_ = "Chapter1Level1_1", platformId_ = "Chapter1Level1_1" });
        StoryData.UnlockLevel("Chapter1Level1", true);
        LeaderboardsMenu menu = Leaderboards(Map(pad));

        FlowScene.Press(pad, p => p.rightShoulder);

        // Rows are built under Pivot only once the board arrives, so the test waits for the first
        // one.
        Assert.True(RunUntil(() => menu.Pivot.childCount > 0, 60));
        Assert.Equal(new[] { "Aiko", "Player", "Bram", "Chen" }, menu.Pivot.GetComponentsInChildren<LeaderboardsField>().Select(f => f.Name.text));
    }
}
