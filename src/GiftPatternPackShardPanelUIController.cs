/*
 * Runs a pop-up that grants one pattern-pack shard, taken from part 0 of the gift. After sliding
 * in, waiting for MoveNext and unwrapping, DoOpenGift does one of two things. It either lets the
 * player choose a pack through _choosePackPanel and passes the choice to UserDataManager, or
 * builds a collection item from the pack ID and shard index stored on the part. It then renders
 * the shard with a material from PatternPreviewMaterialHelper. Only in the stored case does it go
 * on to show pack progress and the carrousel. _packCollectionItem, _shardIndex and _shardMaterial
 * carry state between these coroutines and must be set in that order.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GiftPatternPackShardPanelUIController : BaseGiftPanelUIController
{
    [SerializeField] private Image _shardImage;
    [SerializeField] private Image _giftInnerShardImage;
    [SerializeField] private ChoosePackToDiscoverPanelUIController _choosePackPanel;

    [SerializeField] protected Transform _belongsToPanelTransform;

    [SerializeField] private Image _belongsToInnerShardImage;
    [SerializeField] private Image _patternPackStateImage;
    [SerializeField] private Image _patternPackPreviewImage;
    [SerializeField] private TextMeshProUGUI _patternPackCounterText;
    [SerializeField] private TextMeshProUGUI _patternPackText;

    /// <summary>
    /// Larger than half the screen height by the panel's height as a fraction of 1920, so taller
    /// panels travel further.
    /// </summary>
    protected float _belongsToOffsetYOutOfScreen;
    protected float _initialBelongsToPosY;

    [SerializeField] private Image _giftPartImage;
    [SerializeField] private TextMeshProUGUI _giftPartNameText;
    [SerializeField] private TextMeshProUGUI _giftPartTipText;
    [SerializeField] private PackCarrouselPanelUIController _carrousel;

    /// <summary>
    /// Parent canvas found in Awake and passed to both the choose-pack panel and the material
    /// helper.
    /// </summary>
    private Canvas _referenceCanvas;
    /// <summary>
    /// Local view of the pack's progress; DoDisplayBelongsToPanel replaces or edits it to include
    /// the new shard.
    /// </summary>
    private PatternPackCollectionItem _packCollectionItem;
    private int _shardIndex;
    private Material _shardMaterial;

    protected override void Awake()
    {
        base.Awake();

        if (!_belongsToPanelTransform.gameObject.activeInHierarchy)
        {
            _belongsToPanelTransform.gameObject.SetActive(true);
        }
        // Example: a 1920-pixel screen and a 480-unit-tall panel give -960 × 1.25 = -1200.
        _belongsToOffsetYOutOfScreen = -(Screen.height / 2f) * (1 + (_belongsToPanelTransform as RectTransform).rect.height / 1920);
        _belongsToPanelTransform.position = new Vector3(_belongsToPanelTransform.position.x, _belongsToPanelTransform.position.y + _belongsToOffsetYOutOfScreen, _belongsToPanelTransform.position.z);
        _initialBelongsToPosY = _belongsToPanelTransform.position.y;

        _referenceCanvas = GetComponentInParent<Canvas>();
    }

    private void SetupCurrentGiftPart()
    {
        IGiftPart currentPart = _currentGift.GiftParts[_currentPartIndex];
        _giftPartImage.sprite = currentPart.GetPreview();
        _giftPartNameText.text = currentPart.GetName();
        _giftPartTipText.text = currentPart.GetTip();
    }

    /// <summary>
    /// Needs _shardMaterial already set. Applies it to both shard images, grows the shard over 0.8
    /// s, then waits for MoveNext.
    /// </summary>
    private IEnumerator DoDisplayPattern()
    {
        _shardImage.material = _shardMaterial;
        _giftInnerShardImage.material = _shardMaterial;
        _giftInnerShardImage.color = Color.white;

        yield return _shardImage.transform.DOScale(1f, 0.8f).SetEase(Ease.OutExpo).WaitForCompletion();

        MoveNext = false;
        _isListeningToMoveNext = true;
        yield return new WaitWhile(() => !MoveNext);
    }

    private IEnumerator DoDisplayChoosePackToDiscoverPanel(PackToDiscoverFilterEnum filterEnum)
    {
        // Asks for up to four packs matching the filter, and the first is passed separately as the
        // random pick. It is removed from the list only when more than three came back, so four
        // results give three choices plus that pick. With one to three results, the pick also
        // stays in the list.
        List<PatternPackSO> availablePacksToDiscover = UserDataManager.GameCompletion.GetXRandomPackToDiscover(4, filterEnum);
        if(availablePacksToDiscover.Count > 0)
        {
            PatternPackSO totallyRandomPack = availablePacksToDiscover[0];
            if (availablePacksToDiscover.Count > 3)
            {
                availablePacksToDiscover.RemoveAt(0);
            }

            yield return StartCoroutine(_choosePackPanel.DoDisplayPanel(availablePacksToDiscover, totallyRandomPack, _referenceCanvas, 0f));
            // The panel's coroutine can finish before a choice is made, so this waits until
            // ChosenCollectionItem is non-null.
            yield return new WaitWhile(() => _choosePackPanel.ChosenCollectionItem == null);

            _packCollectionItem = new PatternPackCollectionItem(_choosePackPanel.ChosenCollectionItem.PatternPack, false);
            // The int overload of Random.Range excludes its upper bound, so with 5 patterns the
            // index is 0 to 4.
            _shardIndex = UnityEngine.Random.Range(0, _packCollectionItem.PatternPack.Patterns.Count);
            UserDataManager.GameCompletion.TransacUpdateShardGiftWhenPlayerHasChosen(_currentGift, new CollectedShard(_packCollectionItem.PatternPack.ID, _shardIndex));
        }
        
        // Runs even when no pack came back; in that case _packCollectionItem and _shardIndex are
        // not assigned here.
        yield return StartCoroutine(_choosePackPanel.DoHidePanel());
    }

    /// <summary>
    /// Starts from _packCollectionItem as it was before this shard, so the counter first shows the
    /// old progress and then adds one.
    /// </summary>
    private IEnumerator DoDisplayBelongsToPanel(PatternPreviewMaterialHelper materialHelper)
    {
        _belongsToInnerShardImage.material = _shardMaterial;

        _patternPackPreviewImage.sprite = _packCollectionItem.PatternPack.PreviewSprite;

        int patternCount = _packCollectionItem.PatternPack.Patterns.Count;
        // A null index list counts as zero collected.
        int collectedCount = _packCollectionItem.CollectingIndexes != null ? _packCollectionItem.CollectingIndexes.Count : 0;
        _patternPackCounterText.text = string.Format("{0}/{1}", collectedCount, patternCount);
        _patternPackText.text = I2.Loc.ScriptLocalization.general.patternpack;

        yield return _belongsToPanelTransform.DOMoveY(_initialBelongsToPosY - _belongsToOffsetYOutOfScreen, 0.3f).SetEase(Ease.OutExpo).SetDelay(0.2f).WaitForCompletion();

        yield return new WaitForSeconds(0.6f);

        _patternPackCounterText.transform.DOPunchScale(new Vector3(0.4f, 0.4f, 0.4f), 1f, 10, 1);
        yield return new WaitForSeconds(0.2f);
        // Example: with 3 of 8 collected, the text shows 3/8 and changes to 4/8 after the punch
        // starts.
        _patternPackCounterText.text = string.Format("{0}/{1}", collectedCount + 1, patternCount);

        // The pack is shown as complete when its state is New or the new shard reaches the pattern
        // count, e.g. 7 of 8 collected. The state image punch has -1 loops, so it repeats without
        // end.
        if (_packCollectionItem.State == PatternPackCollectionItemState.New || collectedCount + 1 >= patternCount)
        {
            _patternPackText.text = I2.Loc.ScriptLocalization.general.patternpack_complete;
            _patternPackText.transform.DOPunchScale(new Vector3(0.25f, 0.25f, 0.25f), 0.8f, 10, 1);
            _patternPackStateImage.sprite = ScriptableObjectsManager.SpriteLibrary.Collection_Complete;
            _patternPackStateImage.transform.DOPunchScale(new Vector3(0.25f, 0.25f, 0.25f), 0.4f, 10, 1).SetLoops(-1);

            _packCollectionItem = new PatternPackCollectionItem(_packCollectionItem.PatternPack, true);
        }
        else if(_packCollectionItem.State == PatternPackCollectionItemState.Mysterious)
        {
            // A Mysterious pack has no index list yet, so a new item is built holding only this
            // shard.
            _packCollectionItem = new PatternPackCollectionItem(_packCollectionItem.PatternPack, new List<int>() { _shardIndex });
        }
        else
        {
            // Otherwise the new index is added to the existing list in place.
            _packCollectionItem.CollectingIndexes.Add(_shardIndex);
        }

        MoveNext = false;
        _isListeningToMoveNext = true;
        yield return new WaitWhile(() => !MoveNext);

        yield return StartCoroutine(_carrousel.DoDisplayPack(_packCollectionItem, materialHelper));

        // MoveNext is cleared before the 1 s wait, so a tap during that wait still counts. After
        // the wait, the shard image is hidden while the carrousel stays up.
        MoveNext = false;
        _isListeningToMoveNext = true;
        yield return new WaitForSeconds(1f);
        _shardImage.transform.localScale = Vector3.zero;
        yield return new WaitWhile(() => !MoveNext);

        _carrousel.FoldImages(0.6f);

        // Starts after the carrousel images begin folding over 0.6 s, then slides the panel down
        // past its off-screen start.
        yield return _belongsToPanelTransform.DOMoveY(_initialBelongsToPosY + _belongsToOffsetYOutOfScreen, 0.4f).SetEase(Ease.InExpo).SetDelay(0.3f).WaitForCompletion();
    }

    public override IEnumerator DoOpenGift(IGift gift)
    {
        gameObject.SetActive(true);

        _currentGift = gift;
        _currentPartIndex = 0;
        SetupCurrentGiftPart();

        yield return _panelTransform.DOMoveY(_initialPosY - _offsetYOutOfScreen, 0.3f).SetEase(Ease.OutExpo).WaitForCompletion();

        AlertIsReadyForUnwrap();
        MoveNext = false;
        _isListeningToMoveNext = true;
        yield return new WaitWhile(() => !MoveNext);

        yield return StartCoroutine(DoUnwrap());

        MoveNext = false;
        _isListeningToMoveNext = true;
        yield return new WaitWhile(() => !MoveNext);

        // Part 0 must be a PatternPackShardGiftPart; for any other type the cast gives null and
        // the next line throws.
        PatternPackShardGiftPart giftPart = _currentGift.GiftParts[_currentPartIndex] as PatternPackShardGiftPart;

        if (giftPart.ChosenByPlayer)
        {
            yield return StartCoroutine(DoDisplayChoosePackToDiscoverPanel(giftPart.PackToDiscoverFilter));
            yield return new WaitForSeconds(0.5f);
        }
        else
        {
            PatternPackSO pack = ScriptableObjectsManager.PatternPackLibrary.Get(giftPart.PatternPackID);
            _shardIndex = giftPart.ShardIndex;

            // An unlocked pack takes priority over a collecting entry, and a pack in neither list
            // is built with false.
            if (UserDataManager.GameCompletion.ShardCollection.UnlockedPatternPackIDs.Contains(pack.ID))
            {
                _packCollectionItem = new PatternPackCollectionItem(pack, true);
            }
            else
            {
                // SingleOrDefault returns null when no collecting entry has this ID and throws
                // when more than one does.
                CollectingPatternPack collectingPack = UserDataManager.GameCompletion.ShardCollection.CollectingPatternPacks.SingleOrDefault(e => e.PatternPackID == pack.ID);
                if(collectingPack != null)
                {
                    _packCollectionItem = new PatternPackCollectionItem(pack, collectingPack.CollectedShardIndexes);
                }
                else
                {
                    _packCollectionItem = new PatternPackCollectionItem(pack, false);
                }
            }
        }

        // Null when nothing has assigned it, e.g. the choose path got no packs on a first gift;
        // then only the slide-out runs.
        if (_packCollectionItem != null)
        {
            PatternPreviewMaterialHelper materialHelper = new PatternPreviewMaterialHelper(_packCollectionItem.PatternPack.PreferredTheme, _referenceCanvas, 1f, false);
            // Indexes Patterns with _shardIndex, so that index must be below the pack's pattern
            // count.
            _shardMaterial = materialHelper.GetMaterial(_packCollectionItem.PatternPack.Patterns[_shardIndex]);

            yield return StartCoroutine(DoDisplayPattern());
            // Chosen shards skip the progress panel and just shrink away over 0.4 s.
            if (!giftPart.ChosenByPlayer)
            {
                yield return StartCoroutine(DoDisplayBelongsToPanel(materialHelper));
            }
            else
            {
                yield return _shardImage.transform.DOScale(0f, 0.4f).SetEase(Ease.InExpo).WaitForCompletion();
            }
            yield return new WaitForSeconds(0.5f);
        }

        yield return _panelTransform.DOMoveY(_initialPosY + _offsetYOutOfScreen, 0.3f).SetEase(Ease.InExpo).WaitForCompletion();

        gameObject.SetActive(false);
    }
}
