using System;
using System.IO;
using System.Linq;
using BrataDor;
using BrataDor.SteamPlatform;
using BrataDor.Utils;
using SolvaVo.Collections;
using SolvaVo.FreeBlades;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SocialPlatforms;
using Xunit;

public class SteamTests : EngineTest
{
    // A signed-in leaderboard service with 25 players scoring 2500, 2400, ... 100; the local player is rank 12.
    sealed class ScoreService : ISocialPlatform, ILocalUser
    {
        public int loads;

        sealed class Score : IScore
        {
            public long value { get; set; }
            public string userID { get; set; }
            public int rank { get; set; }
        }

        sealed class Board : ILeaderboard
        {
            public ScoreService service;
            public string id { get; set; }
            public UserScope userScope { get; set; }
            public UnityEngine.SocialPlatforms.Range range { get; set; }
            public TimeScope timeScope { get; set; }
            public IScore localUserScore { get { return new Score { rank = 12, value = 1400, userID = "me" }; } }
            public uint maxRange { get { return 25; } }
            public IScore[] scores { get; private set; }

            public void LoadScores(Action<bool> callback)
            {
                service.loads++;
                int first = range.from < 0 ? 12 - range.count / 2 : Math.Max(1, range.from);
                scores = Enumerable.Range(first, range.count).Where(r => r <= 25)
                    .Select(r => (IScore)new Score { rank = r, value = 2600 - 100 * r, userID = "player" + r }).ToArray();
                callback(true);
            }
        }

        public ILocalUser localUser { get { return this; } }
        public ILeaderboard CreateLeaderboard() { return new Board { service = this }; }
        public void ReportScore(long score, string board, Action<bool> callback) { callback(true); }
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) { callback(true); }
        public void ShowLeaderboardUI() { }
        public void ShowAchievementsUI() { }
        public string userName { get { return "me"; } }
        public string id { get { return "1"; } }
        public Texture2D image { get { return null; } }
        public bool authenticated { get { return true; } }
        public void Authenticate(Action<bool> callback) { callback(true); }
    }

    [Fact]
    public void MassPackStartsAsASteamPcFromTheShippedConfigWhoseLicenceCheckQuitsTheGameOutsideSteam()
    {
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
        ZalteVio.SetCloudLong(FreeBladesPlayerPrefsCloudComparer.CLOUD_COUNTER_ID, 5);
        string cloudSave = ZalteVio.SerializeCloud();
        ZalteVio.SetCloudLong(FreeBladesPlayerPrefsCloudComparer.CLOUD_COUNTER_ID, 3);

        // The read of "save_icloud" arrives as SteamCloudManager reports it.
        Singleton<IcloudManager>.Instance.onReadFileSuccessDirect(MassPackGameIcloud.ICLOUD_SAVE_FILE_NAME, cloudSave);
        var comparer = new FreeBladesPlayerPrefsCloudComparer();
        Assert.Equal(MassPackGameIcloud.SynchronizationResult.ICLOUD_IS_MORE_PROGRESS_THAN_PLAYER_PREFS, comparer.Compare());

        ZalteVio.SetCloudLong(FreeBladesPlayerPrefsCloudComparer.CLOUD_COUNTER_ID, 6);
        Assert.Equal(MassPackGameIcloud.SynchronizationResult.ICLOUD_IS_LESS_PROGRESS_THAN_PLAYER_PREFS, comparer.Compare());
    }

    [Fact]
    public void LeaderboardCachePagesThroughTheBoard()
    {
        MassPack.Initialization();
        var service = new ScoreService();
        Social.Active = service;
        string board = SocialScoreManager.InitLeaderboard("Best Score", UserScope.Global, 10);
        SocialScoreManager.SocialScoreCache cache = null;
        Action<SocialScoreManager.SocialScoreCacheGetType> get = type =>
            Assert.True(SocialScoreManager.GetSocialCustomScoreCache(board, type, (id, result) => cache = result, (id, error) => Assert.Fail("error " + error)));

        get(SocialScoreManager.SocialScoreCacheGetType.USER_SCORE);
        Assert.Equal(new[] { 7, 16, 12 }, new[] { cache.startRank_, cache.endRank_, cache.localUserRank_ });
        get(SocialScoreManager.SocialScoreCacheGetType.NEXT_SCORE);
        Assert.Equal(new[] { 17, 25 }, new[] { cache.startRank_, cache.endRank_ });
        Assert.False(cache.AreNextScores());
        get(SocialScoreManager.SocialScoreCacheGetType.CACHED_SCORE);
        Assert.Equal(2, service.loads);
        get(SocialScoreManager.SocialScoreCacheGetType.FIRST_SCORE);
        Assert.Equal("player1", cache.GetName(0));
        Assert.Equal(2500, cache.GetScore(0));
        Assert.False(cache.ArePreviousScores());
    }

    [Fact]
    public void PostProcessSettingsGoUpAndComeBackOverFtp()
    {
        using (var server = new LocalFtpServer())
        {
            Assert.Equal(server.Address, FtpManager.FTP_ADDRESS);
            var volume = new GameObject("Volume").AddComponent<PostProcessVolume>();
            volume.sharedProfile = ScriptableObject.CreateInstance<PostProcessProfile>();
            volume.sharedProfile.AddSettings<Bloom>().intensity.value = 3f;
            var tool = new GameObject("Tool").AddComponent<UpdateObjectData>();
            tool.postProcessVolumeData = new[] { new UpdateObjectData.PostProcessVolumeData { volume = volume, fileName = "Volume.json" } };

            tool.UploadData();
            Bloom bloom = volume.profile.GetSetting<Bloom>();
            bloom.intensity.value = 0f;
            tool.DownloadData();

            Assert.Contains("\"intensity\":3", File.ReadAllText(Path.Combine(server.Folder, "Volume.json")));
            Assert.Equal(3f, bloom.intensity.value);
        }
    }
}
