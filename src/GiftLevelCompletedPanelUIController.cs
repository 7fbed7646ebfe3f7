/*
 * Runs a level-completed gift pop-up that shows part 0 in a slot image and each later part in a
 * separate image with a count. DoOpenGift slides the panel in, waits for MoveNext and unwraps.
 * After that, each MoveNext advances _currentPartIndex and MoveToNextGiftPart swaps the shown
 * part. When the index reaches the part count, the panel slides out and the object is disabled.
 */
using DG.Tweening;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GiftLevelCompletedPanelUIController : BaseGiftPanelUIController
{
    [SerializeField] private Image _slotPartImage;
    [SerializeField] private Image _giftPartImage;
    [SerializeField] private TextMeshProUGUI _giftPartCountText;
    [SerializeField] private TextMeshProUGUI _giftPartNameText;
    [SerializeField] private TextMeshProUGUI _giftPartTipText;

    /// <summary>
    /// Both the image and the count are tweened for every part, so both are killed and reset to
    /// full scale.
    /// </summary>
    private void StopAllAnimationsForGiftPart()
    {
        _giftPartImage.transform.DOKill();
        _giftPartImage.transform.localScale = Vector3.one;

        _giftPartCountText.transform.DOKill();
        _giftPartCountText.transform.localScale = Vector3.one;
    }

    /// <summary>
    /// Fills only the slot image plus the name and tip, the slot back at full scale after an earlier
    /// gift shrank it away. The gift image and count text stay untouched until a later part is
    /// shown.
    /// </summary>
    private void SetupNewSlotGiftPart()
    {
        IGiftPart currentPart = _currentGift.GiftParts[_currentPartIndex];
        _slotPartImage.transform.localScale = Vector3.one;
        _slotPartImage.sprite = currentPart.GetPreview();
        _giftPartNameText.text = currentPart.GetName();
        _giftPartTipText.text = currentPart.GetTip();
    }

    private IEnumerator MoveToNextGiftPart()
    {
        IGiftPart currentPart = _currentGift.GiftParts[_currentPartIndex];
        StopAllAnimationsForGiftPart();

        // At index 1 the slot that held part 0 shrinks away, and the gift image and count, reset
        // to full scale just before, take the new part. From index 2 on, the image and count
        // shrink and regrow around each swap.
        if (_currentPartIndex == 1)
        {
            _slotPartImage.transform.DOScale(0f, 0.15f).SetEase(Ease.Flash);
        }
        else
        {
            _giftPartImage.transform.DOScale(0f, 0.15f).SetEase(Ease.Flash);
            _giftPartCountText.transform.DOScale(0f, 0.15f).SetEase(Ease.Flash);
        }

        // Matches the 0.15 s shrink, so the sprite and texts change while they are hidden.
        yield return new WaitForSeconds(0.15f);

        _soundManager.PlayGiftSound();

        AnimateMenuPanelEventArgs animateEventArgs = _currentGift.GiftParts[_currentPartIndex].GetAnimateMenuPanelEventArgs();
        if (animateEventArgs.AnimateMenuPanelType != AnimateMenuPanelEventArgsEnum.None)
        {
            RaiseOnRequestAnimateMenuPanelEvent(animateEventArgs);
        }

        _giftPartImage.sprite = currentPart.GetPreview();
        _giftPartCountText.text = string.Format("+ {0}", currentPart.Count);
        _giftPartNameText.text = currentPart.GetName();
        _giftPartTipText.text = currentPart.GetTip();

        _giftPartImage.transform.DOScale(1f, 0.15f).SetEase(Ease.InCirc);
        _giftPartCountText.transform.DOScale(1f, 0.15f).SetEase(Ease.InCirc);
    }

    public override IEnumerator DoOpenGift(IGift gift)
    {
        DebugHelper.Log("DoOpenGift");
        gameObject.SetActive(true);

        _currentGift = gift;
        _currentPartIndex = 0;
        SetupNewSlotGiftPart();

        yield return _panelTransform.DOMoveY(_initialPosY - _offsetYOutOfScreen, 0.3f).SetEase(Ease.OutExpo).WaitForCompletion();

        AlertIsReadyForUnwrap();
        MoveNext = false;
        _isListeningToMoveNext = true;
        yield return new WaitWhile(() => !MoveNext);

        yield return StartCoroutine(DoUnwrap());

        bool shouldContinue = true;
        while (shouldContinue)
        {
            MoveNext = false;
            _isListeningToMoveNext = true;
            yield return new WaitWhile(() => !MoveNext);

            _currentPartIndex++;

            // With two parts, the first tap after unwrapping shows part 1 and the second tap ends
            // the loop.
            if (_currentPartIndex < _currentGift.GiftParts.Count)
            {
                yield return StartCoroutine(MoveToNextGiftPart());

            }
            else
            {
                shouldContinue = false;
            }
        }

        yield return _panelTransform.DOMoveY(_initialPosY + _offsetYOutOfScreen, 0.3f).SetEase(Ease.InExpo).WaitForCompletion();

        gameObject.SetActive(false);
    }
}
