/*
 * Runs a single-part pattern-pack gift pop-up. After a 1 s delay it darkens the background and
 * slides the panel in. It then waits for MoveNext and unwraps, and the message panel slides in and
 * stays for at least 2.5 s. A second MoveNext slides both panels out and disables the object. Only
 * part 0 is ever shown.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GiftPatternPackPanelUIController : BaseGiftPanelUIController
{
    [SerializeField] protected Image _darkenBGImage;
    [SerializeField] protected Transform _msgPanelTransform;

    protected float _msgOffsetYOutOfScreen;
    protected float _initialMsgPosY;

    [SerializeField] private Image _giftPartImage;
    [SerializeField] private TextMeshProUGUI _giftPartNameText;
    [SerializeField] private TextMeshProUGUI _giftPartTipText;

    protected override void Awake()
    {
        base.Awake();

        // Activates the message panel so it is in the hierarchy before being moved off screen.
        if (!_msgPanelTransform.gameObject.activeInHierarchy)
        {
            _msgPanelTransform.gameObject.SetActive(true);
        }
        _msgOffsetYOutOfScreen = -(Screen.height / 2f);
        _msgPanelTransform.position = new Vector3(_msgPanelTransform.position.x, _msgPanelTransform.position.y + _msgOffsetYOutOfScreen, _msgPanelTransform.position.z);
        _initialMsgPosY = _msgPanelTransform.position.y;


    }

    private void SetupCurrentGiftPart()
    {
        IGiftPart currentPart = _currentGift.GiftParts[_currentPartIndex];
        _giftPartImage.sprite = currentPart.GetPreview();
        _giftPartNameText.text = currentPart.GetName();
        _giftPartTipText.text = currentPart.GetTip();
    }

    public override IEnumerator DoOpenGift(IGift gift)
    {
        gameObject.SetActive(true);

        // Not yielded, so the fade runs alongside the panel's equally delayed slide below.
        _darkenBGImage.DOFade(0.7f, 0.5f).SetEase(Ease.OutExpo).SetDelay(1f);

        _currentGift = gift;
        _currentPartIndex = 0;
        SetupCurrentGiftPart();

        yield return _panelTransform.DOMoveY(_initialPosY - _offsetYOutOfScreen, 0.3f).SetEase(Ease.OutExpo).SetDelay(1f).WaitForCompletion();

        AlertIsReadyForUnwrap();
        MoveNext = false;
        _isListeningToMoveNext = true;
        yield return new WaitWhile(() => !MoveNext);

        yield return StartCoroutine(DoUnwrap());

        // The message panel slides in after every unwrap, without checking whether any message
        // text was set.
        yield return _msgPanelTransform.DOMoveY(_initialMsgPosY - _msgOffsetYOutOfScreen, 0.3f).SetEase(Ease.OutExpo).WaitForCompletion();

        yield return new WaitForSeconds(2.5f);

        MoveNext = false;
        _isListeningToMoveNext = true;
        yield return new WaitWhile(() => !MoveNext);

        // Not yielded, so the message panel slides out alongside the main panel.
        _msgPanelTransform.DOMoveY(_initialMsgPosY + _msgOffsetYOutOfScreen, 0.3f).SetEase(Ease.InExpo).WaitForCompletion();

        yield return _panelTransform.DOMoveY(_initialPosY + _offsetYOutOfScreen, 0.3f).SetEase(Ease.InExpo).WaitForCompletion();

        gameObject.SetActive(false);
    }
}
