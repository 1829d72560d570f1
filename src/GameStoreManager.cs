/*
 * Builds and runs the in-game store screen: Start instantiates the UI root under the screen root,
 * wires its buttons, fills the product grids from the game's store product list, then plays the
 * appear transition. The transition player's appeared and disappeared callbacks drive the status.
 * Appearing sets StorePlay and marks the store as processing; disappearing unhooks handlers,
 * destroys the UI root and raises onStoreFinished. Clicking a product or Restore spawns one
 * purchase component at a time, held in mGameStoreProductPurchase. While it runs, the status is
 * StorePreview or StoreRestore, which blocks every button handler through AllowUITouch. Its finish
 * callback clears the reference, refreshes price labels, notifies the current scene and returns to
 * StorePlay.
 */
using UnityEngine;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;

public class GameStoreManager:MonoBehaviour
{
	public delegate void OnStoreFinished();

	private TallenorUITransitionPlayer mTransitionPlayer;
	/// <summary>
	/// Raised last in OnPopupDisappeared, after the store UI root has been destroyed.
	/// </summary>
	public OnStoreFinished onStoreFinished;
	

	/// <summary>
	/// Set true when the appear transition ends and false when Close is clicked or the UI
	/// disappears; read through StoreIsProcessing.
	/// </summary>
	private bool mStoreIsProcessing = false;

	/// <summary>
	/// Gates input. Only StorePlay lets the button handlers run and makes back close the store.
	/// StorePreview routes back to the purchase component, and StoreRestore and None ignore back.
	/// PlayEnd sets None, so input is also blocked during the disappear transition.
	/// </summary>
	private PlayStatus mPlayStatus = PlayStatus.None;
	protected enum PlayStatus:int
	{
		None = 0,
		StorePlay,
		StorePreview,
		StoreRestore,
	}


	public string uiDressStoreUIAtlasResourceName;
	/// <summary>
	/// Loaded in InitUI with a device-matched lookup, then given to every sprite under the UI root
	/// or a product item that has no atlas of its own.
	/// </summary>
	private UIAtlas mDressStoreUIAtlas;

	public GameObject uiDressStoreProductBigItemObjectPrefab;
	public GameObject uiDressStoreProductMediumItemObjectPrefab;
	public GameObject uiDressStoreProductSmallItemObjectPrefab;
	/// <summary>
	/// Every product item button created by InitStoreProductItems, kept so
	/// UpdateStoreProductItemPriceLabels can refresh their labels.
	/// </summary>
	private List<GameUIStoreProductSpriteButton> mProductButtons;


	public GameObject storeProductPurchaseObjectPrefab;
	/// <summary>
	/// Non-null while a preview purchase or restore runs, acting as a lock so a second click cannot
	/// start another flow; cleared in OnStoreProductProductProcessFinished.
	/// </summary>
	private GameStoreProductPurchase mGameStoreProductPurchase;

	/// <summary>
	/// When false, the god-mode button is hidden, and the remove-ads item may be moved in
	/// InitStoreProductItems.
	/// </summary>
	private bool mStoreDebugMode = false;

    protected Transform mContentRootTrans;
	public GameObject uiRootObjectPrefab;
	private Transform mUiRootTrans;

    public bool StoreIsProcessing
    {
        get
        {
            return mStoreIsProcessing;
        }
    }

    private bool mCloseFadeEnable = true;

	// Use this for initialization
	void Start()
	{
		// InitUI must run first, because PlayStart uses the transition player found on the root
		// that InitUI instantiates.
		InitUI();

		PlayStart();
	}



