/*
 * A base scene manager for the home rooms (kitchen/feed, bedroom, bathroom). It stages the camera
 * and dressed character when content starts and restores them when content is cleaned. It keeps a
 * 0–100 star progress bar fed by GameUIStatusValueButton events and places star buttons in a fixed
 * set of slots. It routes room-switch, map and home-popup buttons, and runs an idle loop that
 * shows a hint bubble after eight seconds. InitUI subscribes to the static star event and CleanUI
 * unsubscribes. mCurStatusValue, mStatusValueObjs, mGamePrompt and AllowShowPrompt are shared
 * between the bar, the popup and the prompt code.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon;
using TallenorCommon.SceneManagement;
using TallenorCommon.GlobalCommon;
using TallenorCommon.DressOrganization;

[AddComponentMenu("Game/Global/Scene Manager - Feed")]
public class GameStatusSceneManagerBase : GameSceneManagerBase
{	
	/// <summary>
	/// Prefab that showHomePopup instantiates under the screen root; despite the name it is a
	/// GameObject reference, not a string.
	/// </summary>
	public GameObject mHomePopupPrefabName;
	/// <summary>
	/// Non-null only while the home popup exists; ProcessBackEvent uses this to decide whether Back
	/// closes the popup.
	/// </summary>
	private GameObject mHomePopup;

	/// <summary>
	/// Prefab cloned for each star button by ItemStatusSingleFinished; it must carry a
	/// GameUIStatusValueButton component.
	/// </summary>
	public GameObject StatusItemObjName;

	/// <summary>
	/// Unity scene loaded by Init; CleanContent always loads "Empty" afterwards, whatever this
	/// holds.
	/// </summary>
	public string SceneLevelName = "Empty" ;
		
	/// <summary>
	/// Camera pose captured in InitContent before it is overwritten, and written back in
	/// CleanContent.
	/// </summary>
	protected Vector3 mOldMainCameraPos;
	protected Vector3 mOldMainCameraAng;
	protected Transform mCharacterRootTrans;
	protected Transform mCharacterTrans;

	protected GameData mData;
	protected TallenorDressController mDressController;

	/// <summary>
	/// Progress value shown as "{value}/100"; AddStatusValue clamps it to at most 100.
	/// </summary>
	protected float mCurStatusValue;
	protected GameObject mCurStausLabel;

	protected GameObject mStatusObj;
	protected GameObject mStatusIcon;
	protected GameObject mStatusFG;

	protected GameUIDragDropItem mCurSelectItem;

	/// <summary>
	/// Star buttons keyed by their slot position from mData.StatusValueObjsPos; Dictionary.Add
	/// throws on a duplicate key, so each slot holds at most one button.
	/// </summary>
	protected Dictionary<Vector3,GameUIStatusValueButton> mStatusValueObjs;

	protected GameUISlectSceneButton mCurSelectSceneBtn;

	protected TallenorRoleIdleAnimationPlayer mCharacterAnimPlayer;

	public delegate void OnHomeMapFinished();

	/// <summary>
	/// Callback stored by showHomePopup and invoked when the popup closes without entering another
	/// room.
	/// </summary>
	public OnHomeMapFinished onHomeMapFinished;

	/// <summary>
	/// Camera pose applied in InitContent for this scene; public so it can be set per scene in the
	/// inspector.
	/// </summary>
	public Vector3 mCurMainCameraPos = new Vector3(-0.25f,0.42f,1.829f);
	public Vector3 mCurMainCameraAng = new Vector3(5f,180f,0f);

	public GameObject BubblePromptPrefab;

	protected GameObject mGamePrompt;
	protected GameObject mUiPromptPanel;

	/// <summary>
	/// The popup's close button, found in showHomePopup; Back passes it to hideHomePopup so closing
	/// by Back follows the close path.
	/// </summary>
	protected IGameUIButtonIdentifier mCloseBtn;

	/// <summary>
	/// Set when the Feed scene opens with saved stars, so the first StarItweenScale call plays no
	/// particles or sound for the restored value.
	/// </summary>
	private bool isFirstEnterFeed;

	/// <summary>
	/// Ensures the full-bar sound plays once; preset to true when the Feed scene opens already at
	/// 100.
	/// </summary>
	private bool isPlayStatusValueSound;

	private float autoAdd;

	private float time;

	/// <summary>
	/// The m character idle time.
	/// </summary>
	private float mCharacterIdleTime;

	/// <summary>
	/// Is allowed show prompt bubble.
	/// </summary>
	protected  bool AllowShowPrompt = true;

	//===================override====================
	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();
		// OR-ing keeps the element types set by the base call and adds UI and Content.
		mOwnedSceneElementTypes |=  TallenorSceneManagerBase.SceneElementType.UI| TallenorSceneManagerBase.SceneElementType.Content;
	}
	
	protected override void Init()
	{
		base.Init();
		// Read by AddStatusValue and ItemStatusSingleFinished, so it has to exist before star
		// values arrive.
		mStatusValueObjs = new Dictionary<Vector3, GameUIStatusValueButton> ();
		mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
		mCharacterTrans = mGameMainController.SceneCharacterTrans;
		mDressController = TallenorDressController.SharedController;
		mData = GameData.SharedData;
		// Application.LoadLevel replaces the currently loaded Unity scene with the named one.
		Application.LoadLevel (SceneLevelName);
	}

	protected override void Clean()
	{
		base.Clean();
	}	
	
	protected override void InitContent()
	{		
		base.InitContent();
		
		mOldMainCameraPos = mMainCamera.transform.position;
		mMainCamera.transform.position = mCurMainCameraPos;

		mOldMainCameraAng = mMainCamera.transform.localEulerAngles;
		mMainCamera.transform.localEulerAngles = mCurMainCameraAng;

		// The character is activated here and deactivated again in CleanContent.
		mCharacterRootTrans.gameObject.SetActive(true);
		mCharacterTrans.gameObject.SetActive(true);

		mDressController.UpdateStyleItems(true);

		// Turns the character -35 degrees about Y toward the camera; CleanContent sets it back to
		// zero.
		mCharacterTrans.localEulerAngles = new Vector3(0f,-35f,0f);

		mDressController.StopCharacterIdleAnimation();

		// The idle player must exist on the character, since it is used without a null check. It
		// is stopped and disabled for the whole scene.
		mCharacterAnimPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();

		mCharacterAnimPlayer.StopAnimation();
		mCharacterAnimPlayer.enabled =false;

		isPlayStatusValueSound = false;
	}
	
	protected override void CleanContent()
	{
		
		mMainCamera.transform.position = mOldMainCameraPos;
		mMainCamera.transform.localEulerAngles = mOldMainCameraAng;
	
		if (mCharacterRootTrans != null){	
			mCharacterRootTrans.gameObject.SetActive(false);
		}		
		
		if (mCharacterTrans != null){
			mCharacterTrans.localEulerAngles = new Vector3(0,0,0);
			mCharacterTrans.gameObject.SetActive(false);
		}
		mDressController.StopCharacterIdleAnimation(true);
		mCharacterAnimPlayer.enabled =false;

		isPlayStatusValueSound = false;
		base.CleanContent();

		// Runs after base cleanup so the room scene is unloaded last.
		Application.LoadLevel ("Empty");
	}
	
	protected override void InitUI()
	{
		base.InitUI();
		// AddStatusValue uses mStatusObj and mStatusFG without null checks, so objects with these
		// tags must be present in the loaded scene.
		mStatusObj = GameObject.FindWithTag("Scene_StatusObj");
		mStatusIcon = GameObject.FindWithTag("Scene_StatusIcon");
		mStatusFG = GameObject.FindWithTag("Scene_StatusFG");
		mCurStausLabel = GameObject.Find("Label-StarValue");
		// Outside Feed, a zero value only redraws the label and bar from the current value. In
		// Feed the saved star count is applied with animation, then mCurStatusValue is set
		// directly to that saved count.
		if(mGameMainController.CurSceneId != GameSceneId.Feed)
		{
			AddStatusValue(0,Vector3.zero,false);
		}
		else
		{
			if(mData.mFeedStarCount>0)
			{
				isFirstEnterFeed = true;
			}
			if(mData.mFeedStarCount>=100)
			{
				isPlayStatusValueSound = true;
			}
			AddStatusValue(mData.mFeedStarCount,Vector3.zero,false);
			mCurStatusValue = mData.mFeedStarCount;
		}
		// Static event; every subscription here must be matched by the removal in CleanUI, or a
		// cleaned manager would keep receiving values.
		GameUIStatusValueButton.sendStatusValue += AddStatusValue;
	}
	protected override void CleanUI()
	{
		GameUIStatusValueButton.sendStatusValue -= AddStatusValue;

		base.CleanUI();
	}
	
	/** 
	     * 添加菜单进度
	     * @param pValue 要添加的百分值
	     */
	private void AddStatusValue(int pValue,Vector3 pPos,bool pIsRemoved)
	{		
		// With pIsRemoved false the slot at pPos is freed. With it true the entry is kept, because
		// ItemStatusSingleFinished may already have removed that button and put a new one at the
		// same position.
		if (mStatusValueObjs.ContainsKey(pPos) && !pIsRemoved)
		{
			mStatusValueObjs.Remove(pPos);
		}

		// Example: 95 + 7 = 102, clamped to 100.
		mCurStatusValue += pValue;
		if(mCurStatusValue >= 100)
		{
			mCurStatusValue = 100;
		}
		if(mCurStausLabel != null)
		{
			mCurStausLabel.GetComponent<UILabel>().text = string.Format("{0}/100",mCurStatusValue);
		}
		UISlider slider = mStatusObj.GetComponent<UISlider>();
		GameObject sprite = mStatusObj.transform.Find("UI - Sprite - StatusIcon").gameObject;
		// A zero value only refreshes the label and bar, with no pulse or slider change.
		if (pValue != 0)
		{
			StartCoroutine(StarItweenScale(sprite));
			StartCoroutine (ValueAdd (pValue, slider, sprite));
	    }

		// Slides the foreground by its width times (value/100 − 1). Example: width 400 at 25 gives
		// -300; at 100 it gives 0.
		mStatusFG.transform.localPosition = new Vector3(mStatusFG.GetComponent<UITexture>().width*((mCurStatusValue/100)-1),0);
	}




	IEnumerator ValueAdd(float add, UISlider slider, GameObject sprite)
	{		
		// The slider moves by the raw increment (7 → 0.07), not by the clamped difference used for
		// the label.
		slider.value += add / 100;
		yield return new WaitForEndOfFrame();

		// The exact comparison works because the clamp assigns exactly 100.
		if (mCurStatusValue == 100) {
			if(!isPlayStatusValueSound)
			{
				isPlayStatusValueSound = true;
				AudioClip tAudioClip = Resources.Load("1.05", typeof(AudioClip)) as AudioClip;
				NGUITools.PlaySound (tAudioClip);
			}
			// Turns on every inactive child of LightEffect once the bar is full.
			if(GameObject.Find("LightEffect") != null)
			{
				foreach (Transform effect in GameObject.Find("LightEffect").transform) {
					if (!effect.gameObject.activeSelf) {
						effect.gameObject.SetActive (true);
					}
				}
			}

		}
	}
	IEnumerator StarItweenScale(GameObject sprite)
	{
		// Plays only the first particle system that is not already running, with one sound, then
		// stops looking, so each call adds at most one burst.
		ParticleSystem[] particles = sprite.GetComponentsInChildren<ParticleSystem>();
		foreach (ParticleSystem particle in particles){
			if (!particle.isPlaying && !isFirstEnterFeed){
				particle.Play();
				NGUITools.PlaySound (Resources.Load(mData.GameSceneAudioClipData(GameAudioClipType.Shower_ToolFinishedAudio), typeof(AudioClip)) as AudioClip);
				break;
			}		
		}
		// Cleared after one call, so only the restored value on entering Feed is silent.
		if(isFirstEnterFeed)
		{
			isFirstEnterFeed = false;
		}
		// Pulse: scales up to 1.1 over 0.15 s, waits, then scales back to 1 over 0.25 s.
		iTween.ScaleTo(sprite, iTween.Hash("scale",new Vector3(1.1f,1.1f,1) , "islocal", true, "time", 0.15f, "easetype", iTween.EaseType.linear));
		yield return new WaitForSeconds(0.15f);
		iTween.ScaleTo(sprite, iTween.Hash("scale",new Vector3(1f,1f,1) , "islocal", true, "time", 0.25f, "easetype", iTween.EaseType.linear));
	}

	protected override void PlayStart()
	{
		base.PlayStart();
		// Starts the idle hint loop once play begins.
		StartSHowPrompt();
	}
	
	protected override void PlayEnd()
	{
		base.PlayEnd();
	}

	/// <summary>
	/// Back closes an open home popup as if its close button had been pressed; otherwise the base
	/// class decides.
	/// </summary>
	public override bool ProcessBackEvent()
	{
		if(mHomePopup != null)
		{
			hideHomePopup(mCloseBtn);
			return true;
		}
		if(base.ProcessBackEvent())
		{
			return true;
		}
		return false;
	}

	protected virtual void OnItemDragDorp(GameUIDragDropItem pItem)
	{
	}
	
	protected virtual void OnItemDragDorpStart(GameUIDragDropItem pItem)
	{
	}
	
	/// <summary>
	/// Clones pObj and places it at a world position computed from pPosition and the main camera;
	/// subclasses may override.
	/// </summary>
	protected virtual GameObject InstantiateItemObj(GameObject pObj,Vector3 pPosition)
	{
		GameObject item = (GameObject)GameObject.Instantiate(pObj);
		item.transform.localPosition = TallenorGlobalDefs.GetWorldPos(mMainCamera, pPosition, 0f);
		return item;
	}

	/// <summary>
	/// For the three room buttons: pressing the already selected room returns true without
	/// switching. Otherwise the highlight moves, an analytics event is logged only if the room may
	/// be entered, the switch is requested and PlayEnd runs. The cast requires the button to be a
	/// GameUISpriteIDButton.
	/// </summary>
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		bool handle = true;
		switch (pButton.ButtonId)
		{
		case GameButtonId.Common_Scene_Feed:
			if(mCurSelectSceneBtn != null)
			{
				GameUISpriteIDButton tSpriteIDButton = ((GameUISpriteIDButton)pButton);
				if(mCurSelectSceneBtn.mButtonId == pButton.ButtonId)
				{
					return true;
				}
				mCurSelectSceneBtn.Select = false;
				mCurSelectSceneBtn = tSpriteIDButton.gameObject.GetComponent<GameUISlectSceneButton>();
				mCurSelectSceneBtn.Select = true;

			}
			if(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Feed))
			{
				Dictionary<string, object> eventValue = new Dictionary<string, object>();
				eventValue.Add("Click", "Click");
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Home_Selected_Kitchen",eventValue);
			}
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Feed);
			PlayEnd();
			break;
		case GameButtonId.Common_Scene_Bedroom:			
			if(mCurSelectSceneBtn != null)
			{
				GameUISpriteIDButton tSpriteIDButton = ((GameUISpriteIDButton)pButton);
				if(mCurSelectSceneBtn.mButtonId == pButton.ButtonId)
				{
					return true;
				}
				mCurSelectSceneBtn.Select = false;
				mCurSelectSceneBtn = tSpriteIDButton.gameObject.GetComponent<GameUISlectSceneButton>();
				mCurSelectSceneBtn.Select = true;
				
			}			
			if(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Bedroom))
			{
				Dictionary<string, object> eventValue = new Dictionary<string, object>();
				eventValue.Add("Click", "Click");
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Home_Selected_Bedroom",eventValue);
			}
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Bedroom);
			PlayEnd();
			break;
		case GameButtonId.Common_Scene_Bathroom:
			if(mCurSelectSceneBtn != null)
			{
				GameUISpriteIDButton tSpriteIDButton = ((GameUISpriteIDButton)pButton);
				if(mCurSelectSceneBtn.mButtonId == pButton.ButtonId)
				{
					return true;
				}
				mCurSelectSceneBtn.Select = false;
				mCurSelectSceneBtn = tSpriteIDButton.gameObject.GetComponent<GameUISlectSceneButton>();
				mCurSelectSceneBtn.Select = true;
				
			}			
			if(GameData.SharedData.IsSceneAllowEnter(GameSceneId.Bathroom))
			{
				Dictionary<string, object> eventValue = new Dictionary<string, object>();
				eventValue.Add("Click", "Click");
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Home_Selected_Bath",eventValue);
			}
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Bathroom);
			PlayEnd();
			break;
		// Consumed with no action so the base class does not handle them.
		case GameButtonId.Common_Effect:
			break;
		case GameButtonId.Common_Scene_Down:
			break;
		case GameButtonId.Common_Map:
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);
			PlayEnd();
			break;
		case GameButtonId.Map_Home:
			// Maps the current scene to its analytics name; any other scene logs an empty string.
			GameSceneId sceneId = GameMainController.SharedController.CurSceneId;
			string sceneStr = string.Empty;
			switch(sceneId)
			{
			case GameSceneId.Bedroom:
				sceneStr = "Bedroom";
				break;
			case GameSceneId.Bathroom:
				sceneStr = "Bath";
				break;
			case GameSceneId.Feed:
				sceneStr = "Kitchen";
				break;
			default:
                break;
			}
			Dictionary<string, object> eventValue1 = new Dictionary<string, object>();
			eventValue1.Add("Scene", sceneStr);
			TallenorAdRewardController.SharedController.ActivitiesNumberCount("Clicks_on_Home_Button_within_a_Scene",eventValue1);

			// Hides any bubble and blocks new ones until the popup closes through the close button
			// or the current room.
			StartCoroutine(HidePrompt());
			AllowShowPrompt = false;

			showHomePopup();
			
			break;
		default:
			handle = false;
			break;
		}

		// Ids not handled above are passed to the base class.
		if (!handle)
		{
			handle = base.ProcessButtonClick(pButton);
		}

		return handle;
	}
	
	private void PlayAniStartEvent(GameObject pItem,string pAniName)
	{

		
	}
	
	private void PlayAniFinshEvent(GameObject pItem,string pAniName)
	{


	}

	/// <summary>
	/// Creates one star button and picks a slot for it. With more than one free slot it draws
	/// random indices until one is free. With exactly one free slot it scans for it. Otherwise it
	/// evicts a random occupied slot, plays that button's finish animation and reuses the position.
	/// Example: 5 positions with 3 used gives 2 free, so the random branch runs.
	/// </summary>
	protected IEnumerator ItemStatusSingleFinished(Vector3 pInitPos,Vector3 pEndPos,int starValue)
	{

		int tSlotIndex = 0; 
		GameObject go = (GameObject)GameObject.Instantiate(StatusItemObjName);
		// Parented under the tagged container, then local scale is reset to one.
		go.transform.parent = GameObject.FindWithTag("Scene_Feed_StatusValueObjs").transform;
		go.transform.localScale = Vector3.one;

		if (mData.StatusValueObjsPos.Length - mStatusValueObjs.Count > 1) {
			do {
				tSlotIndex = UnityEngine.Random.Range(0,5);
			}  while (mStatusValueObjs.ContainsKey(mData.StatusValueObjsPos[tSlotIndex % mData.StatusValueObjsPos.Length]));{

				GameUIStatusValueButton statusButton = go.GetComponent<GameUIStatusValueButton>();
				// The star lands within ±30 units on X of its slot position.
				Vector3 tStarPos = mData.StatusValueObjsPos[tSlotIndex%mData.StatusValueObjsPos.Length] + new Vector3(UnityEngine.Random.Range(-30f,30f),0f,0f);
				statusButton.init(pInitPos, mData.StatusValueObjsPos[tSlotIndex%mData.StatusValueObjsPos.Length], tStarPos, pEndPos,starValue);
				mStatusValueObjs.Add(mData.StatusValueObjsPos[tSlotIndex % mData.StatusValueObjsPos.Length],statusButton);

				yield break;
			}
		}


		if (mData.StatusValueObjsPos.Length - mStatusValueObjs.Count == 1) {

			for (int i=0; i<mData.StatusValueObjsPos.Length;i++){
				if (!mStatusValueObjs.ContainsKey(mData.StatusValueObjsPos[i % mData.StatusValueObjsPos.Length])){

					GameUIStatusValueButton statusButton = go.GetComponent<GameUIStatusValueButton>();
					Vector3 tStarPos = mData.StatusValueObjsPos[i%mData.StatusValueObjsPos.Length] + new Vector3(UnityEngine.Random.Range(-30f,30f),0f,0f);
					statusButton.init(pInitPos, mData.StatusValueObjsPos[i%mData.StatusValueObjsPos.Length], tStarPos, pEndPos,starValue);
					mStatusValueObjs.Add(mData.StatusValueObjsPos[i%mData.StatusValueObjsPos.Length],statusButton);

					yield break;
				}
			}
			
		}

		tSlotIndex = UnityEngine.Random.Range(0,5);
		mStatusValueObjs[mData.StatusValueObjsPos[tSlotIndex]].showFinishAni(true);
		// IsRemoved is set before the entry is dropped, so the evicted button does not later
		// remove the new occupant of this slot.
		mStatusValueObjs[mData.StatusValueObjsPos[tSlotIndex]].IsRemoved = true;
		mStatusValueObjs.Remove(mData.StatusValueObjsPos[tSlotIndex]);

		GameUIStatusValueButton statusButton1 = go.GetComponent<GameUIStatusValueButton>();
		Vector3 tPos = mData.StatusValueObjsPos[tSlotIndex%mData.StatusValueObjsPos.Length] + new Vector3(UnityEngine.Random.Range(-30f,30f),0f,0f);
		statusButton1.init(pInitPos, mData.StatusValueObjsPos[tSlotIndex%mData.StatusValueObjsPos.Length], tPos, pEndPos,starValue);
		mStatusValueObjs.Add(mData.StatusValueObjsPos[tSlotIndex % mData.StatusValueObjsPos.Length],statusButton1);

		yield return new WaitForEndOfFrame();
	}

	/// <summary>
	/// Returns a random 4–7 when that much remains, else all that remains, and 0 when pAllValue ≤
	/// 0. Example: 20 with a draw of 6 gives 6; 5 with a draw of 7 gives -2, restored to 5.
	/// </summary>
	protected int RandomOneStarValue(int pAllValue)
	{
		int tRemainValue = pAllValue;
		int tShowValue = 0;
		if (tRemainValue > 0){
			tShowValue = UnityEngine.Random.Range(4,8);
			tRemainValue -= tShowValue;

			if(tRemainValue >= 0)
			{
				return tShowValue;
			}
			if(tRemainValue <0)
			{
				tRemainValue += tShowValue;
				return tRemainValue;
			}
		}
		return 0;
	}

	#region HomePopup
	/// <summary>
	/// Instantiates the popup at scale zero and grows it to one over 1 s with an elastic ease. The
	/// bathroom image is dimmed and its lock shown when that room may not be entered. Every popup
	/// button is wired so that any click hides the popup and passes that button on.
	/// </summary>
	public void showHomePopup(OnHomeMapFinished pOnHomeMapFinished = null)
	{
		mHomePopup = TallenorGlobalDefs.AddChild(mGameMainController.ScreenRootTrans.gameObject, mHomePopupPrefabName);
		mHomePopup.transform.localScale = Vector3.zero;
		mHomePopup.transform.localPosition = Vector3.zero;


		if (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Bathroom)) {
			mHomePopup.transform.Find("Popup - Sprite - Bathroom").GetComponent<UISprite>().color = new Color(1f,1f,1f,1f);
			mHomePopup.transform.Find("bathroom_lock").gameObject.SetActive(false);
		} else {
			mHomePopup.transform.Find("Popup - Sprite - Bathroom").GetComponent<UISprite>().color = new Color(0.6f,0.6f,0.6f,1f);
			mHomePopup.transform.Find("bathroom_lock").gameObject.SetActive(true);
		}
		mGameMainController.ShowScreenMask(true);
		iTween.ScaleTo(mHomePopup, iTween.Hash("scale", Vector3.one, "time", 1f, "easetype", iTween.EaseType.easeOutElastic));
		GameUISpriteIDButton[] UIbuttons = mHomePopup.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach(GameUISpriteIDButton button in UIbuttons)
		{
			if(button.buttonId == GameButtonId.Common_Popup_Close)
			{
				mCloseBtn = button;
			}
			
			button.onWidgetClicked += OnHomePopupButtonClicked;
			button.onWidgetPressed += OnHomePopupButtonPressed;
		}

		GameNewFlagButton tNewFlagBtn = mHomePopup.GetComponentInChildren<GameNewFlagButton>();
		if(tNewFlagBtn != null)
		{
			// Initialises the new-flag with the key "Map_Feed".
			tNewFlagBtn.InitFlag("Map_" + GameSceneId.Feed.ToString());
		}

		// Replaced on every show; the null default clears any earlier callback.
		onHomeMapFinished = pOnHomeMapFinished;
	}
	
	private void OnHomePopupButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
	{		
		IGameUIButtonIdentifier tButton = pButton as IGameUIButtonIdentifier;
		hideHomePopup(tButton);
	}	
	
	private void OnHomePopupButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown)
	{		
		// Mirrors the press state on the button while it is held.
		pButton.Pressed = pIsDown;
	}
	
	private void hideHomePopup(IGameUIButtonIdentifier pButton)
	{		
		//hide all by tween
		iTween.ScaleTo(mHomePopup, iTween.Hash("scale", Vector3.zero, "time", 1f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "onHideHomePopupComplete", "oncompletetarget", gameObject, "oncompleteparams", pButton));

	}

	private void onHideHomePopupComplete(IGameUIButtonIdentifier pButton)
	{
		// Destroys the popup and removes the mask, then acts on the button. Close, or choosing the
		// current room, re-allows prompts and fires the callback; another room is entered. For any
		// other button id, AllowShowPrompt stays false.
		if(mHomePopup != null)
		{
			Destroy(mHomePopup);
			mHomePopup = null;
		}
		mGameMainController.ShowScreenMask(false);
		switch (pButton.ButtonId)
		{
		case GameButtonId.Common_Popup_Close:
			AllowShowPrompt = true;
			if(onHomeMapFinished != null)
			{
				onHomeMapFinished();
			}
			break;		
		case GameButtonId.Map_Feed:
			if(mGameMainController.CurSceneId != GameSceneId.Feed)
			{
				EnterGameScene(GameSceneId.Feed);
			}
			else
			{
				AllowShowPrompt = true;
				if(onHomeMapFinished != null)
				{
					onHomeMapFinished();
				}
			}
			break;
		case GameButtonId.Map_Bedroom:
			if(mGameMainController.CurSceneId != GameSceneId.Bedroom)
			{
				EnterGameScene(GameSceneId.Bedroom);
			}
			else
			{
				AllowShowPrompt = true;
				if(onHomeMapFinished != null)
				{
					onHomeMapFinished();
				}
			}
			break;
		case GameButtonId.Map_Bathroom:
			if(mGameMainController.CurSceneId != GameSceneId.Bathroom)
			{
				EnterGameScene(GameSceneId.Bathroom);
			}
			else
			{
				AllowShowPrompt = true;
				if(onHomeMapFinished != null)
				{
					onHomeMapFinished();
				}
			}
			break;
		}
	}
	#endregion


	#region show GamePrompt
	
	protected void StartSHowPrompt()
	{
		// Only these five scenes run the idle hint loop.
		if(mGameMainController.CurSceneId == GameSceneId.Bathroom ||
		   mGameMainController.CurSceneId == GameSceneId.Bedroom ||
		   mGameMainController.CurSceneId == GameSceneId.Feed  ||
		   mGameMainController.CurSceneId == GameSceneId.Clinic ||
		   mGameMainController.CurSceneId == GameSceneId.Park)
		{
			
			StartCoroutine(CheckShowFeedPrompt());
		}
		
	}
	
	/// <summary>
	/// Adds each frame's delta time to the idle counter and resets it every frame while prompts are
	/// blocked. After more than 8 s it shows the bubble and hides it 8 s later, or, if a bubble is
	/// already up, waits 8 s and hides it. The loop has no exit of its own.
	/// </summary>
	private IEnumerator CheckShowFeedPrompt()
	{
		while(true)
		{
			yield return new WaitForEndOfFrame();
			mCharacterIdleTime += Time.deltaTime;	

			if(!AllowShowPrompt)
			{
				mCharacterIdleTime = 0f;	
			}

			if(mCharacterIdleTime > 8f)
			{
				mCharacterIdleTime = 0f;	
				
				if(!IsFeedPromptVisible())
				{
					StartCoroutine(ShowPrompt());
					yield return new WaitForSeconds(8f);
					if(IsFeedPromptVisible())
					{
						StartCoroutine(HidePrompt());
					}
				}
				else
				{
					yield return new WaitForSeconds(8f);
					StartCoroutine(HidePrompt());
				}
			}			
		}		
		
	}
	
	/// <summary>
	/// Does nothing when prompts are blocked or there are no drag items. The bubble is created once
	/// under the prompt panel, with its sound following the music setting, then placed, given the
	/// item list and wired to OnPromptClicked.
	/// </summary>
	protected IEnumerator ShowPrompt()
	{	
		if(!AllowShowPrompt)
		{
			yield break;
		}


		List<GameUIDragDropItem> buttonList = GetGameUIDragDropItems();

		if(buttonList.Count == 0)
		{
			yield break;
		}
		
		if(mGamePrompt == null)
		{			
			GameObject promptObj = TallenorGlobalDefs.AddChild(mUiPromptPanel,null,BubblePromptPrefab);
			mGamePrompt = promptObj;			
			AudioSource audioSource = promptObj.GetComponent<AudioSource>();
			if(audioSource != null)
			{
				audioSource.enabled = GameMainController.SharedController.MusicIsOn;
			}			
		}
		
		
		if(mGamePrompt != null)
		{			
			
			mGamePrompt.transform.localPosition = new Vector3 (175f,168f,0);			
			
			GamePrompt pGamePrompt = mGamePrompt.GetComponent<GamePrompt>();
			pGamePrompt.SetPromptSprite(buttonList);
			pGamePrompt.onFeedPromptClicked += OnPromptClicked;
			
		}
	}
	
	private void OnPromptClicked()
	{		
		// Reads the current item before HidePrompt destroys the bubble; HidePrompt waits to the
		// end of the frame before destroying it.
		GameUIDragDropItem pItem = mGamePrompt.GetComponent<GamePrompt>().mCurItem;

		StartCoroutine(HidePrompt());
		StartCoroutine(ShakeButton(pItem));
	}
	
	protected IEnumerator HidePrompt()
	{
		// HidePrompt can be started from several places, so the second null check stops a later
		// call from destroying an already cleared bubble.
		if(IsFeedPromptVisible())
		{
			yield return new WaitForEndOfFrame();	
			if(mGamePrompt == null)
			{
				yield break;
			}
			Destroy(mGamePrompt.gameObject);			
			mGamePrompt = null;
		}		
	}
	
	protected bool IsFeedPromptVisible()
	{
		
		return (mGamePrompt != null);
	}


	/// <summary>
	/// Default list: all drag items under the UI root; GetComponentsInChildren without arguments
	/// skips inactive objects. Subclasses may narrow it.
	/// </summary>
	protected virtual List<GameUIDragDropItem> GetGameUIDragDropItems()
	{
		return new List<GameUIDragDropItem>( mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>());
	}
	
	
	/// <summary>
	/// Runs the subclass hooks, waits the delay MoveToButton returns, plays the item's UITweener
	/// forward for 1.8 s, then disables it and restores the rotation saved before the tween. The
	/// item must have a UITweener.
	/// </summary>
	private IEnumerator ShakeButton(GameUIDragDropItem pItem)
	{
		ShakeItemButton(pItem);
		float delaytime = MoveToButton(pItem);
		yield return new WaitForSeconds (delaytime);
		Quaternion rotation = pItem.transform.localRotation;
		UITweener pTween = pItem.GetComponent<UITweener>();
		pTween.enabled = true;
		pTween.PlayForward();
		yield return new WaitForSeconds (1.8f);
		pTween.enabled = false;
		pItem.transform.localRotation = rotation;
	}
	
	
	/// <summary>
	/// Hook for subclasses; does nothing by default.
	/// </summary>
	protected virtual void ShakeItemButton(GameUIDragDropItem pItem)
	{
		
	}

	/// <summary>
	/// Hook returning the delay in seconds before the shake; zero starts it at once.
	/// </summary>
	protected virtual float MoveToButton(GameUIDragDropItem pItem)
	{
		return 0f;
	}

	
	
	#endregion
}
