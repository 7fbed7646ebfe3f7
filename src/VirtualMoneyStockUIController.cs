/*
 * One of the coin, wood and gold stock counters: shows the stock from the player's progress and
 * punches when it changes or a flow lands on it.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;

public class VirtualMoneyStockUIController : MonoBehaviour, IVirtualMoneyFlowDestination
{
    [SerializeField] private VirtualMoneyTypeEnum _virtualMoneyType;
    [SerializeField] private TextMeshProUGUI _valueText;

    public Vector3 FlowDestinationPosition => transform.position;

    private void Start()
    {
        RefreshView();
    }

    public void RefreshView()
    {
        var completion = UserDataManager.GameCompletion;
        _valueText.text = (_virtualMoneyType == VirtualMoneyTypeEnum.Wood ? completion.WoodStock : _virtualMoneyType == VirtualMoneyTypeEnum.Gold ? completion.GoldStock : completion.CoinStock).ToString();
    }

    public void AlertValueIsChanging(int addedValue)
    {
        transform.DOPunchScale(Vector3.one * 0.2f, 0.3f);
        RefreshView();
    }

    public void PlayFlowDestinationAnimation(int offsetValue, float duration)
    {
        transform.DOPunchScale(Vector3.one * 0.2f, duration);
        RefreshView();
    }
}
