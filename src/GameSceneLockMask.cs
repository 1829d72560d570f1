/*
 * Covers a locked scene with a mask overlay and runs it until the player leaves or unlocks the
 * scene. Start launches ShowLockMask. It waits for any other screen popup, claims the controller's
 * popup flag, spawns the mask prefab, sets up its buttons, dims the screen, can open the mini
 * store, and then polls mSceneLockMaskIsProcessing. The map button, the midnight countdown, store
 * results and the back key end that wait by recording mClickedButtonId and clearing the flag.
 * ShowLockMask then restores the screen, destroys the overlay and this object, and reports the id
 * through onSceneLockMaskProcessFinished.
 */
using UnityEngine;
using System.Collections;
using System;

using CocoCommon.GlobalCommon;
using TallenorCommon.GlobalCommon;

public class GameSceneLockMask : MonoBehaviour
{
	public delegate void OnSceneLockMaskProcessFinished(GameButtonId pButtonId);
	
	public OnSceneLockMaskProcessFinished onSceneLockMaskProcessFinished = null;

	public GameObject lockMaskObjectPrefab = null;
	
	private bool mSceneLockMaskIsProcessing = false;
	
	private GameMainController mMainController = null;
	/// <summary>
	/// Records which path ended the mask; every place that clears mSceneLockMaskIsProcessing sets
	/// this first.
	/// </summary>
	private GameButtonId mClickedButtonId = GameButtonId.None;
	
	private GameObject mLockMasktObj = null;

    private GameMiniStoreManager mMiniStoreManager = null;
    /// <summary>
    /// True while a store check or the store itself is active; mask clicks are ignored and the back
    /// key goes to the store during that time.
    /// </summary>
    private bool mMiniStoreIsProcessing = false;
	
	public string miniStoreObjectPrefabName = "common_mini_store"; 
    /// <summary>
    /// ShowLockMask reads this only after waiting for other popups, so it can still be changed
    /// right after the component is added.
    /// </summary>
    private bool mAutoShowMiniStore = true;

    public bool AutoShowMiniStore
    {
        get { return mAutoShowMiniStore; }
        set { mAutoShowMiniStore = value; }
    }
	
	// Use this for initialization
	void Start ()
	{
		mMainController = GameMainController.SharedController;
		mClickedButtonId = GameButtonId.None;
	    mSceneLockMaskIsProcessing = false;
        mMiniStoreIsProcessing = false;
		
		StartCoroutine(ShowLockMask());
	}
	
	// Update is called once per frame
	void Update ()
	{	
	}
	
	private IEnumerator ShowLockMask()
	{
        //Wait Popup 
		yield return new WaitForEndOfFrame();
		
		// Only one screen popup runs at a time: this waits until the controller's shared flag is
		// free, then claims it; teardown releases it.
		while (mMainController.ScreenPopupIsShowing)
		{
			yield return new WaitForEndOfFrame();
		}
		
		mMainController.ScreenPopupIsShowing = true;
		mSceneLockMaskIsProcessing = true;
		
		
		//Destroy LockMask Obj Again if Showing
		if (mLockMasktObj != null)
		{
			Destroy(mLockMasktObj);	
		}
		mLockMasktObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, lockMaskObjectPrefab);
		
		GameUISpriteIDButton reaminingTimeIDButton = null;
		
		// Set related Event
		GameUISpriteIDButton[] buttons = mLockMasktObj.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach(GameUISpriteIDButton button in buttons)
		{
			// The remaining-time button is kept so its label can show the countdown below.
			if (button.buttonId == GameButtonId.SceneLock_LeftTime)
			{
				reaminingTimeIDButton = button;

			}
			button.onWidgetClicked += OnSpriteButtonClicked;
			button.onWidgetPressed += OnSpriteButtonPressed;
			
			UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
			if (buttonSound != null)
			{
				buttonSound.enabled = mMainController.MusicIsOn;
			}
			
            // The home button is visible only in the bathroom, feed and bedroom scenes.
            if (button.buttonId == GameButtonId.Map_Home)
            {
                if (GameMainController.SharedController.CurSceneId == GameSceneId.Bathroom ||
                    GameMainController.SharedController.CurSceneId == GameSceneId.Feed ||
                    GameMainController.SharedController.CurSceneId == GameSceneId.Bedroom)
                {
                    button.gameObject.SetActive(true);
                }
                else
                {
                    button.gameObject.SetActive(false);
                }
            }
		}
		
        if (reaminingTimeIDButton != null)
        {
			// The countdown appears only when the owning scene equals GameData's
			// InvitationAllowSceneId; otherwise the button is hidden.
			if (OwenerSceneId == GameData.SharedData.InvitationAllowSceneId)
			{
	            reaminingTimeIDButton.gameObject.SetActive(true);
	            UILabel remainingTimeLabel = reaminingTimeIDButton.GetComponentInChildren<UILabel>();
	            StartCoroutine(UpdateRemainingTimeLabel(remainingTimeLabel));
			}
			else
			{
				 reaminingTimeIDButton.gameObject.SetActive(false);
			}
        }

