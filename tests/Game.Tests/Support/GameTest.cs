using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using TallenorCommon.DressOrganization;
using UnityEngine;
using Xunit;

/// <summary>
/// Each test runs in a fresh world: the engine is reset, saved data lives in a new folder, the game's static state
/// is cleared and the store stand-in answers unpaid. Log lines are collected.
/// </summary>
public abstract class GameTest : IDisposable
{
	protected const float Frame = 1f / 30f;
	protected readonly List<string> Log = new List<string> ();
	private readonly string mDataPath = Path.Combine (Path.GetTempPath (), "game-tests", Guid.NewGuid ().ToString ("N"));

	protected GameTest ()
	{
		EngineHost.Reset ();
		EngineHost.PersistentDataPath = mDataPath;
		ClearStatics ();
		NativeStoreKit.ResetForTest ();
		Application.logMessageReceived += OnLog;
	}

	/// <summary>The game quit and is started again: a new world and the game's static state cleared, so the saved data is read again from its file.</summary>
	protected static void Restart ()
	{
		EngineHost.Reset ();
		ClearStatics ();
	}

	static void ClearStatics ()
	{
		SetStatic (typeof(GameData), "sSharedData", null);
		SetStatic (typeof(TallenorDressAssetManager), "sSharedManager", null);
		SetStatic (typeof(GameInvitationController), "HadShowInvitation", true);
		SetStatic (typeof(GameMiniStoreManager), "MiniSoreShowProcessing", false);
		// Static events and services outlive a world: a scene the last test left behind must not answer here.
		SetStatic (typeof(GameUIStatusValueButton), "sendStatusValue", null);
		SetStatic (typeof(FingerGestures), "OnGestureEvent", null);
		SetStatic (typeof(FingerGestures), "OnFingerEvent", null);
		SetStatic (typeof(TallenorAdRewardController), "sSharedController", null);
		SetStatic (typeof(TabTale.Plugins.PSDK.PSDKMgr), "sInstance", null);
		SetStatic (typeof(GameRaceObstacle), "onTriggerPuppy", null);
	}

	public void Dispose ()
	{
		Application.logMessageReceived -= OnLog;
		EngineHost.Reset ();
		if (Directory.Exists (mDataPath))
			Directory.Delete (mDataPath, true);
	}

	private void OnLog (string pMessage, string pStack, LogType pType)
	{
		Log.Add (pType == LogType.Exception ? pMessage + "\n" + pStack : pMessage);
	}

	private static void SetStatic (Type pType, string pField, object pValue)
	{
		pType.GetField (pField, BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public).SetValue (null, pValue);
	}

	protected static GameMainController Main {
		get { return GameMainController.SharedController; }
	}

	/// <summary>The program as the start runs it: the map's objects, GameMainController, frames until the map plays.</summary>
	protected void StartGame (bool pFirstLaunch = false)
	{
		MapObjects.Register ();
		GameData.SharedData.IsFirstOpenGame = pFirstLaunch;
		new GameObject ("GameMainController").AddComponent<GameMainController> ();
		RunUntilSceneReady (GameSceneId.Map);
	}

	/// <summary>From the map, the way the player goes: a home room through the home popup, another scene by its building.</summary>
	protected void EnterFromMap (GameSceneId pSceneId)
	{
		switch (pSceneId) {
		case GameSceneId.Feed:
		case GameSceneId.Bedroom:
		case GameSceneId.Bathroom:
			Tap (GameButtonId.Map_Home);
			Run (0.5f);
			Tap (pSceneId == GameSceneId.Feed ? GameButtonId.Map_Feed : pSceneId == GameSceneId.Bedroom ? GameButtonId.Map_Bedroom : GameButtonId.Map_Bathroom);
			break;
		default:
			Tap ((GameButtonId)Enum.Parse (typeof(GameButtonId), "Map_" + pSceneId));
			break;
		}
		RunUntilSceneReady (pSceneId);
	}

	protected void RunUntilSceneReady (GameSceneId pSceneId, float pMaxSeconds = 10f)
	{
		if (!EngineHost.RunUntil (() => Main.CurSceneId == pSceneId && Main.SceneSwitchTransitionFinished, pMaxSeconds, Frame))
			throw new Exception ("Scene " + pSceneId + " not entered; in " + Main.CurSceneId + ". Log:\n" + string.Join ("\n", Log));
	}

	protected static void Run (float pSeconds)
	{
		EngineHost.Run (pSeconds, Frame);
	}

	protected static bool RunUntil (Func<bool> pCondition, float pMaxSeconds = 10f)
	{
		return EngineHost.RunUntil (pCondition, pMaxSeconds, Frame);
	}

