// Stand-in for the billing plugin (StoreManager). Products come from the text given to Init, the file
// Resources/Xml/products.xml:  <products><product id="coinPack1" price="$0.99"/>...</products>
// Answers arrive on a later frame; every purchase answers unpaid (purchaseFailedEvent) unless a test called
// PayNextPurchase first.
using System;
using System.Collections.Generic;
using System.Xml;

public static class StoreManager
{
	public class StoreProduct
	{
		public string id;
		public string price;
	}

	public static Dictionary<string, StoreProduct> products;    // filled when the product list arrives
	public static bool areProductsLoaded;

	public static event Action<bool> storeAvailableEvent;
	public static event Action productListReceivedEvent;
	public static event Action productListFailedEvent;
	public static event Action<string> purchaseSuccessfulEvent;
	public static event Action purchaseFailedEvent;

	static string _productsXml;
	static bool _payNext;

	public static void Init(string productsXml)
	{
		_productsXml = productsXml;
		ReInit();
	}

	/// <summary>Asks the store for the product list again.</summary>
	public static void ReInit()
	{
		NativeCallbacks.Later(() =>
		{
			storeAvailableEvent?.Invoke(true);
			XmlDocument document = new XmlDocument();
			document.LoadXml(_productsXml);
			products = new Dictionary<string, StoreProduct>();
			foreach (XmlElement product in document.SelectNodes("/products/product"))
			{
				products[product.GetAttribute("id")] = new StoreProduct { id = product.GetAttribute("id"), price = product.GetAttribute("price") };
			}
			areProductsLoaded = true;
			productListReceivedEvent?.Invoke();
		});
	}

	public static void MakePurchase(string productId)
	{
		bool paid = _payNext;
		_payNext = false;
		NativeCallbacks.Later(() =>
		{
			if (paid)
			{
				purchaseSuccessfulEvent?.Invoke(productId);
			}
			else
			{
				purchaseFailedEvent?.Invoke();
			}
		});
	}

	/// <summary>Test only: the next MakePurchase is paid.</summary>
	public static void PayNextPurchase()
	{
		_payNext = true;
	}

	/// <summary>The plugin's own events are hooked to the phone's store; there is none here.</summary>
	public static void RegisterToEvents()
	{
	}

	public static void UnregisterFromEvents()
	{
	}
}
