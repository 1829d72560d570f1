/*
 * Runs the map hub scene. InitUI loads the background, wires each sprite button under the UI root
 * to shared click and press handlers, sets new-flag and lock badges, and poses the map zoomed onto
 * the button of the scene the player came from. PlayStart then runs SwitchToMapFlow, which zooms
 * back out and awaits, in turn, the first-run face picker, the rate popup and the race invitation.
 * Scene buttons log an analytics event and zoom onto the button through TransitionEnterScene
 * before asking the main controller to switch scene; the Home button opens a popup whose choices
 * do the same. Drag and pinch pan and scale the map within limits measured in InitFingerGesture,
 * and mPlayStatus blocks UI touch while a zoom animation runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu("Game/Global/Scene Manager - Map")]
public class GameMapSceneManager : GameSceneManagerBase {
	/// <summary>
	/// Resource name passed to LoadResourceMatchDevice in InitUI to pick the background texture for
	/// the current device.
	/// </summary>
	public string backgroundResourceName = "princess_map_bg";

	/// <summary>
	/// Joined with a scene id name to form a new-flag key, e.g. "Map_" + "Home" gives "Map_Home".
	/// </summary>
	private const string newFlagKeyPrefix = "Map_";

	#region Private Members

	/// <summary>
	/// Play means idle; Animationing makes AllowUITouch refuse UI input; None is set after the
	/// first-run popups and in PlayEnd.
	/// </summary>
	private PlayStatus mPlayStatus;

	private TallenorCommon.DressOrganization.TallenorDressController mDressController;
	private Transform mCharacterTrans;
	private GameData mData;
	private Transform mCharacterRootTrans;
	private GameUISpriteIDButton mForParentsButton;

	private TallenorCommon.GlobalCommon.TallenorUITransitionPlayer mSceneTransPlayer;

	private IGameUIButtonIdentifier mRedCarpetButton;

	private Transform mFingerGestureTrans;
	/// <summary>
	/// Screen-space width and height of the map container as measured by InitFingerGesture.
	/// </summary>
	private float mLimitWidth;
	private float mLimitHeight;
	/// <summary>
	/// Screen size divided by the measured map size, i.e. the smallest scale at which the map still
	/// covers the screen on that axis; a 1000 px wide map on a 1366 px screen gives 1.366.
	/// </summary>
	private float mClampScaleX;
	private float mClampScaleY;
	#endregion

	#region Public Members

	public GameObject PopupTutorial;
	private GameObject mTutorialObj;

	private Transform mSelectFaceTrans;
	private GameUISelectFaceButton mSelectFaceButton;

	/// <summary>
	/// Set only by the tutorial close button.
	/// </summary>
	private bool mPopupFinished = false;
	#endregion

	// for retaus popup
	private bool mRetausIsProcessing = false;
	// homepopup
	private bool mHomePopupIsProcessing = false;
	/// <summary>
	/// True once a Home popup choice has started a scene transition; SwitchToMapFlow reads it after
	/// the first-run face picker to stop the rest of its chain.
	/// </summary>
	private bool mHomePopupIsEnterSecene = false;

	private GameRetaus mGameRetaus;
	private GameObject mHomePopup;

	/// <summary>
	/// Prefab instantiated under the screen root by showHomePopup.
	/// </summary>
	public GameObject mHomePopupPrefabName;
	private IGameUIButtonIdentifier mHomeButton;

	// for race invitation
	private GameInvitationController mInvitationController;
	private GameObject mInvitationUiObj;
	private string mInvitationPrefabName = "common_race_invitation";

	/// <summary>
	/// Maps a scene to the map button that stands for it; Bathroom, Feed and Bedroom share
	/// Map_Home. EnterGameSceneWithAnimation reads it to find the button to zoom onto.
	/// </summary>
	private Dictionary<GameSceneId, GameButtonId> mSceneDicts;
	/// <summary>
	/// Filled in InitUI by button id and read by TransitionFromScene, EnterGameSceneWithAnimation
	/// and UpdateButtonState.
	/// </summary>
	private Dictionary<GameButtonId, GameUISpriteIDButton> mButtonDicts;

	/// <summary>
	/// Created in InitUI; the Feed entry is added later by showHomePopup and may hold null.
	/// </summary>
	private Dictionary <GameSceneId,GameNewFlagButton> allNewFlaButton;

	/// <summary>
	/// Last gesture position, so each update moves the map only by the change since the previous
	/// event.
	/// </summary>
	Vector3 mHitPointPos;

	#region Base Implementation
	/// <summary>
	/// Gets or sets controller to access main scene logic.
	/// </summary>
	public override TallenorCommon.SceneManagement.ITallenorSceneManagerController MainController {
		// After the base setter stores the controller, the character transforms are cached from
		// mGameMainController; if it is null they keep their previous values.
		set {
			base.MainController = value;
			if (mGameMainController != null) {
				mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
				mCharacterTrans = mGameMainController.SceneCharacterTrans;
			}
		}
	}
	/// <summary>
	/// Init this instance.
	/// </summary>
	protected override void Init() 
	{
		// InitSceneDicts creates mButtonDicts, which InitUI writes into and TransitionFromScene
		// reads, so it has to exist before those run.
		base.Init();

		mDressController = TallenorCommon.DressOrganization.TallenorDressController.SharedController;
		mData = GameData.SharedData;

		InitSceneDicts();
	}
	/// <summary>
	/// Inits the scene element types owned by this manager.
	/// </summary>
	protected override void InitSceneElementTypes() {
		base.InitSceneElementTypes();
		// OR keeps the element types the base already owns and adds UI.
		mOwnedSceneElementTypes |= TallenorCommon.SceneManagement.TallenorSceneManagerBase.SceneElementType.UI;
	}
	/// <summary>
	/// Inits the ui.
	/// </summary>
	protected override void InitUI() 
	{
		base.InitUI();

		// Dictionary.Add below throws if two buttons register the same scene.
		allNewFlaButton = new Dictionary<GameSceneId, GameNewFlagButton>();
		Transform backTrans = GameObject.Find("BackGround").transform;
		if(backTrans !=null)
		{
			// Only when the texture loads is it assigned, its UV rect reset to the whole image and
			// its size set to 1366x768; GetTransitionPos reads that width and height as the map
			// extent.
			Texture bgTexture = TallenorCommon.GlobalCommon.TallenorPlatformSpecialSettings.LoadResourceMatchDevice<Texture>(backgroundResourceName);
			if(bgTexture !=null)
			{
				UITexture backTexture = backTrans.GetComponent<UITexture>();
				backTexture.mainTexture = bgTexture;
				backTexture.uvRect = new UnityEngine.Rect (0,0,1,1);
				backTexture.SetDimensions(1366, 768);
			}
		}

		// Reused by the Photo and Clinic cases.
		bool unlockSign = false;
		GameUISpriteIDButton[] buttons = mUiRootTrans.gameObject.GetComponentsInChildren<GameUISpriteIDButton>();
		GameNewFlagButton newFlagButton = null;
		foreach (GameUISpriteIDButton button in buttons)
		{
			switch (button.buttonId)
			{
			//set new flag
			case GameButtonId.Map_Home:
				mHomeButton = button;
				// Home, PaintGame and Dressup carry a new-flag badge keyed by prefix plus scene
				// name; registering it lets TransitionEnterScene and showHomePopup hide it when
				// the scene is entered.
				newFlagButton = button.GetComponent<GameNewFlagButton>();
				newFlagButton.InitFlag(newFlagKeyPrefix + GameSceneId.Home.ToString ());
				allNewFlaButton.Add(GameSceneId.Home, newFlagButton);
				break;
			case GameButtonId.Map_PaintGame:
				newFlagButton = button.GetComponent<GameNewFlagButton>();
				newFlagButton.InitFlag(newFlagKeyPrefix + GameSceneId.PaintGame.ToString ());
				allNewFlaButton.Add(GameSceneId.PaintGame, newFlagButton);
				break;
			case GameButtonId.Map_Dressup:
				newFlagButton = button.GetComponent<GameNewFlagButton>();
				newFlagButton.InitFlag(newFlagKeyPrefix + GameSceneId.Dress.ToString ());
				allNewFlaButton.Add(GameSceneId.Dress, newFlagButton);
				break;
			case GameButtonId.Map_Photo:
				// Photo and Clinic show the disabled title bar while the scene is not yet allowed;
				// UpdateButtonState repeats this after a store purchase.
				unlockSign = GameData.SharedData.IsSceneAllowEnter(GameSceneId.Photo);
				ShowLockFlag(button, !unlockSign);
				break;
			case GameButtonId.Map_Clinic:
				unlockSign = GameData.SharedData.IsSceneAllowEnter(GameSceneId.Clinic);
				ShowLockFlag(button, !unlockSign);
				break;
			case GameButtonId.Common_SelectPuppy:
				mSelectFaceButton = button.GetComponent<GameUISelectFaceButton>();
				break;
			}
			
			// Indexer assignment, so a later button with the same id replaces an earlier one
			// instead of throwing; buttons with no case above are recorded too.
			mButtonDicts[button.buttonId] = button;
			
			// Both handlers are removed again in CleanUI.
			button.onWidgetClicked += OnSpriteButtonClicked;
			button.onWidgetPressed += OnSpriteButtonPressed;
		}
		
		// The transition player's transform is the map container that zoom animations and gestures
		// move; its appear callback sets the status to Play.
		mSceneTransPlayer = mUiRootTrans.GetComponentInChildren<TallenorCommon.GlobalCommon.TallenorUITransitionPlayer>();
		if (mSceneTransPlayer != null)
		{
			mSceneTransPlayer.onUIAppeared += OnSceneTransitionAppeared;
			mSceneTransPlayer.Appear();
		}
		
		// InitFingerGesture runs before TransitionFromScene below changes this transform's scale
		// and position, so the limits are taken from the pose the map has before that zoom.
		mFingerGestureTrans = mSceneTransPlayer.transform;
		InitFingerGesture();
		
		mCharacterRootTrans.gameObject.SetActive(true);
		mCharacterTrans.gameObject.SetActive(true);
		
		mDressController.UpdateStyleItems(false, false, true);

		// The invitation prefab is loaded by name from Resources; its finish callback may start
		// the Park transition.
		mInvitationController = (Instantiate(Resources.Load(mInvitationPrefabName)) as GameObject).GetComponent<GameInvitationController>();
		//import data
		mInvitationController.InitInvitationData();
		mInvitationController.onPopupFinished += OnInvitationFinished;

		mInvitationUiObj = GameObject.Find("TextureInvitation");
		// Kept hidden until the invitation controller needs it.
		mInvitationUiObj.SetActive (false);

		// With pAnimate false this only sets the zoomed-in start pose; PlayStart later runs the
		// same routine with animation.
		StartCoroutine(TransitionFromScene(false));
	}
	/// <summary>
	/// Cleans up native UI.
	/// </summary>
	protected override void CleanUI() {
		// Undoes InitUI: unsubscribes the buttons, hides the character objects and destroys the
		// invitation instance before the base cleanup.
		if (mUiRootTrans != null)
		{
			GameUISpriteIDButton[] buttons = mUiRootTrans.gameObject.GetComponentsInChildren<GameUISpriteIDButton>();
			foreach (GameUISpriteIDButton button in buttons)
			{
					button.onWidgetClicked -= OnSpriteButtonClicked;
					button.onWidgetPressed -= OnSpriteButtonPressed;
			}
		}
		
		if(mCharacterRootTrans !=null)
		{
			mCharacterRootTrans.gameObject.SetActive(false);
		}
		
		if(mCharacterTrans !=null)
		{
			mCharacterTrans.gameObject.SetActive(false);
		}

		mInvitationController.onPopupFinished -= OnInvitationFinished;
		if (mInvitationController != null)
		{
			Destroy(mInvitationController.gameObject);
		}
		mInvitationController = null;

		base.CleanUI();
	}
	
	/// <summary>
	/// Call this when switching to scene. 
	/// </summary>
	protected override void PlayStart() {
		base.PlayStart();

		// Marks the scene idle before the flow starts.
		mPlayStatus = PlayStatus.Play;

		//show applicationshelf
		mGameMainController.ShowOrHideAppShelf(true);

		// Started by name because StopCoroutine with a string, as used in TransitionEnterScene,
		// only stops coroutines started by that same string.
		StartCoroutine ("SwitchToMapFlow");
	}

	/// <summary>
	/// Each step is awaited before the next: zoom out, first-run face picker, rate popup, race
	/// invitation, then an optional automatic scene jump.
	/// </summary>
	IEnumerator SwitchToMapFlow () {
		yield return StartCoroutine(TransitionFromScene(true));

		// The flag is cleared before the picker so it appears once; if a Home popup choice already
		// started a transition, the remaining popups are skipped.
		if (mData.IsFirstOpenGame) {
			mData.IsFirstOpenGame = false;
			yield return StartCoroutine(showSelectPuppy());
			if (mHomePopupIsEnterSecene) {
				yield break;
			}
		}
		// after select face, show retaus
		yield return StartCoroutine(showRetaus());

		mPlayStatus = PlayStatus.None;
    
		// Started by name so TransitionEnterScene can cancel it, which matters when it is sitting
		// in its 30 second wait.
		yield return StartCoroutine("showRaceInvitation");
		// When the invitation asks for the park, OnInvitationFinished has already started that
		// transition, so the flow ends here.
		if(mInvitationController.NeedGoPark){
			yield break;
		}

		if(mGameMainController.IsEnterRace){
			// Random.Range with ints excludes the upper bound, so randomInt is 1, 2 or 3, each
			// picking one of the three cases; the flag is then cleared so the jump happens once.
			int randomInt = Random.Range(1,4);
			switch(randomInt)
			{
			case 1:
				StartCoroutine(EnterNextSceneOnTip(GameSceneId.Bathroom));
				break;
			case 2:
				StartCoroutine(EnterNextSceneOnTip(GameSceneId.Bedroom));
				break;
			case 3:
				StartCoroutine(EnterNextSceneOnTip(GameSceneId.Clinic ));
				break;
			}
			mGameMainController.IsEnterRace = false;
		}
	}


	/// <summary>
	/// With true it writes the key with value 0 and returns true; otherwise it returns whether the
	/// key exists, whatever its value.
	/// </summary>
	bool CheckHaveEnterdDressScene(bool pIsNeedSetKey = false){
		if(pIsNeedSetKey){
			PlayerPrefs.SetInt("HaveEnteredDressScene", 0);
			return true;
		}

		if(PlayerPrefs.HasKey("HaveEnteredDressScene")){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Call this when switching from scene has ended. 
	/// </summary>
	protected override void PlayEnd() 
	{
		//Hide applicationshelf
		mGameMainController.ShowOrHideAppShelf(false);

		// The app shelf is hidden and the status reset before the base finishes the scene.
		mPlayStatus = PlayStatus.None;
		base.PlayEnd();
	}
	/// <summary>
	/// Update runtime data and behaviours for play state.
	/// </summary>
	protected override void PlayUpdate() {
		base.PlayUpdate();

		switch (mPlayStatus) {
		case PlayStatus.Play:
			break;
		}

		//fastPlay for debug
		if (Application.platform != RuntimePlatform.OSXEditor)
			return;
        // Only in the macOS editor: pressing R switches straight to the Race scene.
        if (Input.GetKeyDown(KeyCode.R))
		{
			Debug.LogWarning("XXX ");
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Race);
			PlayEnd();
		}
	}

	//fisrt open game, popup scense should not be show until the choose sence popup closed
	private IEnumerator FirstPopupSelectFace()
	{
		// Polls once per frame until the scene switch transition has finished, then waits a
		// further half second.
		while (!mGameMainController.SceneSwitchTransitionFinished) {
			yield return new WaitForEndOfFrame ();
		}
		yield return new WaitForSeconds (0.5f);
	}



	/// <summary>
	/// Processes the back event.
	/// </summary>
	/// <returns><c>true</c>, if back event was processed, <c>false</c> otherwise.</returns>
	public override bool ProcessBackEvent()
	{
		Debug.LogWarning("ProcessBackEvent");
		// Open layers are closed innermost first (base, invitation, Home popup, rate popup, face
		// picker), each consuming the press; only with none open does it go to Main. It always
		// returns true.
		if (base.ProcessBackEvent())
		{
			return true;
		}

		//if race invitation exist, remove it
		if (mInvitationController != null && mInvitationController.PopupIsProcessing)
		{
			Debug.LogWarning("ProcessBackEvent -----");
			mInvitationController.ClosePopup ();
			return true;
		}

		if (mHomePopup != null)
		{
			// Passes the Home button as the id, which onHideHomePopupComplete has no case for, so
			// the popup just closes without entering a scene.
			hideHomePopup (mHomeButton);
			return true;
		}

		if (mRetausIsProcessing  && mGameRetaus != null)
		{
			mGameRetaus.ProcessBackEvent ();
			return true;
		}

		if (mSelectFaceButton != null && mSelectFaceButton.ProcessBackEvent())
		{
			return true;
		}
		
		//Go to Game Start Scene
		EnterGameScene(GameSceneId.Main);
		return true;
	}
	#endregion

	#region Animation Implementation

	/// <summary>
	/// Inits the ui for hit animation.
	/// </summary>
	void InitFingerGesture()
	{
		// Corners are taken at the transform position plus or minus half the widget bounds and
		// converted to screen points; their difference gives the map size on screen.
		Camera camera = NGUITools.FindCameraForLayer(mFingerGestureTrans.gameObject.layer);
		Bounds bounds = NGUIMath.CalculateAbsoluteWidgetBounds(mFingerGestureTrans);
		Vector3 botLeft = new Vector3( mFingerGestureTrans.position.x - bounds.size.x / 2, mFingerGestureTrans.position.y - bounds.size.y / 2, 0);
		Vector3 botScreenLeft = camera.WorldToScreenPoint(botLeft);
		Vector3 upRight = new Vector3(mFingerGestureTrans.position.x + bounds.size.x / 2, mFingerGestureTrans.position.y + bounds.size.y / 2, 0);
		Vector3 upScreenRight = camera.WorldToScreenPoint(upRight);
		mLimitWidth = upScreenRight.x - botScreenLeft.x;
		mLimitHeight = upScreenRight.y - botScreenLeft.y;
		mClampScaleX = Screen.width / mLimitWidth;
		mClampScaleY = Screen.height / mLimitHeight;
	}
	#endregion

	/// <summary>
	/// show the lock flag image
	/// </summary>
	private void ShowLockFlag (GameUISpriteIDButton pButton, bool pShow) {
		// Only sprites whose name contains the title bar text change: showing appends the suffix
		// once, hiding strips every occurrence, and MakePixelPerfect resizes to the new sprite.
		UISprite[] sprites = pButton.GetComponentsInChildren<UISprite> ();
		foreach (UISprite UISp in sprites) {
			string spName = UISp.spriteName;
			//find the button title bar and change the spritename
			if (spName.Contains ("puppy_map_title_bar")) {
				if (pShow) {
					if (!spName.EndsWith ("_disble")) {
						spName += "_disble";
					}
				} else {
					spName = spName.Replace ("_disble", string.Empty);
				}
				UISp.spriteName = spName;
				UISp.MakePixelPerfect ();
			}
		}
	}

	/// <summary>
	/// Each scene button logs Map_Scene_Clicks tagged locked or unlocked and then starts its
	/// transition; the lock state only changes the log tag, except where noted.
	/// </summary>
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton) 
	{
		bool handled = true;

		// Stays "locked" unless the scene check below passes.
		string pIsLocked = "locked";
	
		switch (pButton.ButtonId) {
		case GameButtonId.Map_Dressup:
			
			if (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Dress)) {
				pIsLocked = "unlocked";
			}
			AddButtonActivitesNumberCount (GameData.SharedData.mSceneName [GameSceneId.Dress],pIsLocked);

			StartCoroutine (TransitionEnterScene (GameSceneId.Dress, pButton, new Vector3(3f, 3f, 3f)));
			break;

		case GameButtonId.Map_Clinic:

			if (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Clinic)) {
				pIsLocked = "unlocked";
			}
			AddButtonActivitesNumberCount (GameData.SharedData.mSceneName [GameSceneId.Clinic],pIsLocked);
			StartCoroutine (TransitionEnterScene (GameSceneId.Clinic, pButton, new Vector3(3f, 3f, 3f)));
			break;

		case GameButtonId.Map_Park:
			if (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Park)) {
				pIsLocked = "unlocked";
			}
			AddButtonActivitesNumberCount (GameData.SharedData.mSceneName [GameSceneId.Park],pIsLocked);
			StartCoroutine (TransitionEnterScene(GameSceneId.Park, pButton, new Vector3(3f, 3f, 3f)));
			break;

		case GameButtonId.Map_Race:
			if (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Race)) {
				pIsLocked = "unlocked";
			}
			AddButtonActivitesNumberCount (GameData.SharedData.mSceneName [GameSceneId.Race],pIsLocked);
			// Race needs at least 100 feed stars; with 99 the player is sent on a tip towards Feed
			// instead.
			if (mData.mFeedStarCount >= 100) {
				StartCoroutine (TransitionEnterScene (GameSceneId.Race, pButton, new Vector3(3f, 3f, 3f)));
			} else {
				StartCoroutine (EnterNextSceneOnTip (GameSceneId.Feed));
			}
			break;

		case GameButtonId.Map_Home:
			// Home is always logged as unlocked and opens the room popup rather than
			// transitioning.
			pIsLocked = "unlocked";
			
			AddButtonActivitesNumberCount (GameData.SharedData.mSceneName [GameSceneId.Home],pIsLocked);
			//show popup
			showHomePopup ();
			break;

		case GameButtonId.Map_Photo:
			if (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Photo)) {
				pIsLocked = "unlocked";
			}
			AddButtonActivitesNumberCount (GameData.SharedData.mSceneName [GameSceneId.Photo],pIsLocked);

			StartCoroutine (TransitionEnterScene (GameSceneId.Photo, pButton, new Vector3(3f, 3f, 3f)));
			break;

		case GameButtonId.Map_Store:

			if (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Store)) {
				pIsLocked = "unlocked";
			}
			AddButtonActivitesNumberCount (GameData.SharedData.mSceneName [GameSceneId.Store],pIsLocked);

			StartCoroutine(UpdateProductInfosAndEnterStore(null));

			// The store visit is also logged with the current scene name and the clicked button's
			// object name as its source.
			GameMainController.ActivitiesNumberCount("Got_to_Store", "Source", mData.mSceneName[SceneId]+"_"+((GameUISpriteIDButton)pButton).name);

			break;

		case GameButtonId.Common_SelectPuppy://show popup
		{
			mSelectFaceButton.ShowSelectFacePopup();
			break;
		}
			
		case GameButtonId.Common_ForParent:
			Dictionary<string, object> dictionary = new Dictionary<string, object>();
			dictionary.Add("Clicks","For_Parents");
			// Logs the click under Map before showing the parents' page.
			TallenorAdRewardController.SharedController.ActivitiesNumberCount("Map", dictionary);
			GamePluginManager.ShareManager.ShowForParents ();
			break;

		case GameButtonId.Map_PaintGame:
			pIsLocked = "unlocked";
			AddButtonActivitesNumberCount (GameData.SharedData.mSceneName [GameSceneId.PaintGame],pIsLocked);
			StartCoroutine (TransitionEnterScene(GameSceneId.PaintGame, pButton, new Vector3(3f, 3f, 3f)));
			
			break;
		default:
			// Unlisted buttons fall through to the base handler.
			handled = false;
			break;
		}
		
		// Other buttons (the music toggle) go to the base handler.
		if (!handled)
		{
			handled = base.ProcessButtonClick(pButton);
		}
		
		return handled;
	}

	/// <summary>
	/// Stops the map flow coroutines so pending popups do not appear after leaving, hides the
	/// shelf, and zooms onto the button only when map gestures are allowed. The zoom target is set
	/// to 2 on each axis here, so the targetScale argument does not change the animation. Park
	/// zooms in 1.2 s, others in 1.6 s.
	/// </summary>
	IEnumerator TransitionEnterScene(GameSceneId pEnterSceneId, IGameUIButtonIdentifier pButton, Vector3 targetScale) 
	{
		StopCoroutine ("showRaceInvitation");
		StopCoroutine ("SwitchToMapFlow");

		//目标大小调準
		targetScale = Vector3.one * 2;

		//Hide applicationshelf
		mGameMainController.ShowOrHideAppShelf(false);
		if (GamePluginManager.ShareManager.MapSceneAllowGesture)
		{
			mPlayStatus = PlayStatus.Animationing;

			Vector3 targetPosition = Vector3.zero;
			if (pButton != null)
			{
				GameUISpriteIDButton buttonItem = (GameUISpriteIDButton)pButton;
				targetPosition = GetTransitionPos(buttonItem,targetScale);
			}
			float targetTime = 1.6f;
			if (pEnterSceneId == GameSceneId.Park)
			{
				targetTime = 1.2f;
			}
			// Starts at local position (1,1,1) and scale 1 and ends at the button-centred pose
			// from GetTransitionPos.
			yield return StartCoroutine(SceneTransAnimation(Vector3.one, Vector3.one, targetPosition, targetScale, targetTime));
		}

		// Entering a scene clears its new flag; for an entry registered as null the PlayerPrefs
		// key is written directly.
		if (allNewFlaButton != null && allNewFlaButton.ContainsKey(pEnterSceneId)) 
		{
			if(allNewFlaButton[pEnterSceneId] != null)
			{
				allNewFlaButton [pEnterSceneId].HideNewFlag (newFlagKeyPrefix + pEnterSceneId.ToString ());
			}
			else
			{
				PlayerPrefs.SetInt ("NewFlag_Map_" + pEnterSceneId.ToString(), 0);
			}
		}

		// The switch is requested first and PlayEnd then ends this scene's play state.
		GameMainController.SharedController.WillSwitchNextScene(pEnterSceneId);
		PlayEnd();
	}
	
	/// <summary>
	/// Places the map already zoomed onto the button of the scene the player came from. With pAnimate
	/// false, InitUI only sets the start pose; with pAnimate true, PlayStart animates back out to
	/// scale 1.
	/// </summary>
	IEnumerator TransitionFromScene(bool pAnimate = false) {
		
		// Picks the button for the previous scene; the three Home rooms share the Home button, and
		// any other scene leaves it null, which GetTransitionPos turns into a centred zoom.
		GameUISpriteIDButton pButton = null;
		GameSceneId preSceneID = GameMainController.SharedController.PreSceneID;
		
		switch (preSceneID)
		{
		case GameSceneId.Photo:
			if (mButtonDicts.ContainsKey(GameButtonId.Map_Photo))
			{
				pButton = mButtonDicts[GameButtonId.Map_Photo];
			}
			break;
		case GameSceneId.Feed:
		case GameSceneId.Bedroom:
		case GameSceneId.Bathroom:
			if (mButtonDicts.ContainsKey(GameButtonId.Map_Home))
			{
				pButton = mButtonDicts[GameButtonId.Map_Home];
			}
			break;
		case GameSceneId.Clinic:
			pButton = mButtonDicts[GameButtonId.Map_Clinic];
			break;
		case GameSceneId.Dress:
			pButton = mButtonDicts[GameButtonId.Map_Dressup];
			break;
		case GameSceneId.Park:
			pButton = mButtonDicts[GameButtonId.Map_Park];
			break;
		case GameSceneId.Race:
			pButton = mButtonDicts[GameButtonId.Map_Race];
			break;
		default:
			pButton = null;
			break;
		}
		
		// Coming from Main or from no scene leaves the map at its current pose with no zoom.
		if (preSceneID == GameSceneId.NotEnterScene || preSceneID == GameSceneId.Main)
		{
			yield break;
		}
		//目标大小调準
		Vector3 targetScale = Vector3.one * 2;
		// The pose is applied at once, so the first frame already shows the zoomed map before any
		// animation.
		Vector3 targetPosition = GetTransitionPos(pButton,targetScale);

		mSceneTransPlayer.transform.localPosition = targetPosition;
		mSceneTransPlayer.transform.localScale = targetScale;
		
		float targetTime = 1.6f;
		if (preSceneID == GameSceneId.Park)
		{
			targetTime = 1.2f;
		}
		if (pAnimate)
		{
			yield return StartCoroutine(SceneTransAnimation(targetPosition, targetScale, Vector3.one, Vector3.one, targetTime));
		}
	}
	
	public IEnumerator SceneTransAnimation(Vector3 startPositon, Vector3 startScale, Vector3 endPositon, Vector3 endScale, float targetTime) 
	{
		// The mask collider blocks input for the whole animation and is released at the end.
		GameMainController.SharedController.MainScreenMask.ColliderEnabled = true;
		mSceneTransPlayer.transform.localPosition = startPositon;
		mSceneTransPlayer.transform.localScale = startScale;
		float passedTime = 0;
		
		GameMainController.SharedController.MainScreenMask.ColliderEnabled = true;
	
		mPlayStatus = PlayStatus.Animationing;
		// Scale and move tweens share the duration and easing so the zoom stays centred on the
		// target.
		iTween.ScaleTo (mSceneTransPlayer.gameObject, iTween.Hash ("scale", endScale, "islocal", true, "time", targetTime, "easetype", iTween.EaseType.easeInOutQuad));

		iTween.MoveTo(mSceneTransPlayer.gameObject, iTween.Hash ("position", endPositon , "islocal", true , "time", targetTime, "easetype", iTween.EaseType.easeInOutQuad ));

		// The extra 0.1 s lets both tweens finish before the status returns to Play.
		yield return new WaitForSeconds (targetTime + 0.1f);
		
		mPlayStatus = PlayStatus.Play;
		
		GameMainController.SharedController.MainScreenMask.ColliderEnabled = false;

	}
	
	public override void EnterGameSceneWithAnimation(GameSceneId pSceneId)
	{
		// Goes through both dictionaries; a scene with no mapped button, such as Photo, switches
		// at once without animation.
		if (mSceneDicts.ContainsKey (pSceneId)) {
			GameButtonId buttonId = mSceneDicts [pSceneId];
			if (mButtonDicts.ContainsKey (buttonId)) {
				GameUISpriteIDButton item = mButtonDicts [buttonId];
				StartCoroutine (TransitionEnterScene (pSceneId, item, Vector3.one));
				return;
			}
		}
		GameMainController.SharedController.WillSwitchNextScene(pSceneId);
		PlayEnd();
	}
	
	//iscan to invitation popup
	void OnInvitationFinished ()
	{
		// When the invitation wants the park, the Park transition starts from the red carpet
		// button.
		if (mInvitationController.NeedGoPark) {
			StartCoroutine (TransitionEnterScene (GameSceneId.Park, mRedCarpetButton, new Vector3 (2.5f, 2.5f, 2.5f)));
		}
	}

	#region for activities count 
	private void AddButtonActivitesNumberCount(string pButtonParam, string pIsLocked)
	{
		// An empty or null scene name skips logging.
		if (string.IsNullOrEmpty (pButtonParam))
		{
			return;
		}
		Dictionary<string, object> dict = new Dictionary<string, object>();
		// The value is the scene name joined to the lock tag, e.g. "<name>_unlocked".
		dict.Add("Scene_Name" ,pButtonParam+"_"+pIsLocked);
		TallenorAdRewardController.SharedController.ActivitiesNumberCount("Map_Scene_Clicks", dict);
	}
	#endregion
	
	#region Overrides
	protected override bool AllowUITouch
	{
		get
		{
			// UI input is refused while a zoom animation runs.
			if (mPlayStatus == PlayStatus.Animationing)
			{
				return false;
			}
			return base.AllowUITouch;
		}
	}
	private void OnSceneTransitionAppeared(TallenorCommon.GlobalCommon.TallenorUITransitionPlayer pPanel)
	{
		// The map's appear animation finishing makes the scene idle.
		mPlayStatus = PlayStatus.Play;
	}
	private bool SceneIsIdling
	{
		get
		{
			// True only in the Play status.
			if (mPlayStatus != PlayStatus.Play)
			{
				return false;
			}
			return true;
		}
	}
	
	/// <summary>
	/// Inits the scene gesture types owned by this manager.
	/// </summary>
	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();
		
		// OR keeps the base gesture types and adds tap, drag and pinch.
		mValidGestureTypes |= TallenorCommon.SceneManagement.TallenorGestureType.Tap | TallenorCommon.SceneManagement.TallenorGestureType.Drag | TallenorCommon.SceneManagement.TallenorGestureType.Pinch;
	}
	
	protected override bool AllowSceneTouch
	{
		get
		{
			// Scene gestures are refused while the race invitation is open.
			if (mInvitationController.PopupIsProcessing) {
				return false;
			}
			return base.AllowSceneTouch;
		}
	}
	
	protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
	{
		if (base.ProcessSceneTapAfterBase(pTapGesture))
		{
			return true;
		}
		return false;
	}
	
	protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
	{
		if (base.ProcessSceneDragAfterBase(pDragGesture))
		{
			return true;
		}
		// With map gestures switched off the drag is still consumed, but nothing moves.
		if (!GamePluginManager.ShareManager.MapSceneAllowGesture)
		{
			return true;
		}
		
		switch (pDragGesture.Phase)
		{
		// Started records the anchor, Updated moves by the change since the last event at the
		// current scale, and Ended reports that the drag was used.
		case ContinuousGesturePhase.Started:
			mHitPointPos = pDragGesture.Position;
			break;
		case ContinuousGesturePhase.Updated:
		{
			Vector3 targetPos = pDragGesture.Position;
			Vector3 offset = targetPos - mHitPointPos;
			mHitPointPos = targetPos;
			UpdateFingerGestureTransform(offset, mFingerGestureTrans.localScale.x);
			break;
		}
		case ContinuousGesturePhase.Ended:
			mGameMainController.GesturePromptGestureUsed(SceneId, TallenorCommon.SceneManagement.TallenorGestureType.Drag);
			break;
		}
		return true;
	}
	protected override bool ProcessScenePinchAfterBase(PinchGesture pPinchGesture)
	{
		if (base.ProcessScenePinchAfterBase(pPinchGesture))
		{
			return true;
		}
		if (!GamePluginManager.ShareManager.MapSceneAllowGesture)
		{
			return true;
		}
		switch (pPinchGesture.Phase)
		{
		case ContinuousGesturePhase.Started:
			mHitPointPos = pPinchGesture.Position;
			break;
		case ContinuousGesturePhase.Updated:
		{
			// New scale is the current scale times (1 + delta × 0.002) clamped to 0.5–2; at scale
			// 1 a delta of 100 gives 1.2. UpdateFingerGestureTransform still raises it to at least
			// the cover ratios.
			float offsetScale = Mathf.Clamp(mFingerGestureTrans.localScale.x * (1 + pPinchGesture.Delta * 0.002f), 0.5f, 2);
			Vector3 targetPos = pPinchGesture.Position;
			Vector3 offset = targetPos - mHitPointPos;
			mHitPointPos = targetPos;
			UpdateFingerGestureTransform(offset * offsetScale, offsetScale);
			break;
		}
		case ContinuousGesturePhase.Ended:
			//pinch finish
			mGameMainController.GesturePromptGestureUsed(SceneId, TallenorCommon.SceneManagement.TallenorGestureType.Pinch);
			break;
		}
		return true;
	}
	
	/// <summary>
	/// The applied scale is the largest of the requested scale and the two cover ratios, so the map
	/// is never smaller than the screen. The centre may move by half the overhang each way: with a
	/// 1366 px screen and a 2049 px scaled map, x is clamped to 341.5–1024.5.
	/// </summary>
	private void UpdateFingerGestureTransform(Vector3 pOffset, float pScale)
	{
		Vector3 offset = pOffset;
		Camera camera = NGUITools.FindCameraForLayer(mFingerGestureTrans.gameObject.layer);
		float maxScaleRate = Mathf.Max(new float[]{ pScale, mClampScaleX, mClampScaleY  });
		float scaleWidth = mLimitWidth * maxScaleRate;
		float scaleHeight = mLimitHeight * maxScaleRate;
		
		Vector3 botScreenLeft = new Vector3(Screen.width / 2 - (scaleWidth - Screen.width) / 2, Screen.height / 2 - (scaleHeight - Screen.height) / 2, 0);
		
		Vector3 upScreenRight = new Vector3(Screen.width / 2 +(scaleWidth-Screen.width)/2, Screen.height / 2 +(scaleHeight-Screen.height)/2, 0);
		
		Vector3 screenPos = camera.WorldToScreenPoint(mFingerGestureTrans.position) + offset;
		
		screenPos.x = Mathf.Clamp(screenPos.x, botScreenLeft.x, upScreenRight.x);
		screenPos.y = Mathf.Clamp(screenPos.y, botScreenLeft.y, upScreenRight.y);
		
		// Scale is set before the position, and the clamped screen point is converted back to
		// world space for the container.
		mFingerGestureTrans.localScale = Vector3.one * maxScaleRate;
		mFingerGestureTrans.position = camera.ScreenToWorldPoint(screenPos);
	}

	#endregion

	//show the home click popup
	private void showHomePopup()
	{
		// new flag
		GameSceneId pEnterSceneId = GameSceneId.Home;
		// Opening the popup clears the Home new flag.
		if (allNewFlaButton != null && allNewFlaButton.ContainsKey(pEnterSceneId)) 
		{
			if(allNewFlaButton[pEnterSceneId] != null)
			{
				allNewFlaButton [pEnterSceneId].HideNewFlag (newFlagKeyPrefix + pEnterSceneId.ToString ());
			}
		}

		// The popup is added under the screen root at scale zero and grows to 1 over one second;
		// the bathroom is greyed and its lock shown while that scene is not allowed.
		mHomePopup = TallenorCommon.GlobalCommon.TallenorGlobalDefs.AddChild(mGameMainController.ScreenRootTrans.gameObject, mHomePopupPrefabName);
		mHomePopup.transform.localScale = Vector3.zero;
		mHomePopup.transform.localPosition = Vector3.zero;
		if (GameData.SharedData.IsSceneAllowEnter(GameSceneId.Bathroom) ) {
			mHomePopup.transform.Find("Popup - Sprite - Bathroom").GetComponent<UISprite>().color = new Color(1,1,1,1);
			mHomePopup.transform.Find("bathroom_lock").gameObject.SetActive(false);
		} else {	
			mHomePopup.transform.Find("Popup - Sprite - Bathroom").GetComponent<UISprite>().color = new Color(0.6f,0.6f,0.6f,1);
			mHomePopup.transform.Find("bathroom_lock").gameObject.SetActive(true);
		}
		// The screen mask stays on until onHideHomePopupComplete turns it off.
		mGameMainController.ShowScreenMask(true);
		iTween.ScaleTo(mHomePopup, iTween.Hash ("scale", Vector3.one, "time", 1.0f, "easetype", iTween.EaseType.easeOutBack));

		//add event
		GameUISpriteIDButton[] buttons = mHomePopup.GetComponentsInChildren<GameUISpriteIDButton>();
		// Every popup button routes to the popup handlers; the Feed button's new flag is
		// registered once, and null is stored when it has no badge component.
		foreach (GameUISpriteIDButton button in buttons) {
			button.onWidgetClicked += OnHomePopupButtonClicked;
			button.onWidgetPressed += OnHomePopupButtonPressed;
			
			//Feed button add new flag
			if (button.buttonId == GameButtonId.Map_Feed && !allNewFlaButton.ContainsKey(GameSceneId.Feed)) {
				GameNewFlagButton newFlagButton = button.GetComponent<GameNewFlagButton>();
				if (newFlagButton != null) {
					newFlagButton.InitFlag (newFlagKeyPrefix + GameSceneId.Feed.ToString ());
				}
				allNewFlaButton.Add(GameSceneId.Feed, newFlagButton);
			}
		}

		// Marks the popup open and clears any earlier entered-scene result.
		mHomePopupIsProcessing = true;
		mHomePopupIsEnterSecene = false;
	}

	// hide home select scene 
	private void hideHomePopup(IGameUIButtonIdentifier pButton)
	{
		// Shrinks the popup to zero over one second; iTween then calls onHideHomePopupComplete on
		// this object by method name, passing the clicked button, so renaming that method stops
		// the popup closing.
		iTween.ScaleTo (mHomePopup, iTween.Hash ("scale", Vector3.zero, "time", 1.0f, "easetype", iTween.EaseType.easeInBack, 
		            "oncomplete", "onHideHomePopupComplete", "oncompletetarget", this.gameObject, 
		                 "oncompleteparams", pButton));
	}

	/// <summary>
	/// Destroys the popup and removes the mask; Feed, Bedroom and Bathroom log a click when
	/// allowed, zoom onto the Home button and mark a scene as entered, Close only marks none, and
	/// any other id just closes.
	/// </summary>
	private void onHideHomePopupComplete(IGameUIButtonIdentifier pButton)
	{
		Debug.LogWarning ("onHideHomePopupComplete");
		if (mHomePopup != null) {
			Destroy (mHomePopup);
			mHomePopup = null;
		}
		mGameMainController.ShowScreenMask(false);
		mHomePopupIsProcessing = false;
		switch (pButton.ButtonId) {
		case GameButtonId.Common_Popup_Close:
			mHomePopupIsEnterSecene = false;
			break;
			case GameButtonId.Map_Feed:
			if (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Feed)) {
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("Click","Click");
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Home_Selected_Kitchen", dictionary);
			}
			StartCoroutine (TransitionEnterScene (GameSceneId.Feed, mHomeButton,new Vector3 (3f, 3f, 3f)));
			mHomePopupIsEnterSecene = true;
			break;
		case GameButtonId.Map_Bedroom:
			if (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Bedroom)) {
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("Click","Click");
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Home_Selected_Bedroom", dictionary);
			}
			StartCoroutine (TransitionEnterScene (GameSceneId.Bedroom, mHomeButton,new Vector3 (3f, 3f, 3f)));
			mHomePopupIsEnterSecene = true;
			break;
		case GameButtonId.Map_Bathroom:
			if (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Bathroom)) {
				Dictionary<string, object> dictionary = new Dictionary<string, object>();
				dictionary.Add("Click","Click");
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Home_Selected_Bath", dictionary);
			}
			StartCoroutine (TransitionEnterScene (GameSceneId.Bathroom, mHomeButton, new Vector3 (3f, 3f, 3f)));
			mHomePopupIsEnterSecene = true;
			break;
		}
	}
	
	private void OnHomePopupButtonClicked (TallenorCommon.GlobalCommon.TallenorUIWidget<TallenorCommon.GlobalCommon.TallenorUISpriteButtonData> pButton) {
		// Any popup button closes the popup; what the choice does happens after the shrink
		// animation.
		IGameUIButtonIdentifier buttonId = pButton as IGameUIButtonIdentifier;
		
		hideHomePopup (buttonId);
	}
	
	private void OnHomePopupButtonPressed(TallenorCommon.GlobalCommon.TallenorUIWidget<TallenorCommon.GlobalCommon.TallenorUISpriteButtonData> pButton, bool pIsDown)
	{
		pButton.Pressed = pIsDown;
	}

	//帮助说明相关的Popup的关闭
	#region Tutorial
	private void HideTutorial()
	{
		// Destroys the tutorial object if present and removes the screen mask.
		if (mTutorialObj != null)
		{
			Destroy(mTutorialObj);
			mTutorialObj = null;
		}

		mGameMainController.ShowScreenMask (false);
	}
	
	private void OnTutorialButtonClicked(TallenorCommon.GlobalCommon.TallenorUIWidget<TallenorCommon.GlobalCommon.TallenorUISpriteButtonData> pButton)
	{
		IGameUIButtonIdentifier buttonIdentifier = pButton as IGameUIButtonIdentifier;
		// GoDance enters Park, GoFace clears the first-run flag and enters Dress, and close clears
		// the flag and marks the popup finished.
		switch (buttonIdentifier.ButtonId)
		{
		case GameButtonId.Tutorial_GoDance:
			HideTutorial();
			
			//Hide applicationshelf
			mGameMainController.ShowOrHideAppShelf(false);
			
			EnterGameScene(GameSceneId.Park);
			break;
		case GameButtonId.Tutorial_GoFace:
			HideTutorial();
			mData.IsFirstOpenGame = false;
			
			mGameMainController.ShowOrHideAppShelf (false);
			EnterGameScene (GameSceneId.Dress);
			break;
		case GameButtonId.Tutorial_Colse:
			HideTutorial ();
			mData.IsFirstOpenGame = false;
			mPopupFinished = true;
			break;
		}
	}

	private void OnTutorialButtonPressed(TallenorCommon.GlobalCommon.TallenorUIWidget<TallenorCommon.GlobalCommon.TallenorUISpriteButtonData> pButton, bool pIsDown)
	{
		pButton.Pressed = pIsDown;
	}
	#endregion

	void OnApplicationFocus (bool focus)
	{
		Debug.LogWarning ("OnApplicationFocus :" + focus);
		// Losing focus sets time scale to 0, which also pauses scaled waits such as
		// WaitForSeconds; regaining focus restores 1.
		if (focus) {
			Time.timeScale = 1;
		} else {
			Time.timeScale = 0;
		}
	}

	//show select puppy popup
	private IEnumerator showSelectPuppy()
	{
		bool pPopupIsProcessing = true;
		// The local flag is captured by the delegate and subscribed before showing, so the close
		// is not missed.
		GameUISelectFaceButton.OnSelectFacePopupFinished pPopupClosed = delegate() {
			pPopupIsProcessing = false;
		};
		
		mSelectFaceButton.onSelectFacePopupFinished += pPopupClosed;
		mSelectFaceButton.ShowSelectFacePopup();
		
		// Polls each frame until the picker closes, unsubscribes, then waits until no screen popup
		// is showing.
		while (pPopupIsProcessing) {
			yield return new WaitForEndOfFrame();
		}
		
		mSelectFaceButton.onSelectFacePopupFinished -= pPopupClosed;
		
		while (mGameMainController.ScreenPopupIsShowing) {
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator showFirstHomePopup ()
	{
		// Shows the popup and waits until onHideHomePopupComplete clears the processing flag.
		showHomePopup ();
		while (mHomePopupIsProcessing) {
			yield return new WaitForEndOfFrame ();
		}
	}

	// show retails popup
	private IEnumerator showRetaus()
	{
		// Both shown markers are set before the prefab loads; if instantiation fails the
		// processing flag stays false and the wait ends at once.
		if (mData.CanShowRetausPopup) {
			GameMainController.SharedController.mHaveShowedRateUs = true;
			GameData.SharedData.mRateusShowed = true;

			GameObject retausObj = Instantiate (Resources.Load("common_retaus")) as GameObject;
			if (retausObj != null)
			{
				mRetausIsProcessing = true;
				mGameRetaus = retausObj.GetComponent<GameRetaus>();
				mGameRetaus.onRetausProcessFinished += ()=> {
					mRetausIsProcessing = false;
				};
			}

			while (mRetausIsProcessing)
			{
				yield return new WaitForEndOfFrame ();
			}
		}
		// Yields one frame even when no popup was shown.
		yield return null;
	}

	private IEnumerator showRaceInvitation()
	{
		if (mInvitationController.IsInvitationEnable) {
			// Arriving from Main or on first open delays the invitation by 30 s and then waits for
			// other popups to close; otherwise it shows at once.
			if (GameMainController.SharedController.PreSceneID == GameSceneId.Main || mData.IsFirstOpenGame) {
				yield return new WaitForSeconds (30f);
				while (mGameMainController.ScreenPopupIsShowing) {
					yield return new WaitForEndOfFrame ();
				}
			}
			yield return StartCoroutine (mInvitationController.ShowPopup ());
		}
	}
	#region Private Methods
	private void InitSceneDicts()
	{
		// Scenes without a map button, such as Photo, are absent, so EnterGameSceneWithAnimation
		// switches those without zooming.
		mSceneDicts = new Dictionary<GameSceneId, GameButtonId>();
		mSceneDicts.Add(GameSceneId.Bathroom, GameButtonId.Map_Home);
		mSceneDicts.Add(GameSceneId.Feed, GameButtonId.Map_Home);
		mSceneDicts.Add(GameSceneId.Bedroom, GameButtonId.Map_Home);
		mSceneDicts.Add(GameSceneId.Store, GameButtonId.Map_Store);
		mSceneDicts.Add(GameSceneId.Park, GameButtonId.Map_Park);
		mSceneDicts.Add(GameSceneId.Clinic, GameButtonId.Map_Clinic);
		mSceneDicts.Add(GameSceneId.Dress, GameButtonId.Map_Dressup);
		mSceneDicts.Add(GameSceneId.Race, GameButtonId.Map_Race);
		mSceneDicts.Add(GameSceneId.PaintGame, GameButtonId.Map_PaintGame);

		mButtonDicts = new Dictionary<GameButtonId, GameUISpriteIDButton>();
	}

	#endregion

	public override void OnStoreSuccessful() {
		// After a store purchase the Photo and Clinic lock badges are refreshed.
		UpdateButtonState();
	}
	private void UpdateButtonState()
	{
		//unLoackPhoto_bt
		bool unlockSign = false;
		unlockSign = GameData.SharedData.IsSceneAllowEnter (GameSceneId.Photo);
		ShowLockFlag (mButtonDicts [GameButtonId.Map_Photo], !unlockSign);

		//unLoackClinic_bt
		unlockSign = GameData.SharedData.IsSceneAllowEnter (GameSceneId.Clinic);
		ShowLockFlag (mButtonDicts [GameButtonId.Map_Clinic], !unlockSign);
	}

	private Vector3 GetTransitionPos(GameUISpriteIDButton pButton, Vector3 targetScale)
	{
		// A null button gives the origin, i.e. a zoom centred on the map.
		if (pButton == null)
		{
			return Vector3.zero;
		}

		UIRoot root = UIRoot.FindObjectOfType<UIRoot>();
		// Converts screen pixels to UI units using the root's active height.
		float adjustValue = ((float)root.activeHeight) / Screen.height;

		int heightRemained = Mathf.CeilToInt(Screen.height * adjustValue);
		int widthRemained = Mathf.CeilToInt(Screen.width * adjustValue);

		float screenHalfWidth = widthRemained/2f;
		float screenHalfHeight = heightRemained/2f;
		
		UITexture backGround = GameObject.Find("BackGround").GetComponent<UITexture>();

		float texHalfWidth = backGround.width/2f;
		float texHalfHeight = backGround.height/2f;

		Vector3 position = pButton.transform.localPosition;

		float w = position.x;
		float h = position.y;
		float s = targetScale.x;

		// If the button lies so near the edge that at scale s the map edge would show, the point
		// is pulled in to the furthest position that keeps the map covering the screen. With a
		// 1366x768 screen and map, a button at (400,100) and s = 2: (683−400)×2 = 566 < 683, so x
		// becomes 683 − 341.5 = 341.5, while y stays 100.
		int pSiginx = 1;
		if (w < 0)
			pSiginx = -1;
		if ((texHalfWidth - Mathf.Abs(w))*s < screenHalfWidth)
		{
			position.x = (texHalfWidth - screenHalfWidth/s)* pSiginx;
		}
		
		int pSiginy = 1;
		if (h < 0)
			pSiginy = -1;
		if ((texHalfHeight - Mathf.Abs(h))*s < screenHalfHeight)
		{
			position.y = (texHalfHeight - screenHalfHeight/s) * pSiginy;
		}

		
		//逆転換
		position.Scale (targetScale * -1);
		
		
		// Scaling by the negated target scale turns the point into the container offset that
		// brings it to the centre; the example gives (−683, −200).
		return position;
	}

	private enum PlayStatus
	{
		None = 0,
		Play = 1,
		Animationing = 2,
		VerifyParentalGate = 3,
	}
}
