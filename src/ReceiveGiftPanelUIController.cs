using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ReceiveGiftPanelUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;

    public event EventHandler<AnimateMenuPanelEventArgs> OnRequestAnimateMenuPanelEvent;

    public IVirtualMoneyFlowOrigin CurrentGiftPanelUIController { get; private set; }

    public IEnumerator DoDisplayPanel()
    {
        gameObject.SetActive(true);
        _panelTransform.localScale = Vector3.zero;
        yield return _panelTransform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
    }

    public void RequestAnimateMenuPanel(AnimateMenuPanelEventArgs e)
    {
        OnRequestAnimateMenuPanelEvent?.Invoke(this, e);
    }

    public void HidePanel()
    {
        gameObject.SetActive(false);
    }
}
