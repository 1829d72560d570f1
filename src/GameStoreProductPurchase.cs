/*
 * Runs one purchase or restore flow on a throwaway object, then reports through onProcessFinished
 * and destroys itself. ProcessPreviewPurchase shows a preview popup with the product's texture and
 * localized title only when the plugin allows prompts, a popup prefab is set and the product names
 * a preview texture; otherwise it buys at once. The popup waits for any other screen popup to
 * close and holds the shared ScreenPopupIsShowing flag while open. It stays until its disappear
 * transition ends, after an outside click or back. mIsProcessing blocks popup input while a store
 * transaction runs.
 */
using UnityEngine;
using System.Collections;
using TallenorCommon.GlobalCommon;

[AddComponentMenu("Game/Common/StoreProduct Purchase")]
public class GameStoreProductPurchase : MonoBehaviour
{
	public delegate void OnProcessFinished();
	
	public OnProcessFinished onProcessFinished;

	public GameObject previewPopupObjectPrefab;
	private TallenorUITransitionPlayer mPreviewPopup;
	private bool mPreviewPopupIsShowing = false;
	
	private bool mIsProcessing = false;
	private GameMainController mMainController;
	private GamePluginManager mPluginManager;

	private TallenorStoreProductItemData mProductItemData;
	public IEnumerator ProcessPreviewPurchase(TallenorStoreProductItemData pProductData)
	{
		mMainController = GameMainController.SharedController;
		mPluginManager = GamePluginManager.ShareManager;
		
		mProductItemData = pProductData;
		
		yield return new WaitForEndOfFrame();
		if(mPluginManager.StoreKitShouldShowPrompt
		   &&(previewPopupObjectPrefab != null)
		   &&(!string.IsNullOrEmpty(mProductItemData.UIPreviewTexture)))
		{
			Texture2D previewTexture = Resources.Load(mProductItemData.UIPreviewTexture, typeof(Texture2D)) as Texture2D;
            string previewTitle = Localization.Get(mProductItemData.Title);
			
			// ScreenPopupIsShowing is shared through the main controller; waiting and then setting
			// it gives this popup the screen until the flag is cleared after destruction.
			while(mMainController.ScreenPopupIsShowing)
			{
				yield return new WaitForEndOfFrame();
			}
			mMainController.ScreenPopupIsShowing = true;

			
			GameObject previewPopupObj = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, previewPopupObjectPrefab);
            mPreviewPopup = previewPopupObj.GetComponent<TallenorUITransitionPlayer>();
			mPreviewPopup.onUIAppeared += OnPreviewPopupAppeared;
			mPreviewPopup.onUIDisappeared += OnPreviewPopupDisappeared;

			GameUIPopupStoreProductContent previewContent = mPreviewPopup.GetComponentInChildren<GameUIPopupStoreProductContent>();
			previewContent.ContentTexture = previewTexture;
			previewContent.ContentTitle = previewTitle;

			// A click on the screen mask outside the popup closes it, the same as back.
			mMainController.MainScreenMask.onMaskClicked += OnPopupOutsideClicked;
			bool soundOn = mMainController.MusicIsOn;
			GameUISpriteIDButton[] buttons = mPreviewPopup.GetComponentsInChildren<GameUISpriteIDButton>();
			foreach(GameUISpriteIDButton button in buttons)
			{
				button.onWidgetClicked += OnPreviewPopupButtonClicked;
				button.onWidgetPressed += OnPreviewPopupButtonPressed;

				UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
				if(buttonSound!=null)
				{
					// Button sounds follow the music setting at the time the popup opens.
					buttonSound.enabled = soundOn;
				}
			}
            mMainController.MainScreenMask.ColliderEnabled = true;
            // Darkens the screen to black at 0.75 alpha over 0.3 seconds; OnPopupOutsideClicked
            // fades it back to clear.
            mMainController.ScreenFadeMask(new Color(0.0f,0.0f,0.0f,0.75f),0.3f);

			mPreviewPopupIsShowing = true;
			mPreviewPopup.Appear();
			// Waits here until OnPreviewPopupDisappeared clears the flag. A Buy click runs
			// PurchaseProduct separately, so the popup stays open after a purchase until it is
			// closed.
			while(mPreviewPopupIsShowing)
			{
				yield return new WaitForEndOfFrame();
			}

			mMainController.MainScreenMask.onMaskClicked -= OnPopupOutsideClicked;
			
			mPreviewPopup.onUIAppeared -= OnPreviewPopupAppeared;
			mPreviewPopup.onUIDisappeared -= OnPreviewPopupDisappeared;
			foreach(GameUISpriteIDButton button in buttons)
			{
				button.onWidgetClicked -= OnPreviewPopupButtonClicked;
				button.onWidgetPressed -= OnPreviewPopupButtonPressed;
			}

			// Handlers are removed and the texture is cleared from the popup before the popup is
			// destroyed and the texture unloaded.
			previewContent.ContentTexture = null;
			Destroy(previewPopupObj);
			mMainController.ScreenPopupIsShowing = false;
			Resources.UnloadAsset(previewTexture);
		}
		else
		{
			// Without a preview, the purchase runs directly and this coroutine waits for it to
			// end.
			yield return StartCoroutine(PurchaseProduct());
		}
		
