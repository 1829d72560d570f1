using UnityEngine;
using TallenorCommon.GlobalCommon;

/// <summary>
/// What the stores and the paywall look up beyond the map: the full store, the store scene, a minimal park (a paid
/// scene with the invitation countdown), a room's home popup and a kitchen food.
/// </summary>
public static class StoresObjects
{
	/// <summary>The full store ("common_store"); its purchase step has no preview (the store holds the popup slot).</summary>
	public static void RegisterStore ()
	{
		GameStoreManager tStore = MapObjects.Asset ("common_store").AddComponent<GameStoreManager> ();
		tStore.uiRootObjectPrefab = StoreUI ("Store Popup");
		tStore.uiRootObjectPrefab.AddComponent<TallenorUITransitionPlayer> ();
		tStore.uiDressStoreProductBigItemObjectPrefab = tStore.uiDressStoreProductSmallItemObjectPrefab = ProductItem (null, "Store Item");
		tStore.storeProductPurchaseObjectPrefab = Purchase ("Store Purchase", null);
	}

	/// <summary>The store as a scene (GameSceneId.Store): the same UI, and the purchase step with its preview popup.</summary>
	public static void RegisterStoreScene ()
	{
		GameStoreSceneManager tScene = MapObjects.Asset (GameMainController.SceneResourcePrefix + GameSceneId.Store).AddComponent<GameStoreSceneManager> ();
		tScene.uiRootObjectPrefab = StoreUI ("Store Scene UI");
		tScene.uiDressStoreProductBigItemObjectPrefab = tScene.uiDressStoreProductSmallItemObjectPrefab = ProductItem (null, "Store Item");
		GameObject tPreview = MapObjects.Asset ("Store Preview Popup");
		tPreview.AddComponent<UIPanel> ();
		tPreview.AddComponent<TallenorUITransitionPlayer> ();
		MapObjects.Child (tPreview, "Content").AddComponent<GameUIPopupStoreProductContent> ().contentTitleLabel = MapObjects.Child (tPreview, "Title").AddComponent<UILabel> ();
		MapObjects.Button (tPreview, GameButtonId.Store_Preview_Buy);
		tScene.storeProductPurchaseObjectPrefab = Purchase ("Store Scene Purchase", tPreview);
	}

	/// <summary>A store's UI: close, restore, map, back and debug buttons, the remove-ads item and the three grids.</summary>
	static GameObject StoreUI (string pName)
	{
		GameObject tUi = MapObjects.Asset (pName);
		tUi.AddComponent<UIPanel> ();
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Common_Close, GameButtonId.Store_Restore, GameButtonId.Common_Map, GameButtonId.Common_Back, GameButtonId.Store_GodMode })
			MapObjects.Button (tUi, tId);
		ProductItem (tUi, "Product - RemoveAds");
		foreach (string tGrid in new string[] { "Grid - SmallMiddle", "Grid - SmallUp", "Grid - SmallDown" })
			MapObjects.Child (tUi, tGrid).AddComponent<UIGrid> ();
		return tUi;
	}

	/// <summary>A product button with its price label, under pParent or, without one, a prefab.</summary>
	static GameObject ProductItem (GameObject pParent, string pName)
	{
		GameObject tItem = pParent != null ? MapObjects.Child (pParent, pName) : MapObjects.Asset (pName);
		tItem.AddComponent<UISprite> ();
		tItem.AddComponent<GameUIStoreProductSpriteButton> ().priceLabel = MapObjects.Child (tItem, "Price").AddComponent<UILabel> ();
		return tItem;
	}

	static GameObject Purchase (string pName, GameObject pPreview)
	{
		GameObject tPurchase = MapObjects.Asset (pName);
		tPurchase.AddComponent<GameStoreProductPurchase> ().previewPopupObjectPrefab = pPreview;
		return tPurchase;
	}

	/// <summary>The park, as little as it looks up: its UI (a room's, the tool bar and its shield) and its level.</summary>
	public static void RegisterPark ()
	{
		GameObject tUi = SceneObjects.RoomUI ("Park UI");
		MapObjects.Child (tUi, "UI - Obj - Foods");
		MapObjects.Child (tUi, "ToolsShield").AddComponent<BoxCollider> ();
		SceneObjects.Room<GameParkSceneManager> (GameSceneId.Park, tUi, "Park", () => {
			new GameObject ("puppy Pelvis");
			new GameObject ("FinishedParticle").AddComponent<ParticleSystem> ();
			Transform tCharacter = GameMainController.SharedController.SceneCharacterTrans;
			if (tCharacter.GetComponentInChildren<TallenorSceneObjectShadow> (true) == null)
				MapObjects.Child (tCharacter.gameObject, "Shadow").AddComponent<TallenorSceneObjectShadow> ();
		});
	}

	/// <summary>A room's home popup, set on the registered scene prefab.</summary>
	public static void SetRoomHomePopup (GameSceneId pSceneId)
	{
		((GameObject)Resources.Load (GameMainController.SceneResourcePrefix + pSceneId)).GetComponent<GameStatusSceneManagerBase> ().mHomePopupPrefabName = SceneObjects.HomePopup ("Room Home Popup");
	}

	/// <summary>A food of the kitchen's tool bar (count, lock and free marks, video unlock) and the tip's finger and
	/// arrow, added to the registered kitchen UI.</summary>
	public static GameObject AddKitchenFood (GameConsumeCategory pCategory)
	{
		Transform tUi = ((GameObject)Resources.Load ("Kitchen UI")).transform;
		GameTipController tTip = tUi.GetComponentInChildren<GameTipController> ();
		tTip.fingerObj = MapObjects.Child (tTip.gameObject, "Finger");
		tTip.arrowTip = MapObjects.Child (tTip.gameObject, "Arrow");
		GameObject tFoods = tUi.Find ("UI - Obj - Foods").gameObject;
		GameObject tFood = MapObjects.Child (tFoods, pCategory.ToString ());
		tFood.AddComponent<UISprite> ();
		tFood.AddComponent<GameUIDragDropItem> ();
		GameFeedButtonData tData = tFood.AddComponent<GameFeedButtonData> ();
		tData.mConsumeID = pCategory;
		tData.mLabelNum = MapObjects.Child (tFood, "Count").AddComponent<UILabel> ();
		tData.mSpriteLock = MapObjects.Child (tFood, "Lock").AddComponent<UISprite> ();
		tData.mSpriteGetFree = MapObjects.Child (tFood, "Free").AddComponent<UISprite> ();
		GameObject tEffect = MapObjects.Asset ("Unlock Effect");
		tEffect.AddComponent<ParticleSystem> ();
		tFood.AddComponent<GameUnlockItemController> ().unlockEffectObjectPrefab = tEffect;
		return tFood;
	}
}
