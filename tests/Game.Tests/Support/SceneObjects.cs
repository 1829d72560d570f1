using UnityEngine;
using TallenorCommon.GlobalCommon;

/// <summary>
/// The objects the rooms look up, registered as the engine hands them out: each scene's prefab with its UI, and
/// the level its Init loads. Built from the game's own components; no art.
/// </summary>
public static class SceneObjects
{
	/// <summary>What every room (GameStatusSceneManagerBase) looks up in its UI: the status bar, its label, the prompt panel.</summary>
	public static GameObject RoomUI (string pName)
	{
		GameObject tUi = MapObjects.Asset (pName);
		GameObject tStatus = MapObjects.Child (tUi, "Status");
		tStatus.tag = "Scene_StatusObj";
		tStatus.AddComponent<UISlider> ();
		MapObjects.Child (tStatus, "UI - Sprite - StatusIcon").tag = "Scene_StatusIcon";
		GameObject tForeground = MapObjects.Child (tStatus, "Status FG");
		tForeground.tag = "Scene_StatusFG";
		tForeground.AddComponent<UITexture> ().width = 400;
		MapObjects.Child (tStatus, "Label-StarValue").AddComponent<UILabel> ();
		MapObjects.Child (tUi, "Prompt Panel").tag = "UIPanel_FeedPrompt";
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Common_Map, GameButtonId.Common_Music, GameButtonId.Map_Home })
			MapObjects.Button (tUi, tId);
		return tUi;
	}

	/// <summary>A room tab: a button with the selected-sprite toggle.</summary>
	public static void SceneTab (GameObject pUi, GameButtonId pId)
	{
		MapObjects.Button (pUi, pId).gameObject.AddComponent<GameUISlectSceneButton> ().mButtonId = pId;
	}

	/// <summary>The kitchen: its UI (tabs, gift button, tool shield, gift tip, food bar, tip controller) and its level (the bowl, the finish particles).</summary>
	public static void RegisterKitchen ()
	{
		GameObject tUi = RoomUI ("Kitchen UI");
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Common_Scene_Feed, GameButtonId.Common_Scene_Bedroom, GameButtonId.Common_Scene_Bathroom })
			SceneTab (tUi, tId);
		GameObject tGift = MapObjects.Button (tUi, GameButtonId.Feed_Gift).gameObject;
		MapObjects.Child (tGift, "Count").AddComponent<UILabel> ();
		tGift.AddComponent<TweenScale> ();
		MapObjects.Child (tUi, "Feed_Sprite_ToolShield");
		MapObjects.Child (tUi, "GiftTips");
		MapObjects.Child (tUi, "UI - Obj - Foods");
		MapObjects.Child (tUi, "Tip").AddComponent<GameTipController> ();
		GameFeedSceneManager tKitchen = MapObjects.Asset (GameMainController.SceneResourcePrefix + GameSceneId.Feed).AddComponent<GameFeedSceneManager> ();
		tKitchen.uiRootObjectPrefab = tUi;
		tKitchen.SceneLevelName = "Kitchen";
		EngineHost.RegisterLevel ("Kitchen", () => {
			new GameObject ("feed_bowl_001").AddComponent<BoxCollider> ();
			new GameObject ("FinishedParticle").AddComponent<ParticleSystem> ();
		});
	}

	/// <summary>The mini store (Resources "common_mini_store"): its popup with the close, map, home and shop buttons, the
	/// unlock-all and single product buttons, and the purchase step (no preview popup: it buys at once).</summary>
	public static void RegisterMiniStore ()
	{
		GameObject tPopup = MapObjects.Asset ("Mini Store Popup");
		tPopup.AddComponent<UIPanel> ();
		tPopup.AddComponent<TallenorUITransitionPlayer> ();
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Store_Close, GameButtonId.Common_Map, GameButtonId.Map_Home, GameButtonId.Store_Shop })
			MapObjects.Button (tPopup, tId);
		foreach (string tName in new string[] { "Product - unlockfull", "Product - unlocksingle" }) {
			GameObject tProduct = MapObjects.Child (tPopup, tName);
			tProduct.AddComponent<UISprite> ();
			tProduct.AddComponent<GameUIStoreProductSpriteButton> ().priceLabel = MapObjects.Child (tProduct, "Price").AddComponent<UILabel> ();
		}
		GameMiniStoreManager tStore = MapObjects.Asset ("common_mini_store").AddComponent<GameMiniStoreManager> ();
		tStore.uiMiniStoreObjectPrefab = tPopup;
		tStore.storeProductPurchaseObjectPrefab = MapObjects.Asset ("Store Product Purchase");
		tStore.storeProductPurchaseObjectPrefab.AddComponent<GameStoreProductPurchase> ();
	}

	/// <summary>The lock mask of a locked scene (Resources "common_scene_lock_mask") with its map, home, store and countdown buttons.</summary>
	public static void RegisterLockMask ()
	{
		GameObject tMask = MapObjects.Asset ("Scene Lock Mask");
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Common_Map, GameButtonId.Map_Home, GameButtonId.Common_Store, GameButtonId.SceneLock_LeftTime })
			MapObjects.Button (tMask, tId);
		MapObjects.Child (tMask.transform.Find (GameButtonId.SceneLock_LeftTime.ToString ()).gameObject, "Time").AddComponent<UILabel> ();
		MapObjects.Asset ("common_scene_lock_mask").AddComponent<GameSceneLockMask> ().lockMaskObjectPrefab = tMask;
	}
}
