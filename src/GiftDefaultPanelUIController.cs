/*
 * Runs a gift pop-up that shows its parts one at a time, with an optional message panel below it.
 * DoOpenGift slides the panel in and waits for MoveNext after the ready alert, then unwraps. On
 * each later MoveNext it advances _currentPartIndex and calls MoveToNextGiftPart to swap the shown
 * part. Once the index passes the last part, both panels slide away and the object is disabled.
 * The two message-panel Y fields are set once in Awake and reused for every slide in and out.
 */
using DG.Tweening;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GiftDefaultPanelUIController : BaseGiftPanelUIController
{
    [SerializeField] protected Transform _msgPanelTransform;

    [SerializeField] private TextMeshProUGUI _msgText;

    /// <summary>
    /// Negative half of the screen height; on a 1920-pixel-tall screen it is -960.
    /// </summary>
    protected float _msgOffsetYOutOfScreen;
    /// <summary>
    /// Message panel Y after Awake has pushed it off screen. Sliding in targets this minus the
    /// offset, which is back up 960 in the example. Sliding out targets this plus the offset, a
    /// further 960 down.
    /// </summary>
    protected float _initialMsgPosY;

    [SerializeField] private Image _giftPartImage;
    [SerializeField] private TextMeshProUGUI _giftPartCountText;
    [SerializeField] private TextMeshProUGUI _giftPartNameText;
    [SerializeField] private TextMeshProUGUI _giftPartTipText;

    protected override void Awake()
    {
        base.Awake();

        // Read only here, so a later change of screen height does not change the slide distances.
        _msgOffsetYOutOfScreen = -(Screen.height / 2f);
        _msgPanelTransform.position = new Vector3(_msgPanelTransform.position.x, _msgPanelTransform.position.y + _msgOffsetYOutOfScreen, _msgPanelTransform.position.z);
        _initialMsgPosY = _msgPanelTransform.position.y;
    }

    /// <summary>
    /// Killing running tweens stops an unfinished shrink or grow from fighting the next one, and
    /// the scale reset gives the next tween a known start.
    /// </summary>
    private void StopAllAnimationsForGiftPart()
    {
        _giftPartImage.transform.DOKill();
        _giftPartImage.transform.localScale = Vector3.one;
    }

    private void SetupCurrentGiftPart()
    {
        IGiftPart currentPart = _currentGift.GiftParts[_currentPartIndex];
        _giftPartImage.sprite = currentPart.GetPreview();
        _giftPartCountText.text = string.Format("+ {0}", currentPart.Count);
        _giftPartNameText.text = currentPart.GetName();
        _giftPartTipText.text = currentPart.GetTip();
    }

    /// <summary>
    /// Expects the caller to have already advanced _currentPartIndex. The image shrinks over 0.15
    /// s, and the wait of the same length lets the sprite and texts change while it is hidden
    /// before it grows back. The menu-panel event is raised only when the part's args type is not
    /// NONE.
    /// </summary>
    private IEnumerator MoveToNextGiftPart()
    {
        DebugHelper.Log("MoveToNextGiftPart");
        IGiftPart currentPart = _currentGift.GiftParts[_currentPartIndex];
        StopAllAnimationsForGiftPart();

        _giftPartImage.transform.DOScale(0f, 0.15f).SetEase(Ease.Flash);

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

        // When the part has a message, the panel slides in and stays for 2.5 s before control
        // returns. With no message, the coroutine ends as soon as the grow starts.
        string partMessage = currentPart.GetMessage();
        if (!string.IsNullOrEmpty(partMessage))
        {
            _msgText.text = partMessage;

            yield return _msgPanelTransform.DOMoveY(_initialMsgPosY - _msgOffsetYOutOfScreen, 0.3f).SetEase(Ease.OutExpo).WaitForCompletion();

            yield return new WaitForSeconds(2.5f);
        }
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
        // Execution pauses here until MoveNext becomes true; clearing it just before keeps an
        // earlier true from skipping the wait.
        yield return new WaitWhile(() => !MoveNext);

        yield return StartCoroutine(DoUnwrap());

        // Part 0 is already shown after unwrapping, so its message is handled here:
        // MoveToNextGiftPart only runs for later parts.
        string firstPartMessage = _currentGift.GiftParts[_currentPartIndex].GetMessage();
        if (!string.IsNullOrEmpty(firstPartMessage))
        {
            _msgText.text = firstPartMessage;

            yield return _msgPanelTransform.DOMoveY(_initialMsgPosY - _msgOffsetYOutOfScreen, 0.3f).SetEase(Ease.OutExpo).WaitForCompletion();

            yield return new WaitForSeconds(2.5f);
        }

        bool shouldContinue = true;
        while (shouldContinue)
        {
            MoveNext = false;
            _isListeningToMoveNext = true;
            yield return new WaitWhile(() => !MoveNext);

            // With three parts, the taps after unwrapping move the index to 1, then 2, then 3; 3
            // equals Count and ends the loop.
            _currentPartIndex++;

            if (_currentPartIndex < _currentGift.GiftParts.Count)
            {
                // Not yielded, so the previous message slides out while the next part starts
                // animating.
                _msgPanelTransform.DOMoveY(_initialMsgPosY + _msgOffsetYOutOfScreen, 0.3f).SetEase(Ease.InExpo).WaitForCompletion();
                
                yield return StartCoroutine(MoveToNextGiftPart());

            }
            else
            {
                shouldContinue = false;
            }
        }

        // Also not yielded, so both panels leave together and only the main panel's slide is
        // awaited before deactivation.
        _msgPanelTransform.DOMoveY(_initialMsgPosY + _msgOffsetYOutOfScreen, 0.3f).SetEase(Ease.InExpo).WaitForCompletion();

        yield return _panelTransform.DOMoveY(_initialPosY + _offsetYOutOfScreen, 0.3f).SetEase(Ease.InExpo).WaitForCompletion();

        gameObject.SetActive(false);
    }

}