	/// <summary>Taps the active button with that id through the UI toolkit's camera.</summary>
	protected static void Tap (GameButtonId pId)
	{
		UICamera.Tap (Button (pId).gameObject);
	}

	protected static GameUISpriteIDButton Button (GameButtonId pId)
	{
		return Active<GameUISpriteIDButton> (b => b.buttonId == pId, "button " + pId);
	}

	/// <summary>The first active object of type T that matches; there must be one.</summary>
	static T Active<T> (Predicate<T> pMatch, string pWhat) where T : UnityEngine.Object
	{
		foreach (T tObject in UnityEngine.Object.FindObjectsOfType<T> ())
			if (pMatch (tObject))
				return tObject;
		throw new Exception ("No active " + pWhat);
	}

	/// <summary>Whether an active object has that name (a copy is named "&lt;name&gt;(Clone)").</summary>
	protected static bool Shown (string pName)
	{
		return GameObject.Find (pName) != null;
	}

	/// <summary>What the room's star bar reads ("value/100").</summary>
	protected static string StarLabel {
		get { return GameObject.Find ("Label-StarValue").GetComponent<UILabel> ().text; }
	}

	/// <summary>The active drag item (a food, tool, toy or bedtime item) with that id.</summary>
	protected static GameUIDragDropItem Item (GameItemId pId)
	{
		return Active<GameUIDragDropItem> (t => t.mItemId == pId, "item " + pId);
	}

	/// <summary>Idles until the room's hint bubble shows an item's picture and taps the bubble: it goes and the item shakes
	/// for 1.8 s. Returns the item.</summary>
	protected static GameUIDragDropItem TapTheIdleHint ()
	{
		Run (8.5f);
		GamePrompt tPrompt = UnityEngine.Object.FindObjectOfType<GamePrompt> ();
		GameUIDragDropItem tItem = tPrompt.mCurItem;
		Assert.Equal (tItem.GetComponent<UISprite> ().spriteName, tPrompt.categorySprite.spriteName);
		Tap (GameButtonId.Feed_Prompt);
		Run (0.5f);
		Assert.True (tPrompt == null, "the bubble went");
		Assert.True (tItem.GetComponent<UITweener> ().enabled, "the item shakes");
		Run (1.5f);
		Assert.False (tItem.GetComponent<UITweener> ().enabled, "the shake stopped after 1.8 s");
		return tItem;
	}

	/// <summary>The room's home button opens its home popup; the room's own button in it closes it and the room goes on.</summary>
	protected static void OpenAndCloseTheHomePopup (GameButtonId pThisRoom)
	{
		Tap (GameButtonId.Map_Home);
		Run (1f);
		Assert.True (Shown ("Popup - Obj - SelectScene(Clone)"));
		Tap (pThisRoom);
		Run (1.2f);
		Assert.False (Shown ("Popup - Obj - SelectScene(Clone)"));
		Assert.True (Main.mCurrSceneManager.IsPlaying);
	}

	/// <summary>Where an object is on the screen, seen by the camera of its layer (the UI's or the main one).</summary>
	protected static Vector2 OnScreen (Transform pTrans)
	{
		return NGUITools.FindCameraForLayer (pTrans.gameObject.layer).WorldToScreenPoint (pTrans.position);
	}

	protected static Animation PuppyAnim {
		get { return Main.SceneCharacterTrans.GetComponent<Animation> (); }
	}

	/// <summary>The last one-shot sound (NGUITools.PlaySound).</summary>
	protected static AudioClip LastSound {
		get { return GameObject.Find ("NGUI Sound").GetComponent<AudioSource> ().clip; }
	}

	protected static string Bundle (GameStoreProductId pId)
	{
		return GamePluginManager.ShareManager.StoreProductBundleIdentifier (pId);
	}

	/// <summary>Buys the product as the program does: the store stand-in answers paid and the purchase obtains it.</summary>
	protected static void Buy (GameStoreProductId pProduct)
	{
		NativeStoreKit.SetPaidForTest (Bundle (pProduct));
		GamePluginManager.ShareManager.StartCoroutine (GamePluginManager.ShareManager.StoreKitPurchaseProduct (Bundle (pProduct)));
		Run (0.1f);
	}

	/// <summary>The mini store's product that unlocks what was asked for alone.</summary>
	protected static GameObject SingleProduct {
		get { return GameObject.Find ("Product - unlocksingle"); }
	}

	protected bool Logged (string pText)
	{
		return Log.Exists (l => l.Contains (pText));
	}

	protected void AssertNoErrors ()
	{
		List<string> tErrors = Log.FindAll (l => l.Contains ("Exception") || l.Contains ("Error"));
		if (tErrors.Count > 0)
			throw new Exception ("Errors logged:\n" + string.Join ("\n", tErrors));
	}
}
