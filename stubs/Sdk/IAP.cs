// Stand-in for Prime31's IAP combo plugin (IAP, IAPProduct, GooglePurchase): the store cannot be reached,
// so there is no product data, nothing is owned or restored and every purchase reports failure.
// Only test code may set IAP.TestPaid, which makes purchases succeed.
using System;
using System.Collections.Generic;

public class IAPProduct
{
	public string productId;
	public string price;
	public string currencyCode;
}

public class GooglePurchase
{
	public enum GooglePurchaseState
	{
		Purchased,
		Canceled,
		Refunded
	}

	public string productId;
	public GooglePurchaseState purchaseState;
}

public static class IAP
{
	public static bool TestPaid;

	public static List<GooglePurchase> androidPurchasedItems = new List<GooglePurchase>();

	public static void init(string androidPublicKey)
	{
	}

	public static void requestProductData(string[] iosProductIdentifiers, string[] androidSkus, Action<List<IAPProduct>> completionHandler)
	{
		SdkCallbacks.Later(() => completionHandler(new List<IAPProduct>()));
	}

	public static void purchaseConsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		Purchase(productId, completionHandler);
	}

	public static void purchaseNonconsumableProduct(string productId, Action<bool, string> completionHandler)
	{
		Purchase(productId, completionHandler);
	}

	static void Purchase(string productId, Action<bool, string> completionHandler)
	{
		bool paid = TestPaid;
		SdkCallbacks.Later(() => completionHandler(paid, paid ? productId : "billing service unavailable"));
	}

	public static void restoreCompletedTransactions(Action<string> completionHandler)
	{
	}
}
