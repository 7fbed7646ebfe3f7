/*
 * The folding pattern panel of the menu: the deck slots, the owned packs and one collection preview
 * per pack type. A tapped deck slot or owned pack is selected; an owned pack tapped while a slot
 * is selected (or the reverse) is put into that slot. The selected slot's own button randomizes an
 * empty slot and empties a filled one. Tapping a slot while the panel is folded opens it.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using UnityEngine;

public class PatternPanelUIController : MonoBehaviour
{
    [SerializeField] private RectTransform _foldingPanel;
    [SerializeField] private float _foldedPositionY = -600f;
    [SerializeField] private PatternDeckPanelUIController _patternDeckPanelUIController;
    [SerializeField] private OwnedCollectionUIController _ownedCollectionUIController;
    [SerializeField] private PatternPackCollectionPreviewUIController _woodCollectionPreview;
    [SerializeField] private PatternPackCollectionPreviewUIController _woodAndGoldCollectionPreview;
    [SerializeField] private PatternPackCollectionPreviewUIController _goldCollectionPreview;
    [SerializeField] private PatternPackCollectionPreviewUIController _specialCollectionPreview;

    /// <summary>
    /// Starts true, matching DoSetup, which snaps the panel to the folded height.
    /// </summary>
    private bool _isFolded = true;
    /// <summary>
    /// At most one of these two selections is set after any input handler. Every path that sets one
    /// first starts DoClearSelections, which nulls both before its first yield.
    /// </summary>
    private PatternDeckItemUIController _selectedDeckItem;
    /// <summary>
    /// This is the owned pack waiting for a slot. A deck slot tapped while it is set receives the
    /// pack instead of being selected.
    /// </summary>
    private OwnedPackUIController _selectedOwnedPack;

    public IEnumerator DoSetup(MenuUIController menuController)
    {
        // A zero duration places the panel at the folded height at once.
        _foldingPanel.DOAnchorPosY(_foldedPositionY, 0f);
        _patternDeckPanelUIController.Setup();
        _patternDeckPanelUIController.RefreshView();
        // Each preview gets its pack type before anything reads its list, because Items filters
        // the library by that type.
        foreach (PackTypeEnum packType in new[] { PackTypeEnum.Wood, PackTypeEnum.WoodAndGold, PackTypeEnum.Gold, PackTypeEnum.Special })
        {
            GetCollectionPreview(packType).Setup(packType);
        }
        // The owned collection must finish its own setup before any pack is added to it.
        yield return StartCoroutine(_ownedCollectionUIController.DoSetup());
        // ToList enumerates a separate copy of the owned IDs, so the loop is not reading the live
        // collection between its yields. Packs are added one by one, in that order.
        foreach (string packID in UserDataManager.GameCompletion.SavedOwnedPatternPackIds.ToList())
        {
            yield return StartCoroutine(_ownedCollectionUIController.DoAddAndRegisterOwnedPatternPack(menuController, ScriptableObjectsManager.PatternPackLibrary.Get(packID)));
        }
    }

    public PatternPackCollectionPreviewUIController GetCollectionPreview(PackTypeEnum packType)
    {
        switch (packType)
        {
            case PackTypeEnum.Wood: return _woodCollectionPreview;
            case PackTypeEnum.WoodAndGold: return _woodAndGoldCollectionPreview;
            case PackTypeEnum.Gold: return _goldCollectionPreview;
            // Special, and any value not listed above, maps to the special preview.
            default: return _specialCollectionPreview;
        }
    }

    public void RefreshDeckView()
    {
        _patternDeckPanelUIController.RefreshView();
        // GetComponentsInChildren skips inactive objects by default, so only active owned-pack
        // views are refreshed.
        foreach (OwnedPackUIController ownedPack in GetComponentsInChildren<OwnedPackUIController>())
        {
            // Empty placeholders hold no pack yet.
            if (ownedPack.Pack != null) ownedPack.RefreshView();
        }
    }

    public void RefreshViewOnNewOwnedPack(MenuUIController menuController, PatternPackSO pack)
    {
        StartCoroutine(DoRefreshViewOnNewOwnedPack(menuController, pack));
    }

    private IEnumerator DoRefreshViewOnNewOwnedPack(MenuUIController menuController, PatternPackSO pack)
    {
        // The preview rereads the player's progress, so the pack that is now owned drops out of
        // its list and its complete count.
        GetCollectionPreview(pack.PackType).RemovePack(pack);
        GetCollectionPreview(pack.PackType).RefreshView();
        yield return StartCoroutine(_ownedCollectionUIController.DoAddAndRegisterOwnedPatternPack(menuController, pack));
        // The alert runs only after the pack's view has been added and registered.
        _ownedCollectionUIController.AlertPackHasJustBecomeOwned(pack.ID);
    }

    public void AttemptInputFoldButton()
    {
        // Folding also drops any selection, so a half-made choice does not survive a closed panel.
        _isFolded = !_isFolded;
        if (_isFolded)
        {
            StartCoroutine(DoClearSelections());
        }
        // The panel slides in 0.3 s to 0 when open, or to _foldedPositionY (-600 by default) when
        // folded.
        _foldingPanel.DOAnchorPosY(_isFolded ? _foldedPositionY : 0f, 0.3f).SetEase(Ease.OutQuad);
        // The deck is saved on every fold and unfold, which covers the slot edits made while the
        // panel was open.
        UserDataManager.SaveDeck();
    }

    public void AttemptInputDeckItemButton(int deckItemIndex)
    {
        if (_isFolded)
        {
            // Here the panel is folded, so the toggle only unfolds it and clears nothing. The tap
            // then goes on to act on the slot.
            AttemptInputFoldButton();
        }

        // deckItemIndex must be a valid index into DeckItems.
        PatternDeckItemUIController deckItem = _patternDeckPanelUIController.DeckItems[deckItemIndex];
        // A locked slot can never become selected. Because of this,
        // AttemptInputDeckItemSelectedButton never sees a locked slot.
        if (deckItem.State == DeckItemStateEnum.Locked)
        {
            StartCoroutine(deckItem.DoAlertNonSelectable());
        }
        else if (_selectedOwnedPack != null)
        {
            PutPackInDeck(deckItem, _selectedOwnedPack);
        }
        else
        {
            StartCoroutine(DoClearSelections());
            // Tapping another slot while one is already selected moves the selection to the new
            // slot.
            _selectedDeckItem = deckItem;
            StartCoroutine(deckItem.DoSelect());
            _ownedCollectionUIController.DisplayOwnedPacksAvailableForSelection();
        }
    }

    public void AttemptInputDeckItemSelectedButton()
    {
        if (_selectedDeckItem == null)
        {
            return;
        }

        // An empty slot becomes Randomized. Packed and Randomized slots both become Empty. Either
        // way the selection then ends.
        if (_selectedDeckItem.State == DeckItemStateEnum.Empty)
        {
            _selectedDeckItem.SetAsRandom();
        }
        else
        {
            _selectedDeckItem.SetAsEmpty();
        }
        StartCoroutine(DoClearSelections());
        RefreshDeckView();
    }

    public void AttemptInputOwnedPackButton(OwnedPackUIController ownedPack)
    {
        // A selected slot takes precedence: the pack goes there, subject to the duplicate check in
        // PutPackInDeck.
        if (_selectedDeckItem != null)
        {
            PutPackInDeck(_selectedDeckItem, ownedPack);
        }
        else if (UserDataManager.Deck.ContainsPack(ownedPack.Pack.ID))
        {
            StartCoroutine(ownedPack.DoAlertNonSelectable());
        }
        else
        {
            StartCoroutine(DoClearSelections());
            _selectedOwnedPack = ownedPack;
            StartCoroutine(ownedPack.DoSelect());
            _patternDeckPanelUIController.DisplayDeckItemsAvailableForSelection();
        }
    }

    public IEnumerator DoAlertNewSlotIsUnlocking()
    {
        // Alerts the slot at the player's unlocked slot index, and saves only after that animation
        // finishes.
        yield return StartCoroutine(_patternDeckPanelUIController.DeckItems[UserDataManager.GameCompletion.UnlockedDeckSlotIndex].DoAlertIsUnlocking());
        UserDataManager.SaveDeck();
    }

    public IEnumerator DoAlertForcePatternPackInEmptySlotIfAny(string patternPackID)
    {
        // Only the first NbSlotInDeck slots are searched, and the lowest-index empty one wins. For
        // example, states [Packed, Empty, Locked, Empty] pick index 1.
        PatternDeckItemUIController emptyDeckItem = _patternDeckPanelUIController.DeckItems
            .Take(ScriptableObjectsManager.Settings.NbSlotInDeck)
            .FirstOrDefault(e => e.State == DeckItemStateEnum.Empty);
        // Nothing happens if no slot is empty or the pack is already in the deck, so the forced
        // pack never appears twice.
        if (emptyDeckItem != null && !UserDataManager.Deck.ContainsPack(patternPackID))
        {
            yield return StartCoroutine(emptyDeckItem.DoAlertForcePatternPack(patternPackID));
            UserDataManager.SaveDeck();
            RefreshDeckView();
        }
    }

    private void PutPackInDeck(PatternDeckItemUIController deckItem, OwnedPackUIController ownedPack)
    {
        // Keeps each pack in at most one slot. The check compares IDs across every saved slot,
        // including the target slot itself.
        if (UserDataManager.Deck.ContainsPack(ownedPack.Pack.ID))
        {
            StartCoroutine(ownedPack.DoAlertNonSelectable());
            return;
        }
        // The slot is set before the selections are cleared.
        deckItem.SetAsPacked(ownedPack.Pack.ID);
        StartCoroutine(DoClearSelections());
        RefreshDeckView();
    }

    private IEnumerator DoClearSelections()
    {
        // Highlights are turned off first, synchronously, for both lists.
        _patternDeckPanelUIController.DisplayDeckItemsAvailableForSelection(false);
        _ownedCollectionUIController.DisplayOwnedPacksAvailableForSelection(false);
        // The selections are copied to locals and the fields are nulled before the first yield.
        // Because StartCoroutine runs up to that yield at once, a caller that assigns a new
        // selection right afterwards keeps it, while the old items still get their clear
        // animation.
        PatternDeckItemUIController deckItem = _selectedDeckItem;
        OwnedPackUIController ownedPack = _selectedOwnedPack;
        _selectedDeckItem = null;
        _selectedOwnedPack = null;
        if (deckItem != null)
        {
            // The deck slot's clear animation finishes before the owned pack's one starts.
            yield return StartCoroutine(deckItem.DoClearSelection());
        }
        if (ownedPack != null)
        {
            yield return StartCoroutine(ownedPack.DoClearSelection());
        }
    }
}
