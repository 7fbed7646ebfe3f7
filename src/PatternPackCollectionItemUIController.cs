/*
 * Shows one pack in a collection. Setup stores the collection item and, unless the item is
 * mysterious, shows its preview sprite in full color. SetSelected animates a selection image in or
 * out.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PatternPackCollectionItemUIController : MonoBehaviour
{
    [SerializeField]
    private Image _previewImage;
    [SerializeField]
    private Button _previewButton;
    public Button PreviewButton { get { return _previewButton; } }
    [SerializeField]
    private Image _selectionImage;

    public PatternPackCollectionItem PatternPackCollectionItem { get; private set; }

    public void Setup(PatternPackCollectionItem pack)
    {
        this.PatternPackCollectionItem = pack;
        if (this.PatternPackCollectionItem.State != PatternPackCollectionItemState.Mysterious)
        {
            _previewImage.sprite = pack.PatternPack.PreviewSprite;
            _previewImage.color = Color.white;
        }
        else
        {
            // We do not setup the mysterious pack item here.
            // The PatternPackCollectionPanelUIController which calls this function
            // handles those cases in case different mysterious packs are on display.
            return;
        }
    }

    public void SetSelected(bool selected)
    {
        _selectionImage.transform.DOKill();
        if (selected)
        {
            // Killing first lets a quick toggle reverse the running tween; the selected width is
            // 1.3 times unit scale.
            _selectionImage.transform.DOScaleX(1.3f, 0.3f);
        }
        else
        {
            _selectionImage.transform.DOScaleX(0, 0.3f);
        }
    }
}
