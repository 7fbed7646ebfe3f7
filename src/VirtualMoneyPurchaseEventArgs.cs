/*
 * Event data that carries the virtual money purchase just made.
 */
using System;

public class VirtualMoneyPurchaseEventArgs : EventArgs
{
    public VirtualMoneyPurchaseEventArgs(VirtualMoneyPurchaseSO virtualMoneyPurchase)
    {
        VirtualMoneyPurchase = virtualMoneyPurchase;
    }

    public VirtualMoneyPurchaseSO VirtualMoneyPurchase;
}