        // The main screen mask blocks input, moves to z 0.01 and fades to half-opaque black over
        // 0.3 seconds; its previous position is saved so teardown can restore it.
        mMainController.MainScreenMask.ColliderEnabled = true;
        Vector3 savedScreenMaskPos = mMainController.MainScreenMask.transform.localPosition;
        mMainController.MainScreenMask.transform.localPosition = new Vector3(0, 0, 0.01f);
        mMainController.ScreenFadeMask(new Color(0, 0, 0, 0.5f), 0.3f);

		
		// The flag is set before the half-second wait so mask clicks are ignored during it; a
		// failed store check clears it again.
		if (AutoShowMiniStore)
		{
	        mMiniStoreIsProcessing = true;
	
	        yield return new WaitForSeconds(0.5f);
	
            StartCoroutine(UpdateProductInfosAndEnterStore(null));
		}
		
		// Polled every frame until the flag is cleared.
		while (mSceneLockMaskIsProcessing)
		{
			yield return new WaitForEndOfFrame();
		}

        //Remove Related Event
        foreach (GameUISpriteIDButton button in buttons)
        {
            button.onWidgetClicked -= OnSpriteButtonClicked;
            button.onWidgetPressed -= OnSpriteButtonPressed;
        }

        // Teardown mirrors the setup: fade back to clear, release the popup flag, disable the mask
        // collider and restore its position.
        mMainController.ScreenFadeMask(Color.clear, 0.3f);
        mMainController.ScreenPopupIsShowing = false;
        mMainController.MainScreenMask.ColliderEnabled = false;
        mMainController.MainScreenMask.transform.localPosition = savedScreenMaskPos;
        
		Destroy(mLockMasktObj);
        // Unity defers Destroy until the end of the frame, so the callback below still runs.
        Destroy(gameObject);

