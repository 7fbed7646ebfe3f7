/*
 * A shop buy button for one of several purchases of an item: its index, and interactable until
 * paid, with a paid mark.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopMultiVirtualMoneyBuyButtonUIController : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private TextMeshProUGUI _priceText;
    [SerializeField] private GameObject _paidMark;

    public int PurchaseIndex { get; private set; }

    public void SetPurchaseIndex(int purchaseIndex)
    {
        PurchaseIndex = purchaseIndex;
    }

    public void RefreshView(bool hasPaid, bool interactable = true)
    {
        _button.interactable = interactable && !hasPaid;
        if (_paidMark != null)
        {
            _paidMark.SetActive(hasPaid);
        }
    }
}
