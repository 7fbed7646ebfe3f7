/*
 * Drives a slide-in panel that lists the pattern-pack collection items for one pack type and shows
 * what buying from it costs. DoDisplayPanel works out wood and gold prices from the game config
 * and the player's stocks, then picks a token or a coin price. It rebuilds the scrolling list with
 * three dummy objects on each side, selects the first item and slides the panel up. DoHidePanel
 * folds the carousel and slides the panel away. A click on an item's preview button goes through
 * OnPatternPackItemClick to SetSelected, which updates the preview, the counter and the carousel
 * and then restyles the currency display.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Serialization;
using Image = UnityEngine.UI.Image;

public class BrowseCollectionPanelUIController : MonoBehaviour
{
    [SerializeField]
    private Transform _panelTransform;
    [SerializeField]
    private Image _bgImage;

    [SerializeField]
    private Canvas _referenceCanvas;

    [SerializeField]
    private PackCarrouselPanelUIController _carrousel;

    [SerializeField]
    private Transform _collectionTransform;
    [SerializeField]
    private ScrollRect _scrollRect;

    [SerializeField]
    private TextMeshProUGUI _woodPriceText;
    [SerializeField]
    private TextMeshProUGUI _goldPriceText;
    
    [SerializeField]
    private GameObject _priceInWoodPanel;
    [SerializeField]
    private GameObject _priceInGoldPanel;

    [SerializeField]
    private TextMeshProUGUI _coinText;
    [SerializeField]
    private Image _coinImage;

    [SerializeField]
    private TextMeshProUGUI _tokenText;
    [SerializeField]
    private Image _tokenImage;

    [SerializeField]
    private Image _selectedPreviewImage;

    [SerializeField]
    private Image _selectedStateImage;
    [SerializeField]
    private TextMeshProUGUI _selectedCounterText;
    
    /// <summary>
    /// _offsetYOutOfScreen is negative and is set once in Awake. _initialPosY is the already
    /// shifted, off-screen Y that both slide tweens are measured from.
    /// </summary>
    private float _offsetYOutOfScreen;
    private float _initialPosY;

    public PatternPackCollectionItemUIController SelectedPackItem { get; private set; }
    List<PatternPackCollectionItemUIController> _packItems;
    public List<GameObject> _dummies;

    public int PriceInWood { get; private set; }
    public int PriceInGold { get; private set; }
    public int PriceInCoin { get; private set; }

    public bool HasEnoughWood { get; private set; }
    public bool HasEnoughGold { get; private set; }
    public bool HasEnoughToken { get; private set; }

    void Awake()
    {
        // The offset is half the screen height times one plus the panel height relative to 1920.
        // With Screen.height 1920 and a panel 960 high it is -(960)*(1+0.5) = -1440, so the panel
        // starts 1440 units below its scene position.
        _offsetYOutOfScreen = -(Screen.height/2f)*(1+(_panelTransform as RectTransform).rect.height/1920f);
        _panelTransform.position= new Vector3(_panelTransform.position.x, _panelTransform.position.y + _offsetYOutOfScreen, _panelTransform.position.z);
        // This is stored after the shift. DoDisplayPanel's target, _initialPosY - offset, is
        // therefore the original scene Y, and DoHidePanel's target, _initialPosY + offset, lies
        // twice the offset below it.
        _initialPosY = _panelTransform.position.y;
    }

    private void RefreshBuyButton()
    {
        
        bool hasBought = false;

        // The dark styling needs enough wood, enough gold and a selected item in the Completed
        // state. Any other case, including having no selection, gets the disabled text colour and
        // the light sprites.
        if (HasEnoughWood && HasEnoughGold && SelectedPackItem != null && SelectedPackItem.PatternPackCollectionItem.State == PatternPackCollectionItemState.Complete)
        {
            hasBought = true;
        }

        

        if (hasBought)
        {
            _coinText.color = ScriptableObjectsManager.Settings.Color_DarkText;
            _coinImage.sprite = ScriptableObjectsManager.SpriteLibrary.VirtualMoney_Coin_Dark;

            _tokenText.color = ScriptableObjectsManager.Settings.Color_DarkText;
            _tokenImage.sprite = ScriptableObjectsManager.SpriteLibrary.VirtualMoney_PatternPackToken_Dark;
        }
        else
        {
            _coinText.color = ScriptableObjectsManager.Settings.Color_DarkText_Disabled;
            _coinImage.sprite = ScriptableObjectsManager.SpriteLibrary.VirtualMoney_Coin_Light;
            
            _tokenText.color = ScriptableObjectsManager.Settings.Color_DarkText_Disabled;
            _tokenImage.sprite = ScriptableObjectsManager.SpriteLibrary.VirtualMoney_PatternPackToken_Light;
        }
    }

    private void ClearCollection()
    {
        if (_dummies != null)
        {
            while (_dummies.Count > 0)
            {
                GameObject dummy = _dummies[0];
                _dummies.RemoveAt(0);
                Destroy(dummy);
            }
        }

        _dummies = new List<GameObject>();

        if (_packItems != null)
        {
            // RemovePackFromCollection takes the item out of _packItems, so each pass shrinks the
            // list until the loop ends.
            while (_packItems.Count > 0)
            {
                PatternPackCollectionItemUIController dummyItem = _packItems[0];
                RemovePackFromCollection(dummyItem);
            }
        }

        _packItems = new List<PatternPackCollectionItemUIController>();
    }

    private void RemovePackFromCollection(PatternPackCollectionItemUIController pack)
    {
        if (pack != null && _packItems.Contains(pack))
        {
            // Listeners are removed before the object is destroyed, so the lambda added in
            // DoDisplayPanel no longer points at this panel.
            pack.PreviewButton.onClick.RemoveAllListeners();
            _packItems.Remove(pack);
            Destroy(pack.gameObject);
        }
    }

    public IEnumerator DoDisplayPanel(PackTypeEnum packType, List<PatternPackCollectionItem> orderedPackList, float delay = 0f)
    {
        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
            
        gameObject.SetActive(true);
        
        int nbWood;
        int nbGold;
        
        ScriptableObjectsManager.GameConfig.GetPackPriceInWoodAndGold(out nbWood, out nbGold);

        switch (packType)
        {
            case PackTypeEnum.Wood:
                
                _priceInWoodPanel.SetActive(true);
                _priceInGoldPanel.SetActive(false);
                
                int currentWoodStock = UserDataManager.GameCompletion.WoodStock;
                // Wood-only packs cost twice the config's wood amount. With nbWood 50 the price is
                // 100, and a stock of 80 shows "80/100" and leaves HasEnoughWood false. Gold is
                // marked as sufficient so it never blocks.
                PriceInWood = nbWood * 2;
                
                HasEnoughWood = currentWoodStock >= PriceInWood;
                HasEnoughGold = true;
                
                _woodPriceText.text = string.Format("{0}/{1}", currentWoodStock, PriceInWood);
                
                break;
            
            case PackTypeEnum.WoodAndGold:
                
                _priceInWoodPanel.SetActive(true);
                _priceInGoldPanel.SetActive(true);

                int currentStockWood = UserDataManager.GameCompletion.WoodStock;
                int currentStockGold = UserDataManager.GameCompletion.GoldStock;
                PriceInWood = nbWood;
                PriceInGold = nbGold;
                
                HasEnoughWood = currentStockWood >= PriceInWood;
                HasEnoughGold = currentStockGold >= PriceInGold;
                
                _woodPriceText.text = string.Format("{0}/{1}",  currentStockWood,PriceInWood);
                _goldPriceText.text = string.Format("{0}/{1}", currentStockGold, PriceInGold);
                
                break;
            
            case PackTypeEnum.Gold:
                
                _priceInWoodPanel.SetActive(false);
                _priceInGoldPanel.SetActive(true);

                int currentGoldStock = UserDataManager.GameCompletion.GoldStock;
                // This is the same rule as the wood case: the gold price is doubled and wood
                // counts as sufficient.
                PriceInGold = nbGold * 2;

                HasEnoughGold = currentGoldStock >= PriceInGold;
                HasEnoughWood = true;
                
                _goldPriceText.text = string.Format("{0}/{1}", currentGoldStock, PriceInGold);
                break;
            
            case PackTypeEnum.Special:
                
                // Special packs hide both price panels and never block on wood or gold.
                HasEnoughWood = true;
                HasEnoughGold = true;

                _priceInWoodPanel.SetActive(false);
                _priceInGoldPanel.SetActive(false);

                break;
        }

        // Any token in stock makes the token the displayed currency and sets PriceInCoin to 0.
        // With zero tokens the config's coin price is shown instead. Afterwards only one of the
        // coin or token pairs is visible.
        if (UserDataManager.GameCompletion.PatternPackTokenStock > 0)
        {
            HasEnoughToken = true;
            PriceInCoin = 0;
        }
        else
        {
            HasEnoughToken = false;
            PriceInCoin = ScriptableObjectsManager.GameConfig.GetPackPriceInCoin();
            _coinText.text = PriceInCoin.ToString();
        }
        
        _coinText.gameObject.SetActive(!HasEnoughToken);
        _coinImage.gameObject.SetActive(!HasEnoughToken);
        
        _tokenText.gameObject.SetActive(HasEnoughToken);
        _tokenImage.gameObject.SetActive(HasEnoughToken);
        
        ClearCollection();
        // This instance serves as the template for the six clones below, and is destroyed once
        // they are made.
        GameObject dummyItem = Instantiate(ScriptableObjectsManager.PrefabLibrary.DummyPatternPackCollectionItemPrefab);

        // Three spacers go before the real entries and three after them, in sibling order under
        // _collectionTransform.
        for (int ii = 0; ii < 3; ii++)
        {
            GameObject dummy = Instantiate(dummyItem);
            dummy.transform.SetParent(_collectionTransform, false);
            _dummies.Add(dummy);
        }
        
        foreach (PatternPackCollectionItem patternPackCollectionItem in orderedPackList)
        {
            GameObject patternPackCollectionItemObj = Instantiate(ScriptableObjectsManager.PrefabLibrary.PatternPackCollectionItemPrefab);
            patternPackCollectionItemObj.transform.SetParent(_collectionTransform, false);
            PatternPackCollectionItemUIController packItemUIController = patternPackCollectionItemObj.GetComponent<PatternPackCollectionItemUIController>();
            packItemUIController.Setup(patternPackCollectionItem);

            if (packItemUIController != null)
            {
                // The lambda captures this iteration's controller, so each button reports its own
                // item to OnPatternPackItemClick.
                packItemUIController.PreviewButton.onClick.AddListener(() => OnPatternPackItemClick(packItemUIController));
                _packItems.Add(packItemUIController);
            }
        }
        
        for (int ii = 0; ii < 3; ii++)
        {
            GameObject dummy = Instantiate(dummyItem);
            dummy.transform.SetParent(_collectionTransform, false);
            _dummies.Add(dummy);
        }
        Destroy(dummyItem);

        // The scroll resets to the left edge and the first entry of orderedPackList is selected,
        // so the list is expected to hold at least one pack.
        _scrollRect.horizontalNormalizedPosition = 0f;
        SetSelected(_packItems[0]);


        // A fade still running from an earlier hide is stopped, so it cannot leave the backdrop
        // transparent.
        _bgImage.DOKill();
        _bgImage.DOFade(1f, 0.2f).SetEase(Ease.OutExpo);
        // DOKill stops any slide still running from an earlier show or hide so the two tweens
        // don't fight. The coroutine ends only when the slide-in finishes.
        _panelTransform.DOKill();
        yield return _panelTransform.DOMoveY(_initialPosY - _offsetYOutOfScreen, 0.3f).SetEase(Ease.OutExpo).WaitForCompletion();
    }

    public IEnumerator DoHidePanel()
    {
        _carrousel.FoldImages();

        _bgImage.DOFade(0f, 0.3f).SetEase(Ease.InExpo);
        // This uses the same kill-then-move pattern as the display path. The object is deactivated
        // only when the slide-out completes, not when a new display kills it, so a caller yielding
        // on this coroutine gets a fully hidden panel and a panel shown meanwhile stays shown.
        _panelTransform.DOKill();
        yield return _panelTransform.DOMoveY(_initialPosY + _offsetYOutOfScreen, 0.3f).SetEase(Ease.InExpo)
            .OnComplete(() => gameObject.SetActive(false)).WaitForCompletion();
    }
    
    public void OnPatternPackItemClick(PatternPackCollectionItemUIController pack)
    {
        DebugHelper.Log("CLICK !!!!");
        
        // Items in the Mysterious state cannot be selected, and clicks on them are ignored.
        if (pack.PatternPackCollectionItem.State != PatternPackCollectionItemState.Mysterious)
        {
            HandleInputChangeSelection(pack);
        }
    }
    
    private void HandleInputChangeSelection(PatternPackCollectionItemUIController packItem)
    {
        if (SelectedPackItem != null)
        {
            // Clicking the item that is already selected does nothing, so its looping tween and
            // carousel are not restarted.
            if (SelectedPackItem != packItem)
            {
                ClearSelected();
                SetSelected(packItem);
            }
        }
        else
        {
            SetSelected(packItem);
        }
    }

    private void ClearSelected()
    {
        SelectedPackItem.SetSelected(false);
        SelectedPackItem = null;
    }

    private void SetSelected(PatternPackCollectionItemUIController packItem)
    {
        SelectedPackItem = packItem;
        SelectedPackItem.SetSelected(true);
        
        // Any looping punch left by the previous completed item is killed and the scale reset
        // before this item decides whether to start its own.
        _selectedStateImage.transform.DOKill();
        _selectedStateImage.transform.localScale = Vector3.one;
        
        _selectedPreviewImage.sprite = SelectedPackItem.PatternPackCollectionItem.PatternPack.PreviewSprite;
        int nbMax = SelectedPackItem.PatternPackCollectionItem.PatternPack.Patterns.Count;
        // A completed pack shows its full count, for example 6/6 for six patterns, and starts a
        // punch that repeats forever (-1 loops) until a DOKill stops it. Otherwise the counter is
        // CollectingIndexes.Count over the pattern total, for example 2/6.
        if (SelectedPackItem.PatternPackCollectionItem.State == PatternPackCollectionItemState.Complete)
        {
            _selectedCounterText.text = string.Format("{0}/{1}", nbMax, nbMax);

            _selectedStateImage.sprite = ScriptableObjectsManager.SpriteLibrary.Collection_Complete;
            _selectedStateImage.transform.DOPunchScale(new Vector3(0.25f, 0.25f, 0.25f), 0.4f).SetLoops(-1);

        }
        else
        {
            _selectedCounterText.text = string.Format("{0}/{1}", SelectedPackItem.PatternPackCollectionItem.CollectingIndexes.Count, nbMax);
            _selectedStateImage.sprite = ScriptableObjectsManager.SpriteLibrary.Collection_Collecting;
        }
        
        // A new material helper is built from the pack's preferred theme for each selection and
        // handed to the carousel coroutine, which runs on this MonoBehaviour.
        PatternPreviewMaterialHelper patternPreviewMaterialHelper = new PatternPreviewMaterialHelper(packItem.PatternPackCollectionItem.PatternPack.PreferredTheme, _referenceCanvas);
        StartCoroutine(_carrousel.DoDisplayPack(packItem.PatternPackCollectionItem, patternPreviewMaterialHelper));

        RefreshBuyButton();
    }

    public void AlertNotEnoughWoodAndGold()
    {
        // Only the panels whose resource is short get punched. For wood-only or gold-only packs
        // the other flag was forced true, so that hidden panel is never animated.
        if (HasEnoughWood == false)
        {
            _priceInWoodPanel.transform.DOKill();
            _priceInWoodPanel.transform.localScale = Vector3.one;
            _priceInWoodPanel.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.4f);
        }

        if (HasEnoughGold == false)
        {
            _priceInGoldPanel.transform.DOKill();
            _priceInGoldPanel.transform.localScale = Vector3.one;
            _priceInGoldPanel.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.4f);
        }
        
    }
    
    public void AlertPackIsNotComplete()
    {
        _selectedCounterText.transform.DOKill();
        _selectedCounterText.transform.localScale = Vector3.one;
        _selectedCounterText.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.4f);
        
        // Killing before punching lets repeated alerts restart cleanly from scale one. It also
        // stops the endless punch that a completed pack's state image may be running.
        _selectedStateImage.transform.DOKill();
        _selectedStateImage.transform.localScale = Vector3.one;
        _selectedStateImage.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.4f);
    }
}
