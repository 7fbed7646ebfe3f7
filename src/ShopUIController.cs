using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;

    public ShopFilterEnum Filter { get; private set; }

    public IEnumerator DoDisplayPanel(ShopFilterEnum filter)
    {
        Filter = filter;
        gameObject.SetActive(true);
        _panelTransform.localScale = Vector3.zero;
        yield return _panelTransform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
    }

    public void HidePanel()
    {
        gameObject.SetActive(false);
    }

    public void PurchaseController_OnProductPurchased(UnityEngine.Purchasing.Product product)
    {
        HidePanel();
    }

    public void PurchaseController_OnVirtualMoneyItemPurchased(VirtualMoneyPurchaseSO virtualMoneyPurchase)
    {
        HidePanel();
    }

    public void PurchaseController_OnVirtualMoneyItemPurchaseFailed(VirtualMoneyPurchaseSO virtualMoneyPurchase)
    {
    }
}
