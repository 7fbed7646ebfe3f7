/*
 * A shop buy button paid with virtual money: interactable until paid, with a paid mark.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ShopVirtualMoneyBuyButtonUIController : MonoBehaviour
{
    [SerializeField] private Button _button;
    [SerializeField] private TextMeshProUGUI _priceText;
    [SerializeField] private GameObject _paidMark;

    public void RefreshView(bool hasPaid, bool interactable = true)
    {
        _button.interactable = interactable && !hasPaid;
        if (_paidMark != null)
        {
            _paidMark.SetActive(hasPaid);
        }
    }
}
