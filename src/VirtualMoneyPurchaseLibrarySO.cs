/*
 * Virtual money purchases the game refers to by name.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds the skipper refill purchase and the list of purchases that count as continuing with coins.
/// IsContinueWithCoinPurchase tests the list with List.Contains, which compares these assets by
/// reference, so only the listed assets match, and an empty list matches nothing.
/// </summary>
[CreateAssetMenu(fileName = "VirtualMoneyPurchaseLibrarySO", menuName = "Virtual Money Purchase Library SO")]
public class VirtualMoneyPurchaseLibrarySO : ScriptableObject
{
    [SerializeField] private VirtualMoneyPurchaseSO _refillSkippers;
    [SerializeField] private List<VirtualMoneyPurchaseSO> _continueWithCoinPurchases = new List<VirtualMoneyPurchaseSO>();

    public VirtualMoneyPurchaseSO RefillSkippers { get { return _refillSkippers; } }

    public bool IsContinueWithCoinPurchase(VirtualMoneyPurchaseSO virtualMoneyPurchase)
    {
        return _continueWithCoinPurchases.Contains(virtualMoneyPurchase);
    }
}
