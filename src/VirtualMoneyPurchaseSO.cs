/*
 * An item bought with virtual money: ID, price and currency, and what it pays out.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(fileName = "VirtualMoneyPurchaseSO", menuName = "Virtual Money Purchase SO")]
public class VirtualMoneyPurchaseSO : ScriptableObject
{
    [SerializeField] private string _iD;
    [SerializeField] private VirtualMoneyTypeEnum _virtualMoneyType;
    [SerializeField] private int _price;
    [SerializeField] private List<VirtualMoneyPayout> _payouts = new List<VirtualMoneyPayout>();

    public string ID { get { return _iD; } }
    public VirtualMoneyTypeEnum VirtualMoneyType { get { return _virtualMoneyType; } }
    public int Price { get { return _price; } }
    public List<VirtualMoneyPayout> Payouts { get { return _payouts; } }
}
