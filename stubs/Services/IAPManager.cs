// Stand-in for the in-app purchase store plugin (IAPManager and its ZaldeTro event args). Every
// purchase answers unpaid; only a test's own RaisePaidForTest call gives a paid answer.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ZaldeTro
{
	public class BillingReception
	{
		public string ProductId;
	}

	public class PurchaseSuccessEventArgs : EventArgs
	{
		public BillingReception BillingReception;
	}

	public class PurchaseFailedEventArgs : EventArgs
	{
		public string ResponseCode;
	}
}

public class IAPManager : MonoSingleton<IAPManager>
{
	public event EventHandler PurchaseSuccessEvent;
	public event EventHandler PurchaseFailedEvent;

	// Prices by the last part of the product id.
	static readonly Dictionary<string, string> prices = new Dictionary<string, string> {
		{ "noad", "$1.99" }, { "200golds", "$0.99" }, { "500golds", "$1.99" }, { "1500golds", "$4.99" },
		{ "7000golds", "$19.99" }, { "20000golds", "$49.99" }, { "agiletank", "$2.99" },
		{ "prismtank", "$2.99" }, { "gianttank", "$4.99" }, { "supertank", "$9.99" } };

	public string GetPriceString(string productId)
	{
		string price;
		return prices.TryGetValue(productId.Substring(productId.LastIndexOf('.') + 1), out price) ? price : string.Empty;
	}

	public void Purchase(string productId)
	{
		Debug.Log("IAPManager.Purchase " + productId + ": not paid");
		if (PurchaseFailedEvent != null)
			PurchaseFailedEvent(this, new ZaldeTro.PurchaseFailedEventArgs { ResponseCode = "USER_CANCELED" });
	}

	// Tests only: the store reports productId as paid.
	public void RaisePaidForTest(string productId)
	{
		if (PurchaseSuccessEvent != null)
			PurchaseSuccessEvent(this, new ZaldeTro.PurchaseSuccessEventArgs { BillingReception = new ZaldeTro.BillingReception { ProductId = productId } });
	}
}
