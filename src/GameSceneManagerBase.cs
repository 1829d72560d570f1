/*
 * Base behaviour for game scenes. It blocks UI and scene touches while the scene is locked or a
 * store check is pending. It sends the hardware back press to the active overlay first (lock mask,
 * tip, full store, mini store), and the base handler gets it only when none applies. It records
 * analytics events for scene entry, scene duration and app closing. On PlayStart it starts
 * background music and two coroutines: one decides whether the scene is locked and, once the scene
 * transition has finished, creates a lock mask; the other waits for the same transition and logs
 * the entry event. The lock mask, mini store and full store each load a prefab from Resources,
 * poll a processing flag every frame until the prefab's finished callback clears it, and then act
 * on the reported result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;
using TabTale.Plugins.PSDK;

public abstract class GameSceneManagerBase : TallenorSceneManagerBase
{
	#region member
	/// <summary>
	/// Typed copy of the base controller, refreshed by the MainController setter only when the
	/// assigned controller is a GameMainController.
	/// </summary>
	protected GameMainController mGameMainController;
	/// <summary>
	/// Set by CheckCreateSceneLockMask. While it is non-null no second mask is created, and it is
	/// set back to null when the mask reports that it finished.
	/// </summary>
	public GameSceneLockMask mGameSceneLockMask;
	
	/// <summary>
	/// Also used as scratch for the analytics timer name, so after PlayUpdate or PlayEnd it holds
	/// the suffixed name, not the plain scene name.
	/// </summary>
	public string mSceneName;

  //mini store
  GameMiniStoreManager mMiniStoreManager;
  /// <summary>
  /// True from the moment the mini store coroutine commits to showing the store until the store's
  /// finished callback fires. While it is true, back presses go to the mini store and a second
  /// request exits early.
  /// </summary>
  bool mMiniStoreIsProcessing = false;

  // [新增全屏商店]
  protected bool mUiTouchBlocked;
  GameStoreManager mStoreManager;
  /// <summary>
  /// Set while the full-screen store is open. The store's onStoreFinished callback clears it, which
  /// ends the wait loop in UpdateProductInfosAndEnterStore.
  /// </summary>
  bool mStoreIsProcessing = false;
  
  /// <summary>
  /// Taken from ShouldLockScene each time the lock mask check runs, and cleared after a mini store
  /// purchase. It blocks all UI and scene touches and picks the _locked or _unlocked suffix for
  /// analytics names.
  /// </summary>
  protected bool mSceneIsLocking = false;
	
	/// <summary>
	/// Makes PlayUpdate start the duration timer only once after each Init, which resets it to
	/// false.
	/// </summary>
	bool mRecordedActivitiesTimeCount = false;
	
	/// <summary>
	/// Objects created through AddDynamicChildObject, kept so they can be destroyed one by one or
	/// all together in Clean. The list is created on the first add.
	/// </summary>
	List<GameObject> mDynamicGenerateObjects = null;
	#endregion
	
	#region static member
	protected string sceneLockMaskObjectPrefabName = "common_scene_lock_mask";
	public string miniStoreObjectPrefabName = "common_mini_store";
  public string mStoreObjectPrefabName = "common_store";

  //场景左右镜像背景图
  public GameObject sceneLeftMirrorBackgroundPrefab;
  public GameObject sceneRightMirrorBackgroundPrefab;
	#endregion
	
	protected GameSceneManagerBase() 
  {}

  public GameSceneId SceneId { get; set; }

	/// <summary>
	/// Only the setter is overridden. If the new controller is not a GameMainController, the typed
	/// copy keeps its previous value.
	/// </summary>
	public override ITallenorSceneManagerController MainController {
		set 
		{
			base.MainController = value;

			if(mMainController != null && mMainController is GameMainController)
			{
				mGameMainController = (GameMainController)mMainController;
			}
		}
	}

	protected override void Init ()
	{
		base.Init ();	
		mRecordedActivitiesTimeCount = false;

    mUiTouchBlocked = false;
	}
	
	/// <summary>
	/// Dynamic children are destroyed before the base cleanup runs.
	/// </summary>
	protected override void Clean ()
	{
		CleanDynamicChildObjects ();
		base.Clean ();
	}
	
	/// <summary>
	/// UI buttons are ignored while the scene is locked or while a store limit check is pending
	/// (mUiTouchBlocked).
	/// </summary>
	protected virtual bool AllowUITouch
	{
		get
		{
			if(mSceneIsLocking)
				return false;
		
      return !mUiTouchBlocked;
		}
	}
	
	protected override bool AllowSceneTouch
	{
		get
		{
			if(mSceneIsLocking)
				return false;
		
			return base.AllowSceneTouch;
		}
	}
	
	protected virtual bool ShouldLockScene
	{
		get
		{
      // A scene is locked when the shared game data does not allow entering SceneId.
      return !GameData.SharedData.IsSceneAllowEnter(SceneId);
		}
	}
	
	protected virtual bool SceneIsLocking
	{
		get
		{
			return mSceneIsLocking;
		}
	}
	
	protected virtual void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton) 
	{
    if(!AllowUITouch)
			return;
		
		// Only buttons that implement IGameUIButtonIdentifier reach ProcessButtonClick; other
		// buttons are dropped without any action.
		if(pButton is IGameUIButtonIdentifier)
		{
			ProcessButtonClick((IGameUIButtonIdentifier)pButton);
		}
	}

	protected virtual void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown) 
	{
		if(!AllowUITouch)
			return;

    if(pButton is IGameUIButtonIdentifier)
    {
      ProcessButtonPress((IGameUIButtonIdentifier)pButton, pIsDown);
    }

		// The pressed visual state is updated for every button that passes the touch filter,
		// whether or not it has an identifier.
		pButton.Pressed = pIsDown;
	}

	protected virtual void OnSwitchSpriteButtonClicked(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pButton) 
	{
		if(!AllowUITouch)
			return;

    if(pButton is IGameUIButtonIdentifier)
    {
      ProcessButtonClick((IGameUIButtonIdentifier)pButton);
    }
	}

	/// <summary>
	/// Only the pressed state is updated here; unlike the plain sprite button, no
	/// ProcessButtonPress call is made.
	/// </summary>
	protected virtual void OnSwitchSpriteButtonPressed(TallenorUIWidget<TallenorUISwitchSpriteButtonData> pButton, bool pIsDown) 
	{
    Debug.LogWarning("OnSwitchSpriteButtonPressed 1111");
		if(!AllowUITouch)
			return;
    Debug.LogWarning("OnSwitchSpriteButtonPressed 2222");
		pButton.Pressed = pIsDown;
	}

	/// <summary>
	/// Returns true when the id was handled here, so an override can fall back on the base and
	/// learn whether the id was consumed.
	/// </summary>
	protected virtual bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		bool bHandled = true;
		
		switch(pButton.ButtonId)
		{
            //背景音效按钮
            case GameButtonId.Common_Music:
                // Toggles music, then logs a click event whose value reflects the new state. The
                // event name depends on the current scene: Main maps to Cover_Page, and every
                // other scene maps to Map.
                mMainController.MusicIsOn = !mMainController.MusicIsOn;
                string clicksPara = "Sound_Off";
                if(mMainController.MusicIsOn)
                {
                    clicksPara = "Sound_On";
                }
                string sceneNamePara = "Map";
                switch (mGameMainController.CurSceneId)
                {
                    case GameSceneId.Main:
                        sceneNamePara = "Cover_Page";
                        break;
                    case GameSceneId.Map:
                        sceneNamePara = "Map";
                        break;
                }
                Dictionary<string, object> flurryParams = new Dictionary<string, object>();
                flurryParams.Add("Clicks", clicksPara);
                TallenorAdRewardController.SharedController.ActivitiesNumberCount(sceneNamePara, flurryParams);
				break;
            default:
				bHandled = false;
				break;
		}
		
		return bHandled;
	}
	
	/// <summary>
	/// The base handles no press ids, so it always returns false and leaves press handling to
	/// overrides.
	/// </summary>
	protected virtual bool ProcessButtonPress(IGameUIButtonIdentifier pButton, bool pIsPressDown)
    {
		bool bHandled = true;
		
		switch(pButton.ButtonId)
        {
			default:
				bHandled = false;
				break;
		}
		
		return bHandled;
	}
	
	protected bool IsUIButtonClick { get; set; }
	
	/// <summary>
	/// The first active layer takes the back press, in this order: on Android the plugin manager's
	/// own back handling, then an unfinished scene transition (consumed with no action), the lock
	/// mask, a visible tip, the full store and the mini store. The base handles it only if none of
	/// these applies.
	/// </summary>
	public override bool ProcessBackEvent()
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			if(PSDKMgr.Instance.OnBackPressed())
				return true;
		}
		
		if(!mGameMainController.SceneSwitchTransitionFinished)
		{
        return true;
		}

		if(mGameSceneLockMask != null && mGameSceneLockMask.SceneLockMaskIsProcessing)
		{
			mGameSceneLockMask.ProcessBackEvent();
			return true;
		}

    if(mGameMainController.IsTipShow)
    {
      mGameMainController.Controller.ProgressBackEvent();
      return true;
    }

    // [新增全屏商店]
    if (mStoreIsProcessing)
    {
      // The press is consumed even when no store manager is available to forward it to.
      if (null != mStoreManager)
      {
        mStoreManager.ProcessBackEvent();
      }

      return true;
    }
		
		if(mMiniStoreIsProcessing) //mini store
		{
			if(mMiniStoreManager != null)
			{
				mMiniStoreManager.ProcessBackEvent();
			}
			
			return true;
		}
		
		return base.ProcessBackEvent();
	}

    #region GameSceneSwitchProcess
    protected override void PlayStart ()
	{
		base.PlayStart ();
        GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceBySceneID(SceneId), true);
        // CheckCreateSceneLockMask sets mSceneIsLocking before its first yield, so the locked
        // state is known by the time the entry event coroutine reads it.
        StartCoroutine(CheckCreateSceneLockMask());
		StartCoroutine(RecordSceneEntryFlurryEvent());
    }

	protected override void PlayUpdate()
	{
		base.PlayUpdate ();
		
		// Starts the scene duration timer on the first update after Init. For a locked scene whose
		// analytics name is Park, the timer is Park_duration_locked, and PlayEnd must build the
		// same name to stop it.
		if(!mRecordedActivitiesTimeCount)
		{
			mRecordedActivitiesTimeCount = true;
			
			if(GameData.SharedData.mSceneName.ContainsKey(SceneId))
			{
				mSceneName = GameData.SharedData.mSceneName[SceneId];
				if(!string.IsNullOrEmpty(mSceneName))
				{
					if(mSceneIsLocking)
					{
						mSceneName = mSceneName + "_duration_locked";
					}
					else
					{
						mSceneName = mSceneName + "_duration_unlocked";
					}
					
	        Debug.LogWarning("playUpdate -> " + mSceneName);
					TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara (mSceneName);
				}
			}
			
			
		}
	}

	/// <summary>
	/// Ends the duration timer using the current lock state. After a mini store purchase the state
	/// is already unlocked, which matches the timer that OnSceneLockMaskProcessFinished restarted.
	/// </summary>
	protected override void PlayEnd ()
	{
		base.PlayEnd ();
		
		if(GameData.SharedData.mSceneName.ContainsKey(SceneId))
		{
			mSceneName = GameData.SharedData.mSceneName[SceneId];
			if(mSceneName != string.Empty)
			{
				if(mSceneIsLocking)
				{
					mSceneName = mSceneName + "_duration_locked";
				}
				else
				{
					mSceneName = mSceneName + "_duration_unlocked";
				}
				
        Debug.LogWarning("playEnd -> " + mSceneName);
				TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara (mSceneName);
			}
		}
		
	}
	
	/// <summary>
	/// Waits for the scene transition to finish before reading PreSceneID and CurSceneId, then logs
	/// one Scene_Entry event. For PaintGame the key is From_Map_Click only when the previous scene
	/// was Map. Any scene other than Main, Map or PaintGame always uses From_Map_Click with its
	/// analytics name plus the lock suffix.
	/// </summary>
	IEnumerator RecordSceneEntryFlurryEvent()
	{
		while(!GameMainController.SharedController.SceneSwitchTransitionFinished)
		{
        	yield return new WaitForEndOfFrame();
		}

		
		Dictionary<string, object> pEventDic = new Dictionary<string, object>();
		
		GameSceneId pPreSceneId = GameMainController.SharedController.PreSceneID;
		GameSceneId pCurSceneId = GameMainController.SharedController.CurSceneId;
		
		string pKey = string.Empty;
		string pValue = string.Empty; 
		
		switch(pCurSceneId)
		{
		case GameSceneId.Main:
			pKey = "From_Other";
			pValue = "cover_page";
			
			pEventDic.Add(pKey, pValue);
			break;
		case GameSceneId.Map:
			pKey = "From_Other";
			pValue = "map";
			
			pEventDic.Add(pKey, pValue);
			break;
		case GameSceneId.PaintGame:
			pKey = pPreSceneId == GameSceneId.Map ? "From_Map_Click" : "From_Other";
			pValue = "Paint_unlocked";
			
			pEventDic.Add(pKey, pValue);
			break;
		default:
			pKey = "From_Map_Click";
			string pLoked = mSceneIsLocking ? "_locked" : "_unlocked";
			// Requires SceneId to have an entry in the shared scene name table.
			pValue = GameData.SharedData.mSceneName[SceneId] + pLoked;
			
			pEventDic.Add(pKey, pValue);
			break;
		}
		
		if(string.IsNullOrEmpty(pKey))
			yield break;
		
		pEventDic.Add("Session_Number", GameData.SharedData.SessionNumber.ToString());
		TallenorAdRewardController.SharedController.ActivitiesNumberCount("Scene_Entry", pEventDic);
	}
	
	/// <summary>
	/// Builds the same key and value as the entry event, adds total game duration and session
	/// number, and sends the result as App_Closed.
	/// </summary>
	void RecordAppClosedFlurryEvent()
	{
		Dictionary<string, object> pEventDic = new Dictionary<string, object>();
		
		GameSceneId pPreSceneId = GameMainController.SharedController.PreSceneID;
		GameSceneId pCurSceneId = GameMainController.SharedController.CurSceneId;
		
		string pKey = string.Empty;
		string pValue = string.Empty; 
		
		switch(pCurSceneId)
		{
		case GameSceneId.Main:
			pKey = "From_Other";
			pValue = "cover_page";
			
			pEventDic.Add(pKey, pValue);
			break;
		case GameSceneId.Map:
			pKey = "From_Other";
			pValue = "map";
			
			pEventDic.Add(pKey, pValue);
			break;
		case GameSceneId.PaintGame:
			pKey = pPreSceneId == GameSceneId.Map ? "From_Map_Click" : "From_Other";
			pValue = "Paint_unlocked";
			
			pEventDic.Add(pKey, pValue);
			break;
		default:
			pKey = "From_Map_Click";
			string pLoked = mSceneIsLocking ? "_locked" : "_unlocked";
			pValue = GameData.SharedData.mSceneName[SceneId] + pLoked;
			
			pEventDic.Add(pKey, pValue);
			break;
		}
		
		if(string.IsNullOrEmpty(pKey))
			return;
		
		pEventDic.Add("Game_Duration",GameData.SharedData.GameDuration.ToString());
		pEventDic.Add("Session_Number",GameData.SharedData.SessionNumber.ToString());
		TallenorAdRewardController.SharedController.ActivitiesNumberCount("App_Closed", pEventDic);
  }
	void OnApplicationFocus(bool focus)
	{
		// Losing focus is treated as closing the app, so App_Closed is sent on each focus loss and
		// again on quit.
		if(focus)
			return;
		
		RecordAppClosedFlurryEvent();
    }
    void OnApplicationQuit()
	{
		RecordAppClosedFlurryEvent();
    }
    
    /// <summary>
    /// Recomputes mSceneIsLocking on every run. It skips creation when the scene is unlocked or a
    /// mask already exists; otherwise it waits for the scene transition, instantiates the mask and
    /// subscribes to its finish callback. The store return paths pass false, so a scene still
    /// locked after a store visit gets its mask back without the mini store opening automatically.
    /// </summary>
    IEnumerator CheckCreateSceneLockMask(bool bAutoShowMiniStore=true)
	{
		mSceneIsLocking = ShouldLockScene;
		
		if(! mSceneIsLocking)
			yield break;
		
		if(mGameSceneLockMask != null)
			yield break;
		
		while(! mGameMainController.SceneSwitchTransitionFinished)
	   yield return new WaitForEndOfFrame();
		
		GameObject sceneLockMaskObject = Instantiate(Resources.Load(sceneLockMaskObjectPrefabName)) as GameObject;
		// If the instantiated object is not a GameObject, no mask is made, but mSceneIsLocking
		// stays true and touches stay blocked.
		if(sceneLockMaskObject != null)
		{
			mGameSceneLockMask = sceneLockMaskObject.GetComponent<GameSceneLockMask>();
			mGameSceneLockMask.OwenerSceneId = SceneId;
			mGameSceneLockMask.onSceneLockMaskProcessFinished += OnSceneLockMaskProcessFinished;
			mGameSceneLockMask.AutoShowMiniStore = bAutoShowMiniStore;
		}
	}
	
	protected virtual void OnSceneLockMaskProcessFinished(GameButtonId pButtonId)
	{
		// Cleared first so a later CheckCreateSceneLockMask can create a new mask. Assets are
		// cleaned before acting on the button that closed the mask.
		mGameSceneLockMask = null;
		
		mGameMainController.RequestCleanAssets();
		
		switch(pButtonId)
		{
		case GameButtonId.Common_Map:
			EnterGameScene(GameSceneId.Map);
        	break;
		case GameButtonId.Map_Home:
        	break;
		case GameButtonId.Common_Store:
            // Runs the store coroutine on the controller's current scene manager rather than on
            // this instance.
            GameMainController.SharedController.mCurrSceneManager.StartCoroutine(GameMainController.SharedController.mCurrSceneManager.UpdateProductInfosAndEnterStore());
			GameMainController.ActivitiesNumberCount("Got_to_Store", "Source", GameMainController.SharedController.CurSceneName + "_Mini_Store_Got_to_Store");
			break;
		case GameButtonId.Store_Mini_BuySucceed:
			// A purchase unlocks the scene. The running locked timer is ended and an unlocked
			// timer is started under the same base name, so PlayEnd's unlocked name matches it.
			mSceneIsLocking = false;

      OnStoreSuccessful();
			
			mSceneName = GameData.SharedData.mSceneName[SceneId];
			if(mSceneName != string.Empty)
			{
				mSceneName = GameData.SharedData.mSceneName[SceneId] + "_duration_locked";
				TallenorAdRewardController.SharedController.EndActivitiesTimeCountNotWithPara (mSceneName);
				
				mSceneName = GameData.SharedData.mSceneName[SceneId] + "_duration_unlocked";
				TallenorAdRewardController.SharedController.ActivitiesTimeCountNotWithPara(mSceneName);
			}
			break;
		}
	}
    #endregion

    #region GameSceneSwitchInterface
    /// <summary>
    /// Tells the controller which scene comes next, then ends this scene, which also stops its
    /// duration timer.
    /// </summary>
    public virtual void EnterGameScene(GameSceneId pSceneId)
	{
		GameMainController.SharedController.WillSwitchNextScene(pSceneId);
		PlayEnd();
	}

    /// <summary>
    /// Does exactly what EnterGameScene does here; as a separate virtual it can be overridden on
    /// its own.
    /// </summary>
    public virtual void EnterGameSceneWithAnimation(GameSceneId pSceneId)
	{
		GameMainController.SharedController.WillSwitchNextScene(pSceneId);
		PlayEnd();
	}
    #endregion
	
#region dynamic generated game object
  /// <summary>
  /// Instantiates pPrefab under pParent and records the new object for cleanup. With a null prefab
  /// it logs an error and returns null; otherwise it returns the new object's T component, which is
  /// null if the object has none.
  /// </summary>
  protected T AddDynamicChildObject<T>(GameObject pParent, GameObject pPrefab) where T : Component
  {
    if(pPrefab == null)
    {
      Debug.LogError("Dynamic Object Prefab is null");
      return null;
    }
    
    if(mDynamicGenerateObjects == null)
      mDynamicGenerateObjects = new List<GameObject>();        
    
    GameObject newObject = TallenorGlobalDefs.AddChild(pParent, null, pPrefab);
    mDynamicGenerateObjects.Add(newObject);
    
    return newObject.GetComponent<T>();
  }
  
  protected void RemoveDynamicChildObject(GameObject pObject)
  {
    if(pObject == null)
      return;
    
    if(mDynamicGenerateObjects == null)
      return;
      
    // Only objects created through AddDynamicChildObject are destroyed; any other object is
    // ignored.
    if(!mDynamicGenerateObjects.Contains(pObject))
      return;
  
    mDynamicGenerateObjects.Remove(pObject);
    
    Destroy(pObject);
  }
  
  protected void CleanDynamicChildObjects()
  {
    if(mDynamicGenerateObjects == null)
      return;
  
    // Destroys every tracked object and empties the list, keeping the list itself for reuse.
    foreach(GameObject obj in mDynamicGenerateObjects)
    {
      Destroy(obj); 
    }
    mDynamicGenerateObjects.Clear();
  }
#endregion

#region play audio
  /// <summary>
  /// Plays an idle-animation clip on this object's AudioSource, adding one with playOnAwake off on
  /// first use. Nothing plays while music is off, when the data or its resource name is missing, or
  /// when the source is disabled.
  /// </summary>
  public void PlayAudio(TallenorRoleIdleAnimAudioData pAudioData)
  {
    if(!TallenorGlobalDefs.Settings_MusicIsOn)
      return;
    
    if(GetComponent<AudioSource>() == null)
    {
      gameObject.AddComponent<AudioSource>();
		GetComponent<AudioSource>().playOnAwake = false;
    }
    
    if(GetComponent<AudioSource>() == null || pAudioData == null || !GetComponent<AudioSource>().enabled)
      return;
      
    if(string.IsNullOrEmpty(pAudioData.AudioResourceName))
      return;
    
    // When the requested clip is already loaded and both it and the source loop, the method
    // returns. Otherwise it flips the source's loop flag (starting playback when turning loop on),
    // then falls through and reloads the clip anyway.
    if(GetComponent<AudioSource>().clip != null && GetComponent<AudioSource>().clip.name == pAudioData.AudioResourceName)
    {
      if(GetComponent<AudioSource>().loop && pAudioData.AudioIsLoop)
        return;
      if(GetComponent<AudioSource>().loop)
      {
        GetComponent<AudioSource>().loop = false;
      }
      else
      {
        GetComponent<AudioSource>().loop = true;
        if(!GetComponent<AudioSource>().isPlaying)
        	GetComponent<AudioSource>().Play();
      }
    }
    
    // The current clip is unloaded before the requested one is loaded.
    if(GetComponent<AudioSource>().clip != null)
    {
      Resources.UnloadAsset(GetComponent<AudioSource>().clip);
      GetComponent<AudioSource>().clip = null;
    }
    AudioClip clip = Resources.Load(pAudioData.AudioResourceName, typeof(AudioClip)) as AudioClip;
    // If the resource cannot be loaded as an AudioClip, the source is left with no clip and
    // nothing plays.
    if (clip == null)
		return;
	
    GetComponent<AudioSource>().clip = clip;
    GetComponent<AudioSource>().loop = pAudioData.AudioIsLoop;
	GetComponent<AudioSource>().Play();
  }
  
  public void StopAudio(TallenorRoleIdleAnimAudioData pAudioData)
  {
    // Stops and unloads the clip only if it is playing and has the requested name; any other clip
    // is left alone.
    if(GetComponent<AudioSource>() == null || pAudioData == null)
      return;
    
    if(! GetComponent<AudioSource>().isPlaying)
      return;
      
    if(string.IsNullOrEmpty(pAudioData.AudioResourceName))
      return;
    
    if(GetComponent<AudioSource>().clip.name == pAudioData.AudioResourceName)
    {
      GetComponent<AudioSource>().Stop();
      Resources.UnloadAsset(GetComponent<AudioSource>().clip);
      GetComponent<AudioSource>().clip = null;
    }
  }
  #endregion

  //左右镜像UITexture背景图
	protected UITexture GenerateMirrorBackgroundUiTexture(Vector3 pScale, int pDepth = 0, bool pLeft = true, string pTextureResName = null)
	{   
    // Builds a left or right background half from the mirror prefab under the background root. For
    // pScale (800, 600, 1) on the right side, x becomes -800 and the local scale becomes (-400,
    // 600, 1), which flips the texture horizontally. Returns null if the prefab, the instance or
    // its UITexture is missing.
    GameObject mirrorPrefab = pLeft ? sceneLeftMirrorBackgroundPrefab : sceneRightMirrorBackgroundPrefab;
    if (null == mirrorPrefab)
      return null;

    GameObject parentObj = mBackgroundRootTrans.gameObject;
    GameObject newObject = TallenorGlobalDefs.AddChild(parentObj, mirrorPrefab);
    if(!newObject)
      return null;

    pScale.x *= pLeft ? 1 : -1;
    newObject.transform.localScale = new Vector3(pScale.x / 2, pScale.y, pScale.z);
    
    UITexture bkTexture = newObject.GetComponent<UITexture>();
    if(!bkTexture)
      return null;
    
    bkTexture.mainTexture = null;
    bkTexture.depth = pDepth;
    
    //为了方便后续的“AutoSetScale”获取scale
    bkTexture.width = 2;
    // A 2-unit widget times the halved x scale gives a drawn width of pScale.x, for example 2 ×
    // 400 = 800.
    bkTexture.height = 2;

    if(!string.IsNullOrEmpty(pTextureResName))
    {
      Texture tex = TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture>(pTextureResName);
      if(tex != null)
      {
        bkTexture.mainTexture = tex;
        TallenorGlobalDefs.NormalizeUITextureUVRect(bkTexture, false);

        // Shifts the texture by minus half the signed width: -400 on the left with x 800, and +400
        // on the right with x -800. The offset is applied only when a texture was loaded.
        float texOffsetX = pScale.x / 1 * -0.5f;
        bkTexture.transform.localPosition = new Vector3(texOffsetX, 0, 0);
      }
    }
    return bkTexture;
  }

  #region mini store stuff

  //更新商品価格 场景锁 mini store
  public IEnumerator UpdateProductInfosAndShowMiniStore(GameStoreProductId pProductId, System.Action pFailureAction = null)
	{
    // Blocks UI touches during the store limit check. If entry is allowed, it waits until no other
    // popup is showing, claims the popup slot, raises and half-darkens the screen mask, shows the
    // mini store and waits for it to finish. It then restores the mask before acting on the result
    // and destroying the store. If entry is denied, pFailureAction runs instead, and in both cases
    // RefreshRvEvent fires at the end.
    mUiTouchBlocked = true;
    bool canEntered = false;
    // The callback only ever sets canEntered to true, so a false result leaves entry denied.
    yield return StartCoroutine(GameSceneLockMask.CheckStoreLimit(delegate(bool pResult) { if (pResult) canEntered = true; }));
    mUiTouchBlocked = false;
    if (canEntered)
			{
				// A second request while one mini store is open exits here, before claiming the
				// popup slot and without firing RefreshRvEvent.
				if(mMiniStoreIsProcessing)
					yield break;
			
				mMiniStoreIsProcessing = true;
			
				//do mini store
          while (mGameMainController.ScreenPopupIsShowing)
            yield return new WaitForEndOfFrame();
          mGameMainController.ScreenPopupIsShowing = true;
          mGameMainController.MainScreenMask.ColliderEnabled = true;
          Vector3 savedScreenMaskPos = mGameMainController.MainScreenMask.transform.localPosition;
          // Moves the mask to the origin with a small z offset while the store is open; the saved
          // position is restored afterwards.
          mGameMainController.MainScreenMask.transform.localPosition = new Vector3(0, 0, 0.01f);
          mGameMainController.ScreenFadeMask(new Color(0, 0, 0, 0.5f), 0.3f);
          GameMiniStoreManager.FinishedState miniStoreCloseState = GameMiniStoreManager.FinishedState.None;
          GameObject miniStoreObject = Instantiate(Resources.Load(miniStoreObjectPrefabName)) as GameObject;
				if(miniStoreObject!= null)
				{
					mMiniStoreManager = miniStoreObject.GetComponent<GameMiniStoreManager>();
            mMiniStoreManager.singleStoreProductId = pProductId;
            // Records why the store closed and releases the wait loop below. The state stays None
            // until the store reports.
            mMiniStoreManager.onMiniStoreFinished += (GameMiniStoreManager.FinishedState state) =>
						{
              miniStoreCloseState = state;
							mMiniStoreIsProcessing = false;
						};
				}
				
				//wait for processing finished
				while(mMiniStoreIsProcessing)
          yield return new WaitForEndOfFrame();
				
          mGameMainController.ScreenFadeMask(Color.clear, 0.3f);
          mGameMainController.ScreenPopupIsShowing = false;
          mGameMainController.MainScreenMask.ColliderEnabled = false;
          mGameMainController.MainScreenMask.transform.localPosition = savedScreenMaskPos;
				
          // The result is acted on only after the popup slot and mask have been restored.
          OnMiniStoreFinished(miniStoreCloseState);
			
				Destroy(miniStoreObject);
				mMiniStoreManager = null;
		}
		else
		{
			if(pFailureAction != null)
			{
				pFailureAction();
			}
		}

		if(TallenorAdRewardController.SharedController.RefreshRvEvent != null)
		{
			TallenorAdRewardController.SharedController.RefreshRvEvent();
		}
	}
  #endregion

  //
  // [新增全屏商店]
  //
  public IEnumerator UpdateProductInfosAndEnterStore(System.Action pFailureAction = null)
  {
    // Follows the same pattern as the mini store, but the screen mask stays shown through both the
    // limit check and the store, and the popup slot is claimed without waiting for it to be free.
    mUiTouchBlocked = true;
    mGameMainController.ShowScreenMask(true);

    bool canEntered = false;
      yield return StartCoroutine(GameSceneLockMask.CheckStoreLimit(delegate(bool pResult) { if (pResult) canEntered = true; }));
    mUiTouchBlocked = false;

    if (canEntered)
    {
      mStoreIsProcessing = true;
      //do store
      mGameMainController.ScreenPopupIsShowing = true;
      GameObject storeManagerObj = Instantiate(Resources.Load(mStoreObjectPrefabName)) as GameObject;
      mStoreManager = storeManagerObj.GetComponent<GameStoreManager>();
      if (mStoreManager)
      {
        mStoreManager.onStoreFinished += () => {
          mStoreIsProcessing = false;
        };
      }

      //wait for processing finished
      while (mStoreIsProcessing)
        yield return new WaitForEndOfFrame();

      Destroy(storeManagerObj);
      mStoreManager = null;
      mGameMainController.ScreenPopupIsShowing = false;
    }
    else
    {
			if(pFailureAction != null)
			{
				pFailureAction();
      }
    }

    mGameMainController.ShowScreenMask(false);
    // Runs whether or not the store opened, so the lock mask is checked again after every attempt.
    StartCoroutine(CheckCreateSceneLockMask(false));
  }

  #region new mini store function
  /// <summary>
  /// Decides the next step from how the mini store closed: go to the map, show the home popup, open
  /// the full store with an analytics event, or treat the close as a store success. Closing or a
  /// failed purchase does nothing.
  /// </summary>
  public virtual void OnMiniStoreFinished(GameMiniStoreManager.FinishedState pState)
  {
    switch (pState)
    {
      case GameMiniStoreManager.FinishedState.EnterMap:
        EnterGameScene(GameSceneId.Map);
        break;

      case GameMiniStoreManager.FinishedState.ShowHomePop:
        // Requires the current scene manager to be a GameStatusSceneManagerBase; any other type
        // makes the cast throw.
        GameStatusSceneManagerBase statusSceneManager = (GameStatusSceneManagerBase)GameMainController.SharedController.mCurrSceneManager;
        statusSceneManager.showHomePopup();
        break;

      case GameMiniStoreManager.FinishedState.EnterStore:
        GameMainController.SharedController.mCurrSceneManager.StartCoroutine(GameMainController.SharedController.mCurrSceneManager.UpdateProductInfosAndEnterStore());
        GameMainController.ActivitiesNumberCount("Got_to_Store", "Source", GameMainController.SharedController.CurSceneName + "_Mini_Store_Got_to_Store");
        break;

      case GameMiniStoreManager.FinishedState.BuySuccessful:
        OnStoreSuccessful();
        break;

      case GameMiniStoreManager.FinishedState.Closed:
      case GameMiniStoreManager.FinishedState.BuyFailed:
      default:
        break;
    }
  }
  #endregion

  #region store function
  /// <summary>
  /// In the base, a purchase only fires RefreshRvEvent when it has subscribers.
  /// </summary>
  public virtual void OnStoreSuccessful()
  {
		if(TallenorAdRewardController.SharedController.RefreshRvEvent != null)
		{
			TallenorAdRewardController.SharedController.RefreshRvEvent();
		}
	}
  public virtual void OnStoreFinished()
  {
    // Checks the lock mask again without opening the mini store automatically.
    base.StartCoroutine(CheckCreateSceneLockMask(false));
  }
  #endregion

  //gotoPopup
  protected IEnumerator EnterNextSceneOnTip(GameSceneId pTargetSceneId)
	{
		// Sets the tip text for the target scene and logs Popup_Opened under that popup's event
		// name. It then shows the tip and waits until it is hidden, and the same event name is
		// logged again with Go or Close. Dress sets only its text and logs nothing; any other
		// target keeps the previous tip text.
		switch(pTargetSceneId) 
		{
        	case GameSceneId.Feed:
				mGameMainController.tipLabel = Localization.Get("txt_tip_goFeed");
				
				Dictionary<string, object> raceToFeedEvent = new Dictionary<string, object>();
				raceToFeedEvent.Add("Clicks", "Popup_Opened");
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Popup_RaceClick_to_Feeding", raceToFeedEvent);
				break;
			case GameSceneId.Clinic:
				mGameMainController.tipLabel = Localization.Get("txt_tip_goClinic");
				
				Dictionary<string, object> raceEndToDoctorEvent = new Dictionary<string, object>();
				raceEndToDoctorEvent.Add("Clicks", "Popup_Opened");
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Popup_RaceEnd_to_Doctor", raceEndToDoctorEvent);
				break;
			case GameSceneId.Bathroom:
				mGameMainController.tipLabel = Localization.Get("txt_tip_goSpa");
				
				Dictionary<string, object> raceEndToShowerEvent = new Dictionary<string, object>();
				raceEndToShowerEvent.Add("Clicks", "Popup_Opened");
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Popup_RaceEnd_to_Shower", raceEndToShowerEvent);
				break;
			case GameSceneId.Bedroom:
				mGameMainController.tipLabel = Localization.Get("txt_tip_goBedroom");
				
				Dictionary<string, object> raceEndToBedRoomEvent = new Dictionary<string, object>();
				raceEndToBedRoomEvent.Add("Clicks", "Popup_Opened");
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Popup_RaceEnd_to_BedRoom", raceEndToBedRoomEvent);
				break;
			case GameSceneId.Race:
				mGameMainController.tipLabel = Localization.Get("txt_tip_goRace");
				
				Dictionary<string, object> feedEndToRaceEvent = new Dictionary<string, object>();
				feedEndToRaceEvent.Add("Clicks", "Popup_Opened");
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Popup_FeedingEnd_to_Race", feedEndToRaceEvent);
				break;

			case GameSceneId.Dress:
				mGameMainController.tipLabel = Localization.Get("txt_novice_teach_tip01");
				break;
		}


		mGameMainController.TipTargetId = pTargetSceneId;
		yield return StartCoroutine(mGameMainController.ShowOrHideTip(true, true));

		while (mGameMainController.IsTipShow)
        	yield return new WaitForEndOfFrame();
		
		string buttonName = "Close";
		// ShouldGoNewScene is read after the tip closes, and the scene switch starts before the Go
		// event is logged.
		if (mGameMainController.ShouldGoNewScene)
		{
			buttonName = "Go";
			mGameMainController.ShowOrHideAppShelf(false);
          EnterGameSceneWithAnimation(pTargetSceneId);
		}

		switch(pTargetSceneId) 
		{
        	case GameSceneId.Feed:
				Dictionary<string, object> raceToFeedEvent = new Dictionary<string, object>();
				raceToFeedEvent.Add("Clicks", buttonName);
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Popup_RaceClick_to_Feeding", raceToFeedEvent);
				break;
			case GameSceneId.Clinic:
				Dictionary<string, object> raceEndToDoctorEvent = new Dictionary<string, object>();
				raceEndToDoctorEvent.Add("Clicks", buttonName);
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Popup_RaceEnd_to_Doctor", raceEndToDoctorEvent);
				break;
			case GameSceneId.Bathroom:
				Dictionary<string, object> raceEndToShowerEvent = new Dictionary<string, object>();
				raceEndToShowerEvent.Add("Clicks", buttonName);
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Popup_RaceEnd_to_Shower", raceEndToShowerEvent);
				break;
			case GameSceneId.Bedroom:
				Dictionary<string, object> raceEndToBedRoomEvent = new Dictionary<string, object>();
				raceEndToBedRoomEvent.Add("Clicks", buttonName);
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Popup_RaceEnd_to_BedRoom", raceEndToBedRoomEvent);
				break;
			case GameSceneId.Race:
				Dictionary<string, object> feedEndToRaceEvent = new Dictionary<string, object>();
				feedEndToRaceEvent.Add("Clicks", buttonName);
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Popup_FeedingEnd_to_Race", feedEndToRaceEvent);
				break;
			case GameSceneId.Dress:
				break;
		}		
	}
		#region dark mask

		/// <summary>
		/// Uses the same collider and half-black fade as the mini store, but without claiming the
		/// popup slot or moving the mask. HideDarkMask reverses both.
		/// </summary>
		public void ShowDarkMask()
		{
			mGameMainController.MainScreenMask.ColliderEnabled = true;
			mGameMainController.ScreenFadeMask(new Color(0,0,0,0.5f), 0.3f);
		}
		public void HideDarkMask()
		{
			mGameMainController.MainScreenMask.ColliderEnabled = false;
			mGameMainController.ScreenFadeMask(Color.clear, 0.3f);
		}
		
		#endregion

}
