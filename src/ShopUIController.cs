/*
 * The shop panel: opens with a filter that picks the sections shown, punches on a purchase and
 * toasts when coins are short.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;

public class ShopUIController : MonoBehaviour
{
    [SerializeField] private Transform _panelTransform;
    [SerializeField] private GameObject _coinsSection;
    [SerializeField] private GameObject _skippersSection;
    [SerializeField] private GameObject _boostersSection;
    [SerializeField] private GameObject _otherItemsSection;

    public ShopFilterEnum Filter { get; private set; }

    public IEnumerator DoDisplayPanel(ShopFilterEnum filter)
    {
        Filter = filter;
        _coinsSection.SetActive(filter == ShopFilterEnum.NoFilter || filter == ShopFilterEnum.CoinsOnly);
        _skippersSection.SetActive(filter == ShopFilterEnum.NoFilter || filter == ShopFilterEnum.SkippersOnly);
        _boostersSection.SetActive(filter == ShopFilterEnum.NoFilter || filter == ShopFilterEnum.Boosters);
        _otherItemsSection.SetActive(filter == ShopFilterEnum.NoFilter);
        gameObject.SetActive(true);
        _panelTransform.localScale = Vector3.zero;
        yield return _panelTransform.DOScale(1f, 0.3f).SetEase(Ease.OutBack).WaitForCompletion();
    }

    public void HidePanel()
    {
        gameObject.SetActive(false);
    }

    // The shop stays open after a purchase; the purchase controller closes it when its filter says so.
    public void PurchaseController_OnProductPurchased(UnityEngine.Purchasing.Product product)
    {
        _panelTransform.DOPunchScale(Vector3.one * 0.05f, 0.3f);
    }

    public void PurchaseController_OnVirtualMoneyItemPurchased(VirtualMoneyPurchaseSO virtualMoneyPurchase)
    {
        _panelTransform.DOPunchScale(Vector3.one * 0.05f, 0.3f);
    }

    public void PurchaseController_OnVirtualMoneyItemPurchaseFailed(VirtualMoneyPurchaseSO virtualMoneyPurchase)
    {
        GameObject.Find("Global Controllers").GetComponent<MessageBoxUIController>().Toast(I2.Loc.ScriptLocalization.desc.refuse_buy_notenoughcoin, ToastTypeEnum.NonBlocking, ToastPositionEnum.Top, 0f, 3.2f);
    }
}
