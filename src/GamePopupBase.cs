/*
 * Runs one modal popup as a coroutine. ShowPopup masks the screen, creates the prefab under the
 * main controller's screen root, and hooks up its transition and button events. It then plays the
 * appear transition and waits until the disappear callback clears PopupIsProcessing. After that it
 * unhooks the events, removes the mask, fires onPopupFinished and destroys the instance. Buttons
 * respond only after the appear callback sets the status to PopupPlay, and ClosePopup sets it back
 * to None before starting the disappear transition.
 */
using UnityEngine;
using System.Collections;

using CocoCommon.GlobalCommon;
using TallenorCommon.GlobalCommon;


public class GamePopupBase : MonoBehaviour
{
	public delegate void OnPopupFinished();
	
	/// <summary>
	/// PopupPlay is set only once the appear transition has finished; the button handlers ignore
	/// input in any other state.
	/// </summary>
	protected enum PlayStatus
	{
		None,
		PopupPlay,
	}

	protected PlayStatus mPlayStatus = PlayStatus.None;
	public OnPopupFinished onPopupFinished = null;

	public GameObject mPopupObjectPrefabs = null;
	private TallenorUITransitionPlayer mPopupTransition = null;
	private GameObject mPopupObject = null;
	
	/// <summary>
	/// True from the start of ShowPopup until the disappear transition completes; a second
	/// ShowPopup call while it is true ends at once without showing anything.
	/// </summary>
	public bool PopupIsProcessing
	{
		get;
		set;
	}
	
	public bool NeedGoPark
	{
		get;
		set;	
	}
	
	// Use this for initialization
	void Start ()
	{
		mPlayStatus = PlayStatus.None;	
		PopupIsProcessing = false;
	}
	
	
	
	public IEnumerator ShowPopup()
	{
		if (PopupIsProcessing)
		{
			yield break;	
		}
		
		PopupIsProcessing = true;	
		
		GameMainController pMainController = GameMainController.SharedController;
				
		//Add Popup again
		pMainController.ShowScreenMask(true);
		mPopupObject = TallenorGlobalDefs.AddChild(pMainController.ScreenRootTrans.gameObject, mPopupObjectPrefabs);
		
		mPopupTransition = mPopupObject.GetComponent<TallenorUITransitionPlayer>();
		mPopupTransition.onUIAppeared += OnPreviewPopupAppeared;
		mPopupTransition.onUIDisappeared += OnPreviewPopupDisappeared;

		
		// Set related Event
		GameUISpriteIDButton[] buttons = mPopupObject.GetComponentsInChildren<GameUISpriteIDButton>();
		// Click sounds follow the main controller's music setting as it was when the popup opened.
		foreach(GameUISpriteIDButton button in buttons)
		{
			button.onWidgetClicked += OnPopupButtonClicked;
			button.onWidgetPressed += OnPopupButtonPressed;
			
			UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();
			if (buttonSound != null)
			{
				buttonSound.enabled = pMainController.MusicIsOn;
			}
		}
		
		// Runs after handlers are attached and before Appear, so subclasses can adjust the
		// instance before it becomes visible.
		InitPopup (mPopupObject);
		
		mPopupTransition.Appear();
		
		// OnPreviewPopupDisappeared clears the flag, so this loop normally ends after ClosePopup's
		// disappear transition has finished.
		while(PopupIsProcessing)
		{
			yield return new WaitForEndOfFrame();	
		}
		
		// Remove Related Event
		mPopupTransition.onUIAppeared -= OnPreviewPopupAppeared;
		mPopupTransition.onUIDisappeared -= OnPreviewPopupDisappeared;
		foreach(GameUISpriteIDButton button in buttons)
		{
			button.onWidgetClicked -= OnPopupButtonClicked;
			button.onWidgetPressed -= OnPopupButtonPressed;
		}
		
		
		pMainController.ShowScreenMask(false);
		
		// The finish callback runs while the popup instance still exists, just before it is
		// destroyed.
		PopupFinished();
		
		Destroy(mPopupObject);
	}
	
	/// <summary>
	/// Needs ShowPopup to have run first, since it uses the transition player that ShowPopup
	/// assigns.
	/// </summary>
	public void ClosePopup()
	{
		mPlayStatus = PlayStatus.None;
		mPopupTransition.Disappear();
	}
	
	
	
	protected virtual void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
	{
		mPlayStatus = PlayStatus.PopupPlay;
	}
	
	protected virtual void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
	{
		PopupIsProcessing = false;
	}	
	
	protected virtual void PopupFinished()
	{
		if (onPopupFinished != null)
		{
			onPopupFinished();
		}
	}
	
	protected virtual void InitPopup(GameObject pPopupObj)
	{
			
	}
	
	protected virtual void OnPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		if (mPlayStatus != PlayStatus.PopupPlay)
		{
            return;
        }
		
		GameUISpriteIDButton targetIdButton = (GameUISpriteIDButton)pItem;
		GameButtonId targetButtonId = targetIdButton.buttonId;
		
		switch(targetButtonId)
		{
		
		}
	}
	
	/// <summary>
	/// The pressed look is mirrored onto the widget only while the popup is interactive.
	/// </summary>
	protected virtual void OnPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (mPlayStatus != PlayStatus.PopupPlay)
		{
			return;
		}
		pItem.Pressed = pIsDown;
	}
}
