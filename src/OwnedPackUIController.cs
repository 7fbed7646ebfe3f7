/*
 * Shows one owned pack in a menu slot and animates it. SetOwnedPack stores the pack and shows its
 * preview. RefreshView dims the preview when the pack is already in the player's deck. The alert
 * methods punch or wobble the slot's transform, and each one first calls StopAlerting so tweens
 * never stack. DoSelect and DoClearSelection are coroutines that scale a selection panel in or out
 * horizontally.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class OwnedPackUIController : MonoBehaviour
{
    [SerializeField]
    private RectTransform _selectionPanel;
    [SerializeField]
    private Image _previewImage;
    [SerializeField]
    private Button _packButton;
    public Button PackButton { get { return _packButton; } }

    public PatternPackSO Pack { get; private set; }

    // STATE
    private bool _isSelected;

    // SETUP
    private void Start()
    {
        _isSelected = false;
        // Duration 0 collapses the selection panel horizontally at once, so it stays hidden until
        // DoSelect scales it back to 1.
        _selectionPanel.transform.DOScaleX(0, 0);
    }
    public void SetOwnedPack(PatternPackSO pack)
    {
        _previewImage.sprite = pack.PreviewSprite;
        _previewImage.gameObject.SetActive(true);
        this.Pack = pack;
        this.RefreshView();
    }

    public void RefreshView()
    {
        // A pack already placed in the deck is dimmed with the disabled text color; any other pack
        // shows at full white.
        bool packInDeck = UserDataManager.Deck.ContainsPack(Pack.ID);
        if (packInDeck)
        {
            _previewImage.SetColor(ScriptableObjectsManager.Settings.Color_DarkText_Disabled, 0.6f);
        }
        else
        {
            _previewImage.color = Color.white;
        }
    }

    // ANIMATIONS
    public void AlertHasJustBecomeOwned()
    {
        this.StopAlerting();
        // Three loops of a 0.4 s punch take about 1.2 s; on completion the transform is reset and
        // the dimming is recomputed.
        this.transform.DOPunchScale(new Vector3(0.25f, 0.25f, 0.25f), 0.4f, 10, 1).SetLoops(3).OnComplete(() =>
        {
            this.StopAlerting();
            this.RefreshView();
        });
    }

    public IEnumerator DoAlertNonSelectable()
    {
        this.StopAlerting();
        yield return this.transform.DOPunchScale(new Vector3(0.1f, 0.1f, 0.1f), 0.3f, 10, 1).WaitForCompletion();
    }
    public void AlertIfAvailableForSelection()
    {
        this.StopAlerting();
        bool unlocked = (Pack != null);
        // Only a slot that holds a pack not yet in the deck wobbles, and the loop (-1) runs until
        // StopAlerting kills it.
        bool packInDeck = unlocked && UserDataManager.Deck.ContainsPack(Pack.ID);
        if (unlocked && !packInDeck)
        {
            this.transform.DOPunchRotation(new Vector3(0, 0, 10), 0.14f, 0, 1).SetEase(Ease.InOutElastic).SetLoops(-1);
        }
    }

    public void StopAlerting()
    {
        this.transform.DOKill();
        this.transform.localRotation = Quaternion.Euler(Vector3.zero);
        this.transform.localScale = Vector3.one;
    }
    public IEnumerator DoSelect()
    {
        _selectionPanel.DOKill();
        _selectionPanel.gameObject.SetActive(true);
        yield return _selectionPanel.DOScaleX(1, 0.1f).WaitForCompletion();
        // _isSelected changes only after the 0.1 s animation completes, so stopping the coroutine
        // early leaves it as it was.
        _isSelected = true;
    }
    public IEnumerator DoClearSelection()
    {
        _selectionPanel.DOKill();
        yield return _selectionPanel.DOScaleX(0, 0.1f).WaitForCompletion();
        _selectionPanel.gameObject.SetActive(false);
        _isSelected = false;
    }
}
