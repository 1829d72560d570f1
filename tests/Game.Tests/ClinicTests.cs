using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The clinic (GameClinicSceneManager), a paid scene: bought through the store stand-in, entered from the map; its
/// eight tools dragged onto the puppy, the cure list, the tap on the puppy and the ending.
/// </summary>
public class ClinicTests : GameTest
{
	#region Helpers

	/// <summary>Buys the clinic as the program does (the store's paid answer obtains the product), then enters it from the
	/// map and waits until the puppy doll stands and the splice game is loaded.</summary>
	private void EnterClinic (bool pBuy = true)
	{
		ClinicObjects.Register ();
		StartGame ();
		if (pBuy) {
			string tBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier (GameStoreProductId.SceneLimitation_Clinic);
			NativeStoreKit.SetPaidForTest (tBundleId);
			Main.StartCoroutine (GamePluginManager.ShareManager.StoreKitPurchaseProduct (tBundleId));
			Run (Frame);
		}
		EnterFromMap (GameSceneId.Clinic);
		Assert.True (RunUntil (() => GameObject.Find ("Anchor (Center)").transform.childCount > 0), "the splice game is loaded");
	}

	private static GameUIDragDropItem Tool (GameItemId pId)
	{
		return Array.Find (UnityEngine.Object.FindObjectsOfType<GameUIDragDropItem> (), t => t.mItemId == pId);
	}

	/// <summary>The point each tool checks with, in its own space (GameClinicSceneManager.OnItemDragDorp).</summary>
	private static Vector3 Tip (GameItemId pId)
	{
		switch (pId) {
		case GameItemId.Clinic_Thermometer:
			return new Vector3 (-60, 60, 0);
		case GameItemId.Clinic_Syringes:
			return new Vector3 (-20, -20, 0);
		case GameItemId.Clinic_Heartbeat:
			return new Vector3 (0, 50, 0);
		case GameItemId.Clinic_Clips:
			return new Vector3 (-20, -50, 0);
		case GameItemId.Clinic_DrugSpray:
		case GameItemId.Clinic_Magnifier:
			return new Vector3 (-50, 50, 0);
		default:
			return Vector3.zero;
		}
	}

	private static Vector2 OnScreen (Vector3 pWorld)
	{
		return Main.ScreenRootTrans.GetComponent<Camera> ().WorldToScreenPoint (pWorld);
	}

	/// <summary>A finger goes down on the tool and starts to drag it.</summary>
	private static GameUIDragDropItem Press (GameItemId pId)
	{
		GameUIDragDropItem tTool = Tool (pId);
		Vector2 tPos = OnScreen (tTool.transform.position);
		UICamera.Press (tTool.gameObject, tPos);
		UICamera.Drag (tPos + Vector2.one);
		return tTool;
	}

	/// <summary>The held tool is dragged so its tip lies on the target; then one frame runs.</summary>
	private static void DragOver (GameUIDragDropItem pTool, GameObject pTarget)
	{
		Vector3 tTipOffset = pTool.transform.TransformPoint (Tip (pTool.mItemId)) - pTool.transform.position;
		Vector2 tMove = OnScreen (pTarget.transform.position - tTipOffset) - OnScreen (pTool.transform.position);
		UICamera.Drag (UICamera.currentTouch.pos + tMove);
		Run (Frame);
	}

	/// <summary>Press, drag onto the target, let go.</summary>
	private static GameUIDragDropItem UseOn (GameItemId pId, string pTarget)
	{
		GameUIDragDropItem tTool = Press (pId);
		DragOver (tTool, GameObject.Find (pTarget));
		UICamera.Release (null);
		return tTool;
	}

	private static GameHospitalCureListData CureList {
		get { return UnityEngine.Object.FindObjectOfType<GameHospitalCureListData> (); }
	}

	private static bool Checked (GameItemId pId)
	{
		return CureList.cureStepFinishedObjs [Array.IndexOf (ClinicObjects.Tools, pId)].activeSelf;
	}

	private static string StarLabel {
		get { return GameObject.Find ("Label-StarValue").GetComponent<UILabel> ().text; }
	}

	#endregion

	#region Jobs

	[Fact]
	public void TheThermometerTakesTheTemperature ()
	{
		EnterClinic ();

		GameUIDragDropItem tThermometer = UseOn (GameItemId.Clinic_Thermometer, "Thermometer Spot");
		Run (5f);

		Assert.InRange (tThermometer.SelfUISlider.value, 0.75f, 1f);
		Assert.True (tThermometer.IsCompleted);
		Assert.True (Checked (GameItemId.Clinic_Thermometer));
		Assert.Equal (1f / 8, CureList.cureProgressBar.value);
		Assert.False (GameObject.Find ("Thermometer Spot").GetComponent<Collider> ().enabled);
		Run (10f);
		Assert.Equal ("8/100", StarLabel);
		AssertNoErrors ();
	}

	#endregion
}
