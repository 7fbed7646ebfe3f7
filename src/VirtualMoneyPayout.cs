/*
 * One payout line: a payout type and its quantity.
 */
[System.Serializable]
public class VirtualMoneyPayout
{
    public VirtualMoneyPayoutType PayoutType;
    public int Quantity;
}
