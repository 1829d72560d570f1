using UnityEngine;
using TallenorCommon.GlobalCommon;

/// <summary>
/// The objects the rooms look up, registered as the engine hands them out: each scene's prefab with its UI, and
/// the level its Init loads; the parts every room has (star, gift, hint bubble), the tip dialog and a home popup.
/// Built from the game's own components; no art.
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

	/// <summary>The UI of a room entered from the map (the clinic, the park): a room's, its buttons in a row along the top, the
	/// map button named as the room's gift looks it up (it flies there).</summary>
	public static GameObject MapRoomUI (string pName)
	{
		GameObject tUi = RoomUI (pName);
		int tX = -480;
		foreach (GameUISpriteIDButton tButton in tUi.GetComponentsInChildren<GameUISpriteIDButton> ())
			tButton.transform.localPosition = new Vector3 (tX += 80, 340, 0);
		tUi.transform.Find ("Common_Map").name = "UI - Sprite Button (Id) - Map";
		return tUi;
	}

	/// <summary>A room tab: a button with the selected-sprite toggle.</summary>
	public static void SceneTab (GameObject pUi, GameButtonId pId)
	{
		MapObjects.Button (pUi, pId).gameObject.AddComponent<GameUISlectSceneButton> ().mButtonId = pId;
	}

	/// <summary>A room's scene prefab (Resources SceneResourcePrefix + pSceneId) with its manager T, its UI and its level
	/// pLevel, which pBuild lays out each time it loads.</summary>
	public static T Room<T> (GameSceneId pSceneId, GameObject pUi, string pLevel, System.Action pBuild) where T : GameStatusSceneManagerBase
	{
		T tRoom = MapObjects.Asset (GameMainController.SceneResourcePrefix + pSceneId).AddComponent<T> ();
		tRoom.uiRootObjectPrefab = pUi;
		tRoom.SceneLevelName = pLevel;
		EngineHost.RegisterLevel (pLevel, pBuild);
		return tRoom;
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
		Room<GameFeedSceneManager> (GameSceneId.Feed, tUi, "Kitchen", () => {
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

	/// <summary>The lock mask of a locked scene (Resources "common_scene_lock_mask") with its map, home, unlock (mini store) and countdown buttons.</summary>
	public static void RegisterLockMask ()
	{
		GameObject tMask = MapObjects.Asset ("Scene Lock Mask");
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Common_Map, GameButtonId.Map_Home, GameButtonId.SceneLock_UnLock, GameButtonId.SceneLock_LeftTime })
			MapObjects.Button (tMask, tId);
		MapObjects.Child (tMask.transform.Find (GameButtonId.SceneLock_LeftTime.ToString ()).gameObject, "Time").AddComponent<UILabel> ();
		MapObjects.Asset ("common_scene_lock_mask").AddComponent<GameSceneLockMask> ().lockMaskObjectPrefab = tMask;
	}

	/// <summary>The "go to the next scene" dialog GameMainController loads (Resources "common_tip_dialog"): Go, Close, the
	/// puppy's sprite and the tip.</summary>
	public static void RegisterTipDialog ()
	{
		GameDialogController tDialog = MapObjects.Asset ("common_tip_dialog").AddComponent<GameDialogController> ();
		tDialog.buttonOkObj = MapObjects.Child (tDialog.gameObject, "Go");
		tDialog.buttonCancleObj = MapObjects.Child (tDialog.gameObject, "Close");
		tDialog.targetPuppySprite = MapObjects.Child (tDialog.gameObject, "Puppy").AddComponent<UISprite> ();
		tDialog.targetTipLabel = MapObjects.Child (tDialog.gameObject, "Tip").AddComponent<UILabel> ();
	}

	/// <summary>A home popup (the kitchen, bedroom and bathroom buttons, the bathroom's sprite and lock, the close button).</summary>
	public static GameObject HomePopup (string pName)
	{
		GameObject tPopup = MapObjects.Asset (pName);
		MapObjects.Child (tPopup, "Popup - Sprite - Bathroom").AddComponent<UISprite> ();
		MapObjects.Child (tPopup, "bathroom_lock");
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Map_Feed, GameButtonId.Map_Bedroom, GameButtonId.Map_Bathroom, GameButtonId.Common_Popup_Close })
			MapObjects.Button (tPopup, tId);
		return tPopup;
	}

	#region Parts of a room

	/// <summary>The status star a room drops (GameUIStatusValueButton, registered as "&lt;prefix&gt; Star"): its shine, its
	/// sprite (what a tap hits), the path point it flies by ("&lt;prefix&gt; Star Path") and the "+N" it leaves
	/// ("&lt;prefix&gt; Star Effect").</summary>
	public static GameObject Star (string pPrefix)
	{
		GameUIStatusValueButton tStar = MapObjects.Asset (pPrefix + " Star").AddComponent<GameUIStatusValueButton> ();
		tStar.shineParticle = MapObjects.Child (tStar.gameObject, "Shine").AddComponent<ParticleSystem> ();
		tStar.mStatusValueSpr = MapObjects.Child (tStar.gameObject, "Sprite");
		tStar.mPath = MapObjects.Asset (pPrefix + " Star Path");
		tStar.mStrengthStarEffectPerfab = PlusLabel (pPrefix + " Star Effect");
		return tStar.gameObject;
	}

	/// <summary>The "+N" label (GameStrengthStarEffect) that a star and a gift leave.</summary>
	static GameObject PlusLabel (string pName)
	{
		GameStrengthStarEffect tEffect = MapObjects.Asset (pName).AddComponent<GameStrengthStarEffect> ();
		tEffect.pLabel = MapObjects.Child (tEffect.gameObject, "Label");
		tEffect.pLabel.AddComponent<UILabel> ();
		return tEffect.gameObject;
	}

	/// <summary>The gift (GameGiftEffect, registered as "&lt;prefix&gt; Gift") that opens on the screen and flies to its
	/// button: the two turning backgrounds, the gray cover, the gift and food icons, the count label and the "+N" it
	/// leaves at a food ("&lt;prefix&gt; Gift Plus"); with pButton its whole face is that button.</summary>
	public static GameObject Gift (string pPrefix, GameButtonId? pButton = null)
	{
		GameGiftEffect tGift = MapObjects.Asset (pPrefix + " Gift").AddComponent<GameGiftEffect> ();
		tGift.background1Trans = MapObjects.Child (tGift.gameObject, "Background 1").transform;
		tGift.background2Trans = MapObjects.Child (tGift.gameObject, "Background 2").transform;
		tGift.grayTexture = MapObjects.Child (tGift.gameObject, "Gray");
		tGift.giftIconTrans = MapObjects.Child (tGift.gameObject, "Gift Icon").transform;
		tGift.foodIconTrans = MapObjects.Child (tGift.gameObject, "Food Icon").AddComponent<UISprite> ().transform;
		tGift.label = MapObjects.Child (tGift.gameObject, "Label").AddComponent<UILabel> ();
		tGift.mStrengthStarEffectPerfab = PlusLabel (pPrefix + " Gift Plus");
		if (pButton.HasValue)
			MapObjects.Button (tGift.gameObject, pButton.Value);
		return tGift.gameObject;
	}

	/// <summary>The idle hint bubble (GamePrompt, registered as "&lt;prefix&gt; Prompt"): the suggested item's picture with
	/// its overlay "Sprite", and the bubble's button (Feed_Prompt).</summary>
	public static GameObject Prompt (string pPrefix)
	{
		GamePrompt tPrompt = MapObjects.Asset (pPrefix + " Prompt").AddComponent<GamePrompt> ();
		tPrompt.categorySprite = MapObjects.Child (tPrompt.gameObject, "Category").AddComponent<UISprite> ();
		MapObjects.Child (tPrompt.categorySprite.gameObject, "Sprite").AddComponent<UISprite> ();
		MapObjects.Button (tPrompt.gameObject, GameButtonId.Feed_Prompt);
		return tPrompt.gameObject;
	}

	/// <summary>Puts the object and everything under it on the layer.</summary>
	public static void SetLayer (Transform pTrans, int pLayer)
	{
		pTrans.gameObject.layer = pLayer;
		foreach (Transform tChild in pTrans)
			SetLayer (tChild, pLayer);
	}

	/// <summary>Sets the object's local position; returns the object.</summary>
	public static GameObject Place (GameObject pObject, float pX, float pY, float pZ = 0)
	{
		pObject.transform.localPosition = new Vector3 (pX, pY, pZ);
		return pObject;
	}

	#endregion
}