		if(onProcessFinished!= null)
		{
			onProcessFinished();
		}
		// The object destroys itself after the callback, so each flow needs a fresh instance.
		Destroy(this.gameObject);
	}
	
	private void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
	{
	}
	
	private void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
	{
		mPreviewPopupIsShowing = false;
	}
	
	private void OnPreviewPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
	{
		// Clicks count only while the popup is showing and no transaction is running, so Buy
		// cannot start a second purchase.
		if(!mPreviewPopupIsShowing)
		{
			return;
		}
		
		if(mIsProcessing)
		{
			return;
		}
		
		GameUISpriteIDButton uiSpriteButton = (GameUISpriteIDButton)pButton;
		switch(uiSpriteButton.buttonId)
		{
		case GameButtonId.Store_Preview_Buy:
			StartCoroutine(PurchaseProduct());
			break;
		}
	}
	
	private void OnPreviewPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
	{
		if(!mPreviewPopupIsShowing)
		{
			return;
		}
		
		if(mIsProcessing)
		{
			return;
		}
		
		pButton.Pressed = pIsDown;
	}
	
	private void OnPopupOutsideClicked()
	{
		if(!mPreviewPopupIsShowing)
		{
			return;
		}
		
		if(mIsProcessing)
		{
			return;
		}
		
		// Starts the disappear transition, turns the mask collider off and fades the mask to
		// clear. The waiting coroutine resumes when the transition ends.
		mPreviewPopup.Disappear();
        mMainController.MainScreenMask.ColliderEnabled = false;
        mMainController.ScreenFadeMask(Color.clear, 0.3f);
	}
	
	private IEnumerator PurchaseProduct()
	{
		mIsProcessing = true;
		
		yield return StartCoroutine(mPluginManager.StoreKitPurchaseProduct(mProductItemData.BundleId));
		
		mIsProcessing = false;
	}
	
	
	/// <summary>
	/// Has no popup: it holds mIsProcessing around the plugin's restore, then finishes the same way
	/// as a purchase.
	/// </summary>
	public IEnumerator ProcessRestore()
	{
		mMainController = GameMainController.SharedController;
		mPluginManager = GamePluginManager.ShareManager;
		
		yield return new WaitForEndOfFrame();

		mIsProcessing = true;

		yield return StartCoroutine(mPluginManager.StoreKitRestore());

		mIsProcessing = false;
		
		if(onProcessFinished != null)
		{
			onProcessFinished();
		}
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Back acts like an outside click and is ignored unless the popup is showing and idle.
	/// </summary>
	public void ProcessBackEvent()
	{
		OnPopupOutsideClicked();
	}
}
