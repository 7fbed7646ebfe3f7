/*
 * A shop buy button paid with virtual money: buys its purchase through the purchase controller and
 * shows its price, interactable until paid, with a paid mark.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopVirtualMoneyBuyButtonUIController : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private TextMeshProUGUI _priceText;
    [SerializeField] private GameObject _paidMark;
    [SerializeField] private VirtualMoneyPurchaseSO _virtualMoneyPurchase;

    private void Awake()
    {
        _button.onClick.AddListener(() => GameObject.Find("Global Controllers").GetComponent<PurchaseController>().OnVirtualMoneyBuyButtonClick(_virtualMoneyPurchase));
    }

    public void RefreshView(bool hasPaid, bool interactable = true)
    {
        _button.interactable = interactable && !hasPaid;
        _priceText.text = _virtualMoneyPurchase.Price.ToString();
        if (_paidMark != null)
        {
            _paidMark.SetActive(hasPaid);
        }
    }
}
