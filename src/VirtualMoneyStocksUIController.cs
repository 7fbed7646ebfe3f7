/*
 * The coin, wood and gold stock counters, found by money type and refreshed together.
 */
using UnityEngine;

/// <summary>
/// Maps each money type to one of three counters and passes refreshes and change alerts on to them.
/// RefreshView refreshes all three counters, while AlertValueIsChanging reaches only the counter of
/// the given type.
/// </summary>
public class VirtualMoneyStocksUIController : MonoBehaviour
{
    [SerializeField] private VirtualMoneyStockUIController _coinStock;
    [SerializeField] private VirtualMoneyStockUIController _woodStock;
    [SerializeField] private VirtualMoneyStockUIController _goldStock;

    public VirtualMoneyStockUIController VirtualMoneyStock(VirtualMoneyTypeEnum virtualMoneyType)
    {
        switch (virtualMoneyType)
        {
            case VirtualMoneyTypeEnum.Wood:
                return _woodStock;
            case VirtualMoneyTypeEnum.Gold:
                return _goldStock;
            // Coin, and any value that is neither Wood nor Gold, falls back to the coin counter.
            default:
                return _coinStock;
        }
    }

    public void RefreshView()
    {
        _coinStock.RefreshView();
        _woodStock.RefreshView();
        _goldStock.RefreshView();
    }

    public void AlertValueIsChanging(VirtualMoneyTypeEnum virtualMoneyType, int addedValue)
    {
        VirtualMoneyStock(virtualMoneyType).AlertValueIsChanging(addedValue);
    }
}
