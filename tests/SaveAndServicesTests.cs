// Issue 16 (saved progress) and issue 17 (music, minimum version, notifications) rules, driven through the game's own classes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DG.DeAudio;
using I2.Loc;
using Stubs;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[Collection("Game")]
public class SaveAndServicesTests : IDisposable
{
    readonly string _saveDir;

    public SaveAndServicesTests()
    {
        _saveDir = Play.LoadProgress();
    }

    public void Dispose()
    {
        ServiceHost.RemoteConfigValues.Remove("MinimumVersion");
        Debug.Writer = null;
        SaveGameHelper.Exit();
        Engine.Reset();
        try { Directory.Delete(_saveDir, true); } catch (IOException) { }
    }

    // A new run of the app on the same save folder: PlayerPrefs are read back from disk and everything is loaded again.
    void Restart()
    {
        UserDataManager.GameCompletion = null;
        UserDataManager.Deck = null;
        UserDataManager.UserPreferences = null;
        Engine.DataDirectory = _saveDir;
        UserDataManager.Load();
    }

    [Fact]
    public void ProgressSurvivesASaveAndReload()
    {
        GameCompletion gc = UserDataManager.GameCompletion;
        gc.TransacProductPayout(new List<PayoutDefinition> { new PayoutDefinition { subtype = "coins", quantity = 120 } });
        PatternPackSO pack = ScriptableObjectsManager.PatternPackLibrary.Get("wood_2");
        Assert.Equal(AttemptTransacResultEnum.Success, gc.AttemptTransacBuyPatternPack(pack, 5, 0, 50));
        int wood = gc.WoodStock;
        UserDataManager.Deck.DeckItems[0].SetAsPacked("wood_2");
        UserDataManager.UserPreferences.IsMusicOn = false;
        // What the game writes when it loses focus or quits, then the engine's own PlayerPrefs flush.
        UserDataManager.SaveDeck();
        UserDataManager.SaveUserPreferences();
        PlayerPrefs.Save();

        Restart();
        gc = UserDataManager.GameCompletion;
        Assert.Equal(120, gc.CoinStock);
        Assert.Equal(wood, gc.WoodStock);
        Assert.Equal(0, gc.PatternPackTokenStock);
        Assert.Equal(new[] { "wood_1", "wood_2" }, gc.SavedOwnedPatternPackIds.OrderBy(id => id));
        Assert.Equal(1, gc.NbNormalPatternPackBought);
        Assert.Equal(DeckItemStateEnum.Packed, UserDataManager.Deck.DeckItems[0].State);
        Assert.Equal("wood_2", UserDataManager.Deck.DeckItems[0].PatternPackID);
        Assert.False(UserDataManager.UserPreferences.IsMusicOn);
    }

