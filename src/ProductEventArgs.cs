/*
 * Event data that carries a Unity IAP Product.
 */
using System;

using UnityEngine.Purchasing;

public class ProductEventArgs : EventArgs
{
	public ProductEventArgs(Product p)
	{
		Product = p;
	}

	public Product Product;
}
