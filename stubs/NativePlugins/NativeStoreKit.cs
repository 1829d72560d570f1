// Stand-in for the native store plugin (iOS StoreKit / Android billing bridge): a plain stand-in, not rebuilt.
// It answers unpaid: a purchase fails and a restore finds nothing, unless a test's own call (SetPaidForTest) set a
// product paid. One log line per call; every answer comes at once.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NativeStoreKit
{
	private static readonly List<string> sPaid = new List<string> ();
	private static bool sSupported = true;

	public static bool IsSupported {
		get { return sSupported; }
	}

	public static bool CanRestore {
		get { return true; }
	}

	/// <summary>Answers true: the product infos are taken as loaded.</summary>
	public static void RequestProductInfos (string[] bundleIds, Action<bool> onFinished)
	{
		Debug.Log ("[NativeStoreKit] RequestProductInfos: " + (bundleIds == null ? "" : string.Join (", ", bundleIds)));
		if (onFinished != null)
			onFinished (true);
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

	/// <summary>For tests only: the device has (or has not) a store.</summary>
	public static void SetSupportedForTest (bool supported)
	{
		sSupported = supported;
	}

	/// <summary>For tests only: no product counts as paid, and the store is supported.</summary>
	public static void ResetForTest ()
	{
		sPaid.Clear ();
		sSupported = true;
	}
}
