/*
 * Static holder for the player's saved data: game completion, deck, dailies and preferences. Load
 * reads each one through SaveGameHelper, creates a fresh object when a load returns null, hands
 * three separately stored timestamp sets to GameCompletion, then repairs the deck against unlocked
 * slots and owned packs and checks the dailies date. The query members read these objects, and
 * each Save method writes one of them back to the file name or PlayerPrefs key it was loaded from.
 * Load must run before any other member, since they all dereference the static fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class UserDataManager
{
    public static GameCompletion GameCompletion;
    public static SavedDeck Deck;
    public static Dailies Dailies;
    public static UserPreferences UserPreferences;

    public static void Load()
    {
        // Game completion is loaded from its backup copy when one is left, and a load error is
        // raised when it cannot be read; null is replaced by a fresh GameCompletion.
        GameCompletion = SaveGameHelper.Load<GameCompletion>(SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedGameCompletionFileName, hasBackup: true, notifyIfException: true);
        if (GameCompletion == null)
        {
            GameCompletion = new GameCompletion();
        }

        // These three timestamp sets are not null-checked here; they go straight to
        // InitializeOnLoad as loaded.
        SkipperStockDateTimes skipperStockDateTimes = SaveGameHelper.Load<SkipperStockDateTimes>(SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedSkipperStockDateTimesFileName);
        GameModeTokenDateTimes gameModeTokenDateTimes = SaveGameHelper.Load<GameModeTokenDateTimes>(SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedGameModeDateTimesFileName);
        ChestDateTimes chestDateTimes = SaveGameHelper.Load<ChestDateTimes>(SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedChestDateTimesFileName);
        GameCompletion.InitializeOnLoad(skipperStockDateTimes, gameModeTokenDateTimes, chestDateTimes);

        Deck = SaveGameHelper.Load<SavedDeck>(SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedDeckFileName);
        if (Deck == null)
        {
            Deck = new SavedDeck();
        }

        // Runs after GameCompletion is ready because it reads the unlocked slot index and the
        // owned packs.
        ValidateDeckIntegrity();

        Dailies = SaveGameHelper.Load<Dailies>(SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedDailiesFileName);
        // Also covers a null load by creating fresh dailies.
        CheckDailiesDate();

        // Preferences live as JSON under a PlayerPrefs key, not in a binary file.
        UserPreferences = SaveGameHelper.Load<UserPreferences>(SaveGameFormat.Json, SaveGameContainer.PlayerPrefs, ScriptableObjectsManager.Settings.UserPreferencesPlayerPrefsKey);
        if (UserPreferences == null)
        {
            UserPreferences = new UserPreferences();
        }
    }

    /// <summary>
    /// Repairs each deck slot so the deck matches progress. Slots above the unlocked index are
    /// forced to Locked. Unlocked slots that are Locked become Empty, Empty slots holding a pack ID
    /// are cleared, Packed slots survive only when their pack exists, is not obsolete, is owned, is
    /// not a duplicate and capacity remains, and Randomized slots survive only when capacity
    /// remains. Capacity means kept packed slots plus randomized slots stay below the owned pack
    /// count. For example, with 2 owned packs and slots 0-2 unlocked: Packed A is kept (0+0&lt;2),
    /// Randomized is kept (0+1&lt;2), then Packed B is emptied (1+1&gt;=2). DeckItems needs at
    /// least NbSlotInDeck entries.
    /// </summary>
    public static void ValidateDeckIntegrity()
    {
        List<string> packedPackIds = new List<string>();
        int randomizedCount = 0;
        for (int i = 0; i < ScriptableObjectsManager.Settings.NbSlotInDeck; i++)
        {
            // The unlocked index is inclusive: with an index of 2, slots 0-2 are usable and slot 3
            // onward is locked.
            if (i > GameCompletion.UnlockedDeckSlotIndex)
            {
                // If slot is locked but Deck doesn't know that yet, lock it.
                if (Deck.DeckItems[i].State != DeckItemStateEnum.Locked || Deck.DeckItems[i].PatternPackID != null)
                {
                    Deck.DeckItems[i].SetAsLocked(write: true);
                }
            }
            else
            {
                switch (Deck.DeckItems[i].State)
                {
                    case DeckItemStateEnum.Locked:
                        // A slot unlocked since the last save moves from Locked to Empty.
                        Deck.DeckItems[i].SetAsEmpty();
                        break;
                    case DeckItemStateEnum.Empty:
                        if (Deck.DeckItems[i].PatternPackID != null)
                        {
                            Deck.DeckItems[i].SetAsEmpty();
                        }
                        break;
                    case DeckItemStateEnum.Packed:
                        // The checks run in order, and the first one that holds empties the slot;
                        // the duplicate check relies on the IDs collected from earlier slots.
                        if (Deck.DeckItems[i].PatternPackID == null ||
                            ScriptableObjectsManager.PatternPackLibrary.Get(Deck.DeckItems[i].PatternPackID) == null ||
                            ScriptableObjectsManager.PatternPackLibrary.Get(Deck.DeckItems[i].PatternPackID).IsObsolete
                            || !PlayerOwnsPack(Deck.DeckItems[i].PatternPackID)
                            || packedPackIds.Contains(Deck.DeckItems[i].PatternPackID)
                            || randomizedCount + packedPackIds.Count >= GameCompletion.SavedOwnedPatternPackIds.Count)
                        {
                            Deck.DeckItems[i].SetAsEmpty();
                        }
                        else
                        {
                            // Recorded both to catch a later duplicate and to count toward
                            // capacity.
                            packedPackIds.Add(Deck.DeckItems[i].PatternPackID);
                        }
                        break;
                    case DeckItemStateEnum.Randomized:
                        if (randomizedCount + packedPackIds.Count >= GameCompletion.SavedOwnedPatternPackIds.Count)
                        {
                            Deck.DeckItems[i].SetAsEmpty();
                        }
                        else
                        {
                            // A randomized slot that carries a pack ID goes through SetAsRandom;
                            // one without an ID is left as is, and both are counted.
                            if (Deck.DeckItems[i].PatternPackID != null)
                            {
                                Deck.DeckItems[i].SetAsRandom();
                            }
                            randomizedCount++;
                        }
                        break;
                    default:
                        break;
                }
            }
        }
    }

    public static void CheckDailiesDate()
    {
        // Maybe, Dailies.Load will end up failing. So we NEED to check if it is null.
        if (Dailies != null)
        {
            Dailies.CheckDate();
        }
        else
        {
            // A fresh Dailies object skips CheckDate.
            Dailies = new Dailies();
        }
    }

    public static int NbFilledDeckItem
    {
        // A slot counts as filled when it is Packed or Randomized.
        get { return Deck.DeckItems.Count(e => e.State == DeckItemStateEnum.Packed || e.State == DeckItemStateEnum.Randomized); }
    }

    public static List<string> GetAvailableRandomizedPackIDs()
    {
        List<string> availableRandomizedPackIDs = new List<string>();
        // Collects owned packs that no deck slot contains, in the order of
        // SavedOwnedPatternPackIds; it is empty when every owned pack is in the deck.
        foreach (string packID in GameCompletion.SavedOwnedPatternPackIds)
        {
            if (!Deck.ContainsPack(packID))
            {
                availableRandomizedPackIDs.Add(packID);
            }
        }

        return availableRandomizedPackIDs;
    }

    public static bool OwnsMorePackThanFilledDeckItem
    {
        // True when at least one owned pack is not used by a filled slot's count, e.g. 5 owned and
        // 3 filled.
        get { return NbFilledDeckItem < OwnedPackCount; }
    }

    public static int OwnedPackCount
    {
        get { return GameCompletion.SavedOwnedPatternPackIds.Count; }
    }

    public static bool PlayerOwnsPack(string packID)
    {
        return GameCompletion.SavedOwnedPatternPackIds.Contains(packID);
    }

    public static bool PlayerHasAwaitingGift()
    {
        return GameCompletion.GiftCollection.GetAwaitingGift() != null;
    }

    public static bool PlayerHasEnoughGameModeTokenOrTimeLeft(GameModeEnum gameMode)
    {
        // Normal always passes. Each unlimited mode passes with a permanent unlock, an active
        // timed unlock, or at least one token. Any other mode fails.
        switch (gameMode)
        {
            case GameModeEnum.Normal:
                return true;
            case GameModeEnum.UnlimitedTime:
                GameModeTokenEnum gameModeTokenEnumTime = GameModeTokenEnum.UnlimitedTime;
                return GameCompletion.GameModeTokenCollection.HasUnlimitedGameModeForever(gameModeTokenEnumTime) || GameCompletion.GameModeTokenCollection.HasUnlimitedGameModeForXHours(gameModeTokenEnumTime) || GameCompletion.GameModeTokenCollection.TokenStock(gameModeTokenEnumTime) > 0;
            case GameModeEnum.UnlimitedFlip:
                GameModeTokenEnum gameModeTokenEnumFlip = GameModeTokenEnum.UnlimitedFlip;
                return GameCompletion.GameModeTokenCollection.HasUnlimitedGameModeForever(gameModeTokenEnumFlip) || GameCompletion.GameModeTokenCollection.HasUnlimitedGameModeForXHours(gameModeTokenEnumFlip) || GameCompletion.GameModeTokenCollection.TokenStock(gameModeTokenEnumFlip) > 0;
            default:
                return false;
        }
    }

    public static bool PlayerHasEnoughPackInItsDeckToPlay(GameModeEnum gameMode)
    {
        // Starts true, so Normal and any other mode need no minimum; only the two unlimited modes
        // have a configured minimum.
        bool hasEnoughPackInItsDeckToPlay = true;

        if (gameMode == GameModeEnum.UnlimitedTime)
        {
            hasEnoughPackInItsDeckToPlay = NbFilledDeckItem >= ScriptableObjectsManager.GameConfig.NbMinDeckItemToPlayUnlimitedTime;
        }
        else if (gameMode == GameModeEnum.UnlimitedFlip)
        {
            hasEnoughPackInItsDeckToPlay = NbFilledDeckItem >= ScriptableObjectsManager.GameConfig.NbMinDeckItemToPlayUnlimitedFlip;
        }

        return hasEnoughPackInItsDeckToPlay;
    }

    public static void SaveGameCompletion()
    {
        SaveGameHelper.Save(GameCompletion, SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedGameCompletionFileName);
    }

    public static void SaveDeck()
    {
        // Writes only when the deck reports changes; AcceptChanges comes after Save, so if Save
        // throws, the changes stay pending.
        if (Deck.HasChanges)
        {
            SaveGameHelper.Save(Deck, SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedDeckFileName);
            Deck.AcceptChanges();
        }
    }

    public static void SaveSkipperStockDateTimes()
    {
        // Timestamps are saved apart from GameCompletion, matching the separate files Load reads
        // them from.
        SkipperStockDateTimes skipperStockDateTimes = GameCompletion.SkipperStock.GetDateTimesBeforeSaving();
        SaveGameHelper.Save(skipperStockDateTimes, SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedSkipperStockDateTimesFileName);
    }

    public static void SaveGameModeTokenDateTimes()
    {
        GameModeTokenDateTimes gameModeTokenDateTimes = GameCompletion.GameModeTokenCollection.GetDateTimesBeforeSaving();
        SaveGameHelper.Save(gameModeTokenDateTimes, SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedGameModeDateTimesFileName);
    }

    public static void SaveChestDateTimes()
    {
        ChestDateTimes chestDateTimes = GameCompletion.ChestCollection.GetDateTimesBeforeSaving();
        SaveGameHelper.Save(chestDateTimes, SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedChestDateTimesFileName);
    }

    public static void SaveDailies()
    {
        SaveGameHelper.Save(Dailies, SaveGameFormat.Binary, SaveGameContainer.File, ScriptableObjectsManager.Settings.SavedDailiesFileName);
    }

    public static void SaveUserPreferences()
    {
        SaveGameHelper.Save(UserPreferences, SaveGameFormat.Json, SaveGameContainer.PlayerPrefs, ScriptableObjectsManager.Settings.UserPreferencesPlayerPrefsKey);
    }
}
