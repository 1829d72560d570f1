using System;
using System.Collections.Generic;
using UnityEngine;
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;

[AddComponentMenu("Game/Global/Scene Manager - Store")]
public class GameStoreSceneManager : GameSceneManagerBase
{
    protected enum PlayStatus
    {
        None,
        StorePlay,
        StorePreview,
        StoreRestore
    };

    PlayStatus mPlayStatus = PlayStatus.None;
#if UNITY_EDITOR || DEVELOPMENT_BUILD
    bool mStoreDebugMode = true;
#else
    bool mStoreDebugMode = false;
#endif

    public string uiDressStoreUIAtlasResourceName = "";
    UIAtlas mDressStoreUIAtlas;

    public GameObject uiDressStoreProductBigItemObjectPrefab = null;
    public GameObject uiDressStoreProductMediumItemObjectPrefab = null;
    public GameObject uiDressStoreProductSmallItemObjectPrefab = null;
    List<GameUIStoreProductSpriteButton> mProductButtons = null;
    
    public GameObject storeProductPurchaseObjectPrefab = null;
    GameStoreProductPurchase mGameStoreProductPurchase = null;

    protected override void InitSceneElementTypes()
    {
        base.InitSceneElementTypes();
        mOwnedSceneElementTypes |= SceneElementType.UI |
                                   SceneElementType.Background;
    }

    protected override void InitUI()
    {
        base.InitUI();

        //为了显示DressStore界面隐藏首页装扮按钮等
        GameSceneId OldSceneId = GameMainController.SharedController.EnterStoreFromScene;
        bool IsPreMain = OldSceneId == GameSceneId.Main;
        GameMainController.SharedController.EnterStoreFromScene = GameSceneId.Non;
         
        mDressStoreUIAtlas = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<UIAtlas>(uiDressStoreUIAtlasResourceName);
        
        UISprite[] spriteArray = mUiRootTrans.GetComponentsInChildren<UISprite>();
        foreach (UISprite itemSprite in spriteArray)
        {
            if (itemSprite.atlas == null)
            {
                itemSprite.atlas = mDressStoreUIAtlas;
            }
        }
        
        GameUISpriteIDButton[] buttonArray = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton itemButton in buttonArray)
        {
            if (itemButton.buttonId == GameButtonId.Store_Restore)
            {
                if (GamePluginManager.ShareManager.StoreKitCanRestore==false)
                {
                    itemButton.gameObject.SetActive(false);
                    continue;
                }
            }else if(itemButton.buttonId == GameButtonId.Common_Map)
            {
                itemButton.gameObject.SetActive(IsPreMain);
            }else if(itemButton.buttonId == GameButtonId.Common_Back)
            {
                itemButton.gameObject.SetActive(!IsPreMain);
            }
            else if (itemButton.buttonId == GameButtonId.Store_GodMode)
            {
                itemButton.gameObject.SetActive(mStoreDebugMode);
            }
            itemButton.onWidgetClicked += OnSpriteButtonClicked;
            itemButton.onWidgetPressed += OnSpriteButtonPressed;
        }

