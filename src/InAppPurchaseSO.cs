/*
 * A store product: ID, store IDs, product type and payouts.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

[CreateAssetMenu(fileName = "InAppPurchaseSO", menuName = "In App Purchase SO")]
public class InAppPurchaseSO : ScriptableObject
{
    /// <summary>
    /// ID is the game's own name for the product. The app store and Google Play identifiers are
    /// kept apart, one per store.
    /// </summary>
    [SerializeField] private string _iD;
    [SerializeField] private string _appStoreID;
    [SerializeField] private string _googlePlayID;
    /// <summary>
    /// ProductType is the Unity Purchasing product kind.
    /// </summary>
    [SerializeField] private ProductType _productType;
    [SerializeField] private bool _isObsolete;
    [SerializeField] private List<PayoutDefinition> _payouts = new List<PayoutDefinition>();

    public string ID { get { return _iD; } }
    public string AppStoreID { get { return _appStoreID; } }
    public string GooglePlayID { get { return _googlePlayID; } }
    public ProductType ProductType { get { return _productType; } }
    public bool IsObsolete { get { return _isObsolete; } }
    /// <summary>
    /// Returns the serialized list itself, so a caller that edits it changes the product.
    /// </summary>
    public List<PayoutDefinition> Payouts { get { return _payouts; } }
}