	protected void InitUI()
	{
		// The UI root is parented to the main controller's screen root, not to this object, which
		// is why OnPopupDisappeared destroys it explicitly.
		GameObject instantiatedUiRoot = TallenorGlobalDefs.AddChild(GameMainController.SharedController.ScreenRootTrans.gameObject, uiRootObjectPrefab);
		if (instantiatedUiRoot!=null) 
		{
			mUiRootTrans = instantiatedUiRoot.transform;
		} 
		else 
		{
			Debug.LogWarning (this.GetType()+"->InitUI: instance ui root failed!");
		}

		
        mTransitionPlayer = instantiatedUiRoot.GetComponent<TallenorUITransitionPlayer>();
		mTransitionPlayer.onUIAppeared += OnPopupAppeared;
		mTransitionPlayer.onUIDisappeared += OnPopupDisappeared;

		// The entry scene is consumed here and reset to Non, so a later store opening does not
		// reuse it. Entering from Main shows the map button; any other scene shows the back button
		// instead.
		GameSceneId enterFrom = GameMainController.SharedController.EnterStoreFromScene;
		bool showMap = enterFrom == GameSceneId.Main;
		GameMainController.SharedController.EnterStoreFromScene = GameSceneId.Non;

		mDressStoreUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(uiDressStoreUIAtlasResourceName);
		// Sprites saved in the prefab without an atlas get the store atlas; sprites that already
		// have one keep it.
		UISprite[] initAtlasSprites = mUiRootTrans.GetComponentsInChildren<UISprite>();
		foreach(UISprite uiSprite in initAtlasSprites)
		{
			if(uiSprite.atlas == null)
			{
				uiSprite.atlas = mDressStoreUIAtlas;
			}
		}



		GameUISpriteIDButton[] uiSpriteButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach(GameUISpriteIDButton uiSpriteButton in uiSpriteButtons)
		{
			// When the plugin reports that restore is unavailable, the Restore button is hidden,
			// and the continue leaves it with no handlers. Every other button, including those
			// toggled below, gets both click and press handlers.
			if(uiSpriteButton.buttonId == GameButtonId.Store_Restore)
			{
				if(GamePluginManager.ShareManager.StoreKitCanRestore == false)
				{
					uiSpriteButton.gameObject.SetActive(false);
					continue;
				}
			}
			else if(uiSpriteButton.buttonId == GameButtonId.Common_Map)
			{
				uiSpriteButton.gameObject.SetActive(showMap);
			}
			else if(uiSpriteButton.buttonId == GameButtonId.Common_Back)
			{
				uiSpriteButton.gameObject.SetActive(!showMap);
			}
			else if(uiSpriteButton.buttonId == GameButtonId.Store_GodMode)
			{
				uiSpriteButton.gameObject.SetActive(mStoreDebugMode);
			}
			
			uiSpriteButton.onWidgetClicked += OnSpriteButtonClicked;
			uiSpriteButton.onWidgetPressed += OnSpriteButtonPressed;
		}
		InitStoreProductItems();
	}
	
	/// <summary>
	/// Removes the same handlers InitUI attached, so destroying the root leaves no delegates
	/// pointing at this manager.
	/// </summary>
	protected void CleanUI()
	{
		if(mUiRootTrans != null)
		{
			GameUISpriteIDButton[] uiSpriteButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
			foreach(GameUISpriteIDButton uiSpriteButton in uiSpriteButtons)
			{
				uiSpriteButton.onWidgetClicked -= OnSpriteButtonClicked;
				uiSpriteButton.onWidgetPressed -= OnSpriteButtonPressed;
			}
		}
		
		mTransitionPlayer.onUIAppeared -= OnPopupAppeared;
		mTransitionPlayer.onUIDisappeared -= OnPopupDisappeared;
	}


	protected void PlayStart()
	{
		mTransitionPlayer.Appear();
	}

	protected void PlayEnd()
	{
		// Setting None before the transition starts blocks all button input while the UI
		// disappears.
		mPlayStatus = PlayStatus.None;
		mTransitionPlayer.Disappear();
	}

	
	/// <summary>
	/// Always returns true, so the caller treats back as handled, even in StoreRestore or None
	/// where nothing happens.
	/// </summary>
	public bool ProcessBackEvent()
	{
		switch(mPlayStatus)
		{
		case PlayStatus.StorePlay:
			PlayEnd();
			break;
		case PlayStatus.StorePreview:
			if(mGameStoreProductPurchase != null)
			{
				mGameStoreProductPurchase.ProcessBackEvent();
			}
			break;
		}
		return true;
	}


