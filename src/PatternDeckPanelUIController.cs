/*
 * Holds the deck slot views and forwards setup, refresh and selection alerts to the first
 * NbSlotInDeck of them, each tied to the saved deck item at the same index.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using UnityEngine;

public class PatternDeckPanelUIController : MonoBehaviour
{
    [SerializeField]
    private List<PatternDeckItemUIController> _deckItems;
    public ReadOnlyCollection<PatternDeckItemUIController> DeckItems { get; private set; }

    public void Setup()
    {
        // The serialized list needs at least NbSlotInDeck entries; any extra entries are never set
        // up.
        for (int i = 0; i < ScriptableObjectsManager.Settings.NbSlotInDeck; i++)
        {
            _deckItems[i].Setup(i);
        }
        // DeckItems stays null until Setup runs.
        this.DeckItems = _deckItems.AsReadOnly();
    }

    public void EmptyFirstRandomizedDeckItem()
    {
        // Expects at least one Randomized slot; when there is none, FirstOrDefault yields null.
        PatternDeckItemUIController randomizedDeckItem = _deckItems.FirstOrDefault(e => e.State == DeckItemStateEnum.Randomized);
        randomizedDeckItem.SetAsEmpty();
    }
    public void RefreshView()
    {
        for (int i = 0; i < ScriptableObjectsManager.Settings.NbSlotInDeck; i++)
        {
            _deckItems[i].RefreshView();
        }
    }

    public void DisplayDeckItemsAvailableForSelection(bool display = true)
    {
        for (int i = 0; i < ScriptableObjectsManager.Settings.NbSlotInDeck; i++)
        {
            if (display)
            {
                _deckItems[i].AlertIfAvailableForSelection();
            }
            else
            {
                _deckItems[i].StopAlerting();
            }
        }
    }
}
