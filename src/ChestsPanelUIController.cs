/*
 * The menu's wood and gold chests, found by money type and refreshed together.
 */
using UnityEngine;

public class ChestsPanelUIController : MonoBehaviour
{
    [SerializeField] private ChestUIController _woodChest;
    [SerializeField] private ChestUIController _goldChest;

    public ChestUIController Chest(VirtualMoneyTypeEnum virtualMoneyType)
    {
        return virtualMoneyType == VirtualMoneyTypeEnum.Wood ? _woodChest : _goldChest;
    }

    public void RefreshView()
    {
        _woodChest.RefreshView();
        _goldChest.RefreshView();
    }
}
