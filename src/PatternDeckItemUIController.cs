/*
 * Shows one deck slot whose state and pack ID are read live from UserDataManager.Deck.DeckItems at
 * the index given to Setup. The SetAs methods and the two forced alerts first write the new state
 * to that saved data and then update the image, so the view follows the data. Selection scales a
 * panel whose sprite depends on the state. The remaining methods run punch, wobble or bump tweens
 * on the image.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class PatternDeckItemUIController : MonoBehaviour
{
    [SerializeField]
    private Image _image;
    [SerializeField]
    private Button _button;

    [SerializeField]
    private RectTransform _selectionPanel;
    [SerializeField]
    private Image _selectionImage;

    // State
    private bool _isSelected;

    // Setup
    public int SavedDeckItemIndex { get; private set; }

    // Shortcuts
    public DeckItemStateEnum State { get { return UserDataManager.Deck.DeckItems[SavedDeckItemIndex].State; } }

    /// <summary>
    /// Both this and State index the saved deck, so Setup must run before either is read.
    /// </summary>
    public string PatternPackID { get { return UserDataManager.Deck.DeckItems[SavedDeckItemIndex].PatternPackID; } }

    /// <summary>
    /// Setup must come first, because it stores the index every other member uses to find the saved
    /// slot.
    /// </summary>
    public void Setup(int savedDeckitemIndex)
    {
        SavedDeckItemIndex = savedDeckitemIndex;
        this.RefreshView();
    }
    public void SetAsRandom()
    {
        UserDataManager.Deck.DeckItems[SavedDeckItemIndex].SetAsRandom();
        this.RefreshView();
    }

    public void SetAsEmpty()
    {
        UserDataManager.Deck.DeckItems[SavedDeckItemIndex].SetAsEmpty();
        this.RefreshView();
    }

    public void SetAsPacked(string patternPackID)
    {
        UserDataManager.Deck.DeckItems[SavedDeckItemIndex].SetAsPacked(patternPackID);
        this.RefreshView();
    }

    public void RefreshView()
    {
        // Each of the four states picks a sprite; a Packed slot looks up its pack's preview by ID.
        switch (State)
        {
            case DeckItemStateEnum.Locked:
                _image.sprite = ScriptableObjectsManager.SpriteLibrary.PatternDeckItem_Locked;
                break;

            case DeckItemStateEnum.Empty:
                _image.sprite = ScriptableObjectsManager.SpriteLibrary.PatternDeckItem_Empty;
                break;

            case DeckItemStateEnum.Packed:
                _image.sprite = ScriptableObjectsManager.PatternPackLibrary.Get(UserDataManager.Deck.DeckItems[SavedDeckItemIndex].PatternPackID).PreviewSprite;
                break;

            case DeckItemStateEnum.Randomized:
                _image.sprite = ScriptableObjectsManager.SpriteLibrary.PatternDeckItem_Randomized;
                break;
        }
    }

    public IEnumerator DoSelect()
    {
        _selectionPanel.DOKill();
        _selectionPanel.gameObject.SetActive(true);
        // An Empty slot offers to randomize, and a Packed or Randomized slot offers removal; a
        // Locked slot keeps whatever selection sprite it already had.
        if (UserDataManager.Deck.DeckItems[SavedDeckItemIndex].State == DeckItemStateEnum.Empty)
        {
            _selectionImage.sprite = ScriptableObjectsManager.SpriteLibrary.PatternDeckItem_SelectionRandomize;
        }
        else if (UserDataManager.Deck.DeckItems[SavedDeckItemIndex].State == DeckItemStateEnum.Packed || UserDataManager.Deck.DeckItems[SavedDeckItemIndex].State == DeckItemStateEnum.Randomized)
        {
            _selectionImage.sprite = ScriptableObjectsManager.SpriteLibrary.PatternDeckItem_SelectionRemove;
        }
        // _isSelected is set only once the 0.2 s scale-in completes.
        yield return _selectionPanel.DOScaleX(1, 0.2f).WaitForCompletion();
        _isSelected = true;
    }

    public IEnumerator DoClearSelection()
    {
        _selectionPanel.DOKill();
        yield return _selectionPanel.DOScaleX(0, 0.2f).WaitForCompletion();
        _selectionPanel.gameObject.SetActive(false);
        _isSelected = false;
    }

    public IEnumerator DoAlertNonSelectable()
    {
        // Bump is not awaited, so this coroutine ends a frame later while the 0.4 s punch keeps
        // running.
        this.Bump();
        yield return null;
    }

    public IEnumerator DoAlertIsUnlocking()
    {
        // The saved state changes before any animation, so the data is already Empty even if the
        // coroutine is stopped.
        UserDataManager.Deck.DeckItems[SavedDeckItemIndex].SetAsEmpty();

        _image.transform.DOKill();
        _image.transform.localScale = Vector3.one;
        // The first punch still shows the old sprite; the swap happens between the two 0.6 s
        // punches, which take 1.2 s in all.
        yield return _image.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.6f, 10, 1).WaitForCompletion();

        _image.sprite = ScriptableObjectsManager.SpriteLibrary.PatternDeckItem_Empty;
        yield return _image.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.6f, 10, 1).WaitForCompletion();
    }

    public IEnumerator DoAlertForcePatternPack(string packID)
    {
        // Same two-punch sequence as unlocking, with the pack's preview sprite revealed in the
        // middle.
        UserDataManager.Deck.DeckItems[SavedDeckItemIndex].SetAsPacked(packID);

        _image.transform.DOKill();
        _image.transform.localScale = Vector3.one;
        yield return _image.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.6f, 10, 1).WaitForCompletion();

        _image.sprite = ScriptableObjectsManager.PatternPackLibrary.Get(packID).PreviewSprite;
        yield return _image.transform.DOPunchScale(new Vector3(0.3f, 0.3f, 0.3f), 0.6f, 10, 1).WaitForCompletion();
    }

    public void AlertIfAvailableForSelection()
    {
        _image.transform.DOKill();
        _image.transform.localRotation = Quaternion.Euler(Vector3.zero);
        // Every slot that is not Locked wobbles, Packed and Randomized ones included, until
        // StopAlerting or another tween kills it.
        bool unlocked = State != DeckItemStateEnum.Locked;
        if (unlocked)
        {
            _image.transform.DOPunchRotation(new Vector3(0, 0, 10), 0.14f, 0, 1).SetEase(Ease.InOutElastic).SetLoops(-1);
        }
    }

    public void StopAlerting()
    {
        _image.transform.DOKill();
        _image.transform.localRotation = Quaternion.Euler(Vector3.zero);
        _image.transform.localScale = Vector3.one;
    }
    #region Animations
    private void Bump()
    {
        // Killing the tween and resetting the scale first keeps repeated bumps from compounding.
        _image.transform.DOKill();
        _image.transform.localScale = Vector3.one;
        _image.transform.DOPunchScale(new Vector3(0.2f, 0.2f, 0.2f), 0.4f, 10, 1);
    }

    #endregion
}
