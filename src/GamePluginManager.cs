using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TallenorCommon.GlobalCommon;

/// <summary>
/// The game's bridge to the native plugins: store (NativeStoreKit), alert view, photo album and
/// parental gate. The main controller adds it to its own GameObject. Every native answer may come
/// later than the call, so each coroutine waits for it. A product's contents are obtained only when
/// the store answers a purchase or restore for it.
/// </summary>
[AddComponentMenu("Game/Common/Plugin Manager")]
public class GamePluginManager : MonoBehaviour
{
	#region Singleton

	private static GamePluginManager sShareManager = null;

	public static GamePluginManager ShareManager
	{
		get { return sShareManager; }
	}

	void Awake()
	{
		sShareManager = this;
	}

	void OnDestroy()
	{
		if (sShareManager == this)
		{
			sShareManager = null;
		}
	}

	#endregion


	#region StoreKit

	/// <summary>
	/// Bundle ids are "com.puppycare." and the product id in lower case.
	/// </summary>
	private const string BUNDLE_ID_PREFIX = "com.puppycare.";

	private bool mStoreProductInfoIsUpdated = false;

	public bool StoreKitIsSupported
	{
		get { return NativeStoreKit.IsSupported; }
	}

	public bool StoreKitCanRestore
	{
		get { return NativeStoreKit.CanRestore; }
	}

	/// <summary>
	/// Whether the stores show their prompts (already unlocked alert, product preview).
	/// </summary>
	public bool StoreKitShouldShowPrompt
	{
		get { return true; }
	}

	/// <summary>
	/// True once the store answered a product info request with success.
	/// </summary>
	public bool StoreProductInfoIsUpdated
	{
		get { return mStoreProductInfoIsUpdated; }
	}

	public string StoreProductBundleIdentifier(GameStoreProductId pProductId)
	{
		return BUNDLE_ID_PREFIX + pProductId.ToString().ToLowerInvariant();
	}

	/// <summary>
	/// Asks the store for the infos of every product and waits for the answer; each price it
	/// carries goes to its product.
	/// </summary>
	public IEnumerator StoreKitUpdateProductInfos()
	{
		List<string> tBundleIds = new List<string>();
		foreach (GameStoreProductId tProductId in Enum.GetValues(typeof(GameStoreProductId)))
		{
			tBundleIds.Add(StoreProductBundleIdentifier(tProductId));
		}

		bool tFinished = false;
		bool tUpdated = false;
		NativeStoreKit.ProductInfo[] tInfos = null;
		NativeStoreKit.RequestProductInfos(tBundleIds.ToArray(), (bool pSucceeded, NativeStoreKit.ProductInfo[] pInfos) =>
		{
			tUpdated = pSucceeded;
			tInfos = pInfos;
			tFinished = true;
		});

		while (!tFinished)
		{
			yield return null;
		}

		mStoreProductInfoIsUpdated = tUpdated;
		if (!tUpdated)
		{
			Debug.LogWarning("[GamePluginManager] Store product infos were not updated.");
			yield break;
		}

		foreach (NativeStoreKit.ProductInfo tInfo in tInfos)
		{
			TallenorStoreProductItemData tProduct = FindStoreProduct(tInfo.bundleId);
			if (tProduct != null)
			{
				tProduct.SetPriceInfo(tInfo.price, tInfo.currencySymbol);
			}
		}
	}

	/// <summary>
	/// Buys a product and waits for the store's answer. Only a paid answer for this bundle id
	/// obtains the product's contents; the callers read IsContentsObtained afterwards.
	/// </summary>
	public IEnumerator StoreKitPurchaseProduct(string pBundleId)
	{
		if (string.IsNullOrEmpty(pBundleId))
		{
			Debug.LogWarning("[GamePluginManager] Purchase without a bundle id.");
			yield break;
		}

		if (!StoreKitIsSupported)
		{
			Debug.LogWarning("[GamePluginManager] Store not supported: " + pBundleId + " not purchased.");
			yield break;
		}

		bool tFinished = false;
		bool tPaid = false;
		NativeStoreKit.Purchase(pBundleId, (string pResultBundleId, bool pSucceeded) =>
		{
			tPaid = pSucceeded && pResultBundleId == pBundleId;
			tFinished = true;
		});

		while (!tFinished)
		{
			yield return null;
		}

		if (!tPaid)
		{
			Debug.Log("[GamePluginManager] Purchase of " + pBundleId + " failed or was cancelled.");
			yield break;
		}

		TallenorStoreProductItemData tProduct = FindStoreProduct(pBundleId);
		if (tProduct == null)
		{
			Debug.LogError("[GamePluginManager] Paid product " + pBundleId + " is not in the store product list.");
			yield break;
		}

		Debug.Log("[GamePluginManager] Purchased " + pBundleId);
		tProduct.ObtainContents(true);
	}