	/// <summary>
	/// True only in StorePlay, that is, after the appear transition while no purchase component is
	/// running and before PlayEnd.
	/// </summary>
	protected bool AllowUITouch
	{
		get
		{
			
			if(mPlayStatus != PlayStatus.StorePlay)
			{
				return false;
			}
			return true;
		}
	}
	protected void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
	{
		if(!AllowUITouch)
		{
			return;
		}

		pButton.Pressed = pIsDown;
	}

	protected void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
	{
		if(!AllowUITouch)
		{
			return;
		}
		
		// These handlers are attached only to GameUISpriteIDButton children in InitUI; each is
		// cast to read its ButtonId.
		IGameUIButtonIdentifier uiSpriteButton = (IGameUIButtonIdentifier)pButton;
		GameButtonId buttonID = uiSpriteButton.ButtonId;

		switch(buttonID)
		{
		case GameButtonId.Common_Close:
			// Clearing the flag here makes StoreIsProcessing false as soon as Close is clicked,
			// before the disappear transition ends.
			mStoreIsProcessing = false;
			PlayEnd();
			// Records the click under a category made of the current scene name with "_Main_Store"
			// appended.
			GameMainController.ActivitiesNumberCount(string.Concat(GameMainController.SharedController.CurSceneName,"_Main_Store"),"Clicks" ,"Close");
			break;
		case GameButtonId.Store_Restore:
			// An existing purchase component means a flow is already running, so only one runs at
			// a time.
			if(mGameStoreProductPurchase != null)
			{
				break;
			}
			GameObject purchaseObj = Instantiate(storeProductPurchaseObjectPrefab) as GameObject;
			if(purchaseObj != null)
			{
				mGameStoreProductPurchase = purchaseObj.GetComponent<GameStoreProductPurchase>();
				mGameStoreProductPurchase.onProcessFinished += OnStoreProductProductProcessFinished;
				// StoreRestore blocks store input and back handling until the finish callback sets
				// StorePlay again.
				mPlayStatus = PlayStatus.StoreRestore;
				StartCoroutine(mGameStoreProductPurchase.ProcessRestore());
			}
			GameMainController.ActivitiesNumberCount(string.Concat(GameMainController.SharedController.CurSceneName,"_Main_Store"),"Clicks" ,"Restore");
			break;
		case GameButtonId.Store_GodMode:
			// Marks the unlock-all product purchased directly through game data, with no store
			// transaction. It then runs the normal finish callback so labels and the scene update
			// as after a real purchase.
			mPlayStatus = PlayStatus.StorePreview;
			string selectedBundleId = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
			GameData.SharedData.PurchaseStoreProduct(selectedBundleId);
			OnStoreProductProductProcessFinished();
			break;
		}
	}

