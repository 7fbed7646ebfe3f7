/*
 * A shop buy button for one of several purchases of an item: buys the one at its index through the
 * purchase controller and shows its price, interactable until paid, with a paid mark.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopMultiVirtualMoneyBuyButtonUIController : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private TextMeshProUGUI _priceText;
    [SerializeField] private GameObject _paidMark;
    [SerializeField] private List<VirtualMoneyPurchaseSO> _virtualMoneyPurchases;

    public int PurchaseIndex { get; private set; }

    // The purchase at the index; past the last one, the last one again.
    private VirtualMoneyPurchaseSO VirtualMoneyPurchase => _virtualMoneyPurchases[Mathf.Min(PurchaseIndex, _virtualMoneyPurchases.Count - 1)];

    private void Awake()
    {
        _button.onClick.AddListener(() => GameObject.Find("Global Controllers").GetComponent<PurchaseController>().OnVirtualMoneyBuyButtonClick(VirtualMoneyPurchase));
    }

    public void SetPurchaseIndex(int purchaseIndex)
    {
        PurchaseIndex = purchaseIndex;
    }

    public void RefreshView(bool hasPaid, bool interactable = true)
    {
        _button.interactable = interactable && !hasPaid;
        _priceText.text = VirtualMoneyPurchase.Price.ToString();
        if (_paidMark != null)
        {
            _paidMark.SetActive(hasPaid);
        }
    }
}
