using System;
using System.IO;
using System.Linq;
using UnityEngine;

// Plays the game through the start as a player reading the screen would.
public static class Play
{
    public static string NewSaveFolder() { return Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N")); }

    // The save loaded as Main loads it, without the scenes: for the rules beneath play.
    public static string LoadProgress()
    {
        string folder = NewSaveFolder();
        Engine.Reset();
        Engine.DataDirectory = folder;
        Inspector.Shared.Clear();
        ScriptableObjectsManager.Settings = Inspector.Asset<SettingsSO>();
        ScriptableObjectsManager.GameConfig = Inspector.Asset<GameConfigSO>();
        ScriptableObjectsManager.PatternPackLibrary = Inspector.Asset<PatternPackLibrarySO>();
        SaveGameHelper.Init();
        UserDataManager.Load();
        return folder;
    }

    public static bool Visible(string name) { return Engine.AllGameObjects.Any(g => g.name == name && g.activeInHierarchy); }

    public static string Text(string name) { return Engine.AllGameObjects.Where(g => g.name == name && g.activeInHierarchy).Select(g => g.GetComponent<TMPro.TMP_Text>()?.text).FirstOrDefault(); }

    static bool Open(ShapeController s) { return s.IsDoublon || s.IsTrueOrFalseUnic() || s.IsTemporaryFalseUnic; }

    // Opens the gifts waiting in the menu, letting the game pick the packs to discover.
    public static void Gifts()
    {
        for (int i = 0; i < 40 && (Visible("GiftPanel") || Visible("PickRandomPack")); i++)
            Program.Do(Visible("PickRandomPack") ? "click PickRandomPack" : "click GiftPanel");
    }

    // From the menu after the tutorial: opens the gifts, then a Normal round past the mode choice and the booster preview.
    public static void StartNormal()
    {
        Gifts();
        foreach (string command in new[] { "click PlayButton", "wait 2", "click ChooseNormalModeButton", "wait 2", "click ValidatePreviewBoosterButton", "wait 2" }) Program.Do(command);
    }

    // The gold gain that the results of the last Round showed before they closed.
    public static string GoldShown;

    // From the menu: starts a round and plays it to the results, then steps back to the menu.
    public static void Round(params string[] panelButtons)
    {
        Gifts();
        Program.Do("click PlayButton");
        Program.Do("wait 2");
        int stuck = 0;
        string last = "";
        for (int k = 0; k < 150 && Program.Shapes().Any(Open) && !Visible("SkipEndOfGameButton"); k++)
        {
            foreach (string button in panelButtons.Concat(new[] { "TutorialStartOrContinueButton", "ValidatePreviewBoosterButton", "ValidateUnicRushButton", "ValidateSpoilUnicButton", "ValidateSkipUnicButton", "ChooseNormalModeButton" }))
                if (Visible(button)) Program.Do("click " + button);
            ShapeController[] shapes = Program.Shapes();
            string state = string.Join(",", shapes.Select(s => s.Uniqueness));
            stuck = state == last ? stuck + 1 : 0;
            last = state;
            // Tries the moves in turn while the board does not change: the unic, a pair, twins of any kind, a false unic.
            int unic = Array.FindIndex(shapes, s => s.IsTrueUnic), falseUnic = Array.FindIndex(shapes, s => s.IsFalseUnic);
            int pair = Array.FindIndex(shapes, s => s.IsDoublon && s.Doublon != null && s.Doublon.IsDoublon);
            int twins = Array.FindIndex(shapes, s => Open(s) && s.Doublon != null && Open(s.Doublon));
            int[] moves = { unic, pair, twins, falseUnic };
            int move = Enumerable.Range(0, 4).Select(i => (stuck + i) % 4).FirstOrDefault(i => moves[i] >= 0, -1);
            if (move == 0 || move == 3) { Program.Do("tap " + moves[move]); Program.Do("tap " + moves[move]); Program.Do("wait 1"); }
            else if (move > 0) { Program.Do("tap " + moves[move]); Program.Do("tap " + Array.IndexOf(shapes, shapes[moves[move]].Doublon)); }
            else Program.Do("wait 1");
        }
        GoldShown = null;
        for (int i = 0; i < 20 && Program.Shapes().Length > 0; i++)
        {
            GoldShown = Text("GoldCounterText") ?? GoldShown;
            Program.Do(Visible("SkipEndOfGameButton") ? "click SkipEndOfGameButton" : "wait 0.5");
        }
        Program.Do("wait 2");
    }

    // Plays rounds and the menu's lessons (buying a first pack into slot 0, then adding a pack to slot 1) until the tutorial ends.
    public static void Tutorial()
    {
        GameCompletion progress = UserDataManager.GameCompletion;
        for (int round = 0; round < 14 && progress.Tuto.Step <= 5; round++)
        {
            Gifts();
            if (progress.Tuto.Step == 4 && progress.NbNormalPatternPackBought == 0)
            {
                PackTypeEnum type = ScriptableObjectsManager.PatternPackLibrary.Get(progress.ShardCollection.UnlockedPatternPackIDs[0]).PackType;
                foreach (string command in new[] { "click PatternPanel_FoldButton", "click Browse" + type + "CollectionButton", "click BuyPatternPackButton", "wait 2",
                                                   "click PackButton 1", "click DeckItem0", "click PatternPanel_FoldButton", "wait 1", "tap" })
                    Program.Do(command);
            }
            if (progress.Tuto.Step == 5 && !progress.Tuto.HasLearnedToAddPackInDeck)
                foreach (string command in new[] { "click DeckItem1", "wait 2", "click PackButton 0", "click PatternPanel_FoldButton", "wait 1", "tap" })
                    Program.Do(command);
            Round();
        }
        Gifts();
    }
}