    [Fact]
    public void ChestCountdownCarriesOnAcrossASave()
    {
        ChestCollection chests = UserDataManager.GameCompletion.ChestCollection;
        chests.FillChests(2, 1);
        Engine.Run(10f);
        chests.UpdateNbSecondsLeft();
        float woodLeft = chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Wood);
        float goldLeft = chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Gold);
        Assert.InRange(woodLeft, ScriptableObjectsManager.GameConfig.NbSecondsWoodChest - 11, ScriptableObjectsManager.GameConfig.NbSecondsWoodChest - 9);
        UserDataManager.SaveGameCompletion();
        UserDataManager.SaveChestDateTimes();

        Restart();
        chests = UserDataManager.GameCompletion.ChestCollection;
        Assert.Equal(2, chests.NbWoodInChest);
        Assert.Equal(1, chests.NbGoldInChest);
        Assert.InRange(chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Wood), woodLeft - 5, woodLeft);
        Assert.InRange(chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Gold), goldLeft - 5, goldLeft);
        Assert.False(chests.IsChestReady(VirtualMoneyTypeEnum.Wood));

        // A countdown whose end passed while the app was closed comes back ready; the other keeps counting.
        SaveGameHelper.Save(new ChestDateTimes { WoodChestDateTime = DateTime.Now.AddMinutes(-1), GoldChestDateTime = DateTime.Now.AddHours(1) },
            SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedChestDateTimesFileName);
        Restart();
        chests = UserDataManager.GameCompletion.ChestCollection;
        Assert.True(chests.IsChestReady(VirtualMoneyTypeEnum.Wood));
        Assert.False(chests.IsChestReady(VirtualMoneyTypeEnum.Gold));
        Assert.InRange(chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Gold), 3590, 3600);
    }

    [Fact]
    public void PlayedMelodyNotesStayOnOnePentatonicScale()
    {
        int[] offsets = { 0, 2, 4, 7, 9, 12 };
        var music = Inspector.Create("Music", null, typeof(MusicGenerator)).GetComponent<MusicGenerator>();
        MusicGeneratorSettingsSO settings = Inspector.Asset<MusicGeneratorSettingsSO>();

        void CheckNotes(Action play, float seconds)
        {
            DeAudioManager.Stop();
            var seen = new HashSet<DeAudioSource>();
            play();
            for (int i = 0; i < seconds * 30; i++)
            {
                Engine.Frame(1f / 30f);
                seen.UnionWith(DeAudioManager.sources.Where(s => s.groupId == DeAudioGroupId.Music));
            }
            music.Stop();
            // A pitch is the ratio to note 40, so the note is 40 plus twelve times its base-2 log.
            var notes = seen.Select(s => 40 + 12 * Math.Log(s.pitch, 2)).ToList();
            Assert.True(notes.Count >= 4, "too few notes played: " + notes.Count);
            Assert.All(notes, n => Assert.True(Math.Abs(n - Math.Round(n)) < 1e-3, "off-semitone note " + n));
            var rounded = notes.Select(n => (int)Math.Round(n)).Distinct().ToList();
            Assert.Contains(Enumerable.Range(settings.MinBaseNote, settings.MaxBaseNote - settings.MinBaseNote),
                b => rounded.All(n => offsets.Contains(n - b)));
        }

        CheckNotes(() => { music.GenerateMusic(MusicThemeEnum.Western); music.Play(); }, 40f);
        CheckNotes(music.PlayMenuTheme, 10f);
    }

    [Fact]
    public void AppBelowTheRemoteMinimumVersionMustQuit()
    {
        int appVersion = ApplicationHelper.GetAppVersionAsInt();
        foreach (var (minimum, mustQuit) in new[] { (appVersion, false), (appVersion + 1, true) })
        {
            Engine.Reset();
            Engine.DataDirectory = _saveDir;
            ServiceHost.RemoteConfigValues["MinimumVersion"] = (long)minimum;
            var main = Inspector.Create("Global Controllers", null, typeof(Main), typeof(AchievementsManager), typeof(FirebaseManager), typeof(IAPManager),
                typeof(SoundManager), typeof(RemoteConfigManager), typeof(NotificationsManager), typeof(AnalyticsManager), typeof(AdsManager),
                typeof(MessageBoxUIController), typeof(CrashReporter), typeof(TransitionUIController), typeof(PurchaseController), typeof(PleaseWaitUIController),
                typeof(UserReportingConfigureOnly), typeof(FramerateMonitor), typeof(SoundHelper), typeof(MusicGenerator)).GetComponent<Main>();
            var log = new StringWriter();
            Debug.Writer = TextWriter.Synchronized(log);
            Engine.Frame(1f / 30f);
            main.StartCoroutine(main.DoWaitLoad());
            // Firebase and remote config answer on worker threads: run frames until Main has handled the fetched values.
            for (int i = 0; i < 3000 && !log.ToString().Contains("Remote Config Values"); i++) { Engine.Frame(1f / 30f); System.Threading.Thread.Sleep(1); }
            Debug.Writer = null;
            Assert.Contains("Remote Config Values", log.ToString());
            Assert.Equal(minimum, main.GetComponent<RemoteConfigManager>().MinimumVersion);

            // Closing the message box is what quits, so close whatever is shown.
            main.GetComponent<MessageBoxUIController>().Hide();
            Engine.Run(1f);
            Assert.Equal(mustQuit, Engine.QuitRequested);
            Engine.SendApplicationQuit(); // lets Main let go of the save helper's events
        }
    }

    [Fact]
    public void PauseSchedulesNotificationsForPendingRefillAndLongChestCountdowns()
    {
        GameCompletion gc = UserDataManager.GameCompletion;
        gc.SkipperStock.ConsumeSkippers(2);
        gc.ChestCollection.FillChests(1, 1);
        var go = new GameObject("Global Controllers");
        go.AddComponent<FirebaseManager>();
        go.AddComponent<NotificationsManager>().Init();
        Engine.Frame(1f / 30f);
        var pattern = new Regex(@"^notification \d+ scheduled in (\S+): (.*?) / ");

        Dictionary<string, TimeSpan> Pause(bool pause)
        {
            ServiceHost.Log.Clear();
            Engine.SendApplicationPause(pause);
            Assert.Equal("notifications cancelled", ServiceHost.Log.FirstOrDefault());
            return ServiceHost.Log.Select(l => pattern.Match(l)).Where(m => m.Success).ToDictionary(m => m.Groups[2].Value, m => TimeSpan.Parse(m.Groups[1].Value));
        }

        var scheduled = Pause(true);
        // One skipper back in 600 s, the stock of 3 full after one more: 1200 s. Both chests are counting down.
        string[] chests = { ScriptLocalization.notification.gold_chest_ready, ScriptLocalization.notification.wood_chest_ready };
        Assert.Equal(chests.Append(ScriptLocalization.notification.skippers_refilled_title).OrderBy(t => t), scheduled.Keys.OrderBy(t => t));
        Assert.InRange(scheduled[ScriptLocalization.notification.skippers_refilled_title].TotalSeconds, 1195, 1200);
        Assert.InRange(scheduled[ScriptLocalization.notification.gold_chest_ready].TotalSeconds, ScriptableObjectsManager.GameConfig.NbSecondsGoldChest - 5, ScriptableObjectsManager.GameConfig.NbSecondsGoldChest);

        Assert.Empty(Pause(false));
        gc.SkipperStock.RefillSkippers();
        Assert.Equal(chests.OrderBy(t => t), Pause(true).Keys.OrderBy(t => t));
    }
}
