/*
 * The player's deck as saved: one item per deck slot, each locked, empty, holding a chosen pack
 * or left to a random owned pack. A fresh deck holds the starter pack in its first slot, the rest
 * locked. Every change marks the deck as changed until AcceptChanges runs after a save.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class SavedDeck
{
    public List<SavedDeckItem> DeckItems = new List<SavedDeckItem>();

    public SavedDeck()
    {
        for (int i = 0; i < ScriptableObjectsManager.Settings.NbSlotInDeck; i++)
        {
            DeckItems.Add(new SavedDeckItem(this));
        }
        DeckItems[0].SetAsPacked(ScriptableObjectsManager.PatternPackLibrary.GetStarterPatternPackID());
    }

    public bool HasChanges { get; internal set; }

    public void AcceptChanges()
    {
        HasChanges = false;
    }

    public bool ContainsPack(string patternPackID)
    {
        return DeckItems.Exists(e => e.PatternPackID == patternPackID);
    }
}

[Serializable]
public class SavedDeckItem
{
    private readonly SavedDeck _deck;

    public SavedDeckItem(SavedDeck deck)
    {
        _deck = deck;
    }

    public DeckItemStateEnum State { get; private set; }

    public string PatternPackID { get; private set; }

    public void SetAsLocked(bool write = true)
    {
        Set(DeckItemStateEnum.Locked, null, write);
    }

    public void SetAsEmpty()
    {
        Set(DeckItemStateEnum.Empty, null, true);
    }

    public void SetAsRandom()
    {
        Set(DeckItemStateEnum.Randomized, null, true);
    }

    public void SetAsPacked(string patternPackID)
    {
        Set(DeckItemStateEnum.Packed, patternPackID, true);
    }

    private void Set(DeckItemStateEnum state, string patternPackID, bool write)
    {
        State = state;
        PatternPackID = patternPackID;
        if (write)
        {
            _deck.HasChanges = true;
        }
    }
}
