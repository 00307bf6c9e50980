// Stand-in for the console store's SDK (not the real SDK): it keeps the registered listeners and
// answers them. Nothing is bought unless a test's own call to SetBought says so, so every purchase
// request is answered unpaid by default and the game's purchase check stays in force.
using System;
using System.Collections.Generic;
using System.Linq;

public static class OuyaSDK
{
	public interface IGetProductsListener
	{
		void OuyaGetProductsOnSuccess(List<Product> products);
		void OuyaGetProductsOnFailure(int errorCode, string errorMessage);
	}

	public interface IPurchaseListener
	{
		void OuyaPurchaseOnSuccess(Product product);
		void OuyaPurchaseOnFailure(int errorCode, string errorMessage);
	}

	public interface IGetReceiptsListener
	{
		void OuyaGetReceiptsOnSuccess(List<Receipt> receipts);
		void OuyaGetReceiptsOnFailure(int errorCode, string errorMessage);
	}

	public class Product
	{
		public string identifier;
	}

	[Serializable]
	public class Receipt
	{
		public string identifier;
		public int priceInCents;
		public DateTime generatedDate;
		public DateTime purchaseDate;
	}

	public class Purchasable
	{
		public string productId;
		public Purchasable(string productId) { this.productId = productId; }
	}

	/// <summary>The answer to a purchase of something not bought.</summary>
	public const int NotPaidCode = 402;

	static readonly List<IGetProductsListener> productsListeners = new List<IGetProductsListener>();
	static readonly List<IPurchaseListener> purchaseListeners = new List<IPurchaseListener>();
	static readonly List<IGetReceiptsListener> receiptsListeners = new List<IGetReceiptsListener>();
	static readonly Dictionary<string, DateTime> bought = new Dictionary<string, DateTime>();

	public static void registerGetProductsListener(IGetProductsListener listener) { productsListeners.Add(listener); }
	public static void unregisterGetProductsListener(IGetProductsListener listener) { productsListeners.Remove(listener); }
	public static void registerPurchaseListener(IPurchaseListener listener) { purchaseListeners.Add(listener); }
	public static void unregisterPurchaseListener(IPurchaseListener listener) { purchaseListeners.Remove(listener); }
	public static void registerGetReceiptsListener(IGetReceiptsListener listener) { receiptsListeners.Add(listener); }
	public static void unregisterGetReceiptsListener(IGetReceiptsListener listener) { receiptsListeners.Remove(listener); }

	/// <summary>For a test's own call only: marks the identifier bought, or not bought.</summary>
	public static void SetBought(string identifier, bool isBought)
	{
		if (isBought) bought[identifier] = DateTime.Now;
		else bought.Remove(identifier);
	}

	public static void requestPurchase(string identifier)
	{
		foreach (IPurchaseListener listener in purchaseListeners.ToList())
		{
			if (bought.ContainsKey(identifier)) listener.OuyaPurchaseOnSuccess(new Product { identifier = identifier });
			else listener.OuyaPurchaseOnFailure(NotPaidCode, "The purchase of " + identifier + " was not paid.");
		}
	}

	public static void requestPurchase(Purchasable purchasable) { requestPurchase(purchasable.productId); }

	public static void requestReceiptList()
	{
		List<Receipt> receipts = bought.Select(b => new Receipt { identifier = b.Key, generatedDate = b.Value, purchaseDate = b.Value }).ToList();
		foreach (IGetReceiptsListener listener in receiptsListeners.ToList()) listener.OuyaGetReceiptsOnSuccess(receipts);
	}
}
