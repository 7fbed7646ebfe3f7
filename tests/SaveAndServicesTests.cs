// Rules of saved progress, music and notifications, driven through the game's own classes and the start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using DG.DeAudio;
using I2.Loc;
using Stubs;
using UnityEngine;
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
    public void ChestCountdownAndTheDayFlagsCarryOnAcrossASaveAndTheFlagsResetOnANewDay()
    {
        ChestCollection chests = UserDataManager.GameCompletion.ChestCollection;
        chests.FillChests(2, 1);
        UserDataManager.Dailies.HasAskedAFriend = true;
        Engine.Run(10f);
        chests.UpdateNbSecondsLeft();
        float woodLeft = chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Wood);
        float goldLeft = chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Gold);
        Assert.InRange(woodLeft, ScriptableObjectsManager.GameConfig.NbSecondsWoodChest - 11, ScriptableObjectsManager.GameConfig.NbSecondsWoodChest - 9);
        UserDataManager.SaveGameCompletion();
        UserDataManager.SaveChestDateTimes();
        UserDataManager.SaveDailies();

        Restart();
        chests = UserDataManager.GameCompletion.ChestCollection;
        Assert.Equal(2, chests.NbWoodInChest);
        Assert.Equal(1, chests.NbGoldInChest);
        Assert.InRange(chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Wood), woodLeft - 5, woodLeft);
        Assert.InRange(chests.NbSecondsLeftOnChest(VirtualMoneyTypeEnum.Gold), goldLeft - 5, goldLeft);
        Assert.False(chests.IsChestReady(VirtualMoneyTypeEnum.Wood));
        Assert.True(UserDataManager.Dailies.HasAskedAFriend);

        // The day's flags saved on the day before are reset on load.
        typeof(Dailies).GetField("_lastKnownDate", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(UserDataManager.Dailies, DateTime.Today.AddDays(-1));
        UserDataManager.SaveDailies();
        Restart();
        Assert.False(UserDataManager.Dailies.HasAskedAFriend);
    }

    [Fact]
    public void APushMessageShowsAsAToastInTheMenuAndInARound()
    {
        // Notifications start once the player has been asked about them, which the menu does after the tutorial.
        UserDataManager.GameCompletion.TransacUserHasBeenAskedToAllowNotifications();
        Program.Boot(_saveDir);
        // Two messages in the same frame: the first is shown, the second refused while it is.
        foreach (string body in new[] { "Your chest is ready", "Come back to play" })
            Firebase.Messaging.FirebaseMessaging.HostReceive(new Firebase.Messaging.FirebaseMessage { Notification = new Firebase.Messaging.FirebaseNotification { Body = body } });
        Program.Do("wait 0.5");
        Assert.Equal("Your chest is ready", Play.Text("ToastDescription"));
        Play.Gifts();
        Program.Do("click PlayButton");
        Program.Do("wait 2");
        Assert.NotEmpty(Program.Shapes());
        Assert.NotEqual("Your chest is ready", Play.Text("ToastDescription"));
        Program.Do("push Your chest is ready");
        Assert.Equal("Your chest is ready", Play.Text("ToastDescription"));
    }

    [Fact]
    public void PlayedMelodyNotesStayOnOnePentatonicScale()
    {
        int[] offsets = { 0, 2, 4, 7, 9, 12 };
        Program.Boot(_saveDir);
        var music = UnityEngine.Object.FindObjectOfType<MusicGenerator>();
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
    public void MusicPlayedAgainStartsOverInOneLoop()
    {
        Program.Boot(_saveDir);
        var music = UnityEngine.Object.FindObjectOfType<MusicGenerator>();

        int NotesIn(float seconds)
        {
            DeAudioManager.Stop();
            var seen = new HashSet<DeAudioSource>();
            for (int i = 0; i < seconds * 30; i++)
            {
                Engine.Frame(1f / 30f);
                seen.UnionWith(DeAudioManager.sources.Where(s => s.groupId == DeAudioGroupId.Music));
            }
            return seen.Count;
        }

        music.GenerateMusic(MusicThemeEnum.Western);
        music.Play();
        NotesIn(30f);
        // Stopped and played again, the tracks do not wait for the step they had reached.
        music.Stop();
        music.Play();
        Assert.NotEqual(0, NotesIn(8f));
        // Played while a theme runs, the music goes on after the theme's last step.
        music.PlayMenuTheme();
        music.Play();
        NotesIn(3f);
        Assert.NotEqual(0, NotesIn(8f));
        music.Stop();
    }

    [Fact]
    public void PauseSchedulesTheSkipperRefillWhileShortAndEachChestStillCounting()
    {
        Program.Boot(_saveDir);
        Play.Tutorial();
        // Two rounds abandoned spend two of the three skippers.
        for (int i = 0; i < 2; i++)
        {
            Play.StartNormal();
            foreach (string command in new[] { "click PauseButton", "click AbandonButton", "click ConfirmQuitButton", "wait 2" }) Program.Do(command);
        }
        GameCompletion gc = UserDataManager.GameCompletion;
        Assert.Equal(1, gc.SkipperStock.Count);
        var pattern = new Regex(@"^notification \d+ scheduled in (\S+): (.*?) / ");

        Dictionary<string, TimeSpan> Pause(bool pause)
        {
            ServiceHost.Log.Clear();
            Engine.SendApplicationPause(pause);
            Assert.Equal("notifications cancelled", ServiceHost.Log.FirstOrDefault());
            return ServiceHost.Log.Select(l => pattern.Match(l)).Where(m => m.Success).ToDictionary(m => m.Groups[2].Value, m => TimeSpan.Parse(m.Groups[1].Value));
        }

        // The stock is full a period (600 s) after the next skipper; a chest still counting is ready at its countdown's end.
        var scheduled = Pause(true);
        double restock = gc.SkipperStock.GetTimeSpanLeftBeforeNext(true).TotalSeconds + 600;
        var expected = new Dictionary<string, double> { [ScriptLocalization.notification.skippers_refilled_title] = restock };
        foreach (var (type, title) in new[] { (VirtualMoneyTypeEnum.Gold, ScriptLocalization.notification.gold_chest_ready), (VirtualMoneyTypeEnum.Wood, ScriptLocalization.notification.wood_chest_ready) })
            if (gc.ChestCollection.NbSecondsLeftOnChest(type) > 0) expected[title] = gc.ChestCollection.NbSecondsLeftOnChest(type);
        Assert.Equal(expected.Keys.OrderBy(t => t), scheduled.Keys.OrderBy(t => t));
        Assert.All(expected, e => Assert.InRange(scheduled[e.Key].TotalSeconds, e.Value - 5, e.Value + 1));

        Assert.Empty(Pause(false));
        Program.Do("wait " + (int)(restock + 5));
        Assert.Equal(3, gc.SkipperStock.Count);
        Assert.DoesNotContain(ScriptLocalization.notification.skippers_refilled_title, Pause(true).Keys);
    }
}