        InitStoreProductItems();
    }

    protected override void CleanUI()
    {
        if (mUiRootTrans != null)
        {
            GameUISpriteIDButton[] buttonArray = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
            foreach (GameUISpriteIDButton itemButton in buttonArray)
            {
                itemButton.onWidgetClicked -= OnSpriteButtonClicked;
                itemButton.onWidgetPressed -= OnSpriteButtonPressed;
            }
        }
        
        base.CleanUI();
    }

    protected override void PlayStart()
    {
        base.PlayStart();
        
        mPlayStatus = PlayStatus.StorePlay;

    }
    protected override void PlayEnd()
    {
        mPlayStatus = PlayStatus.None;

        base.PlayEnd();
    }

    public override bool ProcessBackEvent()
    {
        if (base.ProcessBackEvent()) return true;
        
        switch (mPlayStatus)
        {
            case PlayStatus.StorePlay:
                GameMainController.SharedController.WillReturnPrevScene();
                PlayEnd();
                break;
            case PlayStatus.StorePreview:
                if (mGameStoreProductPurchase != null)
                {
                    mGameStoreProductPurchase.ProcessBackEvent();
                }
                break;
        }

        return true;
    }

    protected override bool AllowUITouch
    {
        get
        {
            if (mPlayStatus != PlayStatus.StorePlay) return false;
            
            return base.AllowUITouch;
        }
    }

    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        bool ret = true;
        switch (pButton.ButtonId)
        {
            case GameButtonId.Common_Back:
                GameMainController.SharedController.WillReturnPrevScene();
                PlayEnd();
                break;
            case GameButtonId.Store_Restore:
                if (mGameStoreProductPurchase != null) break;
                GameObject productPurchaseObj = GameObject.Instantiate(storeProductPurchaseObjectPrefab) as GameObject;
                if (productPurchaseObj != null)
                {
                    mGameStoreProductPurchase = productPurchaseObj.GetComponent<GameStoreProductPurchase>();
                    mGameStoreProductPurchase.onProcessFinished += OnStoreProductProductProcessFinished;
                    mPlayStatus = PlayStatus.StoreRestore;
                    StartCoroutine(mGameStoreProductPurchase.ProcessRestore());
                }
                break;
            case GameButtonId.Store_GodMode:
                if (!mStoreDebugMode) break;
                mPlayStatus = PlayStatus.StorePreview;
                string bundleIdentifier = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
                GameData.SharedData.PurchaseStoreProduct(bundleIdentifier);
                OnStoreProductProductProcessFinished();
                break;
            default:
                ret = false;
                break;
        }
        if (!ret) ret = base.ProcessButtonClick(pButton);
        return ret;
    }

    #region StoreProduct Items
    private void InitStoreProductItems()
    {
        // 获取触发按钮
        GameObject removeAdItemObj = null;
        GameUIStoreProductSpriteButton[] productButtons = mUiRootTrans.GetComponentsInChildren<GameUIStoreProductSpriteButton>();
        foreach (GameUIStoreProductSpriteButton itemButton in productButtons)
        {
            string buttonName = itemButton.name.ToLower();
            if (buttonName.Contains("removeads"))
            {
                removeAdItemObj = itemButton.gameObject;
                break;
            }
        }
        
        //获取滚动容器
        UIGrid S_MidGrid = null;
        UIGrid S_UpGrid = null;
        UIGrid S_DownGrid = null;

        UIGrid[] bPanelGrids = mUiRootTrans.GetComponentsInChildren<UIGrid>();
        foreach (UIGrid itemGrid in bPanelGrids)
        {
            string gridName = itemGrid.name.ToLower();
            if (gridName.Contains("smallmiddle"))
            {
                S_MidGrid = itemGrid;
            }
            else if (gridName.Contains("smallup"))
            {
                S_UpGrid = itemGrid;
            }
            else if (gridName.Contains("smalldown"))
            {
                S_DownGrid = itemGrid;
            }
        }

        mProductButtons = new List<GameUIStoreProductSpriteButton>();

        //获取有支付内购道具
        List<TallenorStoreProductItemData> pdatas = GameData.SharedData.StoreProductDatas;

        //各个按钮的ID				
        string productId_UnlockAll = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
        string productId_RemoveAds = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.RemoveAds);
        string productId_Clinic = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Clinic);
        string productId_Park = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Park);
        string productId_Bath = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Bath);
        string productId_Photo = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Photo);
        string productId_Food_Dresses = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.SceneLimitation_Food_Dresses);
        // 新增小狗
        string productId_Puppies = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_Puppies);

        for (int i = 0; i < pdatas.Count; i++)
        {
            GameObject tempProductBtnObj = null;
            string BundleId = pdatas[i].BundleId;
            if (BundleId == productId_RemoveAds)
            {
                tempProductBtnObj = removeAdItemObj;
            }
            else if (BundleId == productId_UnlockAll)
            {
                if (S_MidGrid != null)
                {
                    tempProductBtnObj = TallenorGlobalDefs.AddChild(S_MidGrid.gameObject, uiDressStoreProductBigItemObjectPrefab);
                }
            }
            else if (BundleId == productId_Clinic || BundleId == productId_Park || BundleId == productId_Bath)
            {
                if (S_UpGrid != null)
                {
                    tempProductBtnObj = TallenorGlobalDefs.AddChild(S_UpGrid.gameObject, uiDressStoreProductSmallItemObjectPrefab);
                }
            }
            else if (BundleId == productId_Photo || BundleId == productId_Food_Dresses || BundleId == productId_Puppies)
            {
                if (S_DownGrid != null)
                {
                    tempProductBtnObj = TallenorGlobalDefs.AddChild(S_DownGrid.gameObject, uiDressStoreProductSmallItemObjectPrefab);
                }
            }

            if (tempProductBtnObj == null) continue;

            //去除广告付费点			
            if (BundleId == productId_RemoveAds)
            {
                if (!mStoreDebugMode && (!GamePluginManager.ShareManager.StoreKitCanRestore))
                {			
                    Vector3 posVec = tempProductBtnObj.transform.localPosition;
                    tempProductBtnObj.transform.localPosition = new Vector3(8, posVec.y, posVec.z);
                }
            }
                

            GameUIStoreProductSpriteButton productButton = tempProductBtnObj.GetComponent<GameUIStoreProductSpriteButton>();
            productButton.onWidgetClicked += OnStoreProductButtonClicked;
            productButton.onWidgetPressed += OnStoreProductButtonPressed;
            productButton.UiAtlas = mDressStoreUIAtlas;
            UISprite[] spriteUIArray = productButton.GetComponentsInChildren<UISprite>();
            foreach (UISprite itemUISprite in spriteUIArray)
            {
                if (itemUISprite.atlas == null)
                {
                    itemUISprite.atlas = mDressStoreUIAtlas;
                }
            }
            productButton.StoreProductData = pdatas[i];
            productButton.Depth = 100 + i;
            productButton.name = string.Format("{0:D3}", i) + " StoreProduct - " + pdatas[i].BundleId;
            mProductButtons.Add(productButton);
        }   //endfor

        S_MidGrid.repositionNow = true;
        S_UpGrid.repositionNow = true;
        S_DownGrid.repositionNow = true;
    }

    void OnStoreProductButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (mPlayStatus != PlayStatus.StorePlay) return;

        Debug.LogWarning("XXXXXXXXXXXXX");
        GameUIStoreProductSpriteButton productButton = (GameUIStoreProductSpriteButton)pButton;

        if (productButton.StoreProductData.IsContentsObtained)
        {
            if (GamePluginManager.ShareManager.StoreKitShouldShowPrompt)
                StartCoroutine(GamePluginManager.ShareManager.AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_unlocked"), Localization.Get("txt_prompt_button_ok"), null, null));
            return;
        }

        if (mGameStoreProductPurchase != null) return;
        GameObject productPurchaseObj = GameObject.Instantiate(storeProductPurchaseObjectPrefab) as GameObject;
        if (productPurchaseObj != null)
        {
            mGameStoreProductPurchase = productPurchaseObj.GetComponent<GameStoreProductPurchase>();
            mGameStoreProductPurchase.onProcessFinished += OnStoreProductProductProcessFinished;
            mPlayStatus = PlayStatus.StorePreview;
            StartCoroutine(mGameStoreProductPurchase.ProcessPreviewPurchase(productButton.StoreProductData));
        }
    }

    void OnStoreProductButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
    {
        if (mPlayStatus != PlayStatus.StorePlay) return;

        pButton.Pressed = pIsDown;

        string All_Id = GamePluginManager.ShareManager.StoreProductBundleIdentifier(GameStoreProductId.Unlock_All);
        GameUIStoreProductSpriteButton productButton = (GameUIStoreProductSpriteButton)pButton;
        if (productButton.StoreProductData.BundleId == All_Id)
        {
            TweenScale tweenScale = pButton.GetComponent<TweenScale>();
            if (tweenScale != null)
                tweenScale.enabled = !pIsDown;
        }
    }

    void OnStoreProductProductProcessFinished()
    {
        mGameStoreProductPurchase = null;
        GameMainController.SharedController.RequestCleanAssets();//清除内存
        UpdateStoreProductItemPriceLabels();

        mPlayStatus = PlayStatus.StorePlay;
    }

    public void UpdateStoreProductItemPriceLabels()
    {
        if (mProductButtons == null) return;

        foreach (GameUIStoreProductSpriteButton itemButton in mProductButtons)
        {
            itemButton.UpdatePriceLabel();
        }
    }
    #endregion
}
