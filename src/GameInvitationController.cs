/*
 * Runs a daily invitation. It places an instantiated prefab under the sprite-button panel and
 * shows a countdown to local midnight while no invitations remain. ShowPopup runs as a coroutine
 * and opens a popup. Start launches a once-per-second CheckTime loop, and Update refreshes the
 * label every frame. Both read mData, which only InitInvitationData assigns. ShowPopup hooks the
 * popup's buttons and waits until the disappear callback clears PopupIsProcessing, then unhooks
 * them, raises onPopupFinished and destroys the popup. NeedGoPark records whether the player
 * picked Continue.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;

public class GameInvitationController : MonoBehaviour
{
	private GameData mData;
	private UILabel mRemainingTimeLabel;
	private GameObject mInvitationParentObj;
	private bool mIsShouldShowRemainingTime;
	private float mTimeDuration;
	private bool mIsStartCheck;
	/// <summary>
	/// StorePrepare lasts until the appear transition finishes and then becomes StorePlay; button
	/// input is ignored before that.
	/// </summary>
	protected enum PlayStatus { None, StorePlay, StorePrepare };

	public delegate void OnPopupFinished();

	public OnPopupFinished onPopupFinished;
	private GameInvitationController.PlayStatus mPlayStatus;
	public GameObject mPopupObjectPrefabs;
	private TallenorUITransitionPlayer mPopupTransition;
	private GameObject mPopupObject;
	private string mInvitationPrefabResName = "InvatationPrefab";

	/// <summary>
	/// Static, so it is shared by all instances; it starts true, which keeps IsInvitationEnable
	/// false until CheckTime grants an invitation.
	/// </summary>
	private static bool HadShowInvitation = true;

	public bool PopupIsProcessing { get; set; }
	public bool NeedGoPark { get; set; }

	void Start()
	{

		mPlayStatus = PlayStatus.StorePrepare;
		PopupIsProcessing = false;
		NeedGoPark = false;
		StartCoroutine(CheckTime());
	}
	
	void Update()
	{
		ResetInvitationDatas();
	}
		
	public void InitInvitationData()
	{
		mData = GameData.SharedData;
		GameObject theResObj = Resources.Load(mInvitationPrefabResName, typeof(GameObject)) as GameObject;
		if (theResObj == null)
		{
			Debug.LogWarning("GameInvitationController -> invitation prefab is null !!!");
			return;
		}
		mInvitationParentObj = Instantiate(theResObj, Vector3.zero, Quaternion.identity) as GameObject;
		mRemainingTimeLabel = GameObject.Find("Label_Invitation_Time").GetComponent<UILabel>();
		mInvitationParentObj.transform.parent = GameObject.Find("Panel - Sprite Buttons").transform;
		mInvitationParentObj.transform.localPosition = Vector3.zero;
		mInvitationParentObj.transform.localScale = Vector3.one;
		
		mRemainingTimeLabel.text = string.Empty;
		// The countdown's child sprite starts hidden; ResetInvitationDatas toggles it with the
		// label.
		mRemainingTimeLabel.gameObject.transform.FindChild("Sprite").gameObject.SetActive(false);
	}
	
	private void ResetInvitationDatas()
	{
		if (mData.InvitationHasRemainingTimes)
		{
			mIsShouldShowRemainingTime = false;
			mRemainingTimeLabel.gameObject.SetActive(false);
			mRemainingTimeLabel.gameObject.transform.FindChild("Sprite").gameObject.SetActive(false);
		}
		else
		{
			if(mRemainingTimeLabel != null)
			{
				mRemainingTimeLabel.gameObject.SetActive(true);
				mRemainingTimeLabel.gameObject.transform.FindChild("Sprite").gameObject.SetActive(true);
			}

			mIsShouldShowRemainingTime = true;
		}
		
		// mTimeDuration holds the next refresh time, which limits label updates to once per
		// second; for example, a refresh at 10.2 s schedules the next one for 11.2 s.
		if (mIsShouldShowRemainingTime && mTimeDuration < Time.time)
		{
			SetRemaingDateTimeData();
			mTimeDuration = Time.time + 1.0f;
		}
	}
	
	private void SetRemaingDateTimeData()
	{
		// Counts down to the next local midnight; at 21:15:30 the label reads 02:44:30.
		System.DateTime tomorrow = System.DateTime.Today.AddDays( 1 );
		
		System.TimeSpan timeLeft = tomorrow - System.DateTime.Now;

		mRemainingTimeLabel.text = string.Format("{0:D2}:{1:D2}:{2:D2}",
		                                         timeLeft.Hours,
		                                         timeLeft.Minutes,
		                                         timeLeft.Seconds);
	}
	
	private void StopRemaingTime()
	{
		mIsShouldShowRemainingTime = false;
		mRemainingTimeLabel.text = string.Empty;
	}
	
	public GameObject InvitationObj
	{
		get { return mInvitationParentObj; }
	}
	
	public bool IsInvitationEnable
	{
		get
		{
			if (mData.InvitationHasRemainingTimes && !HadShowInvitation)
				return true;
			return false;
		}
	}

	IEnumerator CheckTime(){
		while (true)
		{
			// Each second that DailyPresentIntervalDays is nonzero grants one invitation, saves
			// the date and record, and clears HadShowInvitation.
			if (mData.DailyPresentIntervalDays != 0) {
				mData.InvitationAddRemainingTimes(1);
				mData.DailyRaceTicketSaveDate();
				mData.SaveRecord();
				HadShowInvitation = false;
			}
			yield return new WaitForSeconds (1);
		}
	}

	// 展示弹出框
	public IEnumerator ShowPopup(){

		// Guards against re-entry: a second call while a popup is open ends immediately.
		if (this.PopupIsProcessing)
		{
			yield break;
		}

		this.PopupIsProcessing = true;
		this.mPlayStatus = PlayStatus.StorePrepare;
		// Marks the invitation as shown, so IsInvitationEnable stays false until CheckTime grants
		// another.
		HadShowInvitation = true;
		GameMainController pMainController = GameMainController.SharedController;

		pMainController.ShowScreenMask(true);

		mPopupObject = TallenorGlobalDefs.AddChild(pMainController.ScreenRootTrans.gameObject, this.mPopupObjectPrefabs);

		this.mPopupTransition = this.mPopupObject.GetComponent<TallenorUITransitionPlayer>();

		this.mPopupTransition.onUIAppeared += this.OnPreviewPopupAppeared;
		this.mPopupTransition.onUIDisappeared += this.OnPreviewPopupDisappeared;

		var buttons = this.mPopupObject.GetComponentsInChildren<GameUISpriteIDButton>();

		// 初始化时设置按钮事件
		foreach (var button in buttons)
		{
			button.onWidgetClicked += this.OnPopupButtonClicked;
			button.onWidgetPressed += this.OnPopupButtonPressed;


			UIPlaySound buttonSound = button.GetComponent<UIPlaySound>();

			if (buttonSound != null)
			{
				// Button clicks are only audible when music is enabled.
				buttonSound.enabled = pMainController.MusicIsOn;
			}


		}

		InitPopup();

		this.mPopupTransition.Appear();

		// Only OnPreviewPopupDisappeared clears the flag, so both popup buttons and ClosePopup end
		// this wait through Disappear.
		while(this.PopupIsProcessing)
		{
			yield return new WaitForEndOfFrame();
		}
		// Handlers are removed before the popup is destroyed so that no callbacks reach the
		// destroyed buttons.
		this.mPopupTransition.onUIAppeared -= this.OnPreviewPopupAppeared;
		this.mPopupTransition.onUIDisappeared -= this.OnPreviewPopupDisappeared;

		foreach (var button in buttons)
		{
			button.onWidgetClicked -= this.OnPopupButtonClicked;
			button.onWidgetPressed -= this.OnPopupButtonPressed;
		}

		pMainController.ShowScreenMask(false);
		PopupFinished();
		Destroy(mPopupObject);
	}
	private void OnPreviewPopupAppeared(TallenorUITransitionPlayer pPanel)
	{
		this.mPlayStatus = PlayStatus.StorePlay;
	}
	private void OnPreviewPopupDisappeared(TallenorUITransitionPlayer pPanel)
	{
		this.PopupIsProcessing = false;
	}
	protected virtual void PopupFinished()
	{
		if (this.onPopupFinished != null) this.onPopupFinished();
	}
	/// <summary>
	/// Hook for subclasses; it runs after the buttons are wired and before the popup starts to
	/// appear.
	/// </summary>
	protected virtual void InitPopup()
	{
		
	}
	private void OnPopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pItem)
	{
		if (this.mPlayStatus != PlayStatus.StorePlay) return;

		GameMapSceneManager theMapSceneManager = (GameMapSceneManager)GameMainController.SharedController.mCurrSceneManager;
		GameUISpriteIDButton theButton = (GameUISpriteIDButton)pItem;

		switch (theButton.buttonId)
		{
		case GameButtonId.Race_Pause_Continue:
			GameMainController.ActivitiesNumberCount("Animation_Scene", "PopUp_Clicks", "Go_Now");
			// Only Continue sets this; Close leaves it unchanged.
			NeedGoPark = true;
			mPopupTransition.Disappear();
			break;
			
		case GameButtonId.Race_Pause_Close:
			GameMainController.ActivitiesNumberCount("Animation_Scene", "PopUp_Clicks", "Later");
			mPopupTransition.Disappear();
			break;
		}
	}


	public void ClosePopup()
	{
		mPopupTransition.Disappear();
	}

	private void OnPopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pItem, bool pIsDown)
	{
		if (this.mPlayStatus != PlayStatus.StorePlay) return;

		// The pressed visual follows input only once the popup has fully appeared.
		pItem.Pressed = pIsDown;
	}
}