	/// <summary>
	/// Places one item per known product. Remove-ads reuses the item already under the UI root;
	/// unlock-all adds a big item to the grid whose name contains "smallmiddle". Park, Bath and
	/// Clinic go to the "smallup" grid, and Photo, Food_Dresses and Puppies go to the "smalldown"
	/// grid. Products with other bundle ids, or whose grid or item was not found, get no item. Name
	/// matching lowercases the name first; the first remove-ads match wins, while a later grid
	/// match overrides an earlier one.
	/// </summary>
	private void InitStoreProductItems()
	{
		GameObject removeAdItemObj = null;
		GameUIStoreProductSpriteButton[] gridItems = mUiRootTrans.GetComponentsInChildren<GameUIStoreProductSpriteButton>();
		foreach(GameUIStoreProductSpriteButton gridItem in gridItems)
		{
			string productName = gridItem.name.ToLower();
			if(productName.Contains("removeads"))
			{
				removeAdItemObj = gridItem.gameObject;
				break;
			}
		}
		UIGrid bigGrid = null;
		UIGrid smallUpGrid = null;
		UIGrid smallDownGrid = null;
		UIGrid[] grids = mUiRootTrans.GetComponentsInChildren<UIGrid>();
		foreach(UIGrid grid in grids)
		{
			string gridName = grid.name.ToLower();
			if(gridName.Contains("smallmiddle"))
			{
				bigGrid = grid;
			}
			else if(gridName.Contains("smallup"))
			{
				smallUpGrid = grid;
			}
			else if(gridName.Contains("smalldown"))
			{
				smallDownGrid = grid;
			}
		}

		mProductButtons = new List<GameUIStoreProductSpriteButton>();
		
		List<TallenorStoreProductItemData> storeProductList = GameData.SharedData.StoreProductDatas;
		
		// Each id is looked up once here and compared with every product's BundleId in the loop.
		string productId_UnlockAll = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
		string productId_RemoveAds = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.RemoveAds);
		string productId_Clinic = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Clinic);
		string productId_Park = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Park);
		string productId_Bath = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Bath);
		string productId_Photo = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Photo);
		string productId_Food_Dresses = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Food_Dresses);
		string productId_Puppies = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_Puppies);
		for(int index = 0; index<storeProductList.Count; index++)
		{
			GameObject productItemObj = null;
			
			string bundleId = storeProductList[index].BundleId;
			if(bundleId == productId_RemoveAds)
			{
				productItemObj = removeAdItemObj;
			}
			else
			{
				if(bundleId == productId_UnlockAll)
				{
					if(bigGrid != null)
					{
						productItemObj = TallenorGlobalDefs.AddChild(bigGrid.gameObject, uiDressStoreProductBigItemObjectPrefab);
					}
				}
				else if((bundleId == productId_Park)
				        ||(bundleId == productId_Bath)
				        ||(bundleId == productId_Clinic))
				{
					if(smallUpGrid != null)
					{
						productItemObj = TallenorGlobalDefs.AddChild(smallUpGrid.gameObject, uiDressStoreProductSmallItemObjectPrefab);
					}
				}
				else if((bundleId == productId_Photo)
				        ||(bundleId == productId_Food_Dresses)
				        ||(bundleId == productId_Puppies))
				{
					if(smallDownGrid != null)
					{
						productItemObj = TallenorGlobalDefs.AddChild(smallDownGrid.gameObject, uiDressStoreProductSmallItemObjectPrefab);
					}
				}
			}
			
			if(productItemObj == null)
			{
				continue;
			}
			
			// Without restore support, the remove-ads item is moved to local x 8, keeping y and z;
			// debug mode skips the move.
			if(bundleId == productId_RemoveAds)
			{
				if(!mStoreDebugMode)
				{
					if(GamePluginManager.ShareManager.StoreKitCanRestore == false)
					{
						Vector3 origPosi = productItemObj.transform.localPosition;
						productItemObj.transform.localPosition = new Vector3(8.0f,origPosi.y,origPosi.z);
					}
				}
			}
			
			GameUIStoreProductSpriteButton uiStoreProductItemButton = productItemObj.GetComponent<GameUIStoreProductSpriteButton>();
			uiStoreProductItemButton.onWidgetClicked += OnStoreProductButtonClicked;
			uiStoreProductItemButton.onWidgetPressed += OnStoreProductButtonPressed;

			uiStoreProductItemButton.UiAtlas = mDressStoreUIAtlas;
			UISprite[] initAtlasSprites = uiStoreProductItemButton.GetComponentsInChildren<UISprite>();
			foreach(UISprite uiSprite in initAtlasSprites)
			{
				if(uiSprite.atlas == null)
				{
					uiSprite.atlas = mDressStoreUIAtlas;
				}
			}

			uiStoreProductItemButton.StoreProductData = storeProductList[index];
			// Gives each item a distinct depth in list order, for example index 3 gets 103.
			uiStoreProductItemButton.Depth = 100 + index;
			// The zero-padded index comes first, for example index 7 gives "007 StoreProduct - "
			// followed by the bundle id, so names sort in list order.
			uiStoreProductItemButton.name = string.Format("{0:D3}",index) + " StoreProduct - " + storeProductList[index].BundleId;
			
			mProductButtons.Add(uiStoreProductItemButton);
		}

        // Asks each grid to lay out again so the newly added items are arranged.
        bigGrid.repositionNow = true;
        smallUpGrid.repositionNow = true;
        smallDownGrid.repositionNow = true;
	}
	
	private void OnStoreProductButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
	{
		if(!AllowUITouch)
		{
			return;
		}

		GameUIStoreProductSpriteButton uiStoreProductItemButton = (GameUIStoreProductSpriteButton)pButton;
		// Owned products never start a purchase; at most an info alert is shown when the plugin
		// allows prompts.
		if(uiStoreProductItemButton.StoreProductData.IsContentsObtained)
		{
			if(GamePluginManager.ShareManager.StoreKitShouldShowPrompt)
			{
				StartCoroutine(
					GamePluginManager.ShareManager.AlertViewShow(
						Localization.Get("txt_prompt_title_info"),
                                Localization.Get("txt_prompt_info_store_unlocked"),
						Localization.Get("txt_prompt_button_ok"),
						null,
						null)
					);
			}
			return;
		}
		
		if(mGameStoreProductPurchase != null)
		{
			return;
		}
		GameObject previewPopupObj = Instantiate(storeProductPurchaseObjectPrefab) as GameObject;
		if(previewPopupObj != null)
		{
			mGameStoreProductPurchase = previewPopupObj.GetComponent<GameStoreProductPurchase>();
			mGameStoreProductPurchase.onProcessFinished += OnStoreProductProductProcessFinished;
			
			// Set before the coroutine starts, so input is blocked from its first frame and back
			// goes to the purchase component.
			mPlayStatus = PlayStatus.StorePreview;
			
			StartCoroutine(mGameStoreProductPurchase.ProcessPreviewPurchase(uiStoreProductItemButton.StoreProductData));
			GameMainController.ActivitiesNumberCount(string.Concat(GameMainController.SharedController.CurSceneName,"_Main_Store"),"Clicks" ,uiStoreProductItemButton.StoreProductData.Name);
		}
	}
	
	private void OnStoreProductButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
	{
		if(!AllowUITouch)
		{
			return;
		}

		pButton.Pressed = pIsDown;
		// Only the unlock-all item pauses its TweenScale while held and resumes it on release.
		string productId_UnlockAll = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
		
		GameUIStoreProductSpriteButton uiStoreProductItemButton = (GameUIStoreProductSpriteButton)pButton;
		if(uiStoreProductItemButton.StoreProductData.BundleId == productId_UnlockAll)
		{
			TweenScale tweenScaleComponent = pButton.GetComponent<TweenScale>();
			if(tweenScaleComponent != null)
			{
				tweenScaleComponent.enabled = !pIsDown;
			}
		}
	}
	
	/// <summary>
	/// Runs for preview purchase, restore and god mode alike. Clearing the reference lets the next
	/// click start a new flow. StorePlay is set last, so input returns only after the labels and
	/// the scene have been updated.
	/// </summary>
	private void OnStoreProductProductProcessFinished()
	{
		mGameStoreProductPurchase = null;
		
		GameMainController.SharedController.RequestCleanAssets();
		UpdateStoreProductItemPriceLabels();
		
		GameMainController.SharedController.mCurrSceneManager.OnStoreSuccessful();
		
		mPlayStatus = PlayStatus.StorePlay;
	}
	
	/// <summary>
	/// Returns early if called before InitStoreProductItems has built the list.
	/// </summary>
	public void UpdateStoreProductItemPriceLabels()
	{
		if(mProductButtons == null)
		{
			return;
		}
		foreach(GameUIStoreProductSpriteButton uiProductButton in mProductButtons)
		{
			uiProductButton.UpdatePriceLabel();
		}
	}



    public bool CloseFadeEnable
    {
        get
        {
            return mCloseFadeEnable;
        }
        set
        {
            mCloseFadeEnable = value;
        }
    }


	private void OnPopupAppeared(TallenorUITransitionPlayer pPanel)
	{
		// The store starts accepting input only once the appear transition has finished.
		mPlayStatus = PlayStatus.StorePlay;
		mStoreIsProcessing = true;
	}

	private void OnPopupDisappeared(TallenorUITransitionPlayer pPanel)
	{
		// Reached after PlayEnd, from Close or back in StorePlay. Handlers are removed before the
		// root is destroyed, and onStoreFinished is raised after the store UI is gone.
		mStoreIsProcessing = false;
		CleanUI();
		Destroy(mUiRootTrans.gameObject);

		onStoreFinished();
	}
}
