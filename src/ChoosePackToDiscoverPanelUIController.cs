/*
 * Slides in a picker that lists the given pattern packs as clickable items and keeps a single
 * selected item, showing its preview, wood and gold markers and carrousel. The player's choice
 * lands in ChosenCollectionItem. It is either the selected item or a new item built from the
 * random pack passed to DoDisplayPanel; picking with nothing selected only shakes the description
 * text. DoDisplayPanel has to run first, because it stores the random pack and the reference
 * canvas that the handlers use.
 */
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ChoosePackToDiscoverPanelUIController : MonoBehaviour {

  [SerializeField] Transform                      _panelTransform= null;
  [SerializeField] Image                          _bgImage = null;
  Canvas _referenceCanvas;

  [SerializeField] PackCarrouselPanelUIController   _carrousel = null;
  [SerializeField] Transform                      _collectionTransform= null;
  [SerializeField] TextMeshProUGUI                _selectText = null;
  [SerializeField] TextMeshProUGUI                _selectDescriptionText= null;
  [SerializeField] Image                          _selectedPreviewImage = null;
  [SerializeField] GameObject                     _woodImage = null;
  [SerializeField] GameObject                     _goldImage = null;

  float _offsetYOutOfScreen;
  float _initialPosY;

  PatternPackSO _randomPackIfAny;

  List<PatternPackCollectionItemUIController> _packItems;

  public PatternPackCollectionItemUIController SelectedPackItem { get; private set; }
  public PatternPackCollectionItem ChosenCollectionItem { get; private set;}



  void Awake () {
    RectTransform panelRectTransform = _panelTransform as RectTransform;
    // This uses the same off-screen offset as the other panels, and the stored start is the hidden
    // position.
    _offsetYOutOfScreen = -(Screen.height/2f) * (1f + panelRectTransform.rect.height/1920f);
    _panelTransform.position = new Vector3 (_panelTransform.position.x, _panelTransform.position.y + _offsetYOutOfScreen, _panelTransform.position.z);
    _initialPosY = _panelTransform.position.y;
  }


  public IEnumerator DoDisplayPanel (List<PatternPackSO> availablePackList, PatternPackSO randomPackIfAny, Canvas referenceCanvas, float delay=0) {
    _randomPackIfAny = randomPackIfAny;
    // A selection or a choice left from an earlier display would be taken for this one's.
    SelectedPackItem = null;
    ChosenCollectionItem = null;

    if (delay > 0) {
      yield return new WaitForSeconds (delay);
    }
    
    this.gameObject.SetActive (true);

    _referenceCanvas = referenceCanvas;

    // A new list is built on each display, with one instantiated item per pack, once the items of
    // an earlier display are destroyed. An empty pack list gives no items, so only the random pick
    // can set a choice.
    if (_packItems != null) {
      foreach (PatternPackCollectionItemUIController packItem in _packItems) {
        Destroy (packItem.gameObject);
      }
    }
    _packItems = new List<PatternPackCollectionItemUIController> ();
    foreach (PatternPackSO pack in availablePackList) {

      // Instantiate
      GameObject instance = Instantiate (ScriptableObjectsManager.PrefabLibrary.PatternPackCollectionItemPrefab);
      // Passing false for worldPositionStays keeps the prefab's local layout under the collection
      // container.
      instance.transform.SetParent (_collectionTransform, false);

      // Setup
      PatternPackCollectionItemUIController packItemUIController = instance.GetComponent<PatternPackCollectionItemUIController> ();
      packItemUIController.Setup (new PatternPackCollectionItem (pack, true));
      // The lambda captures the local declared inside this iteration, so each preview button
      // reports its own controller.
      packItemUIController.PreviewButton.onClick.AddListener (
        () => OnPatternPackItemClick (packItemUIController)
      );
      _packItems.Add (packItemUIController);
    }

    // The select label stays in the disabled colour until the first selection switches it.
    _selectText.color = ScriptableObjectsManager.Settings.Color_DarkText_Disabled;

    // The 0.5 s fade is not awaited, so the coroutine ends with the 0.3 s slide while the backdrop
    // may still be fading in.
    _bgImage.DOFade (1f, 0.5f).SetEase (Ease.InExpo);
    yield return _panelTransform.DOMoveY(_initialPosY - _offsetYOutOfScreen, 0.3f).SetEase (Ease.OutExpo).WaitForCompletion ();
  }
  public IEnumerator DoHidePanel () {
    // The fold, fade and slide all run together for 0.3 s, and only the slide is awaited before
    // deactivation.
    _carrousel.FoldImages (0.3f);

    _bgImage.DOFade (0f, 0.3f).SetEase (Ease.OutExpo);
    yield return _panelTransform.DOMoveY (_initialPosY + _offsetYOutOfScreen, 0.3f).SetEase (Ease.InExpo).WaitForCompletion ();

    this.gameObject.SetActive (false);
  }

  public void OnPickSelectedPackClick () {
    if (SelectedPackItem != null) {
      ChosenCollectionItem = SelectedPackItem.PatternPackCollectionItem;
    } else {
      AlertNoPackSelected ();
    }
  }

  public void OnPickRandomPackClick () {
     // This item is built with false, while the listed items get true.
     ChosenCollectionItem = new PatternPackCollectionItem (_randomPackIfAny, false);
  }


  public void OnPatternPackItemClick (PatternPackCollectionItemUIController pack) {
    HandleInputChangeSelection (pack);
  }

  void HandleInputChangeSelection (PatternPackCollectionItemUIController packItem) {
    
    // Clicking the already selected item changes nothing. A different item clears the old one
    // before it is selected.
    if (SelectedPackItem != null) {
      if (SelectedPackItem != packItem) {
        ClearSelected ();
        SetSelected (packItem);
      }
    } else {
      _selectText.color = ScriptableObjectsManager.Settings.Color_DarkText;
      SetSelected (packItem);
    }    
  }

  void ClearSelected () {
    SelectedPackItem.SetSelected (false);
    SelectedPackItem = null;
  }

  void SetSelected (PatternPackCollectionItemUIController packItem) {
    SelectedPackItem = packItem;
    SelectedPackItem.SetSelected (true);

    _selectedPreviewImage.sprite = SelectedPackItem.PatternPackCollectionItem.PatternPack.PreviewSprite;

    PackTypeEnum packType =packItem.PatternPackCollectionItem.PatternPack.PackType;
    // WoodAndGold shows both markers, Wood or Gold shows one, and any other type shows neither.
    _woodImage.SetActive (packType == PackTypeEnum.Wood ||  packType == PackTypeEnum.WoodAndGold);
    _goldImage.SetActive (packType == PackTypeEnum.Gold ||  packType == PackTypeEnum.WoodAndGold);

    PatternPreviewMaterialHelper materialProvider = new PatternPreviewMaterialHelper (packItem.PatternPackCollectionItem.PatternPack.PreferredTheme, _referenceCanvas, 1f, false);

    // Each selection starts a new carrousel coroutine on this panel, with a material helper built
    // from the pack's preferred theme and the canvas stored by DoDisplayPanel.
    StartCoroutine(
      _carrousel.DoDisplayPack (packItem.PatternPackCollectionItem, materialProvider)
    );
  }

  void AlertNoPackSelected () {
    _selectDescriptionText.transform.DOKill (false);
    // The running punch is killed and the scale reset, so repeated alerts never start from an
    // already enlarged text.
    _selectDescriptionText.transform.localScale = Vector3.one;
    _selectDescriptionText.transform.DOPunchScale (new Vector3 (0.1f, 0.1f, 0.1f), 0.4f, 10, 1f);   
  }
}
