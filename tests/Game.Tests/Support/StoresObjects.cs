using UnityEngine;
using TallenorCommon.GlobalCommon;

/// <summary>
/// What the map's jobs, the stores and the paywall look up beyond the map itself: the tip dialog, the full store
/// (Resources "common_store"), the store scene, a minimal park (a paid scene with the invitation countdown) and a
/// locked kitchen food. Built from the game's own components; no art.
/// </summary>
public static class StoresObjects
{
	/// <summary>The "go to the next scene" dialog GameMainController loads (tipDialogPrefabName).</summary>
	public static void RegisterTipDialog ()
	{
		GameObject tDialog = MapObjects.Asset ("common_tip_dialog");
		GameDialogController tController = tDialog.AddComponent<GameDialogController> ();
		tController.buttonOkObj = MapObjects.Child (tDialog, "Go");
		tController.buttonCancleObj = MapObjects.Child (tDialog, "Close");
		tController.targetPuppySprite = MapObjects.Child (tDialog, "Puppy").AddComponent<UISprite> ();
		tController.targetTipLabel = MapObjects.Child (tDialog, "Tip").AddComponent<UILabel> ();
	}

	/// <summary>The full store: its popup with the close, restore, map, back and debug buttons, the remove-ads
	/// item, the three grids, the item prefabs and the purchase step (no preview: the store holds the popup slot).</summary>
	public static void RegisterStore ()
	{
		GameStoreManager tStore = MapObjects.Asset ("common_store").AddComponent<GameStoreManager> ();
		tStore.uiRootObjectPrefab = StoreUI ("Store Popup");
		tStore.uiRootObjectPrefab.AddComponent<TallenorUITransitionPlayer> ();
		tStore.uiDressStoreProductBigItemObjectPrefab = ProductItem (null, "Store Big Item");
		tStore.uiDressStoreProductSmallItemObjectPrefab = ProductItem (null, "Store Small Item");
		tStore.storeProductPurchaseObjectPrefab = Purchase ("Store Purchase", null);
	}

	/// <summary>The store as a scene (GameSceneId.Store): the same UI, and the purchase step with its preview popup.</summary>
	public static void RegisterStoreScene ()
	{
		GameStoreSceneManager tScene = MapObjects.Asset (GameMainController.SceneResourcePrefix + GameSceneId.Store).AddComponent<GameStoreSceneManager> ();
		tScene.uiRootObjectPrefab = StoreUI ("Store Scene UI");
		tScene.uiDressStoreProductBigItemObjectPrefab = ProductItem (null, "Store Scene Big Item");
		tScene.uiDressStoreProductSmallItemObjectPrefab = ProductItem (null, "Store Scene Small Item");
		GameObject tPreview = MapObjects.Asset ("Store Preview Popup");
		tPreview.AddComponent<UIPanel> ();
		tPreview.AddComponent<TallenorUITransitionPlayer> ();
		MapObjects.Child (tPreview, "Content").AddComponent<GameUIPopupStoreProductContent> ().contentTitleLabel = MapObjects.Child (tPreview, "Title").AddComponent<UILabel> ();
		MapObjects.Button (tPreview, GameButtonId.Store_Preview_Buy);
		tScene.storeProductPurchaseObjectPrefab = Purchase ("Store Scene Purchase", tPreview);
	}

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
		tItem.AddComponent<BoxCollider> ();
		tItem.AddComponent<GameUIStoreProductSpriteButton> ().priceLabel = MapObjects.Child (tItem, "Price").AddComponent<UILabel> ();
		return tItem;
	}

	static GameObject Purchase (string pName, GameObject pPreview)
	{
		GameObject tPurchase = MapObjects.Asset (pName);
		tPurchase.AddComponent<GameStoreProductPurchase> ().previewPopupObjectPrefab = pPreview;
		return tPurchase;
	}

	/// <summary>The park, as little as it looks up: its UI (the room's parts, the tool bar and its shield) and its
	/// level (the puppy's pelvis, the finish particles, a shadow on the character).</summary>
	public static void RegisterPark ()
	{
		GameObject tUi = SceneObjects.RoomUI ("Park UI");
		MapObjects.Child (tUi, "UI - Obj - Foods");
		MapObjects.Child (tUi, "ToolsShield").AddComponent<BoxCollider> ();
		GameParkSceneManager tPark = MapObjects.Asset (GameMainController.SceneResourcePrefix + GameSceneId.Park).AddComponent<GameParkSceneManager> ();
		tPark.uiRootObjectPrefab = tUi;
		tPark.SceneLevelName = "Park";
		EngineHost.RegisterLevel ("Park", () => {
			new GameObject ("puppy Pelvis");
			new GameObject ("FinishedParticle").AddComponent<ParticleSystem> ();
			Transform tCharacter = GameMainController.SharedController.SceneCharacterTrans;
			if (tCharacter.GetComponentInChildren<TallenorSceneObjectShadow> (true) == null)
				MapObjects.Child (tCharacter.gameObject, "Shadow").AddComponent<TallenorSceneObjectShadow> ();
		});
	}

	/// <summary>A food of the kitchen's tool bar (its count, lock and free marks, its video unlock), added to the
	/// registered kitchen UI; SceneObjects.RegisterKitchen first.</summary>
	public static GameObject AddKitchenFood (GameConsumeCategory pCategory)
	{
		GameObject tFoods = ((GameObject)Resources.Load ("Kitchen UI")).transform.Find ("UI - Obj - Foods").gameObject;
		GameObject tFood = MapObjects.Child (tFoods, pCategory.ToString ());
		tFood.AddComponent<UISprite> ();
		tFood.AddComponent<BoxCollider> ();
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