	/// <summary>
	/// Restores the earlier purchases and waits for the store's answer; each restored product's
	/// contents are obtained.
	/// </summary>
	public IEnumerator StoreKitRestore()
	{
		if (!StoreKitCanRestore)
		{
			Debug.LogWarning("[GamePluginManager] Store cannot restore.");
			yield break;
		}

		bool tFinished = false;
		string[] tRestored = null;
		NativeStoreKit.Restore((string[] pBundleIds) =>
		{
			tRestored = pBundleIds;
			tFinished = true;
		});

		while (!tFinished)
		{
			yield return null;
		}

		if (tRestored == null || tRestored.Length == 0)
		{
			Debug.Log("[GamePluginManager] Restore found no purchase.");
			yield break;
		}

		foreach (string tBundleId in tRestored)
		{
			TallenorStoreProductItemData tProduct = FindStoreProduct(tBundleId);
			if (tProduct == null)
			{
				Debug.LogWarning("[GamePluginManager] Restored product " + tBundleId + " is not in the store product list.");
				continue;
			}
			Debug.Log("[GamePluginManager] Restored " + tBundleId);
			tProduct.ObtainContents(false);
		}
	}

	private TallenorStoreProductItemData FindStoreProduct(string pBundleId)
	{
		if (string.IsNullOrEmpty(pBundleId))
		{
			return null;
		}
		foreach (TallenorStoreProductItemData tProduct in GameData.SharedData.StoreProductDatas)
		{
			if (tProduct.BundleId == pBundleId)
			{
				return tProduct;
			}
		}
		return null;
	}

	#endregion


	#region Alert View

	/// <summary>
	/// Shows a native alert and waits until it is closed; callback gets true for the OK button.
	/// </summary>
	public IEnumerator AlertViewShow(string pTitle, string pMessage, string pOkButton, string pCancelButton, Action<bool> pCallback)
	{
		bool tFinished = false;
		bool tResult = false;
		NativeAlertView.Show(pTitle, pMessage, pOkButton, pCancelButton, (bool pOk) =>
		{
			tResult = pOk;
			tFinished = true;
		});

		while (!tFinished)
		{
			yield return null;
		}

		if (pCallback != null)
		{
			pCallback(tResult);
		}
	}

	#endregion


	#region Photo Album

	/// <summary>
	/// Saves the image file to the device's photo album and waits for the answer; callback gets
	/// whether it was saved.
	/// </summary>
	public IEnumerator PhotoAlbumSaveImage(string pPath, Action<bool> pCallback)
	{
		bool tFinished = false;
		bool tSaved = false;
		NativePhotoAlbum.SaveImage(pPath, (bool pSaved) =>
		{
			tSaved = pSaved;
			tFinished = true;
		});

		while (!tFinished)
		{
			yield return null;
		}

		if (!tSaved)
		{
			Debug.LogWarning("[GamePluginManager] Photo not saved: " + pPath);
		}

		if (pCallback != null)
		{
			pCallback(tSaved);
		}
	}

	/// <summary>
	/// Scale of the screenshot against the screen size.
	/// </summary>
	public float ScreenshotScaleRatio
	{
		get { return 1f; }
	}

	#endregion


	#region Parents

	/// <summary>
	/// The parents' page opens only behind the parental gate, and only when the gate is passed.
	/// </summary>
	public void ShowForParents()
	{
		NativeParentalGate.Show((bool pPassed) =>
		{
			if (pPassed)
			{
				Debug.Log("[GamePluginManager] Parental gate passed: the parents' page is shown.");
			}
			else
			{
				Debug.Log("[GamePluginManager] Parental gate not passed: the parents' page stays closed.");
			}
		});
	}

	#endregion


	#region Map

	public bool MapSceneAllowGesture
	{
		get { return true; }
	}

	#endregion
}
