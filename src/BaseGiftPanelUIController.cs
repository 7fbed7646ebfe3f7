/*
 * Base of the gift panels: parked below the screen on wake, it waits for a tap to move on,
 * unwraps the gift box and asks the menu to animate what the current gift part adds.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// As an IVirtualMoneyFlowOrigin, the panel can be the starting point of a money flow. It exposes
/// its position and a punch animation for when money leaves it.
/// </summary>
public abstract class BaseGiftPanelUIController : MonoBehaviour, IVirtualMoneyFlowOrigin
{
    [SerializeField] protected Transform _panelTransform;
    [SerializeField] protected Transform _giftBoxTransform;

    protected SoundManager _soundManager;
    /// <summary>
    /// The current gift and part index are both read by DoUnwrap. A subclass must set them before
    /// unwrapping, and the index must fall inside the gift's part list.
    /// </summary>
    protected IGift _currentGift;
    protected int _currentPartIndex;
    protected float _offsetYOutOfScreen;
    protected float _initialPosY;
    /// <summary>
    /// Subclasses raise this flag while waiting for a tap. OnGiftPanelClick only acts while it is
    /// true, then lowers it, so each tap advances one step only.
    /// </summary>
    protected bool _isListeningToMoveNext;

    /// <summary>
    /// MoveNext has a public setter so that the code waiting on it can reset it after reading it.
    /// </summary>
    public bool MoveNext { get; set; }

    public event EventHandler<AnimateMenuPanelEventArgs> OnRequestAnimateMenuPanelEvent;
    public event EventHandler OnReadyForUnwrapEvent;

    public Vector3 FlowOriginPosition => _panelTransform.position;

    protected virtual void Awake()
    {
        // If no "Global Controllers" object exists, _soundManager stays null, and DoUnwrap then
        // unwraps silently.
        GameObject globalControllers = GameObject.Find("Global Controllers");
        if (globalControllers != null)
        {
            _soundManager = globalControllers.GetComponent<SoundManager>();
        }

        // The offset is minus half the screen height. For example, on a 1920-pixel-high screen the
        // panel is moved down by 960.
        _offsetYOutOfScreen = -(Screen.height / 2f);
        _panelTransform.position = new Vector3(_panelTransform.position.x, _panelTransform.position.y + _offsetYOutOfScreen, _panelTransform.position.z);
        // The stored Y is the lowered, parked position, not where the panel sat in the scene.
        _initialPosY = _panelTransform.position.y;
    }

    protected virtual void OnEnable()
    {
        // Each gift opens with its box whole again, after an earlier unwrap shrank it away.
        if (_giftBoxTransform != null)
        {
            _giftBoxTransform.localScale = Vector3.one;
        }
    }

    /// <summary>
    /// Each subclass implements the whole opening sequence as a coroutine that the caller runs.
    /// </summary>
    public abstract IEnumerator DoOpenGift(IGift gift);

    public void OnGiftPanelClick()
    {
        if (_isListeningToMoveNext)
        {
            _isListeningToMoveNext = false;
            MoveNext = true;
        }
    }

    /// <summary>
    /// offsetValue is not used here. DOKill and the scale reset stop a second call from stacking
    /// its punch on a running one; the punch adds 10% of the scale.
    /// </summary>
    public void PlayFlowOriginAnimation(int offsetValue, float duration)
    {
        _panelTransform.DOKill();
        _panelTransform.localScale = Vector3.one;
        _panelTransform.DOPunchScale(Vector3.one * 0.1f, duration);
    }

    protected void AlertIsReadyForUnwrap()
    {
        OnReadyForUnwrapEvent?.Invoke(this, EventArgs.Empty);
    }

    protected IEnumerator DoUnwrap()
    {
        if (_soundManager != null)
        {
            _soundManager.PlayGiftSound();
        }

        if (_giftBoxTransform != null)
        {
            // The coroutine waits until the box has fully shrunk before asking for any menu
            // animation. Ease.InBack pulls the box out slightly before it collapses.
            yield return _giftBoxTransform.DOScale(0f, 0.3f).SetEase(Ease.InBack).WaitForCompletion();
        }

        // A gift with no parts unwraps without raising any menu animation.
        if (_currentGift.GiftParts.Count > 0)
        {
            AnimateMenuPanelEventArgs animateEventArgs = _currentGift.GiftParts[_currentPartIndex].GetAnimateMenuPanelEventArgs();
            // A part whose event args say None does not raise the event.
            if (animateEventArgs.AnimateMenuPanelType != AnimateMenuPanelEventArgsEnum.None)
            {
                RaiseOnRequestAnimateMenuPanelEvent(animateEventArgs);
            }
        }
    }

    protected void RaiseOnRequestAnimateMenuPanelEvent(AnimateMenuPanelEventArgs e)
    {
        OnRequestAnimateMenuPanelEvent?.Invoke(this, e);
    }
}