        if (onSceneLockMaskProcessFinished != null)
        {
            onSceneLockMaskProcessFinished(mClickedButtonId);
        }
        mClickedButtonId = GameButtonId.None;
    }

    
    private IEnumerator UpdateRemainingTimeLabel(UILabel pRemainingTimeLabel)
    {
        yield return new WaitForEndOfFrame();

        if (pRemainingTimeLabel == null)
        {
            yield break;
        }

        // Counts down to the next local midnight: at 22:30:15 the label shows 01:29:45. The span
        // is always under a day, so Hours stays below 24.
        DateTime tomorrowZeroTime = DateTime.Today.AddDays(1);
        TimeSpan remainingTime = tomorrowZeroTime - DateTime.Now;

        while (remainingTime.TotalSeconds > 0)
        {
            string timeText = string.Format("{0:D2}:{1:D2}:{2:D2}", remainingTime.Hours, remainingTime.Minutes, remainingTime.Seconds);
            pRemainingTimeLabel.text = timeText;
            yield return new WaitForSeconds(1);
            remainingTime = tomorrowZeroTime - DateTime.Now;
        }

        // Once midnight passes, the mask ends as if the map button had been pressed.
        pRemainingTimeLabel.gameObject.SetActive(false);
        mClickedButtonId = GameButtonId.Common_Map;
        mSceneLockMaskIsProcessing = false;
    }
	
	private void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
      
        // Clicks are ignored while a store is open or being checked, and after the mask has
        // finished.
        if (mMiniStoreManager != null && mMiniStoreManager.MiniStoreIsProcessing)
        {
            return;
        }

        if (mMiniStoreIsProcessing)
        {
            return;
        }

        if (!mSceneLockMaskIsProcessing)
		{
			return;
		}
		
		GameUISpriteIDButton targetIdButton = (GameUISpriteIDButton)pItem;
		GameButtonId targetButtonId = targetIdButton.buttonId;
		
		switch(targetButtonId)
		{
			case GameButtonId.Common_Map:
				mClickedButtonId = GameButtonId.Common_Map;
				mSceneLockMaskIsProcessing = false;
				break;
            case GameButtonId.Map_Home:
                ShowMapPopUp();
                break;
            case GameButtonId.SceneLock_UnLock:
            case GameButtonId.SceneLock_LeftTime:
                // No failure action is passed, so a failed check only re-enables mask clicks.
                StartCoroutine(UpdateProductInfosAndEnterStore());
                break;
		}
	}

    public IEnumerator UpdateProductInfosAndEnterStore(Action pFailureAction = null)
    {
        mMiniStoreIsProcessing = true;

        bool canEntered = false;
        // The nested coroutine reports through the callback; canEntered is read only after it
        // completes.
        yield return StartCoroutine(CheckStoreLimit((bool pResult) =>
        {
            if (pResult)
            {
                canEntered = true;
            }
        }));

        if (canEntered)
        {
            GameObject miniStoreObject = Instantiate(Resources.Load(miniStoreObjectPrefabName)) as GameObject;
            if (miniStoreObject != null)
            {
                mMiniStoreManager = miniStoreObject.GetComponent<GameMiniStoreManager>();
                // The store shows only the product for the owning scene, and the mask is hidden
                // meanwhile; OnMiniStoreFinished decides whether it comes back.
                mMiniStoreManager.SetSingleStoreProductId(OwenerSceneId);
                mMiniStoreManager.onMiniStoreFinished += OnMiniStoreFinished;
                mLockMasktObj.SetActive(false);
            }
        }
        else
        {            
            mMiniStoreIsProcessing = false;

            if (pFailureAction != null)
            {
                pFailureAction();
            }
        }
        yield return null;
    }

    private void ShowMapPopUp()
    {
        // The cast throws unless the current scene manager derives from
        // GameStatusSceneManagerBase; the mask stays hidden until OnHomeMapFinished.
        GameStatusSceneManagerBase pSceneManager = (GameStatusSceneManagerBase)GameMainController.SharedController.mCurrSceneManager;
        pSceneManager.showHomePopup(OnHomeMapFinished);
        mLockMasktObj.SetActive(false);
    }
	
	private void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (!mSceneLockMaskIsProcessing)
		{
			return;
		}
		
		pItem.Pressed = pIsDown;
	}
	
	public bool SceneLockMaskIsProcessing
	{
		get
		{
			return mSceneLockMaskIsProcessing;
		}
	}
    /// <summary>
    /// Can be set from outside but read only here; it picks the store product and decides whether
    /// the countdown shows.
    /// </summary>
    public GameSceneId OwenerSceneId
    {
		private get;
		set;
    }

    public void OnMiniStoreFinished(GameMiniStoreManager.FinishedState pState)
    {
        // Closed and BuyFailed keep the mask shown and waiting. The other states hide it, and all
        // of them except ShowHomePop also end the mask with an outcome id.
        bool isMaskShowing = true;
        switch (pState)
        {
            case GameMiniStoreManager.FinishedState.EnterStore:
                mClickedButtonId = GameButtonId.Common_Store;
                mSceneLockMaskIsProcessing = false;
                isMaskShowing = false;
                break;
            case GameMiniStoreManager.FinishedState.EnterMap:
                mClickedButtonId = GameButtonId.Common_Map;
                mSceneLockMaskIsProcessing = false;
                isMaskShowing = false;
                break;
            case GameMiniStoreManager.FinishedState.ShowHomePop:
                ShowMapPopUp();
                isMaskShowing = false;
                break;
            case GameMiniStoreManager.FinishedState.BuySuccessful:
                mClickedButtonId = GameButtonId.Store_Mini_BuySucceed;
                mSceneLockMaskIsProcessing = false;
                isMaskShowing = false;
                break;
            case GameMiniStoreManager.FinishedState.Closed:
            case GameMiniStoreManager.FinishedState.BuyFailed:
                break;
        }

        if (mLockMasktObj != null)
        {
            mLockMasktObj.SetActive(isMaskShowing);
        }
        // Cleared for every state, so mask clicks work again once the store has closed.
        mMiniStoreIsProcessing = false;
    }

    public void OnHomeMapFinished()
    {
        mLockMasktObj.SetActive(true);
        GameMainController.SharedController.ShowScreenMask(true);
    }

    public void ProcessBackEvent()
    {
        // While a store step is active, back goes to the store, or does nothing if none has been
        // created; otherwise it leaves toward the map.
        if(mMiniStoreIsProcessing)
        {
            if (mMiniStoreManager != null)
            {
                mMiniStoreManager.ProcessBackEvent();
            }
        }
        else
        {
            mClickedButtonId = GameButtonId.Common_Map;
            mSceneLockMaskIsProcessing = false;
        }
    }

    /// <summary>
    /// Static so it can be used without a mask instance. Without store support it shows an info
    /// alert and reports false; otherwise it first refreshes product info if that has not been done
    /// yet, then reports true.
    /// </summary>
    public static IEnumerator CheckStoreLimit(System.Action<bool> pAction) 
    {
        bool canEntered = false;
        GamePluginManager pluginManager = GamePluginManager.ShareManager;
        if (!pluginManager.StoreKitIsSupported)
        {
            yield return pluginManager.StartCoroutine(pluginManager.AlertViewShow(Localization.Get("txt_prompt_title_info"), Localization.Get("txt_prompt_info_store_not_supported"), Localization.Get("txt_prompt_button_ok"), null, null));        
        }
        else 
        {
            if (!pluginManager.StoreProductInfoIsUpdated)
            {
                yield return pluginManager.StartCoroutine(pluginManager.StoreKitUpdateProductInfos());
            }
            canEntered = true;
        }
        if (pAction != null)
        {
            pAction(canEntered);
        }
    }
}
