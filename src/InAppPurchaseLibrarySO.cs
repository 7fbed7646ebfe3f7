/*
 * Store products the game refers to by name.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "InAppPurchaseLibrarySO", menuName = "In App Purchase Library SO")]
public class InAppPurchaseLibrarySO : ScriptableObject
{
    /// <summary>
    /// Each product is an asset assigned in the inspector, and any slot may be left empty.
    /// </summary>
    [SerializeField] private InAppPurchaseSO _increaseSkipperStockSize_1;
    [SerializeField] private InAppPurchaseSO _increaseSkipperStockSize_2;
    [SerializeField] private InAppPurchaseSO _unlimitedFlipToken_ForXHours;
    [SerializeField] private InAppPurchaseSO _unlimitedFlipToken_Forever;
    [SerializeField] private InAppPurchaseSO _unlimitedTimeToken_ForXHours;
    [SerializeField] private InAppPurchaseSO _unlimitedTimeToken_Forever;
    [SerializeField] private InAppPurchaseSO _unlockNextSlot;
    /// <summary>
    /// Any number of coin packs, initialised so an asset without packs yields an empty list rather
    /// than null.
    /// </summary>
    [SerializeField] private List<InAppPurchaseSO> _coinPacks = new List<InAppPurchaseSO>();

    /// <summary>
    /// The named products and the coin packs that are not obsolete.
    /// </summary>
    public List<InAppPurchaseSO> GetAllValidIAPs()
    {
        // Named products come first in this fixed order, then the coin packs in list order.
        var iaps = new List<InAppPurchaseSO> { _increaseSkipperStockSize_1, _increaseSkipperStockSize_2, _unlimitedFlipToken_ForXHours, _unlimitedFlipToken_Forever, _unlimitedTimeToken_ForXHours, _unlimitedTimeToken_Forever, _unlockNextSlot };
        iaps.AddRange(_coinPacks);
        // FindAll drops unassigned slots and obsolete products. Because e is typed as a Unity
        // object, the null check uses Unity's overloaded comparison.
        return iaps.FindAll(e => e != null && !e.IsObsolete);
    }

    /// <summary>
    /// The named properties return the assigned asset even when it is obsolete or unassigned. Only
    /// GetAllValidIAPs filters.
    /// </summary>
    public InAppPurchaseSO IncreaseSkipperStockSize_1 { get { return _increaseSkipperStockSize_1; } }
    public InAppPurchaseSO IncreaseSkipperStockSize_2 { get { return _increaseSkipperStockSize_2; } }
    public InAppPurchaseSO UnlimitedFlipToken_ForXHours { get { return _unlimitedFlipToken_ForXHours; } }
    public InAppPurchaseSO UnlimitedFlipToken_Forever { get { return _unlimitedFlipToken_Forever; } }
    public InAppPurchaseSO UnlimitedTimeToken_ForXHours { get { return _unlimitedTimeToken_ForXHours; } }
    public InAppPurchaseSO UnlimitedTimeToken_Forever { get { return _unlimitedTimeToken_Forever; } }
    public InAppPurchaseSO UnlockNextSlot { get { return _unlockNextSlot; } }
}
