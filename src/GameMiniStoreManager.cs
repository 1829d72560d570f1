/*
 * Builds a mini store popup under the screen root one frame after Start. It wires its buttons and
 * binds the unlock-all and scene-specific product buttons to store data, then plays the appear
 * transition. The show coroutine then waits until the disappear transition clears
 * mMiniStoreIsProcessing. After that it unsubscribes, reports the stored FinishedState through
 * onMiniStoreFinished and destroys both the popup and this manager. Button handlers act only in
 * StorePlay, which the appear callback sets. A product purchase switches to StorePreview until the
 * purchase prompt reports back, and the result decides whether the popup closes.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using TallenorCommon.GlobalCommon;

public class GameMiniStoreManager : MonoBehaviour
{
    /// <summary>
    /// Reported once when the popup is torn down. A later choice overwrites an earlier one, so
    /// closing after a failed purchase reports Closed, not BuyFailed.
    /// </summary>
    public enum FinishedState
    {
        None = 0,
        Closed,
        EnterStore,
        EnterMap,
        ShowHomePop,
        BuySuccessful,
        BuyFailed
    }

    /// <summary>
    /// None until the appear transition finishes; StorePlay accepts input; StorePreview means a
    /// purchase prompt is open and the popup's own buttons are ignored.
    /// </summary>
    protected enum PlayStatus
    {
        None = 0,
        StorePlay,
        StorePreview
    }

    private PlayStatus mPlayStatus;
    private static string miniStoreObjectPrefabName = "common_mini_store";
    public delegate void OnMiniStoreFinished(FinishedState pState);
    public OnMiniStoreFinished onMiniStoreFinished;

    public string uiMiniStoreUIAtlasResourceName;
    public GameObject uiMiniStoreObjectPrefab;
    public GameObject uiStoreProductBigItemObjectPrefab;
    public GameObject uiStoreProductSmallItemObjectPrefab;
    public GameStoreProductId singleStoreProductId;

    private UIAtlas mMiniStoreUIAtlas;
    /// <summary>
    /// True from the start of building until the disappear transition ends; the wait loop in
    /// ShowMiniStore and the back key both depend on it.
    /// </summary>
    private bool mMiniStoreIsProcessing;
    private GameMainController mMainController;
    private GameObject mMiniStoreObject;
    private TallenorUITransitionPlayer mMiniStoreTransition;
    private List<GameUIStoreProductSpriteButton> mProductButtons;
    private FinishedState mFinishedState = FinishedState.None;

    // Store Product Transition
    public GameObject storeProductPurchaseObjectPrefab;
    private GameStoreProductPurchase mGameStoreProductPurchase;
    private TallenorStoreProductItemData mCurProductItemData;
    private static bool MiniSoreShowProcessing;
    // Use this for initialization
    void Start()
    {
        mMainController = GameMainController.SharedController;
        mMiniStoreIsProcessing = false;
        mFinishedState = FinishedState.None;
        StartCoroutine(ShowMiniStore());
    }

    // Update is called once per frame
    void Update()
    {
    }

    private IEnumerator ShowMiniStore()
    {
        // Building waits for the first frame's end, so values set on this component after creation
        // within that frame, such as singleStoreProductId, are seen by InitStoreProductItems.
        yield return new WaitForEndOfFrame();

        if (mMiniStoreIsProcessing)
            yield break;

        mMiniStoreIsProcessing = true;

        // Removes any popup instance this manager still holds before creating a new one.
        if (mMiniStoreObject != null)
        {
            Destroy(mMiniStoreObject);
        }

        mMiniStoreUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(uiMiniStoreUIAtlasResourceName); //设备上图集资源调用
        mMiniStoreObject = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, uiMiniStoreObjectPrefab);
        mMiniStoreTransition = mMiniStoreObject.GetComponentInChildren<TallenorCommon.GlobalCommon.TallenorUITransitionPlayer>();

        mMiniStoreTransition.onUIAppeared += OnPreviewPopupAppeared;
        mMiniStoreTransition.onUIDisappeared += OnPreviewPopupDisappeared;

        GameUISpriteIDButton[] buttons = mMiniStoreObject.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton button in buttons)
        {
            button.onWidgetClicked += OnPreviewPopupButtonClicked;
            button.onWidgetPressed += OnPreviewPopupButtonPressed;

            UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
            if (buttonSound != null)
            {
                buttonSound.enabled = mMainController.MusicIsOn;
            }

            // The Map button is hidden when already in the Map scene; the Home button shows only
            // in Bathroom, Feed and Bedroom.
            if (button.buttonId == GameButtonId.Common_Map && GameMainController.SharedController.CurSceneId == GameSceneId.Map)
            {
                button.gameObject.SetActive(false);
            }

            if (button.buttonId == GameButtonId.Map_Home)
            {
                if (GameMainController.SharedController.CurSceneId == GameSceneId.Bathroom
                    || GameMainController.SharedController.CurSceneId == GameSceneId.Feed || GameMainController.SharedController.CurSceneId == GameSceneId.Bedroom)
                {
                    button.gameObject.SetActive(true);
                }else
                button.gameObject.SetActive(false);
            }
        }

        InitStoreProductItems(); //店铺商品初始化

        // Appear leads to OnPreviewPopupAppeared, which sets StorePlay. Every close path calls
        // Disappear, whose callback clears the flag and ends this loop.
        mMiniStoreTransition.Appear();

        while (mMiniStoreIsProcessing)
        {
            yield return new WaitForEndOfFrame();
        }

        mMiniStoreTransition.onUIAppeared -= OnPreviewPopupAppeared;
        mMiniStoreTransition.onUIDisappeared -= OnPreviewPopupDisappeared;

        foreach (GameUISpriteIDButton button in buttons)
        {
            button.onWidgetClicked -= OnPreviewPopupButtonClicked;
            button.onWidgetPressed -= OnPreviewPopupButtonPressed;
        }

        // The listener runs before anything is destroyed and gets the last state written, such as
        // Closed or BuySuccessful.
        if (onMiniStoreFinished != null)
        {
            onMiniStoreFinished(mFinishedState);
        }

        mPlayStatus = PlayStatus.None;
        Destroy(mMiniStoreObject);
        Destroy(gameObject);
    }

    private void InitStoreProductItems()
    {
        if (mMiniStoreObject == null)
            return;

        mMiniStoreUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(uiMiniStoreUIAtlasResourceName);//获取主界面产品商店信息，设备上图集资源调用

        TallenorStoreProductItemData unlockAllProductData = null;
        TallenorStoreProductItemData singleProductData = null;

        string bundleId_unlockAll = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
        string bundleId_unlockSingle = GamePluginManager.ShareManager.StoreProductBundleIdentifier(singleStoreProductId);
        List<TallenorStoreProductItemData> list = GameData.SharedData.StoreProductDatas;

        // Stops scanning once both products are found. A product missing from the list leaves its
        // data null, and the button bound to it then ignores clicks and presses.
        for (int i = 0; i < list.Count; i++)
        {
            TallenorStoreProductItemData productData = list[i];
            // Because of the else, a product whose bundle id matches both identifiers fills only
            // unlockAllProductData, leaving the single button without data.
            if (productData.BundleId == bundleId_unlockAll)
            {
                unlockAllProductData = productData;
            }
            else if (productData.BundleId == bundleId_unlockSingle)
            {
                singleProductData = productData;
            }

            if (unlockAllProductData != null && singleProductData != null) //获取到商品餐厅内所有商品
            {
                break;
            }
        }

        GameUIStoreProductSpriteButton[] productButton = mMiniStoreObject.GetComponentsInChildren<GameUIStoreProductSpriteButton>();
        foreach (GameUIStoreProductSpriteButton button in productButton) //遍历大小商品图
        {
            button.onWidgetClicked += OnStoreProductButtonClicked;
            button.onWidgetPressed += OnStoreProductButtonPressed;

            UIPlaySound playSound = button.GetComponent<UIPlaySound>();
            if (playSound != null)
            {
                playSound.enabled = mMainController.MusicIsOn;
            }

            button.UiAtlas = mMiniStoreUIAtlas; //初始化大小商品可用图谱

            UISprite[] sprites = button.GetComponentsInChildren<UISprite>();
            foreach (UISprite sp in sprites)
            {
                // Only sprites with no atlas of their own get the mini store atlas; atlases
                // already set on the prefab are kept.
                if (sp.atlas == null)
                {
                    sp.atlas = mMiniStoreUIAtlas;
                }
            }

            //商品命名要统一，这套逻辑对普通外星人商店不适用
            string btnName = button.name.ToLower();
            // Names are matched by lower-cased substring. Product buttons matching neither name
            // still get handlers and the atlas, but no data is assigned here.
            if (btnName.Contains("unlockfull")) //这里对应商店全场商品单独制作
            {
                button.StoreProductData = unlockAllProductData;
                button.transform.localScale = Vector3.one * 0.95f;
            }
            else if (btnName.Contains("unlocksingle"))
            {
                button.StoreProductData = singleProductData;
            }
        }
    }

    #region - MiniStore Callback -
    // INFO _ MiniStore回调参数
    //--- Popup Callback

    private void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
    {
        mPlayStatus = PlayStatus.StorePlay;
    }

    private void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
    {
        mMiniStoreIsProcessing = false;
    }

    private void OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
    {
        // Clicks are dropped before the appear transition ends and while a purchase prompt is
        // open.
        if (mPlayStatus != PlayStatus.StorePlay)
            return;

        GameUISpriteIDButton spriteButton = (GameUISpriteIDButton)pItem;
        switch (spriteButton.buttonId)
        {
            case GameButtonId.Store_Close:
                mFinishedState = FinishedState.Closed;
                mMiniStoreTransition.Disappear();
                // for data to stat
                GameMainController.ActivitiesNumberCount(GameMainController.SharedController.CurSceneName + "_Mini_Store", "Clicks", "Close");
                break;
            case GameButtonId.Common_Map:
                mFinishedState = FinishedState.EnterMap;
                mMiniStoreTransition.Disappear();
                // for data to stat
                GameMainController.ActivitiesNumberCount(GameMainController.SharedController.CurSceneName + "_Mini_Store", "Clicks", "Got_to_Map");
                break;
            case GameButtonId.Map_Home:
                mFinishedState = FinishedState.ShowHomePop;
                mMiniStoreTransition.Disappear();
                // for data to stat
                GameMainController.ActivitiesNumberCount(GameMainController.SharedController.CurSceneName + "_Mini_Store", "Clicks", "Got_to_Home");
                break;
            case GameButtonId.Store_Shop:
                mFinishedState = FinishedState.EnterStore;
                mMiniStoreTransition.Disappear();
                // for data to stat
                GameMainController.ActivitiesNumberCount(GameMainController.SharedController.CurSceneName + "_Mini_Store", "Clicks", "Got_to_Store");
                break;
            // An unrecognised button resets the state to None and leaves the popup open.
            default:
                mFinishedState = FinishedState.None;
                break;
        }
    }

    private void OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
    {
        if (mPlayStatus != PlayStatus.StorePlay)
            return;

        pItem.Pressed = pIsDown;
    }

    //--- Store Product Callback
    private void OnStoreProductButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (mPlayStatus != PlayStatus.StorePlay)
            return;

        GameUIStoreProductSpriteButton productButton = (GameUIStoreProductSpriteButton)pButton;
        if (productButton.StoreProductData == null)
            return;

        // An already-owned product closes the popup as BuySuccessful, after an optional alert
        // whose result is ignored.
        if (productButton.StoreProductData.IsContentsObtained)
        {
            if (GamePluginManager.ShareManager.StoreKitShouldShowPrompt)
            {
                StartCoroutine(GamePluginManager.ShareManager.AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_unlocked"), Localization.Get("txt_prompt_button_ok"), null, (bool pResult) => { OnStoreProductHasUnlocked(); }));
            }
            else
            {
                // NOTE: 如果用户选择了不再显示该提示，那么在重新下载之后，我们不做任何处理，直接返回。
                OnStoreProductHasUnlocked();
            }
        }
        else
        {
            if (mGameStoreProductPurchase != null)
            {
                // NOTE: 因为这个购买提示界面是全屏的，所以表示还没结束购买。
                return;
            }

            if (mCurProductItemData != null)
            {
                // NOTE: 这种情况应该不会出现，万以防万一。
                return;
            }
			// 使用店铺的购买弹出框。
			GameObject objPrefab = Instantiate(storeProductPurchaseObjectPrefab) as GameObject;
	
            // Switching to StorePreview blocks the popup's buttons until
            // OnStoreProductProductProcessFinished runs. mCurProductItemData is kept so that
            // method can read whether the contents were obtained.
            if (objPrefab != null)
            {
                mGameStoreProductPurchase = objPrefab.GetComponent<GameStoreProductPurchase>();
                mGameStoreProductPurchase.onProcessFinished += OnStoreProductProductProcessFinished;

                mCurProductItemData = productButton.StoreProductData;
                mPlayStatus = PlayStatus.StorePreview;

                StartCoroutine(mGameStoreProductPurchase.ProcessPreviewPurchase(productButton.StoreProductData));

                // for data to stat
                GameMainController.ActivitiesNumberCount(GameMainController.SharedController.CurSceneName + "_Mini_Store", "Clicks", productButton.StoreProductData.Name);
            }
        }
    }

    private void OnStoreProductButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
        if (mPlayStatus != PlayStatus.StorePlay)
            return;

        pButton.Pressed = pIsDown;

        // While the unlock-all button is held its TweenScale is paused, and releasing the button
        // re-enables it.
        string bundleId_unlockAll = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);

        GameUIStoreProductSpriteButton productButton = (GameUIStoreProductSpriteButton)pButton;
        if (productButton.StoreProductData != null && productButton.StoreProductData.BundleId == bundleId_unlockAll)
        {
            TweenScale tweenScale = pButton.gameObject.GetComponent<TweenScale>();
            if (tweenScale != null)
            {
                tweenScale.enabled = !pIsDown;
            }
        }
    }

    private void OnStoreProductProductProcessFinished()
    {
        // The prompt reference is cleared first so a later click can start a new purchase. For
        // example, a completed purchase makes IsContentsObtained true, which gives BuySuccessful
        // and closes the popup; otherwise BuyFailed is stored and the popup stays open in
        // StorePlay.
        mGameStoreProductPurchase = null;
        GameMainController.SharedController.RequestCleanAssets();
        mPlayStatus = PlayStatus.StorePlay;

        if (mCurProductItemData == null)
        {
            Debug.LogError("ProductItemData is null");
            return;
        }
        mFinishedState = mCurProductItemData.IsContentsObtained ? FinishedState.BuySuccessful : FinishedState.BuyFailed;

        mCurProductItemData = null;

        if (mFinishedState == FinishedState.BuySuccessful)
        {
            mMiniStoreTransition.Disappear();
        }
    }

    private void OnStoreProductHasUnlocked()
    {
        // Reached directly or from the alert's callback; either way the popup closes as a
        // successful purchase.
        mFinishedState = FinishedState.BuySuccessful;
        mMiniStoreTransition.Disappear();
    }
    #endregion

    /// <summary>
    /// False both before the show coroutine starts building and after the disappear transition
    /// ends.
    /// </summary>
    public bool MiniStoreIsProcessing
    {
        get { return mMiniStoreIsProcessing; }
    }

    /// <summary>
    /// The back key closes the store only while it is still showing; while a purchase runs it goes
    /// to the purchase prompt, and the store stays open for the purchase result.
    /// </summary>
    public void ProcessBackEvent()
    {
        if (mPlayStatus == PlayStatus.StorePreview)
        {
            if (mGameStoreProductPurchase != null)
            {
                mGameStoreProductPurchase.ProcessBackEvent();
            }
        }
        else if (mMiniStoreIsProcessing)
        {
            mFinishedState = FinishedState.Closed;
            mMiniStoreTransition.Disappear();
        }
    }

    /// <summary>
    /// Maps the scene that owns the popup to its scene-limited product; for example Dress gives
    /// SceneLimitation_Food_Dresses. Other scenes log a warning and keep the current value. It must
    /// run before InitStoreProductItems to take effect.
    /// </summary>
    public void SetSingleStoreProductId(GameSceneId pOwenerSceneId)
    {
        switch (pOwenerSceneId)
        {
            case GameSceneId.Photo:
                singleStoreProductId = GameStoreProductId.SceneLimitation_Photo;
                break;
            case GameSceneId.Clinic:
                singleStoreProductId = GameStoreProductId.SceneLimitation_Clinic;
                break;
            case GameSceneId.Dress:
                singleStoreProductId = GameStoreProductId.SceneLimitation_Food_Dresses;
                break;
            case GameSceneId.Bathroom:
                singleStoreProductId = GameStoreProductId.SceneLimitation_Bath;
                break;
            case GameSceneId.Park:
                singleStoreProductId = GameStoreProductId.SceneLimitation_Park;
                break;
            default:
                Debug.LogWarning("[SceneLock - MiniStore] Invalid Scene Id.");
                break;
        }
    }
}
