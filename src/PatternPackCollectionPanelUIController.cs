/*
 * Holds four collection previews, one per pack type, and the owned-pack collection. DoSetup fills
 * the owned collection from the saved owned pack IDs one at a time and marks the previews stale;
 * RefreshCollectionPreviews then rebuilds and redraws them once. When a pack becomes owned,
 * DoRefreshViewOnNewOwnedPack moves it from its type's preview to the owned collection and plays
 * its alert.
 */
using System.Collections;
using UnityEngine;

public class PatternPackCollectionPanelUIController : MonoBehaviour
{
    [SerializeField]
    private PatternPackCollectionPreviewUIController _woodCollectionPreview;
    [SerializeField]
    private PatternPackCollectionPreviewUIController _woodAndGoldCollectionPreview;
    [SerializeField]
    private PatternPackCollectionPreviewUIController _goldCollectionPreview;
    [SerializeField]
    private PatternPackCollectionPreviewUIController _specialCollectionPreview;

    private bool _collectionPreviewsNeedRefresh;

    #region COLLECTION PREVIEWS
    /// <summary>
    /// Any pack type other than the four handled here returns null.
    /// </summary>
    public PatternPackCollectionPreviewUIController GetCollectionPreview(PackTypeEnum packType)
    {
        switch (packType)
        {
            case PackTypeEnum.Wood:
                return _woodCollectionPreview;
            case PackTypeEnum.WoodAndGold:
                return _woodAndGoldCollectionPreview;
            case PackTypeEnum.Gold:
                return _goldCollectionPreview;
            case PackTypeEnum.Special:
                return _specialCollectionPreview;
            default:
                return null;
        }
    }

    public void SetupCollections()
    {
        _woodCollectionPreview.Setup(PackTypeEnum.Wood);
        _woodAndGoldCollectionPreview.Setup(PackTypeEnum.WoodAndGold);
        _goldCollectionPreview.Setup(PackTypeEnum.Gold);
        _specialCollectionPreview.Setup(PackTypeEnum.Special);
    }

    public void RefreshCollectionPreviews()
    {
        // Does its work once per DoSetup; later calls do nothing until DoSetup sets the flag
        // again.
        if (_collectionPreviewsNeedRefresh == true)
        {
            _collectionPreviewsNeedRefresh = false;
            this.SetupCollections();

            _woodCollectionPreview.RefreshView();
            _woodAndGoldCollectionPreview.RefreshView();
            _goldCollectionPreview.RefreshView();
            _specialCollectionPreview.RefreshView();
        }
    }
    #endregion

    #region OWNED COLLECTION

    [SerializeField]
    private OwnedCollectionUIController _ownedCollectionUIController;

    public IEnumerator DoSetup(MenuUIController menuController)
    {
        yield return StartCoroutine(_ownedCollectionUIController.DoSetup());
        // Each pack is added only after the previous add finishes, in saved order.
        foreach (string packID in UserDataManager.GameCompletion.SavedOwnedPatternPackIds)
        {
            PatternPackSO pack = ScriptableObjectsManager.PatternPackLibrary.Get(packID);
            yield return StartCoroutine(_ownedCollectionUIController.DoAddAndRegisterOwnedPatternPack(menuController, pack));
        }
        // Previews are not rebuilt here; the next RefreshCollectionPreviews call rebuilds them.
        _collectionPreviewsNeedRefresh = true;
    }

    public IEnumerator DoRefreshViewOnNewOwnedPack(MenuUIController menuController, PatternPackSO newOwnedPack)
    {
        // The pack's type must be one of the four mapped by GetCollectionPreview.
        GetCollectionPreview(newOwnedPack.PackType).RemovePack(newOwnedPack);
        yield return StartCoroutine(_ownedCollectionUIController.DoAddAndRegisterOwnedPatternPack(menuController, newOwnedPack));
        // The alert plays after the pack is registered, so the owned collection can find it by ID.
        _ownedCollectionUIController.AlertPackHasJustBecomeOwned(newOwnedPack.ID);
    }

    public void RefreshOwnedPack(string patternPackID)
    {
        // A null ID is ignored.
        if (patternPackID != null)
        {
            _ownedCollectionUIController.RefreshOwnedPack(patternPackID);
        }
    }
    public void DisplayOwnedPacksAvailableForSelection(bool display = true)
    {
        _ownedCollectionUIController.DisplayOwnedPacksAvailableForSelection(display);
    }
    #endregion

    #region Shortcuts
    /// <summary>
    /// True when any of the four previews reports a complete pack.
    /// </summary>
    public bool IsPatternPackAvailable => _goldCollectionPreview.HasCompletePack || _woodCollectionPreview.HasCompletePack || _woodAndGoldCollectionPreview.HasCompletePack || _specialCollectionPreview.HasCompletePack;
    #endregion
}
