// Stand-in for the native store plugin (iOS StoreKit / Android billing bridge): a plain stand-in, not rebuilt.
// It answers unpaid: a purchase fails and a restore finds nothing, unless a test's own call (SetPaidForTest) set a
// product paid. It knows no prices: a product-info answer carries none unless a test's own call (SetPriceForTest)
// gave a product one. One log line per call; every answer comes at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NativeStoreKit
{
	private static readonly List<string> sPaid = new List<string> ();
	private static readonly Dictionary<string, ProductInfo> sPrices = new Dictionary<string, ProductInfo> ();
	private static bool sSupported = true;

	public static bool IsSupported {
		get { return sSupported; }
	}

	public static bool CanRestore {
		get { return true; }
	}

	/// <summary>A product's price as the store answers it: the price text and its currency symbol.</summary>
	public class ProductInfo
	{
		public string bundleId;
		public string price;
		public string currencySymbol;
	}

	/// <summary>Answers true with the infos of the asked products that a test gave a price; none otherwise.</summary>
	public static void RequestProductInfos (string[] bundleIds, Action<bool, ProductInfo[]> onFinished)
	{
		Debug.Log ("[NativeStoreKit] RequestProductInfos: " + (bundleIds == null ? "" : string.Join (", ", bundleIds)));
		List<ProductInfo> tInfos = new List<ProductInfo> ();
		foreach (string tBundleId in bundleIds ?? new string[0])
			if (sPrices.ContainsKey (tBundleId))
				tInfos.Add (sPrices [tBundleId]);
		if (onFinished != null)
			onFinished (true, tInfos.ToArray ());
	}

	/// <summary>Answers (bundleId, false) unless a test set the product paid.</summary>
	public static void Purchase (string bundleId, Action<string, bool> onResult)
	{
		bool tPaid = bundleId != null && sPaid.Contains (bundleId);
		Debug.Log ("[NativeStoreKit] Purchase " + bundleId + ": " + (tPaid ? "paid" : "unpaid"));
		if (onResult != null)
			onResult (bundleId, tPaid);
	}

	/// <summary>Answers the products a test set paid; none otherwise.</summary>
	public static void Restore (Action<string[]> onResult)
	{
		string[] tRestored = sPaid.ToArray ();
		Debug.Log ("[NativeStoreKit] Restore: " + (tRestored.Length == 0 ? "nothing" : string.Join (", ", tRestored)));
		if (onResult != null)
			onResult (tRestored);
	}

	/// <summary>For tests only: the product counts as paid from now on.</summary>
	public static void SetPaidForTest (string bundleId)
	{
		if (bundleId != null && !sPaid.Contains (bundleId))
			sPaid.Add (bundleId);
	}

	/// <summary>For tests only: the store answers this price and currency symbol for the product from now on.</summary>
	public static void SetPriceForTest (string bundleId, string price, string currencySymbol)
	{
		sPrices [bundleId] = new ProductInfo { bundleId = bundleId, price = price, currencySymbol = currencySymbol };
	}

	/// <summary>For tests only: the device has (or has not) a store.</summary>
	public static void SetSupportedForTest (bool supported)
	{
		sSupported = supported;
	}

	/// <summary>For tests only: no product counts as paid or has a price, and the store is supported.</summary>
	public static void ResetForTest ()
	{
		sPaid.Clear ();
		sPrices.Clear ();
		sSupported = true;
	}
}
