/*
 * Event data for a failed purchase: the Product, the failure reason and the store's message.
 */
using System;

using UnityEngine.Purchasing;

public class ProductPurchaseFailedEventArgs : EventArgs
{
	public ProductPurchaseFailedEventArgs(Product p, PurchaseFailureReason r, string m)
	{
		Product = p;
		Reason = r;
		StoreMessage = m;
	}

	public Product Product;
	public PurchaseFailureReason Reason;
	public string StoreMessage;
}
