/*
 * Runs the park play scene, where the player taps or strokes a puppy character and drags toy
 * buttons onto it to start scripted toy animations that pay out stars, then plays an end sequence
 * and returns to the map. Init claims the static shared instance, InitContent and InitUI prepare
 * the character and subscribe the toolbar handlers, PlayStart opens input, and PlayUpdate cycles
 * idle clips and watches for the inherited status value reaching 100. Tap, drag and drop handlers
 * start coroutines that share mPuppyStatus and pIsProgressing, which decide what input is accepted
 * at any moment. Each finished toy calls PlayStar, which spends a per-toy star budget and then
 * restores it; CleanContent and CleanUI undo the setup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;
using TallenorCommon.DressOrganization;
using TallenorCommon.SceneManagement;

/// <summary>
/// Scene manager for the park; it overrides the lifecycle hooks of GameStatusSceneManagerBase
/// (Init, InitContent, InitUI, PlayStart, PlayUpdate, PlayEnd and their clean-up counterparts) and
/// adds the toy and puppy interaction on top.
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - Feed")]
public class GameParkSceneManager : GameStatusSceneManagerBase {
    // 游戏状态
    private enum PlayStatus {
        /// <summary>
        /// None before PlayStart, after PlayEnd and once the end sequence has started; only Play
        /// lets AllowUITouch fall through to the base check and lets PlayUpdate trigger the end
        /// sequence.
        /// </summary>
        None,

        Play,

        PlayingAni,
        Idle
    }
    /// <summary>
    /// Gates input: a tap on the puppy needs Idle, a drag accepts Idle, Tapping or Touching, and
    /// only Idle lets PlayUpdate queue idle clips. Ohter is set when the end sequence starts and
    /// blocks both taps and drags from then on.
    /// </summary>
    private enum PuppyStatus {
        Idle,

        Playing,

        Ohter,

        Tapping,

        Touching
    }
    //当前游戏状态
    private PlayStatus mPlayStatus = PlayStatus.None;
    private PuppyStatus mPuppyStatus = PuppyStatus.Idle;
    /// <summary>
    /// Time.time at which the current idle clip ends and the next one should be queued; setting it
    /// to 0 makes the next check queue a clip at once.
    /// </summary>
    private float mStatusDuration;

    /// <summary>
    /// Disabled while this scene runs so the manager's own idle cycle drives the character, and
    /// re-enabled in CleanContent.
    /// </summary>
    private TallenorRoleIdleAnimationPlayer mTallenorAnimationPlayer;

    /// <summary>
    /// Shared instance: Awake clears it and Init claims it; if it is already set when Init runs,
    /// the new component destroys itself instead.
    /// </summary>
    private static GameParkSceneManager parkShareController;
    // 人物动画处理器
    private GameAnimPlayerController mCharacterAnimPlayerController;

    private GameObject mClinicToolsParentObj;
    private GameObject mClinicToolsShieldObj;
    private Camera mUICamera;


    /// <summary>
    /// False from a drag start until release; when the release arrives while a toy animation is
    /// still running it is set true, and StartToolEventProcess then does the release clean-up
    /// itself at its end.
    /// </summary>
    private bool pIsDragEnd                 = true;

    /// <summary>
    /// Idle clips played in order by PlayUpdate and by TouchingPuppyProgress; mCurIdleIndex walks
    /// it and, at the end, a fresh list is requested from mData.
    /// </summary>
    private List<GameSceneSimpleAnimData> mCurIdleAnimDataList;
    private int mCurIdleIndex;

    private GameToysParentController mParkToyController;

    private Transform mPuppyPelvisTrans;
    private GameClinicTipController mTargetTipController;

    /// <summary>
    /// Force the first tennis and flying-plate throws of this scene to take the first outcome
    /// (index 0).
    /// </summary>
    private bool pIsFirstPlayTeniss         = true;
    private bool pIsFirstPlyFlyPlate        = true;

    /// <summary>
    /// Outcome of the previous throw; the starting 10 matches neither result of Random.Range(0, 2).
    /// </summary>
    private int mCurrTenissRandomValue      = 10;
    private int mCurrFlyPlateRandomValue    = 10;

    /// <summary>
    /// Star budgets per toy, drawn down by GetStarCount and reset to these same starting values by
    /// initStarCount after each payout.
    /// </summary>
    private int BalloonValue = 10;
    private int BigBallValue = 12;
    private int DropBoneValue = 8;
    private int FlyPlateValue = 10;
    private int KissVaule = 8;
    private int PaperBoxValue = 12;
    private int TenissBallValue = 10;
    private int WaterGunVaule = 16;


    private TallenorSceneObjectShadow mPuppyShadow;

    public GameObject mGetGiftPrefab;
    public GameObject mFireWorkPrefab;

    private ParticleSystem mFinishedParitlce;

	/// <summary>
	/// Set when a drag really starts on an unlocked button and cleared by the next release in
	/// OnItemPressed.
	/// </summary>
	private bool pIsDraged = false;

    /// <summary>
    /// While true, PlayUpdate restarts the water-play voice each time the play07 clip length has
    /// passed; pPlayWaterDuration holds the next restart time.
    /// </summary>
    private bool pIsPlayingWater            = false;

    private float pPlayWaterDuration        = 0;
    private int waterGunStarCount           = 0;

    /// <summary>
    /// Consecutive throws that gave the same outcome; reaching 2 forces the next throw to the other
    /// outcome.
    /// </summary>
    private int mTenissRandomSameNum        = 0;

    private int mFlyPlateRandomSameNum      = 0;

    /// <summary>
    /// Time the water gun drag began; releasing the gun pays stars only when more than one second
    /// has passed since.
    /// </summary>
    private float mEffectDuration           = 0;

    /// <summary>
    /// True while a toy animation coroutine runs; it blocks puppy taps and drags and further drops,
    /// and makes a release defer its clean-up.
    /// </summary>
    private bool pIsProgressing             = false;
    //气球是否被点击
    private bool pIsTappedBalloon           = false;
    /// <summary>
    /// Clears the shared reference so Init of this instance can claim it; also starts the water gun
    /// timer at the current time.
    /// </summary>
    private void Awake()
    {
        parkShareController                 = null;
        mEffectDuration                     = Time.time;
    }

    /// <summary>
    /// Adds tap and drag to the gesture set chosen by the base; the OR keeps every flag the base
    /// already set.
    /// </summary>
    protected override void InitSceneGestureTypes() {
        base.InitSceneGestureTypes();
        mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Drag;
    }

    /// <summary>
    /// Base initialisation runs first; a second manager removes only this component and returns
    /// before touching any shared references.
    /// </summary>
    protected override void Init()
    {
        base.Init();

        if (parkShareController != null)
        {
            Destroy(this);
            return;
        }
        parkShareController                 = this;
        // Character transforms, dress controller and game data are taken from the shared
        // singletons here so InitContent can use them.
        mCharacterRootTrans                 = mGameMainController.SceneCharacterRootTrans;
        mCharacterTrans                     = mGameMainController.SceneCharacterTrans;
        mDressController                    = TallenorDressController.SharedController;
        mData                               = GameData.SharedData;
    }

    public static GameParkSceneManager ParkSharedController {
        get {
            return parkShareController;
        }
    }

    /// <summary>
    /// Nothing of its own to release; the shared reference is cleared in Awake, not here.
    /// </summary>
    protected override void Clean()
    {
        base.Clean();
    }

    /// <summary>
    /// Prepares the character for the park: the role idle player is turned off, the root collider
    /// is reshaped, any running legacy animation is stopped and a GameAnimPlayerController is added
    /// for the end sequence.
    /// </summary>
    protected override void InitContent()
    {
        base.InitContent();
        mTallenorAnimationPlayer = mCharacterTrans.GetComponent<TallenorRoleIdleAnimationPlayer>();
        mTallenorAnimationPlayer.enabled = false;

        CapsuleCollider pTempCollider = mCharacterRootTrans.GetComponent<CapsuleCollider>();
        // Park-specific collider shape (centre 0.28 up, height 0.6); CleanContent puts back centre
        // 0.2 and height 0.8.
        pTempCollider.center = Vector3.up * 0.28f;
        pTempCollider.height = 0.6f;

        mCharacterTrans.GetComponent<Animation>().Stop();
        mCharacterAnimPlayerController = mCharacterTrans.gameObject.AddComponent<GameAnimPlayerController>();
        mCharacterAnimPlayerController.InitAnimationCompoment(mCharacterTrans);

        mCharacterTrans.localEulerAngles = Vector3.zero;

        mPuppyStatus                         = PuppyStatus.Idle;

        mCurIdleAnimDataList                 = new List<GameSceneSimpleAnimData>();
        // The list created on the line above is replaced at once by the one mData returns.
        mCurIdleAnimDataList                 = mData.ParkSceneIdleRandomAnimList();

        mParkToyController                   = FindObjectOfType<GameToysParentController>();

        // Found by GameObject name; the tap handler compares this bone's height with 0.15 to tell
        // standing from seated.
        mPuppyPelvisTrans                    = GameObject.Find("puppy Pelvis").transform;

        mPuppyShadow                         = mCharacterTrans.GetComponentInChildren<TallenorSceneObjectShadow>();
        // The shadow follows the first child of its parent while in the park; CleanContent clears
        // this and re-centres it.
        mPuppyShadow.followingRootTrans      = mPuppyShadow.transform.parent.GetChild(0);

        // Found by name; it is played on every star payout.
        mFinishedParitlce                    = GameObject.Find("FinishedParticle").GetComponent<ParticleSystem>();
    }


    /// <summary>
    /// Reverses InitContent: removes the added animation controller, re-enables the role idle
    /// player, resets the shadow, stops the water-play voice and puts back the character pose and
    /// collider. base.CleanContent runs last, after every use of the character references.
    /// </summary>
    protected override void CleanContent() {

		if (mCharacterAnimPlayerController != null) {
			Destroy (mCharacterAnimPlayerController);
		}

        mTallenorAnimationPlayer.enabled = true;

        mPuppyShadow.followingRootTrans = null;
        mPuppyShadow.transform.localPosition = Vector3.zero;

        // With pIsStop true this only clears the character's AudioSource clip; when music is off
        // the call returns before doing even that.
        PlayTargetAnimAudio(GameAudioClipType.Park_PlayWaterAudio, true, true);

        mCharacterTrans.localPosition = Vector3.zero;
        // Leaves the character turned 35 degrees about the vertical axis, undoing the zero
        // rotation set in InitContent.
        mCharacterTrans.localEulerAngles = -Vector3.up * 35;
        CapsuleCollider pTempCollider = mCharacterRootTrans.GetComponent<CapsuleCollider>();
        pTempCollider.center = Vector3.up * 0.2f;
        pTempCollider.height = 0.8f;

        mClinicToolsParentObj                = null;
        mClinicToolsShieldObj                = null;
        mUICamera                            = null;

        // Cleared rather than nulled, so the reference is still valid if anything reads it after
        // clean-up.
        mCurIdleAnimDataList.Clear();
        mParkToyController                   = null;
        mPuppyPelvisTrans                    = null;
        
        mTargetTipController                 = null;
        mGetGiftPrefab                       = null;
        mFireWorkPrefab                      = null;

        mFinishedParitlce                    = null;
        base.CleanContent();
    }

    #region Interface

    // 初始化UI
    protected override void InitUI()
    {
        base.InitUI();

        // The UI camera is needed by OnItemDragDorp to turn a button's UI position into a screen
        // point.
        mUICamera       = mUiRootTrans.GetComponentInParent<Camera>();

        // 获取 按钮 组件
        GameUISpriteIDButton[] pTempUiCategoryButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();

        foreach (GameUISpriteIDButton pButton in pTempUiCategoryButtons)
        {
            // Every sprite ID button and every drag-drop item below the UI root is hooked up;
            // CleanUI removes the same delegates.
            pButton.onWidgetClicked += OnSpriteButtonClicked;
            pButton.onWidgetPressed += OnSpriteButtonPressed;
        }

        GameUIDragDropItem[] pDragDropItems             = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();

        foreach (GameUIDragDropItem pDragDropItem in pDragDropItems)
        {
            pDragDropItem.onDragDorpItemStart               += OnItemDragDropItemStart;
            pDragDropItem.onDragDorpItem                    += OnItemDragDorp;
            pDragDropItem.onDragDorpItemRelease            += OnItemDragDropRelease;
            // Assigned with =, so it replaces any earlier onPress handler on that object.
            UIEventListener.Get(pDragDropItem.gameObject).onPress = OnItemPressed;
        }

        // The toolbar root found by name; SlideToolBarArraw moves it between local y 0 and 768.
        mClinicToolsParentObj                = GameObject.Find("UI - Obj - Foods");
        mClinicToolsShieldObj                = GameObject.Find("ToolsShield");
        // The shield's collider is switched on while an interaction runs and off when it ends;
        // here it starts off.
        SetToolsShieldStatus(false);

        mTargetTipController                 = FindObjectOfType<GameClinicTipController>();

        mUiPromptPanel                       = GameObject.FindWithTag("UIPanel_FeedPrompt");

        // Matches the toolbar starting at local zero, which SlideToolBarArraw(false) also targets.
        IsUpState                            = false;

    }

    // 清除UI
    protected override void CleanUI()
    {
        // Runs before base.CleanUI so mUiRootTrans is still usable to find the same buttons and
        // items InitUI subscribed.
        GameUISpriteIDButton[] pTempUiCategoryButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();

        foreach (GameUISpriteIDButton pButton in pTempUiCategoryButtons)
        {
            pButton.onWidgetClicked -= OnSpriteButtonClicked;
            pButton.onWidgetPressed -= OnSpriteButtonPressed;
        }

        GameUIDragDropItem[] pDragDropItems             = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();

        foreach (GameUIDragDropItem pDragDropItem in pDragDropItems)
        {
            pDragDropItem.onDragDorpItemStart               -= OnItemDragDropItemStart;
            pDragDropItem.onDragDorpItem                    -= OnItemDragDorp;
            pDragDropItem.onDragDorpItemRelease            -= OnItemDragDropRelease;
        }

        base.CleanUI();
    }


    #endregion


    #region PlayLoop
    /// <summary>
    /// Subscribes to the reward refresh event so button lock states follow ad availability, then
    /// opens input by entering Play and refreshes every button once; PlayEnd removes the
    /// subscription.
    /// </summary>
    protected override void PlayStart()
    {
        base.PlayStart();

        TallenorAdRewardController.SharedController.RefreshRvEvent += UpdateButtonState;

        mPlayStatus = PlayStatus.Play;

        UpdateButtonState();
    }

    /// <summary>
    /// Runs whenever this component or its GameObject is destroyed.
    /// </summary>
    private void OnDestroy() {
        
        Debug.LogWarning("XXX ");
        // PlayEnd uses the invitation on a normal exit; only a park destroyed while still playing uses it here.
        if (IsPlaying && mData.InvitationRemainingTimes > 0) {
            mData.InvitationAddRemainingTimes(-1);
        }
    }

    /// <summary>
    /// Drives idle animation and the end check each frame while playing, and keeps the water-play
    /// voice looping while the gun is held.
    /// </summary>
    protected override void PlayUpdate()
    {
        base.PlayUpdate();
        switch (mPuppyStatus)
        {
            case PuppyStatus.Idle:
                // When the deadline passes, the next idle clip is queued behind the current one
                // and the deadline moves by its length; with a clip of 2.5 s queued at t = 10, the
                // next one is queued at t = 12.5. The list must not be empty, since it is indexed
                // directly.
                if (mStatusDuration < Time.time)
                {
                    PlayTargetAnimAudio(mCurIdleAnimDataList[mCurIdleIndex].TargetAudionName, true);
                    mCharacterTrans.GetComponent<Animation>().CrossFadeQueued(mCurIdleAnimDataList[mCurIdleIndex].TargetAnimName);
					mStatusDuration   = Time.time + mCharacterTrans.GetComponent<Animation>()[mCurIdleAnimDataList[mCurIdleIndex].TargetAnimName].length;
                    mCurIdleIndex++;
                    // After the last clip the index wraps to 0 and a new list is requested, so
                    // each pass can play a different sequence.
                    if (mCurIdleIndex == mCurIdleAnimDataList.Count)
                    {
                        mCurIdleIndex = 0;
                        mCurIdleAnimDataList = mData.ParkSceneIdleRandomAnimList();
                    }
                }

                // Checked only in Idle, so reaching 100 during a toy animation waits until the
                // puppy is back to idle. Switching to None makes this fire once, and Ohter blocks
                // further puppy input while the end sequence runs.
                if (mPlayStatus == PlayStatus.Play && mCurStatusValue == 100)
                {
                    mPlayStatus                         = PlayStatus.None;
                    mPuppyStatus                        = PuppyStatus.Ohter;

                    StartCoroutine(HidePrompt());
                    AllowShowPrompt                     = false;

                    StartCoroutine(StartEndGameProgress());
                }
                
                break;
            case PuppyStatus.Playing:

                break;
            case PuppyStatus.Ohter:
                
                break;
        }

        // pPlayWaterDuration is 0 right after a drag start, so the voice starts on the first frame
        // and then restarts every play07 length.
        if (pIsPlayingWater && pPlayWaterDuration < Time.time) {
            PlayTargetAnimAudio(GameAudioClipType.Park_PlayWaterAudio, true);
            pPlayWaterDuration = Time.time + mCharacterTrans.GetComponent<Animation>()["play07"].length;
        }
    }

    /// <summary>
    /// Consumes one invitation if any remain, removes the reward event subscription and sets None,
    /// which closes AllowUITouch; any open mini store or store is closed through its own back event
    /// before the base ends play.
    /// </summary>
    protected override void PlayEnd()
    {
        if (mData.InvitationRemainingTimes > 0) {
            mData.InvitationAddRemainingTimes(-1);
        }
        TallenorAdRewardController.SharedController.RefreshRvEvent -= UpdateButtonState;

        mPlayStatus = PlayStatus.None;

        GameMiniStoreManager pMiniStoreInstance = FindObjectOfType<GameMiniStoreManager>();

        if (pMiniStoreInstance != null)
        {
            pMiniStoreInstance.ProcessBackEvent();
        }

        GameStoreManager pStoreInstance = FindObjectOfType<GameStoreManager>();

        if ( pStoreInstance != null)
        {
            pStoreInstance.ProcessBackEvent();
        }


        base.PlayEnd();
    }
    #endregion

    #region Event系列

    /// <summary>
    /// Lets the base consume the back event first; otherwise it queues the map scene and ends play.
    /// Returns true on both paths.
    /// </summary>
    public override bool ProcessBackEvent()
    {
		if (base.ProcessBackEvent ()) {
			return true;
		}

        GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);
        PlayEnd();

        return true;
    }
    /// <summary>
    /// The ray is cast from Input.mousePosition rather than the gesture's position. A toy hit is
    /// handled even during a toy animation; only puppy taps are held back by pIsProgressing and by
    /// a non-Idle status. Returns false unless the base handled the tap.
    /// </summary>
    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        if (base.ProcessSceneTapAfterBase(pTapGesture))
        {
            return true;
        }

        Ray pRay = mMainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit pHit;
        if (Physics.Raycast(pRay, out pHit))
        {
            GameParkToyItemType pTempToyType = pHit.transform.GetComponent<GameParkToyItemType>();
            if (pTempToyType != null)
            {
                switch (pTempToyType.selfItemType)
                {
                    case ParkToyItemType.Home_Bottle:
                        break;
                    case ParkToyItemType.Home_Balloon:
                        // This flag stays set until the balloon branch of StartToolEventProcess
                        // sees and resets it.
                        pIsTappedBalloon = true;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                if (pIsProgressing)
                {
                    return false;
                }
                if (mPuppyStatus != PuppyStatus.Idle)
                {
                    return false;
                }
                if (pHit.transform.tag == "Scene_Character_Root")
                {
                    // The world hit point is passed so the coroutine can choose a head or body
                    // reaction by its height.
                    StartCoroutine(TapPuppyProgress(pHit.point));
                }
            }
        }
        

        return false;
    }

    /// <summary>
    /// Only the Started phase acts: a drag that begins on the puppy starts TouchingPuppyProgress,
    /// which then follows the same gesture object on its own. Returns false unless the base handled
    /// the drag.
    /// </summary>
    protected override bool ProcessSceneDragAfterBase(DragGesture pDragGesture)
    {

        if (base.ProcessSceneDragAfterBase(pDragGesture))
        {

            return true;
        }

        if (mPuppyStatus != PuppyStatus.Idle && mPuppyStatus != PuppyStatus.Tapping && mPuppyStatus != PuppyStatus.Touching)
        {
            return false;
        }
        if (pIsProgressing)
        {
            return false;
        }

        Ray pRay = mMainCamera.ScreenPointToRay(Input.mousePosition);

        switch (pDragGesture.Phase) {
            case ContinuousGesturePhase.Started:
                RaycastHit pHit;
                if (Physics.Raycast(pRay, out pHit)) {
                    if (pHit.transform.tag == "Scene_Character_Root") {
                        StartCoroutine(TouchingPuppyProgress(pDragGesture));
                    }
                }
                    break;
            case ContinuousGesturePhase.Updated:

                    break;
            case ContinuousGesturePhase.Ended:

                    break;
            }

        return false;
    }
    #endregion

    /// <summary>
    /// Taps are split by pose: a pelvis above 0.15 means standing, and then a hit point above 0.27
    /// gets the head reaction. For example pelvis at 0.2 and hit at 0.3 plays interaction01, waits
    /// 1 s, cross-fades to Standby, waits 0.2 s and resets idle with index 0; a seated puppy plays
    /// interaction04 and resets with index 1. The shield is on for the whole sequence.
    /// </summary>
    private IEnumerator TapPuppyProgress(Vector3 pHitPos)
    {
        SetToolsShieldStatus(true);
        mPuppyStatus = PuppyStatus.Tapping;

        if (mPuppyPelvisTrans.position.y > 0.15f)
        {
            if (pHitPos.y > 0.27f)
            {
                mCharacterTrans.GetComponent<Animation>().CrossFade("interaction01", 0.1f);
                PlayTargetAnimAudio(GameAudioClipType.Park_TapHeadAudio);
                yield return new WaitForSeconds(1f);
            }
            else
            {
                PlayTargetAnimAudio(GameAudioClipType.Park_StandTapBodyAudio);
                mCharacterTrans.GetComponent<Animation>().CrossFade("interaction02", 0.1f);
                yield return new WaitForSeconds(1.333f);
            }
            mCharacterTrans.GetComponent<Animation>().CrossFade("Standby", 0.1f);
            yield return new WaitForSeconds(0.2f);
            ResetPuppyIdleStatus(0);
        }
        else
        {
            mCharacterTrans.GetComponent<Animation>().CrossFade("interaction04", 0.1f);
            PlayTargetAnimAudio(GameAudioClipType.Park_SeatTapBodyAudio);
            yield return new WaitForSeconds(2.667f);
            mCharacterTrans.GetComponent<Animation>().CrossFade("Seat", 0.1f);
            yield return new WaitForSeconds(0.2f);
            ResetPuppyIdleStatus(1);
        }
        SetToolsShieldStatus(false);
    }

    /// <summary>
    /// Follows one drag gesture frame by frame until its phase is Ended. While the pointer is over
    /// the puppy, interaction03 plays at most once per 3.933 s; off the puppy it stops the voice,
    /// goes to Standby and, 0.1 s later, starts queuing idle clips itself because PlayUpdate only
    /// does that in Idle.
    /// </summary>
    private IEnumerator TouchingPuppyProgress(DragGesture pTempDragGesture)
    {
        mPuppyStatus = PuppyStatus.Touching;
        SetToolsShieldStatus(true);

        // With pIsStop true this clears the character's AudioSource clip before stroking starts.
        PlayTargetAnimAudio(GameAudioClipType.Park_TouchPuppyAudio, false, true);

        bool pIsStand = false;

        mStatusDuration = 0;
        float pTempTime        = 0.0f;
        
        bool pIsStartDragging = true;
        
        while (pIsStartDragging) {
            switch (pTempDragGesture.Phase) {
            case ContinuousGesturePhase.Updated:
                Ray pRay = mMainCamera.ScreenPointToRay(Input.mousePosition);
                RaycastHit pHit;
                    if (Physics.Raycast(pRay, out pHit)) {
                        if (pHit.transform.tag == "Scene_Character_Root") {
                            // pTempTime is reset to 0 whenever the pointer leaves the puppy, so
                            // coming back replays interaction03 at once instead of waiting out the
                            // 3.933 s.
                            if (pTempTime < Time.time) {
                                mCharacterTrans.GetComponent<Animation>().CrossFade("interaction03", 0.1f);
                                PlayTargetAnimAudio(GameAudioClipType.Park_TouchPuppyAudio);
                                pTempTime = Time.time + 3.933f;
                                mStatusDuration = 0;
                                pIsStand = false;
                            }
                        } else {
                            // pIsStand makes the Standby cross-fade happen once per exit from the
                            // puppy; the 0.1 s delay lets it start before idle clips are queued
                            // behind it.
                            if (!pIsStand) {
                                PlayTargetAnimAudio(GameAudioClipType.Park_TouchPuppyAudio, false, true);
                                mCharacterTrans.GetComponent<Animation>().CrossFade("Standby", 0.1f);
                                pIsStand = true;
                            mStatusDuration = Time.time + 0.1f;
                                pTempTime = 0;
                            }
                            if (mStatusDuration < Time.time) {
                                pTempTime = 0;
                                mCharacterTrans.GetComponent<Animation>().CrossFadeQueued(mCurIdleAnimDataList[mCurIdleIndex].TargetAnimName);
                                mStatusDuration = Time.time + mCharacterTrans.GetComponent<Animation>()[mCurIdleAnimDataList[mCurIdleIndex].TargetAnimName].length;
                                mCurIdleIndex++;
                                if (mCurIdleIndex == mCurIdleAnimDataList.Count) {
                                    mCurIdleIndex = 0;
                                    mCurIdleAnimDataList = mData.ParkSceneIdleRandomAnimList();
                                }
                            }
                        }
                    } else {
                        Debug.LogWarning("aaaaaaa");
                    }
                    break;
                // The Started phase is not matched in this switch, so the loop just waits a frame
                // until the gesture reports Updated or Ended.
                case ContinuousGesturePhase.Ended:
                    pIsStartDragging = false;
                    PlayTargetAnimAudio(GameAudioClipType.Park_TouchPuppyAudio, false, true);
                break;
            }
            yield return new WaitForEndOfFrame();
        }
        // After release the puppy returns to Standby, then to Idle with index 0, and the shield is
        // lifted.
        mCharacterTrans.GetComponent<Animation>().CrossFade("Standby", 0.1f);
        yield return new WaitForSeconds(0.2f);
        ResetPuppyIdleStatus(0);
        SetToolsShieldStatus(false);
    }

    /// <summary>
    /// Compares only the horizontal screen distance between the current touch and the character
    /// root; with the root at x 500, a touch at 580 passes and one at 620 does not.
    /// </summary>
    private bool IsDragNearCharacter()
    {
        Vector3 pRootScreenPos      = mMainCamera.WorldToScreenPoint(mCharacterRootTrans.position);

        if (Mathf.Abs(UICamera.currentTouch.pos.x - pRootScreenPos.x) < 100f)
        {
            return true;
        }
        return false;
    }

	// 按钮事件处理
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton) {

		// This scene's buttons are handled first and only unmatched ids go to the base.
		// Common_Effect raises the toolbar, Common_Scene_Down lowers it, and the paint button
		// records an analytics event, stores Park in targetSceneIdToPainting, queues the paint
		// scene and ends play.
		bool processed = true;
		
        switch (pButton.ButtonId)
        {
            case GameButtonId.Common_Effect:
                SlideToolBarArraw(true);
                break;
            case GameButtonId.Common_Scene_Down:
                SlideToolBarArraw(false);
                break;
            case GameButtonId.Map_PaintGame:
			    Dictionary<string, object> pDict = new Dictionary<string, object>();
			    pDict.Add("Click", "Click");
			    TallenorAdRewardController.SharedController.ActivitiesNumberCount("Park_Click_Painting", pDict);
                GameData.SharedData.targetSceneIdToPainting = GameSceneId.Park;
                GameMainController.SharedController.WillSwitchNextScene(GameSceneId.PaintGame);
                PlayEnd();
                break;
            default:
                processed = false;
                break;
        }

        if (!processed) {
            processed = base.ProcessButtonClick(pButton);
        }

		return processed;
		
	}

    /// <summary>
    /// UI input is refused outside the Play status, before the base's own conditions are checked.
    /// </summary>
    protected override bool AllowUITouch
    {
        get {
            if (mPlayStatus != PlayStatus.Play)
            {
                return false;
            }
            return base.AllowUITouch;
        }
    }

    /// <summary>
    /// Overridable hook that returns at once unless AllowUITouch holds.
    /// </summary>
    virtual protected void OnSpriteButtonDragStart(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (!AllowUITouch)
        {
            return;
        }
        Vector2 pDragPos = UICamera.currentTouch.pos;
    }

    virtual protected void OnSpriteButtonDrag(GameObject[] pObjs, Dictionary<GameObject, string[]> pAnis)
    {
        if (!AllowUITouch)
        {
            return;
        }
        int pIndex = 0;
    }

    virtual protected void OnSpriteButtonDragEnd(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (!AllowUITouch)
        {
            return;
        }
    }

    #region Item事件系列

    /// <summary>
    /// Handles press and release of a toy button. Any TweenRotation on it is stopped and its
    /// rotation zeroed first. A press enlarges it to 1.1 and, unless the item is locked, shows its
    /// tips and the finger tip at the button position, using StartOnceFingerTip for the water gun
    /// and StartFingerTip for the others.
    /// </summary>
    protected void OnItemPressed(GameObject pObj, bool pIsPress)
    {
        TweenRotation pTween = pObj.GetComponent<TweenRotation>();
        if (pTween != null)
        {
            pTween.enabled = false;
            pTween.transform.localEulerAngles = Vector3.zero;
        }

        GameUIDragDropItem pItem                    = pObj.GetComponent<GameUIDragDropItem>();
        if (pIsPress)
        {
            pItem.transform.localScale              = Vector3.one * 1.1f;
            
            GameFeedButtonData pTempData            = pItem.gameObject.GetComponent<GameFeedButtonData>();
            if (pTempData != null && pTempData.isLock)
            {
                return;
            }


            //提示
            if (pItem.SelfToolTipController != null && pItem.SelfToolTipController.enabled)
            {
                pItem.SelfToolTipController.ShowOrStopTips(true);
            }

            
            if (pItem.mItemId == GameItemId.Park_WaterGun)
            {
                mTargetTipController.StartOnceFingerTip(pObj.transform.position);
            } else
            {
                mTargetTipController.StartFingerTip(pObj.transform.position);
            }
            mTargetTipController.ShowOrStopTips(true);
        }
        else
        {
            // A release that ended a drag or started a toy animation keeps the enlarged button;
            // the release and animation handlers restore the scale instead. A locked toy whose drag
            // start already ran the unlock flow (IsCanMove false) does not run it again.
            if (!pIsProgressing && !pIsDraged)
            {
                pItem.transform.localScale          = Vector3.one;
                if (pItem.IsCanMove)
                {
                    // For an unlocked item isButtonEnable only returns true; for a locked one
                    // tapped without dragging, this call is what starts the reward-ad or store
                    // flow.
                    isButtonEnable(pItem);
                }
            }

            if (pItem.SelfToolTipController != null && pItem.SelfToolTipController.enabled)
            {
                pItem.SelfToolTipController.ShowOrStopTips(false);
            }
            mTargetTipController.ShowOrStopTips(false);
            // Cleared on every release so the next press starts from a clean state.
            pIsDraged = false;
        }
    }

    /// <summary>
    /// A drag starts only when UI touch is allowed and the item is unlocked; a locked item has its
    /// drag stopped inside isButtonEnable. The button's collider is turned off, the shield goes up
    /// and the button is drawn above the others until release.
    /// </summary>
    protected void OnItemDragDropItemStart(GameUIDragDropItem pItem)
    {
        if (!AllowUITouch)
        {
            return;
        }

        if (!isButtonEnable(pItem))
        {
            return;
        }
		pIsDraged = true;

        pItem.GetComponent<Collider>().enabled              = false;

        SetToolsShieldStatus(true);
        pItem.SelfChangeUIDepth.ChangeUIDepth(true);
        
        pIsDragEnd                                      = false;
        
        switch (pItem.mItemId)
        {
            // The water gun starts playing at drag start, not on a drop: the button sprite is
            // hidden, play07 loops, the looping spray sound starts and mEffectDuration records the
            // start time for the one-second payout rule.
            case GameItemId.Park_WaterGun:
                {
                    pItem.SelfUISprite.spriteName       = string.Empty;
                    mCharacterTrans.GetComponent<Animation>()["play07"].wrapMode = UnityEngine.WrapMode.Loop;
                    mCharacterTrans.GetComponent<Animation>().CrossFade("play07", 0.1f);
                    mPuppyStatus                        = PuppyStatus.Playing;
                    PlayTargetEffectAudio(GameAudioClipType.Park_WaterGunWaterAudio, true);
                    pPlayWaterDuration                   = 0;
                    mEffectDuration                     = Time.time;
                    pIsPlayingWater                     = true;
                }
                break;

        }


    }

    /// <summary>
    /// Called while an item is dragged. Ignored without UI touch, during a toy animation or for a
    /// LockedUsed item; otherwise the prompt is hidden and the item remembered as the current
    /// selection.
    /// </summary>
    protected void OnItemDragDorp(GameUIDragDropItem pItem)
    {
        if (!AllowUITouch)
        {
            return;
        }
        if (pIsProgressing)
        {
            return;
        }

        if (pItem.SelfMessionStatus == GameMessionStatus.LockedUsed) {
            return;
        }


        StartCoroutine(HidePrompt());
        AllowShowPrompt                         = false;
        
        mCurSelectItem                          = pItem;

        // The button's UI-world position goes through the UI camera to a screen point and then
        // into a main camera ray, so the hit test uses where the button appears on screen.
        Vector3 pDropScreenPos                  = mUICamera.WorldToScreenPoint(pItem.transform.position);
        Ray pRay                                = mMainCamera.ScreenPointToRay(pDropScreenPos);
        switch (pItem.mItemId)
        {
            case GameItemId.Park_Balloon:
                // pHit is declared in this case and reused by the later cases, because all
                // sections of a switch share one scope.
                RaycastHit pHit;
                if (Physics.Raycast(pRay, out pHit))
                {
                    if (pHit.transform.tag == "Scene_Character_Root")
                    {
                        // Setting pIsProgressing before starting the coroutine makes later drag
                        // callbacks return early, so one drop starts only one animation.
                        pIsProgressing                  = true;
                        pItem.IsCollision               = true;
                        StartCoroutine(StartToolEventProcess(pItem));
                    }
                }
                break;
            case GameItemId.Park_WaterGun:
                // The 3D gun is placed at the touch point one unit in front of Camera.main. Its y
                // is then flattened so it faces the world origin along the ground; a touch at (1,
                // 0.5, -2) looks along (-1, 0, 2). The final line tilts it by 10 degrees about its
                // local X.
                Vector3 pCurToWordPos               = Camera.main.ScreenToWorldPoint(new Vector3(UICamera.currentTouch.pos.x, UICamera.currentTouch.pos.y, 1));
                mParkToyController.GetTargetToyObj(pItem.mItemId).transform.position                                  = pCurToWordPos;

                pCurToWordPos.y = 0;

                Quaternion pTempGunLToR = Quaternion.LookRotation(Vector3.zero - pCurToWordPos);
                mParkToyController.GetTargetToyObj(pItem.mItemId).transform.rotation = pTempGunLToR;

                mParkToyController.GetTargetToyObj(pItem.mItemId).transform.localEulerAngles -= Vector3.right * 10;
                break;
            case GameItemId.Park_PaperBox:
                if (Physics.Raycast(pRay, out pHit))
                {
                    if (pHit.transform.tag == "Scene_Character_Root")
                    {
                        pIsProgressing                  = true;
                        pItem.IsCollision               = true;
                        StartCoroutine(StartToolEventProcess(pItem));
                    }
                }
                break;
            case GameItemId.Park_Kiss:
                if (Physics.Raycast(pRay, out pHit))
                {
                    if (pHit.transform.tag == "Scene_Character_Root")
                    {
                        pIsProgressing                  = true;
                        pItem.IsCollision               = true;
                        StartCoroutine(StartToolEventProcess(pItem));
                    }
                }
                break;
            case GameItemId.Park_TenissBall:
                if (Physics.Raycast(pRay, out pHit))
                {
                    if (pHit.transform.tag == "Scene_Character_Root")
                    {
                        pIsProgressing                  = true;
                        pItem.IsCollision               = true;
                        StartCoroutine(StartToolEventProcess(pItem));
                    }
                }
                break;
            case GameItemId.Park_FlyPlate:
                if (Physics.Raycast(pRay, out pHit))
                {
                    if (pHit.transform.tag == "Scene_Character_Root")
                    {
                        pIsProgressing                  = true;
                        pItem.IsCollision               = true;
                        StartCoroutine(StartToolEventProcess(pItem));
                    }
                }
                break;
            case GameItemId.Park_DropBone:
                if (Physics.Raycast(pRay, out pHit))
                {
                    if (pHit.transform.tag == "Scene_Character_Root")
                    {
                        pIsProgressing                  = true;
                        pItem.IsCollision               = true;
                        StartCoroutine(StartToolEventProcess(pItem));
                    }
                }
                break;
            case GameItemId.Park_BigBall:
                if (Physics.Raycast(pRay, out pHit))
                {
                    if (pHit.transform.tag == "Scene_Character_Root")
                    {
                        pIsProgressing                  = true;
                        pItem.IsCollision               = true;
                        StartCoroutine(StartToolEventProcess(pItem));
                    }
                }
                break;
        }
    }


    /// <summary>
    /// If a toy animation is running, only pIsDragEnd is set and StartToolEventProcess restores the
    /// button when it finishes. Otherwise the button gets back its scale, collider, depth and
    /// collision flag, the shield is lifted and the prompt may show again.
    /// </summary>
    protected void OnItemDragDropRelease(GameUIDragDropItem pItem)
    {
        if (pIsProgressing)
        {
            pIsDragEnd                                   = true;
            return;
        }
        AllowShowPrompt                                  = true;
        pItem.transform.localScale                       = Vector3.one;
        pItem.GetComponent<Collider>().enabled              = true;

        SetToolsShieldStatus(false);
        pItem.SelfChangeUIDepth.ChangeUIDepth(false);
        pItem.IsCollision                                = false;

		pItem.ForceResume();

        switch (pItem.mItemId)
        {
            case GameItemId.Park_WaterGun:
                // Stars are paid only when the gun was held more than one second: a drag from t =
                // 5.0 released at 6.2 pays, released at 5.8 does not.
                if (mEffectDuration + 1 < Time.time) {
                    mFinishedParitlce.Play();
                    PlayTargetEffectAudio(GameAudioClipType.Shower_StarsAudio);
                    StartCoroutine(PlayStar(pItem.mItemId));
                }

                waterGunStarCount                           = 0;
                // Clearing this stops PlayUpdate from restarting the water voice.
                pIsPlayingWater                             = false;
                pItem.SelfUISprite.spriteName               = "puppy_play_btn_shuiqiang";
                // Moving the toy 10 units down is how toys are hidden throughout this scene; local
                // zero shows them.
                mParkToyController.GetTargetToyObj(pItem.mItemId).transform.localPosition                     = Vector3.down * 10;

                pItem.transform.localPosition               = Vector3.zero;
                pItem.transform.localScale                  = Vector3.one * 0.01f;
                // The button restarts at its slot from scale 0.01 and pops back to full size over
                // 0.3 s.
                iTween.ScaleTo(pItem.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                mCharacterTrans.GetComponent<Animation>().CrossFade("Standby", 0.1f);

                // Both calls pass pIsStop, so they clear the looping spray sound on the manager
                // and the voice on the character.
                PlayTargetEffectAudio(GameAudioClipType.Park_WaterGunWaterAudio, true, true);
                PlayTargetAnimAudio(GameAudioClipType.Park_PlayWaterAudio, true, true);

                ResetPuppyIdleStatus(0);

                break;
        }
    }
    /// <summary>
    /// Restores one toy's star budget to the same starting value as its field initialiser; unlisted
    /// ids change nothing.
    /// </summary>
    private void initStarCount(GameItemId pItem) {
        switch (pItem)
        {
            case GameItemId.Park_WaterGun: {
                    WaterGunVaule = 16;
                }
                break;


            case GameItemId.Park_Balloon: {
                    BalloonValue = 10;
                }
                break;
            case GameItemId.Park_BigBall: {
                    BigBallValue = 12;
                }
                break;
            case GameItemId.Park_DropBone: {
                    DropBoneValue = 8;
                }
                break;
            case GameItemId.Park_FlyPlate: {
                    FlyPlateValue = 10;
                }
                break;
            case GameItemId.Park_Kiss: {
                    KissVaule = 8;
                }
                break;
            case GameItemId.Park_PaperBox: {
                    PaperBoxValue = 12;
                }
                break;
            case GameItemId.Park_TenissBall: {
                    TenissBallValue = 10;
                }
                break;
        }
    }
#endregion
    /// <summary>
    /// Only the collider is toggled; the shield object itself stays active.
    /// </summary>
    public void SetToolsShieldStatus(bool pIsActive)
    {
        mClinicToolsShieldObj.GetComponent<Collider>().enabled = pIsActive;
    }

    /// <summary>
    /// True while the toolbar is raised to local y 768, false at local zero; MoveToButton reads it
    /// to decide whether to slide.
    /// </summary>
    private bool IsUpState {
        get;
        set;
    }

    /// <summary>
    /// Tweens the toolbar to local (0, 768, 0) when raising or to zero when lowering, over 0.4 s
    /// with easeOutBack. IsUpState changes at once, before the tween finishes.
    /// </summary>
    public void SlideToolBarArraw(bool pIsUp) {
        IsUpState = !pIsUp;
        if (pIsUp)
        {
            IsUpState                            = true;
            iTween.MoveTo(mClinicToolsParentObj, iTween.Hash("position", Vector3.up * 768, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            IsUpState                            = false;
            iTween.MoveTo(mClinicToolsParentObj, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
        }
    }

    #region Paly Different Tools Animation Series
    /// <summary>
    /// Plays the scripted sequence for a toy dropped on the puppy. Each branch hides the button
    /// sprite, shows the 3D toy at local zero and plays its animation, cross-fades the puppy clip,
    /// waits a fixed time, resets idle, hides the toy again, clears pIsProgressing and pops the
    /// button back at its slot. Stars, particles and prompt follow for every branch.
    /// </summary>
    private IEnumerator StartToolEventProcess(GameUIDragDropItem pToolItem)
    {
        mTargetTipController.ShowOrStopTips(false);
        switch (pToolItem.mItemId)
        {
            case GameItemId.Park_Balloon:
                pToolItem.SelfUISprite.spriteName   = string.Empty;
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).transform.localPosition      = Vector3.zero;
                mParkToyController.CreatNewBalloon();
                mPuppyStatus                        = PuppyStatus.Playing;
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).GetComponent<Animation>().Play();
                mCharacterTrans.GetComponent<Animation>().CrossFade("play06", 0.1f);
                PlayTargetAnimAudio(GameAudioClipType.Park_PlayBalloonAudio);
                // The balloon waits up to 5 s, checking each frame for a tap on it; a tap at 2 s
                // ends the wait then and plays the 3.334 s pop sequence, so the branch takes about
                // 5.3 s instead of 5.
                float pTime = Time.time + 5.0f;
                while (pTime > Time.time)
                {
                    yield return new WaitForEndOfFrame();
                    if (pIsTappedBalloon)
                    {
                        break;
                    }
                }
                if (pIsTappedBalloon)
                {
                    mParkToyController.GetTargetToyObj(pToolItem.mItemId).GetComponent<Animation>().Stop();
                    GameParkToyItemType pBalloonType = mParkToyController.GetTargetToyObj(pToolItem.mItemId).GetComponentInChildren<GameParkToyItemType>();
                    pBalloonType.targetChildAnim.Play();
                    PlayTargetEffectAudio(GameAudioClipType.Park_BalloonExpAudio);
                    mCharacterTrans.GetComponent<Animation>().CrossFade("play06b", 0.1f);
                    PlayTargetAnimAudio(GameAudioClipType.Park_PlayBalloonExpAudio);
                    yield return new WaitForSeconds(3.334f);
                    mParkToyController.GetTargetToyObj(pToolItem.mItemId).GetComponent<Animation>().Rewind();
                    pIsTappedBalloon = false;
                }
                // The spawned balloon is removed whether or not it was popped.
                mParkToyController.DestroyBornedBalloon();
                ResetPuppyIdleStatus(0);
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).transform.localPosition      = Vector3.down * 10;
                pIsProgressing                      = false;

                pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);

                pToolItem.transform.localPosition   = Vector3.zero;
                pToolItem.SelfUISprite.spriteName   = "puppy_play_btn_qiqiu";
                pToolItem.transform.localScale      = Vector3.one;
                iTween.ScaleFrom(pToolItem.gameObject, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));

                break;
            case GameItemId.Park_WaterGun:

                break;
            case GameItemId.Park_PaperBox:
                pToolItem.SelfUISprite.spriteName   = string.Empty;
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).transform.localPosition      = Vector3.zero;
                mPuppyStatus                        = PuppyStatus.Playing;
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).GetComponent<Animation>().Play();
                mCharacterTrans.GetComponent<Animation>().CrossFade("play03", 0.1f);
                PlayTargetAnimAudio(GameAudioClipType.Park_PlayPaperBoxAudio);
                yield return new WaitForSeconds(6.933f);
                ResetPuppyIdleStatus(0);
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).transform.localPosition      = Vector3.down * 10;
                pIsProgressing                      = false;
                pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);

                pToolItem.transform.localPosition   = Vector3.zero;
                pToolItem.SelfUISprite.spriteName   = "puppy_play_btn_xiangzi";
                pToolItem.transform.localScale      = Vector3.one;
                iTween.ScaleFrom(pToolItem.gameObject, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));

                break;
            case GameItemId.Park_Kiss:
                pToolItem.SelfUISprite.spriteName   = string.Empty;
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).transform.localPosition      = Vector3.zero;
                mPuppyStatus                        = PuppyStatus.Playing;
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).GetComponent<Animation>().Play();
                PlayTargetEffectAudio(GameAudioClipType.Park_KissOutAudio);
                mCharacterTrans.GetComponent<Animation>().CrossFade("play04", 0.1f);
                PlayTargetAnimAudio(GameAudioClipType.Park_PlayKissAudio);
                yield return new WaitForSeconds(4.267f);
                ResetPuppyIdleStatus(0);
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).transform.localPosition      = Vector3.down * 10;
                pIsProgressing                      = false;
                pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);

                pToolItem.transform.localPosition   = Vector3.zero;
                pToolItem.SelfUISprite.spriteName   = "puppy_play_btn_zui";
                pToolItem.transform.localScale      = Vector3.one;
                iTween.ScaleFrom(pToolItem.gameObject, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                break;
            case GameItemId.Park_TenissBall:
                pToolItem.SelfUISprite.spriteName   = string.Empty;
                mPuppyStatus                        = PuppyStatus.Playing;

                // Picks one of two throw outcomes with a limit on repeats. The first throw of the
                // scene is forced to 0 with a repeat count of 1. After that a matching roll adds
                // one to the count, a different roll resets it to 0, and when the count is already
                // 2 the roll is repeated until it differs. So after a change one outcome comes at
                // most three times in a row, and the opening run of 0 at most twice.
                int pRandomTypeIndex                = Random.Range(0, 2);
                #region 随机方案
                if (pIsFirstPlayTeniss)
                {
                    pRandomTypeIndex = 0;
                    pIsFirstPlayTeniss = false;
                    mCurrTenissRandomValue = pRandomTypeIndex;
                    mTenissRandomSameNum++;
                }
                else if (mTenissRandomSameNum == 2)
                {
                    while (mCurrTenissRandomValue == pRandomTypeIndex)
                    {
                        pRandomTypeIndex                    = Random.Range(0, 2);
                    }
                    mTenissRandomSameNum = 0;
                    mCurrTenissRandomValue              = pRandomTypeIndex;
                }
                else if (mCurrTenissRandomValue != pRandomTypeIndex)
                {
                    mTenissRandomSameNum = 0;
                    mCurrTenissRandomValue = pRandomTypeIndex;
                }
                else
                {
                    mTenissRandomSameNum ++;
                    mCurrTenissRandomValue = pRandomTypeIndex;
                }
                #endregion
                if (pRandomTypeIndex == 0)
                {
                    // The camera pose is saved here and restored after the catch shot, so the path
                    // and focus objects only borrow the camera for 1.667 s.
                    Vector3 pTenissCameRecordPos        = mMainCamera.transform.position;
                    Vector3 pTenissCameRecordEulr       = mMainCamera.transform.localEulerAngles;
                    // Throw stages 0 to 2 are shown one after another, each moved to its position
                    // while playing and down by 10 after; stage 3 is the other outcome, which hits
                    // the puppy's head.
                    mParkToyController.targetTenissObjs[0].transform.localPosition = -Vector3.up * 0.0523349f;
                    mParkToyController.targetTenissObjs[0].GetComponent<Animation>().Play();

                    PlayTargetEffectAudio(GameAudioClipType.Park_TenissOutAudio);
                    mCharacterTrans.GetComponent<Animation>().CrossFade("play08a", 0.1f);
                    PlayTargetAnimAudio(GameAudioClipType.Park_PlayFlyPlateAndTenissReadyAudio);
                    yield return new WaitForSeconds(2.334f);
                    mParkToyController.targetTenissObjs[0].transform.localPosition = Vector3.down * 10;
                    mParkToyController.targetTenissObjs[1].transform.localPosition = Vector3.zero;
                    mParkToyController.targetTenissObjs[1].GetComponent<Animation>().Play();

                    // Moving the path's parent to local zero puts the camera path in place before
                    // the camera is set to its position.
                    mParkToyController.cameraTenissPath.transform.parent.localPosition = Vector3.zero;

                    mMainCamera.transform.position      = mParkToyController.cameraTenissPath.transform.position;
                    
                    mMainCamera.transform.LookAt(mParkToyController.cameraTenissFocus.transform);
                    mCharacterTrans.GetComponent<Animation>().CrossFade("play08b", 0.1f);
                    PlayTargetAnimAudio(GameAudioClipType.Park_PlatFlyPlateAndTenissGetAudio);
                    yield return new WaitForSeconds(1.667f);
                    mMainCamera.transform.position = pTenissCameRecordPos;
                    mMainCamera.transform.localEulerAngles = pTenissCameRecordEulr;
                    mParkToyController.targetTenissObjs[1].transform.localPosition = Vector3.down * 10;
                    mParkToyController.targetTenissObjs[2].transform.localPosition = Vector3.zero;
                    mParkToyController.targetTenissObjs[2].GetComponent<Animation>().Play();
                    
                    mCharacterTrans.GetComponent<Animation>().CrossFade("play08c", 0.1f);
                    PlayTargetAnimAudio(GameAudioClipType.Park_PlatFlyPlateAndTenissBackAudio);
                    yield return new WaitForSeconds(4.6f);
                    mParkToyController.targetTenissObjs[2].transform.localPosition = Vector3.down * 10;
                    mCharacterTrans.localEulerAngles = Vector3.zero;
                }
                else
                {
                    PlayTargetAnimAudio(GameAudioClipType.Park_HitPuppyHead);
                    mParkToyController.targetTenissObjs[3].transform.localPosition = Vector3.zero;
                    mParkToyController.targetTenissObjs[3].GetComponent<Animation>().Play();
                    mCharacterTrans.GetComponent<Animation>().CrossFade("play0208dizzy", 0.1f);
                    yield return new WaitForSeconds(6.833f);
                    mParkToyController.targetTenissObjs[3].transform.localPosition = Vector3.down * 10;
                }
                ResetPuppyIdleStatus(0);
                // Stage 2 is hidden again whichever outcome ran.
                mParkToyController.targetTenissObjs[2].transform.localPosition      = Vector3.down * 10;
                pIsProgressing                      = false;
                pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);

                pToolItem.transform.localPosition   = Vector3.zero;
                pToolItem.SelfUISprite.spriteName   = "puppy_play_btn_bangqiu";
                pToolItem.transform.localScale      = Vector3.one;
                iTween.ScaleFrom(pToolItem.gameObject, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                break;
            case GameItemId.Park_FlyPlate:
                pToolItem.SelfUISprite.spriteName   = string.Empty;
                mPuppyStatus                        = PuppyStatus.Playing;

                // Same repeat-limited choice as the tennis throw, kept apart with its own
                // first-play flag, last value and repeat count.
                int pRandomIndex                    = Random.Range(0, 2);
                #region 随机组
                if (pIsFirstPlyFlyPlate)
                {
                    pIsFirstPlyFlyPlate             = false;
                    pRandomIndex                    = 0;
                    mCurrFlyPlateRandomValue        = pRandomIndex;
                    mFlyPlateRandomSameNum          ++;
                }
                else if (mFlyPlateRandomSameNum == 2)
                {
                    while (mCurrFlyPlateRandomValue == pRandomIndex)
                    {
                        pRandomIndex                = Random.Range(0, 2);
                    }
                    mFlyPlateRandomSameNum          = 0;
                    mCurrFlyPlateRandomValue        = pRandomIndex;
                }
                else if (mCurrFlyPlateRandomValue != pRandomIndex)
                {
                    mFlyPlateRandomSameNum = 0;
                    mCurrFlyPlateRandomValue = pRandomIndex;
                }
                else
                {
                    mFlyPlateRandomSameNum++;
                    mCurrFlyPlateRandomValue = pRandomIndex;
                }
                #endregion
                if (pRandomIndex == 0)
                {
                    Vector3 pFlyCameRecordPos       = mMainCamera.transform.position;
                    Vector3 pFlyCameRecordEulr      = mMainCamera.transform.localEulerAngles;

                    mParkToyController.targetFlyPlateObjs[0].transform.localPosition = Vector3.zero;
                    mParkToyController.targetFlyPlateObjs[0].GetComponent<Animation>().Play();
                    PlayTargetEffectAudio(GameAudioClipType.Park_FlyPlateOutAudio);
                    mCharacterTrans.GetComponent<Animation>().CrossFade("play02a", 0.1f);
                    PlayTargetAnimAudio(GameAudioClipType.Park_PlayFlyPlateAndTenissReadyAudio);
                    yield return new WaitForSeconds(2.333f);
                    mParkToyController.targetFlyPlateObjs[0].transform.localPosition = Vector3.down * 10;
                    mParkToyController.targetFlyPlateObjs[1].transform.localPosition = Vector3.zero;
                    mParkToyController.targetFlyPlateObjs[1].GetComponent<Animation>().Play();

                    mParkToyController.cameraFlyPlatePath.transform.parent.localPosition = Vector3.zero;

                    mMainCamera.transform.position = mParkToyController.cameraFlyPlatePath.transform.position;

                    mMainCamera.transform.LookAt(mParkToyController.cameraFlyPlateFocus.transform);
                    mCharacterTrans.GetComponent<Animation>().CrossFade("play02b", 0.1f);
                    PlayTargetAnimAudio(GameAudioClipType.Park_PlatFlyPlateAndTenissGetAudio);
                    yield return new WaitForSeconds(1.667f);
                    mMainCamera.transform.position          = pFlyCameRecordPos;
                    mMainCamera.transform.localEulerAngles  = pFlyCameRecordEulr;
                    mParkToyController.targetFlyPlateObjs[1].transform.localPosition = Vector3.down * 10;
                    mParkToyController.targetFlyPlateObjs[2].transform.localPosition = Vector3.zero;
                    mParkToyController.targetFlyPlateObjs[2].GetComponent<Animation>().Play();
                    // Unlike the tennis branch, the character's rotation is reset before the
                    // return clip rather than after it.
                    mCharacterTrans.localEulerAngles        = Vector3.zero;
                    mCharacterTrans.GetComponent<Animation>().CrossFade("play02c", 0.1f);
                    PlayTargetAnimAudio(GameAudioClipType.Park_PlatFlyPlateAndTenissBackAudio);
                    yield return new WaitForSeconds(4.5f);
                    mParkToyController.targetFlyPlateObjs[2].transform.localPosition = Vector3.down * 10;
                }
                else
                {
                    PlayTargetAnimAudio(GameAudioClipType.Park_HitPuppyHead);
                    mParkToyController.targetFlyPlateObjs[3].transform.localPosition = Vector3.zero;
                    mParkToyController.targetFlyPlateObjs[3].GetComponent<Animation>().Play();
                    mCharacterTrans.GetComponent<Animation>().CrossFade("play0208dizzy", 0.1f);
                    yield return new WaitForSeconds(6.833f);
                    mParkToyController.targetFlyPlateObjs[3].transform.localPosition = Vector3.down * 10;
                }
                ResetPuppyIdleStatus(0);
                mParkToyController.targetFlyPlateObjs[2].transform.localPosition    = Vector3.down * 10;
                pIsProgressing                      = false;
                pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);

                pToolItem.transform.localPosition   = Vector3.zero;
                pToolItem.SelfUISprite.spriteName   = "puppy_play_btn_feipan";
                pToolItem.transform.localScale      = Vector3.one;
                iTween.ScaleFrom(pToolItem.gameObject, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                break;
            case GameItemId.Park_DropBone:
                pToolItem.SelfUISprite.spriteName   = string.Empty;
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).transform.localPosition      = Vector3.zero;
                mPuppyStatus                        = PuppyStatus.Playing;
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).GetComponent<Animation>().Play();
                PlayTargetEffectAudio(GameAudioClipType.Park_DropBoneOutAudio);
                mCharacterTrans.GetComponent<Animation>().CrossFade("play01", 0.1f);
                PlayTargetAnimAudio(GameAudioClipType.Park_PlayDropBoneAudio);
                yield return new WaitForSeconds(5.667f);
                ResetPuppyIdleStatus(0);
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).transform.localPosition      = Vector3.down * 10;
                pIsProgressing                      = false;
                pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);

                pToolItem.transform.localPosition   = Vector3.zero;
                pToolItem.SelfUISprite.spriteName   = "puppy_play_btn_gutou";
                pToolItem.transform.localScale      = Vector3.one;
                iTween.ScaleFrom(pToolItem.gameObject, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                break;
            case GameItemId.Park_BigBall:
                pToolItem.SelfUISprite.spriteName   = string.Empty;
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).transform.localPosition      = Vector3.zero;
                mPuppyStatus                        = PuppyStatus.Playing;
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).GetComponent<Animation>().Play();
                PlayTargetEffectAudio(GameAudioClipType.Park_PlayBigBallAudio);
                mCharacterTrans.GetComponent<Animation>().CrossFade("play05", 0.1f);
                yield return new WaitForSeconds(4.5f);
                ResetPuppyIdleStatus(0);
                mParkToyController.GetTargetToyObj(pToolItem.mItemId).transform.localPosition      = Vector3.down * 10;
                pIsProgressing                      = false;
                pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);

                pToolItem.transform.localPosition   = Vector3.zero;
                pToolItem.SelfUISprite.spriteName   = "puppy_play_btn_piqiu";
                pToolItem.transform.localScale      = Vector3.one;
                iTween.ScaleFrom(pToolItem.gameObject, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                break;
        }


        // Every toy sequence ends with the finish particles, the stars sound and a star payout for
        // that toy.
        mFinishedParitlce.Play();
        PlayTargetEffectAudio(GameAudioClipType.Shower_StarsAudio);
        StartCoroutine(PlayStar(pToolItem.mItemId));
        AllowShowPrompt                         = true;

		// Waiting one frame lets a release in this same frame set pIsDragEnd; if the release came
		// during the animation, its clean-up is done here since OnItemDragDropRelease skipped it.
		yield return new WaitForEndOfFrame();
		if (pIsDragEnd) {
			pToolItem.transform.localScale                   = Vector3.one;
			pToolItem.GetComponent<Collider>().enabled          = true;
			SetToolsShieldStatus(false);
			pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);
			pToolItem.IsCollision                            = false;
			pToolItem.ForceResume();
		}


    }

    /// <summary>
    /// Sends the puppy back to idle: pIsndex is stored in mData before a fresh idle list is
    /// requested, and zero deadline plus index 0 make PlayUpdate queue the first clip on its next
    /// frame.
    /// </summary>
    private void ResetPuppyIdleStatus(int pIndex)
    {
        mData.mCurParkRandomIndex               = pIndex;
        mStatusDuration                         = 0;
        mCurIdleAnimDataList                    = mData.ParkSceneIdleRandomAnimList();
        mPuppyStatus                            = PuppyStatus.Idle;
        mCurIdleIndex                           = 0;
    }
    #endregion


    /// <summary>
    /// End sequence, started once from PlayUpdate when the status value hits 100. The win animation
    /// cycles with idle, fireworks appear after 2 s and the gift effect 2 s later, aimed at the map
    /// button. After the gift effect reports hidden, completion is recorded, one gift added,
    /// temporary releases cleared and the map scene entered.
    /// </summary>
    private IEnumerator StartEndGameProgress()
    {
        // Already satisfied when started from PlayUpdate, whose trigger needs the value to equal
        // 100.
        while (mCurStatusValue < 100) {
            yield return new WaitForEndOfFrame();
        }
        mCharacterAnimPlayerController.PlayCharacterAnimsQueue(GameCharacterAnimType.Race_Win, GameCharacterAnimType.Race_Idle, true, AnimListPlayMode.OneByOneCycle);

        yield return new WaitForSeconds(2);


        GameObject pGiftParentObj              = GameObject.Find("Panel_Gift_parent");

        GameObject pFireWorkObj                = TallenorGlobalDefs.AddChild(pGiftParentObj, null, mFireWorkPrefab);
        pFireWorkObj.transform.localPosition   = Vector3.up * 100;
        PlayTargetEffectAudio(GameAudioClipType.FireWork_Audio);

        yield return new WaitForSeconds(2);

        GameObject giftEffectObj                = TallenorGlobalDefs.AddChild(pGiftParentObj, null, mGetGiftPrefab);
        giftEffectObj.transform.localPosition   = Vector3.zero;
        giftEffectObj.GetComponent<GameGiftEffect>().UiCategoryButtonTrans = GameObject.Find("UI - Sprite Button (Id) - Map").transform;
        PlayTargetEffectAudio(GameAudioClipType.common_GetGiftAudio);

        yield return new WaitForSeconds(1);
        
        PlayTargetEffectAudio(GameAudioClipType.common_GiftEffectAudio);
        GameGiftEffect giftEffect               = giftEffectObj.GetComponent<GameGiftEffect>();
        while (!giftEffect.IsGiftEffectHide)
        {
            yield return new WaitForEndOfFrame();
        }

        Dictionary<string, object> pCompletedEvent = new Dictionary<string, object>();
        pCompletedEvent.Add("Completed", "Completed");
        // The event name is the current scene's name from mData.mSceneName followed by _Completed.
        TallenorAdRewardController.SharedController.ActivitiesNumberCount(mData.mSceneName[mGameMainController.CurSceneId] + "_" + "Completed", pCompletedEvent);        
        mData.GiftAdd(1);
        mData.ClearTempReleaseConsume();
        EnterGameScene(GameSceneId.Map);
    }

    #region 音效播放系列
    /// <summary>
    /// Plays scene effect sounds on the manager's own AudioSource, added on first use. With music
    /// off or no clip name for the type it does nothing, not even a stop. A stop clears the clip; a
    /// looping sound replaces the source's clip, and others are played through NGUITools.PlaySound.
    /// </summary>
    public void PlayTargetEffectAudio(GameAudioClipType pTargetType, bool pIsLoop = false, bool pIsStop = false)
    {
        if (!mGameMainController.MusicIsOn)
        {
            return;
        }

        string pTargetName                      = mData.GameSceneAudioClipData(pTargetType);
        if (pTargetName == string.Empty)
        {
            return;
        }
        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
        }

        if (pIsStop)
        {
            GetComponent<AudioSource>().clip    = null;
            return;
        }
     
        AudioClip pEffectAudioClip              = Resources.Load(pTargetName, typeof(AudioClip)) as AudioClip;
        if (pEffectAudioClip == null)
        {
            return;
        }
        if (pIsLoop)
        {
	        GetComponent<AudioSource>().loop    = true;
            GetComponent<AudioSource>().clip    = pEffectAudioClip;
            GetComponent<AudioSource>().Play();
        }
        else
        {
            NGUITools.PlaySound(pEffectAudioClip);
        }
    }

    /// <summary>
    /// Plays character voice sounds on the character's AudioSource, added on first use, with the
    /// same music, empty-name and stop checks as PlayTargetEffectAudio. With pIsOneShot true the
    /// clip replaces whatever the source holds and restarts it; with false it is layered on top by
    /// PlayOneShot.
    /// </summary>
    public void PlayTargetAnimAudio(GameAudioClipType pTargetType, bool pIsOneShot = true, bool pIsStop = false)
    {
        if (!mGameMainController.MusicIsOn)
        {
            return;
        }

        string pTargetName                      = mData.GameSceneAudioClipData(pTargetType);
        if (pTargetName ==string.Empty)
        {
            return;
        }
        AudioSource pTempEffectSource           = mCharacterTrans.GetComponent<AudioSource>();
        if (pTempEffectSource == null)
        {
            pTempEffectSource           = mCharacterTrans.gameObject.AddComponent<AudioSource>();
        }
        if (pIsStop)
        {
            pTempEffectSource.clip = null;
            return;
        }
        AudioClip pEffectAudioClip              = Resources.Load(pTargetName, typeof(AudioClip)) as AudioClip;
        if (pEffectAudioClip == null)
        {
            return;
        }
        if (pIsOneShot)
        {
            pTempEffectSource.clip                  = pEffectAudioClip;
            pTempEffectSource.Play();
        }
        else
        {
            pTempEffectSource.PlayOneShot(pEffectAudioClip);
        }
        
    }
    /// <summary>
    /// Same as the overload above but takes the resource path directly, as PlayUpdate does with the
    /// idle data's audio name.
    /// </summary>
    public void PlayTargetAnimAudio(string pTargetType, bool pIsOneShot = true, bool pIsStop = false) {
        if (!mGameMainController.MusicIsOn) {
            return;
        }

        string pTargetName = pTargetType;
        if (pTargetName == string.Empty) {
            return;
        }
        AudioSource pTempEffectSource = mCharacterTrans.GetComponent<AudioSource>();
        if (pTempEffectSource == null) {
            pTempEffectSource = mCharacterTrans.gameObject.AddComponent<AudioSource>();
        }
        if (pIsStop) {
            pTempEffectSource.clip = null;
            return;
        }
        AudioClip pEffectAudioClip = Resources.Load(pTargetName, typeof(AudioClip)) as AudioClip;
        if (pEffectAudioClip == null) {
            return;
        }
        if (pIsOneShot) {
            pTempEffectSource.clip = pEffectAudioClip;
            pTempEffectSource.Play();
        } else {
            pTempEffectSource.PlayOneShot(pEffectAudioClip);
        }

    }
    #endregion

    #region 动画回调

    private void PlayAniStartEvent(GameObject pItem, string pAniName)
    {

    }

    private void PlayAniFinshEvent(GameObject pItem, string pAniName)
    {
    }
    #endregion
   

    /// <summary>
    /// Draws one payout from the toy's budget through RandomOneStarValue. A positive draw is
    /// subtracted and returned, so a budget of 10 and a draw of 3 leaves 7; a draw of 0 or less is
    /// returned without touching the budget. Unlisted ids return 0.
    /// </summary>
    private int GetStarCount(GameItemId pItemId) {
        int pCurrStarValue = 0;
        switch (pItemId)
        {
            case GameItemId.Park_Balloon: {
                    pCurrStarValue = RandomOneStarValue(BalloonValue);
                    if (pCurrStarValue > 0) {
                        BalloonValue = BalloonValue - pCurrStarValue;
                        return  pCurrStarValue;
                    }
                    return pCurrStarValue;
                }
            case GameItemId.Park_BigBall: {
                    pCurrStarValue = RandomOneStarValue(BigBallValue);
                    if (pCurrStarValue > 0) {
                        BigBallValue = BigBallValue - pCurrStarValue;
                        return pCurrStarValue;
                    }
                    return pCurrStarValue;
                }
            case GameItemId.Park_DropBone: {
                    pCurrStarValue = RandomOneStarValue(DropBoneValue);
                    if (pCurrStarValue > 0) {
                        DropBoneValue = DropBoneValue - pCurrStarValue;
                        return pCurrStarValue;
                    }
                    return pCurrStarValue;
                }
            case GameItemId.Park_FlyPlate: {
                    pCurrStarValue = RandomOneStarValue(FlyPlateValue);
                    if (pCurrStarValue > 0) {
                        FlyPlateValue = FlyPlateValue - pCurrStarValue;
                        return pCurrStarValue;
                    }
                    return pCurrStarValue;
                }
            case GameItemId.Park_Kiss: {
                    pCurrStarValue = RandomOneStarValue(KissVaule);
                    if (pCurrStarValue > 0) {
                        KissVaule = KissVaule - pCurrStarValue;
                        return pCurrStarValue;
                    }
                    return pCurrStarValue;
                }
            case GameItemId.Park_PaperBox: {
                    pCurrStarValue = RandomOneStarValue(PaperBoxValue);
                    if (pCurrStarValue > 0) {
                        PaperBoxValue = PaperBoxValue - pCurrStarValue;
                        return pCurrStarValue;
                    }
                    return pCurrStarValue;
                }
            case GameItemId.Park_TenissBall: {
                    pCurrStarValue = RandomOneStarValue(TenissBallValue);
                    if (pCurrStarValue > 0) {
                        TenissBallValue = TenissBallValue - pCurrStarValue;
                        return pCurrStarValue;
                    }
                    return pCurrStarValue;
                }
            case GameItemId.Park_WaterGun: {
                    pCurrStarValue = RandomOneStarValue(WaterGunVaule);
                    if (pCurrStarValue > 0) {
                        WaterGunVaule = WaterGunVaule - pCurrStarValue;
                        return pCurrStarValue;
                    }
                    return pCurrStarValue;
                }
        }
        return 0;
    }

    /// <summary>
    /// Starts one ItemStatusSingleFinished per positive draw, each from (0, 300) toward the status
    /// icon, 0.4 s apart, and stops at the first draw of 0 or less. With draws 3, 4, 3 and then 0,
    /// three run at 0, 0.4 and 0.8 s and the loop ends at 1.2 s.
    /// </summary>
    private IEnumerator PlayStar(GameItemId pItem) {
        int itemCount = GetStarCount(pItem);
        while (itemCount > 0) {
            StartCoroutine(ItemStatusSingleFinished(new Vector3(0, 300), GameObject.FindWithTag("Scene_StatusIcon").transform.position, itemCount));
            itemCount = GetStarCount(pItem);
            yield return new WaitForSeconds(0.4f);
        }
        // Resets the budget of the item that was played, also when another toy was dragged since.
        initStarCount(pItem);
    }
    /// <summary>
    /// Re-reads the lock state of every drag item and lets each one move again; runs on PlayStart,
    /// on the reward refresh event, after an unlock ad and after a store purchase. Each drag item
    /// must carry GameFeedButtonData.
    /// </summary>
    private void UpdateButtonState()
    {
        GameUIDragDropItem[] pDragDropItems             = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();

        foreach (GameUIDragDropItem pDragDropItem in pDragDropItems)
        {
            GameFeedButtonData pTempData                = pDragDropItem.gameObject.GetComponent<GameFeedButtonData>();
            pTempData.updateStatus();
            pDragDropItem.IsCanMove = true;
        }
    }

    /// <summary>
    /// Returns true for an unlocked item with no side effects. A locked item has its drag stopped
    /// and cannot move; if it can be freed by a reward ad, the ad is shown and, on success, the
    /// item is released temporarily before all buttons are refreshed. If it is in the locked state
    /// instead, analytics are sent and the mini store for the park limitation product opens.
    /// </summary>
    private bool isButtonEnable(GameUIDragDropItem pItem) {
        GameFeedButtonData pFeedData                        = pItem.gameObject.GetComponent<GameFeedButtonData>();
        bool pLock = pFeedData.isLock;
        if (pLock)
        {
            pItem.StopDraging();
            pItem.IsCanMove = false;

            if (pFeedData.isGetFreeState)
            {
                Dictionary<string, object> pDict = new Dictionary<string, object>();
                pDict.Add(mData.mSceneName[SceneId], pFeedData.name);
                TallenorAdRewardController.SharedController.ActivitiesNumberCount("Video_Item_Available_Clicked", pDict);

                GameUnlockItemController pController = pItem.GetComponent<GameUnlockItemController>();
                StartCoroutine(pController.ShowRewardAdsUnlockItem((bool pResult)=> {
                    if (pResult)
                    {
                        pFeedData.TempReleas();
                    }
                    UpdateButtonState();
                    // Movement is allowed again whether or not the ad succeeded, so the player can
                    // retry.
                    pItem.IsCanMove = true;
                }));
            }
            else if (pFeedData.isLcokState)
            {
                Dictionary<string, object> pDict = new Dictionary<string, object>();
                pDict.Add(mData.mSceneName[SceneId], pFeedData.name);
                TallenorAdRewardController.SharedController.ActivitiesNumberCount("Video_Item_Not_Available_Clicked", pDict);

                StartCoroutine(UpdateProductInfosAndShowMiniStore(GameStoreProductId.SceneLimitation_Park));

                GameMainController.ActivitiesNumberCount("Got_to_Store", "Source", mData.mSceneName[SceneId] + "_" + pItem.name);
            }
        }
        return !pLock;
    }

    /// <summary>
    /// Refreshes the buttons so items bought in the store show as unlocked.
    /// </summary>
    public override void OnStoreSuccessful() {
        UpdateButtonState();
    }

    /// <summary>
    /// BigBall, PaperBox, FlyPlate and Kiss need the toolbar raised, every other toy needs it
    /// lowered. When a slide is needed it returns 0.4, the tween time in SlideToolBarArraw; when
    /// the toolbar is already in place it returns 0.
    /// </summary>
    protected override float MoveToButton(GameUIDragDropItem pItem) {
        if (pItem.mItemId == GameItemId.Park_BigBall || pItem.mItemId == GameItemId.Park_PaperBox || pItem.mItemId == GameItemId.Park_FlyPlate || pItem.mItemId == GameItemId.Park_Kiss) {
            if (!IsUpState) {
                SlideToolBarArraw(true);
                return 0.4f;
            }
        } else {
            if (IsUpState) {
                SlideToolBarArraw(false);
                return 0.4f;
            }
        }
        return 0;
    }
}
