/*
 * Shows one modal message box and one toast notice at a time on a shared canvas, animating both
 * with DOTween. Show fades in the background and scales the panel up. Hide reverses that, and once
 * the scale-down ends it turns the canvas off (unless a toast is on it), clears the displayed flag
 * and raises OnCloseEvent.
 * Toast runs a coroutine that moves the toast through Hidden, Toasting, Toasted and Hiding, either
 * sliding it from the top or bottom edge or scaling it from the center. ResetToast restores a
 * neutral layout for the next toast, and Cleanup stops the running toast and tweens and forces
 * everything hidden at once.
 */
using DG.Tweening;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MessageBoxUIController : MonoBehaviour, IGlobalComponent
{
    /// <summary>
    /// Lifecycle of the single toast: DoToast only starts from Hidden, HideToast only acts from
    /// Toasted, and ResetToast is the only step back to Hidden.
    /// </summary>
    public enum ToastStateEnum
    {
        Hidden,
        Toasting,
        Toasted,
        Hiding
    }

    [SerializeField] private GameObject _canvas;
    [SerializeField] private Image _backgroundImage;

    [SerializeField] private GameObject _messageBoxPanel;
    [SerializeField] private TextMeshProUGUI _messageBoxTitle;
    [SerializeField] private TextMeshProUGUI _messageBoxDescription;

    [SerializeField] private GameObject _toastPanel;
    [SerializeField] private RectTransform _toastInnerPanelRectTransform;
    [SerializeField] private GameObject _toastDiscardButton;
    [SerializeField] private TextMeshProUGUI _toastDescription;

    /// <summary>
    /// Set by Show and cleared only when Hide's scale-down completes or Cleanup runs, so a Show
    /// during the closing animation is still refused.
    /// </summary>
    private bool _isMessageBoxDisplayed = false;
    /// <summary>
    /// Raised from inside Hide's tween completion, after the panel (and the canvas, unless a toast
    /// is on it) is already off, so handlers see the box fully closed.
    /// </summary>
    public event EventHandler OnCloseEvent;

    private ToastStateEnum _toastState;
    private ToastPositionEnum _toastPosition;

    private SoundManager _soundManager;

    void Awake()
    {
        // Taken from this same GameObject; Show skips sounds when it is missing, but DoToast calls
        // it without a check, so toasts need the component present.
        _soundManager = this.GetComponent<SoundManager>();

        // Both the message box and the toast turn the canvas back on themselves when they appear.
        _canvas.SetActive(false);
        _toastState = ToastStateEnum.Hidden;
    }

    public void Show(string title, string description)
    {
        if (_isMessageBoxDisplayed == true)
        {
            DebugHelper.LogWarning($"Messagebox was not displayed because another one is already displayed. Title was : {title}. Description was : {description}", null);
            return;
        }

        _messageBoxTitle.text = title;
        _messageBoxDescription.text = description;

        _isMessageBoxDisplayed = true;
        _messageBoxPanel.SetActive(true);

        // Background starts transparent
        _backgroundImage.enabled = true;
        // Killing first stops a running fade-out from Hide, so it cannot compete with this fade to
        // full opacity over 0.6 s.
        _backgroundImage.DOKill();
        _backgroundImage.DOFade(1, 0.6f);

        // Cross starts small
        _messageBoxPanel.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);

        // Canvas goes on
        _canvas.SetActive(true);

        // Cross scale up
        _messageBoxPanel.transform.DOKill();
        // DOKill above also cancels a pending Hide scale-down, and a killed tween does not fire
        // its OnComplete, so the canvas is not switched off under the new box; the panel then
        // grows from 0.5 to 1 in 0.2 s.
        _messageBoxPanel.transform.DOScale(1, 0.2f).SetEase(Ease.OutCirc);

        if(_soundManager != null)
        {
            _soundManager.PlayToastAppearSound();
        }
    }

    public void Hide()
    {
        // Background goes transparent
        _backgroundImage.DOKill();
        _backgroundImage.DOFade(0f, 0.2f);

        // Cross scale down
        _messageBoxPanel.transform.DOKill();
        // Background fade and scale-down run side by side for 0.2 s; the state reset waits for the
        // scale to reach 0.
        _messageBoxPanel.transform.DOScale(0, 0.2f).OnComplete(() =>
        {
            _canvas.SetActive(_toastState != ToastStateEnum.Hidden);
            _messageBoxPanel.SetActive(false);
            _isMessageBoxDisplayed = false;

            if (OnCloseEvent != null)
            {
                OnCloseEvent(this, new EventArgs());
            }
        });
    }

    /// <summary>
    /// Returns at once; the work runs as a coroutine on this component, so it stops if this
    /// GameObject is deactivated or destroyed.
    /// </summary>
    public void Toast(string message, ToastTypeEnum type = ToastTypeEnum.NonBlocking, ToastPositionEnum position = ToastPositionEnum.Top, float delay = 0f, float duration = 2.4f)
    {
        StartCoroutine(DoToast(message, type, position, delay, duration));
    }

    IEnumerator DoToast(string message, ToastTypeEnum type = ToastTypeEnum.NonBlocking, ToastPositionEnum position = ToastPositionEnum.Top, float delay = 0f, float duration = 2.4f)
    {
        // A toast requested while another is in any non-Hidden state is logged and dropped, not
        // queued.
        if (_toastState != ToastStateEnum.Hidden)
        {
            DebugHelper.LogWarning($"Toast was not displayed because another one is already displayed. Message was : {message}", null);
            yield break;
        }

        // Set before the delay, so a toast requested meanwhile or in the same frame is refused.
        _toastState = ToastStateEnum.Toasting;

        yield return new WaitForSeconds(delay);

        _toastPosition = position;

        // Toasts appear without the background image that the message box fades in, unless a box
        // is shown under them.
        _backgroundImage.enabled = _isMessageBoxDisplayed;
        _canvas.SetActive(true);
        _toastDescription.text = message;

        yield return new WaitForEndOfFrame(); // Lets Layout component update values properly

        float maxToastingAnimationDuration = 0.2f;

        if (_toastPosition == ToastPositionEnum.Center) // CENTER
        {
            _toastPanel.transform.DOKill();
            _toastPanel.transform.localScale = new Vector3(0, 0, 0);
            _toastPanel.SetActive(true);
            _toastPanel.transform.DOScale(1, maxToastingAnimationDuration);
        }
        else if (_toastPosition == ToastPositionEnum.Top) // TOP
        {
            // Top: anchor and pivot at top-center, start one toast height above that edge (a
            // 200-high toast starts at y = 200), then slide down below the top inset of the safe
            // area in 0.2 s.
            _toastInnerPanelRectTransform.anchorMin = new Vector2(0.5f, 1);
            _toastInnerPanelRectTransform.anchorMax = new Vector2(0.5f, 1);
            _toastInnerPanelRectTransform.pivot = new Vector2(0.5f, 1);

            _toastPanel.SetActive(true);

            _toastInnerPanelRectTransform.anchoredPosition = new Vector2(0, _toastInnerPanelRectTransform.sizeDelta.y);
            _toastInnerPanelRectTransform.DOAnchorPosY(Screen.safeArea.yMax - Screen.height, maxToastingAnimationDuration);
        }
        else if (_toastPosition == ToastPositionEnum.Bottom) // BOTTOM
        {
            // Bottom mirrors Top: start one height below the bottom edge and slide up to y = 0.
            _toastInnerPanelRectTransform.anchorMin = new Vector2(0.5f, 0);
            _toastInnerPanelRectTransform.anchorMax = new Vector2(0.5f, 0);
            _toastInnerPanelRectTransform.pivot = new Vector2(0.5f, 0);

            _toastPanel.SetActive(true);

            _toastInnerPanelRectTransform.anchoredPosition = new Vector2(0, -_toastInnerPanelRectTransform.sizeDelta.y);
            _toastInnerPanelRectTransform.DOAnchorPosY(0, maxToastingAnimationDuration);
        }

        // The discard button shows only for Blocking toasts; those get no automatic hide below and
        // stay Toasted.
        _toastDiscardButton.SetActive(type == ToastTypeEnum.Blocking);

        _soundManager.PlayToastAppearSound();

        // Toasted is set only after the entry animation, so a HideToast during the slide-in is
        // ignored.
        yield return new WaitForSeconds(maxToastingAnimationDuration);

        _toastState = ToastStateEnum.Toasted;

        // A non-blocking toast stays fully shown for duration seconds (2.4 by default), then takes
        // 0.2 s more to leave.
        if (type == ToastTypeEnum.NonBlocking)
        {
            yield return new WaitForSeconds(duration);

            HideToast();
        }
    }

    /// <summary>
    /// Undoes the anchors, pivot, scale and position set by any of the three toast positions, so
    /// the next toast starts from centered defaults; it also turns the shared canvas off unless a
    /// message box is shown on it.
    /// </summary>
    void ResetToast()
    {
        _canvas.SetActive(_isMessageBoxDisplayed);
        _toastPanel.SetActive(false);
        _toastDescription.text = string.Empty;

        _toastPanel.transform.localScale = Vector3.one;
        _toastInnerPanelRectTransform.anchorMin = new Vector2(0.5f, 0.5f);
        _toastInnerPanelRectTransform.anchorMax = new Vector2(0.5f, 0.5f);
        _toastInnerPanelRectTransform.pivot = new Vector2(0.5f, 0.5f);
        _toastInnerPanelRectTransform.anchoredPosition = Vector2.zero;

        _toastState = ToastStateEnum.Hidden;
    }

    /// <summary>
    /// Does nothing unless the state is Toasted, so it cannot cut short the entry or run twice;
    /// while Hiding, new toasts are still refused until ResetToast finishes the exit tween.
    /// </summary>
    void HideToast()
    {
        if (_toastState == ToastStateEnum.Toasted)
        {
            _toastState = ToastStateEnum.Hiding;

            if (_toastPosition == ToastPositionEnum.Center) // CENTER
            {
                _toastPanel.transform.DOKill();
                _toastPanel.transform.DOScale(0, 0.2f).OnComplete(() =>
                {
                    ResetToast();
                });
            }
            else if (_toastPosition == ToastPositionEnum.Top) // TOP
            {
                _toastInnerPanelRectTransform.DOAnchorPosY(_toastInnerPanelRectTransform.sizeDelta.y, 0.2f).OnComplete(() =>
                {
                    ResetToast();
                });
            }
            else if (_toastPosition == ToastPositionEnum.Bottom) // BOTTOM
            {
                _toastInnerPanelRectTransform.DOAnchorPosY(-_toastInnerPanelRectTransform.sizeDelta.y, 0.2f).OnComplete(() =>
                {
                    ResetToast();
                });
            }
        }
    }

    /// <summary>
    /// Resets the toast and message box immediately, without animation and without raising
    /// OnCloseEvent.
    /// </summary>
    public void Cleanup()
    {
        StopAllCoroutines();
        _backgroundImage.DOKill();
        _messageBoxPanel.transform.DOKill();
        _toastPanel.transform.DOKill();
        _toastInnerPanelRectTransform.DOKill();

        _canvas.SetActive(false);

        _isMessageBoxDisplayed = false;

        ResetToast();

        _messageBoxPanel.SetActive(false);
    }
}
