/*
 * Builds the pool of pattern packs from the player's deck and draws themed patterns from it at
 * random. Setup must run before any draw, because until then there is no pack list. Setup gives
 * all packs one random theme, or in multitheme mode gives each deck item its own theme without
 * repeats until the themes run out and are refilled. A draw picks a random pack, pops one of its
 * patterns and drops the pack once it is empty.
 */
using System.Collections.Generic;
using UnityEngine;

public class AvailableMaterialsController
{
    private int _availableMaterialCount;

    public AvailableMaterialsController()
    {
    }

    public int AvailableMaterialCount => _availableMaterialCount;

    private List<AvailablePackController> _availablePacks;

    public void Setup(bool isMultitheme, bool isStarterFriendly)
    {
        _availablePacks = new List<AvailablePackController>();

        _availableMaterialCount = 0;

        // Each Randomized deck item takes a distinct pack ID from this list and removes it, so no
        // later item can reuse it.
        List<string> getAvailableRandomizedPackIDs = UserDataManager.GetAvailableRandomizedPackIDs();
        List<ThemeSO> availableThemes = new List<ThemeSO>();
        ThemeSO theme = null;
        if (isMultitheme)
        {
            availableThemes = ScriptableObjectsManager.ThemeLibrary.GetThemes(isStarterFriendly);
        }
        else
        {
            theme = ScriptableObjectsManager.ThemeLibrary.GetRandom(isStarterFriendly);
            DebugHelper.Log("Theme : " + theme.name, false, null);
        }


        foreach (SavedDeckItem deckItem in UserDataManager.Deck.DeckItems)
        {
            // theme
            if (isMultitheme)
            {
                // Refills once every theme is used. With 3 themes and 5 items, items 1 to 3 get
                // distinct themes, and items 4 and 5 draw distinct ones from the refilled list.
                if (availableThemes.Count == 0)
                {
                    availableThemes.AddRange(ScriptableObjectsManager.ThemeLibrary.GetThemes(isStarterFriendly));
                }
                theme = availableThemes[Random.Range(0, availableThemes.Count)];
            }

            // patterns
            AvailablePackController packController = null;
            if (deckItem.State == DeckItemStateEnum.Packed)
            {
                packController = new AvailablePackController(ScriptableObjectsManager.PatternPackLibrary.Get(deckItem.PatternPackID), theme);
            }
            else if (deckItem.State == DeckItemStateEnum.Randomized)
            {
                // Once no IDs are left, index 0 is out of range and the list access throws.
                string packID = getAvailableRandomizedPackIDs[Random.Range(0, getAvailableRandomizedPackIDs.Count)];
                getAvailableRandomizedPackIDs.Remove(packID);
                packController = new AvailablePackController(ScriptableObjectsManager.PatternPackLibrary.Get(packID), theme);
            }

            if (isMultitheme)
            {
                // The theme is removed even when the item made no pack, so every deck item uses up
                // a theme.
                availableThemes.Remove(theme);
            }

            if (packController != null)
            {
                _availablePacks.Add(packController);
                // This is the total pattern count over all packs. It is fixed after Setup, and
                // draws do not lower it.
                _availableMaterialCount += packController.AvailableMaterialCount;
            }
        }
    }

    public ThemedPattern PopNextRandomAvailablePattern()
    {
        if (_availablePacks.Count == 0)
        {
            return null;
        }

        AvailablePackController availablePackController = _availablePacks[Random.Range(0, _availablePacks.Count)];
        ThemedPattern themedPattern = availablePackController.PopNextRandomAvailablePattern();

        // Empty packs are dropped, so a draw never picks a pack with nothing left. Once every pack
        // is gone, the method returns null.
        if (!availablePackController.HasAvailablePatternLeft)
        {
            _availablePacks.Remove(availablePackController);
        }

        return themedPattern;
    }
}
