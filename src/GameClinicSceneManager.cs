/*
 * Runs the clinic play scene. A dressed puppy copy stands in for the scene character, and the
 * player drags eight UI tools onto GameClinicSickItemData hotspots to finish eight treatment
 * missions. When all are done, a fireworks and gift sequence plays and the scene switches to the
 * map. Drag callbacks linecast from each tool into the hotspots and hand matches to coroutines,
 * chiefly StartToolEventProcess, which returns the tool, updates the shared mission counters and
 * chooses the next step. The flags pIsProgressing, pIsDragEnd and pIsNotResume keep the drag
 * handlers, those coroutines and the magnifier and X-ray popups from undoing each other's work.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using TallenorCommon.GlobalCommon;
using TallenorCommon.DressOrganization;
using TallenorCommon.Ad;

/// <summary>
/// Singleton for this scene: a second instance destroys its own component in Init, and the static
/// ClinicSharedController returns the live one. MagnifierKillBugsProgress and
/// XRayMessionCompleteEvent are public and never called inside this class, so mini-game progress
/// arrives from outside through that accessor.
/// </summary>
[AddComponentMenu("Game/Global/Scene Manager - Feed")]
public class GameClinicSceneManager : GameStatusSceneManagerBase
{
    #region 场景内变量
    /// <summary>
    /// Only Play lets AllowUITouch pass and TapPuppy react; None also makes button clicks and drag
    /// releases return early.
    /// </summary>
    enum PlayStatus
    {
        None,
        Play,
        PlayingAni,
    }
    /// <summary>
    /// Set to Play in PlayStart, and back to None in PlayEnd and when StartEndGameProgress begins
    /// the gift sequence.
    /// </summary>
    PlayStatus mPlayStatus = PlayStatus.None;
    TallenorRoleIdleAnimationPlayer mTallenorAnimationPlayer;
    #endregion

    #region 场景内对象 变量
    GameObject mClinicToolsParentObj;
    GameObject mClinicToolsShieldObj;
    GameObject mClinicPlateObj;
    GameObject mHeartBeatParentObj;
    UIPanel mXRayBonesPanel;
    Transform mXRayMachineTrans;
    GameObject mSpliceBoneGameParentObj;
    GameUIDragDropItem mXRayMachineItem;
    /// <summary>
    /// Hotspot hit by the X-ray scan, kept for XRayMessionCompleteEvent and for
    /// DeActiveSpliceGameParent, which hides it or re-enables its collider.
    /// </summary>
    GameClinicSickItemData mXRayCheckData;
    /// <summary>
    /// Separate camera that follows the magnifier lens; SetMagnifierCameraTrans places and aims it
    /// on every drag frame.
    /// </summary>
    Transform mMagnifierCameraTrans;
    Transform mMagnifierTrans;
    Camera mUICamera;
    GameObject mMagnifierPlateParentObj;
    GameUIDragDropItem mMagnifierItem;
    /// <summary>
    /// Hotspot hit by the magnifier scan, kept until the fifth kill starts the mission and until
    /// DeActiveKillBugsGameParent decides whether it stays usable.
    /// </summary>
    GameClinicSickItemData mMagnifierCheckData;
    GameAnimPlayerController mCharacterAnimPlayerController;
    /// <summary>
    /// Cure check list: shows overall progress and finished steps, and its visibility gates back
    /// handling, the close button and the end sequence.
    /// </summary>
    GameHospitalCureListData mClinicListData;
    /// <summary>
    /// The Main_Start button; its collider is always set opposite to the tools shield, and its
    /// animation plays on each completed mission.
    /// </summary>
    GameObject mCheckListButton;
    /// <summary>
    /// Round-robin pools of completion particle systems, each with its own cursor, filled in InitUI
    /// from the children of three named scene objects; PlayMessionCompleteParticleEffect reuses
    /// them rather than spawning new ones.
    /// </summary>
    ParticleSystem[] mSmallParticles;
    int mSmallIndex;
    ParticleSystem[] mBigParticles;
    int mBigIndex;
    ParticleSystem[] mSpliceBoneParticles;
    int mSpliceIndex;
    #endregion

    #region 场景内预设
    public GameObject mGetGiftPrefab;
    /// <summary>
    /// World position of the main camera before InitContent moves it; CleanContent puts it back.
    /// </summary>
    Vector3 recordCameraPos;
    public GameObject mPuppyDollPrefab;
    public GameObject mFireWorkPrefab;
    UIAtlas mClinicAtlas;
    ParticleSystem mFinishedParitlce;
    #endregion

    #region 播放相关变量
    /// <summary>
    /// Registered in Init; any later instance sees it non-null and removes itself.
    /// </summary>
    static GameClinicSceneManager clinicShareController = null;
    /// <summary>
    /// Blocks overlapping tap reactions; TapPuppyProgress holds it for one second.
    /// </summary>
    bool pIsTapping;
    /// <summary>
    /// Edge detector for TapPuppy: stays true while a touch is held, so only the first frame of a
    /// touch raycasts.
    /// </summary>
    bool pIsTouch = false;
    /// <summary>
    /// True while a tool coroutine owns the interaction; new drag hits and ordinary release cleanup
    /// are skipped until it clears.
    /// </summary>
    bool pIsProgressing;
    /// <summary>
    /// Set when the finger lifts while pIsProgressing is true; StartToolEventProcess or a popup
    /// close then does the cleanup that OnItemDragDropRelease skipped.
    /// </summary>
    bool pIsDragEnd;

    /// <summary>
    /// True from drag start until the press is released; stops OnItemPressed from shrinking a
    /// dragged tool and TapPuppy from firing mid-drag.
    /// </summary>
    bool pIsDraged;
    /// <summary>
    /// Set when a magnifier or X-ray popup closes, so a later release does not restore that tool a
    /// second time; cleared on the next drag start, or at popup close when the release came first.
    /// </summary>
    bool pIsNotResume;
    /// <summary>
    /// Time.time after which the spray may replay the pain animation.
    /// </summary>
    float pPlaySprayAudiocDuration;
    /// <summary>
    /// True while the bug or splice-bone popup is open; TapPuppy ignores touches then.
    /// </summary>
    bool IsShowPop = false;
    #endregion
    #region 游戏数据

    /// <summary>
    /// Star budgets per tool, drained by GetStarCount as stars are awarded; the eight defaults add
    /// up to 100. They are public fields, so inspector values may replace these defaults.
    /// </summary>
    public int ClipsValue = 14;
    public int DrugSprayValue = 14;
    public int HeartbeatValue = 8;
    public int MagnifierValue = 20;
    public int MedicationVaule = 8;
    public int SyringesValue = 8;
    public int ThermometerValue = 8;
    public int XrayMachineVaule = 20;

    #endregion
    #region 加载前 内容

    protected override void Init()
    {
        base.Init();
        // base.Init runs first either way. If a manager is already registered, only this component
        // is destroyed, not its GameObject, and the rest of setup is skipped.
        if (clinicShareController != null)
        {
            GameObject.Destroy(this);
            return;
        }
        clinicShareController = this;
        // Cleared here and set true in CreatePuppyProgress once the puppy copy is dressed and
        // animated.
        mGameMainController.CopyDressStartPrepared = false;
        mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
        mCharacterTrans = mGameMainController.SceneCharacterTrans;
        mDressController = TallenorDressController.SharedController;
        mData = GameData.SharedData;
        ThornRandomType = new[] { Random.Range(0, 2), Random.Range(0, 2), Random.Range(0, 2) };//输出0/1
    }

    public static GameClinicSceneManager ClinicSharedController
    {
        get
        {
            return clinicShareController;
        }
    }

    protected override void Clean()
    {

        base.Clean();
    }

    protected override void InitSceneGestureTypes()
    {
        base.InitSceneGestureTypes();
    }

    protected override void InitContent()
    {
        base.InitContent();
        // Turns the character 90 degrees about Y, saves the camera's world position for
        // CleanContent, then moves the camera to a fixed local offset for this scene.
        mCharacterTrans.localEulerAngles = Vector3.up * 90;
        recordCameraPos = mMainCamera.transform.position;
        mMainCamera.transform.localPosition = new Vector3(0.01f, 0.37f, 1.267f);
        // The root collider is turned off so raycasts are not stopped by it; the puppy copy gets
        // its own capsule collider in CreatePuppyProgress.
        mCharacterRootTrans.GetComponent<Collider>().enabled = false;
        // Found by name, so FinishedParticle must be active at this point; GameObject.Find skips
        // inactive objects.
        mFinishedParitlce = GameObject.Find("FinishedParticle").GetComponent<ParticleSystem>();
    }

    protected override void CleanContent()
    {
        // Undoes InitContent and CreatePuppyProgress in turn: restore the camera, point the dress
        // controller back at the original character, strip and destroy the puppy copy, then show
        // and unrotate the character and re-enable its root collider.
        mMainCamera.transform.position = recordCameraPos;
        mDressController.SetDressCharacter(mCharacterTrans, mData.CharacterRootBoneName);
        mDressController.CleanDressCharacter(mCharacterAnimPlayerController.transform);
        GameObject.Destroy(mCharacterAnimPlayerController.gameObject);
        mCharacterTrans.gameObject.SetActive(true);
        mCharacterTrans.localEulerAngles = Vector3.zero;
        mCharacterRootTrans.GetComponent<Collider>().enabled = true;

        mClinicToolsParentObj = null;
        mClinicToolsShieldObj = null;
        mClinicPlateObj = null;
        mHeartBeatParentObj = null;
        mXRayBonesPanel = null;
        mXRayMachineTrans = null;
        mSpliceBoneGameParentObj = null;
        mXRayMachineItem = null;
        mXRayCheckData = null;
        mMagnifierCameraTrans = null;
        mMagnifierTrans = null;
        mUICamera = null;
        mMagnifierPlateParentObj = null;
        mMagnifierItem = null;
        mMagnifierCheckData = null;
        mCharacterAnimPlayerController = null;
        mClinicListData = null;
        mCheckListButton = null;

        // The three particle arrays are walked without null checks, so CleanContent relies on
        // InitUI having filled them.
        for (int i = 0; i < mSmallParticles.Length; i++)
        {
            mSmallParticles[i] = null;
        }
        mSmallParticles = null;
        for (int i = 0; i < mBigParticles.Length; i++)
        {
            mBigParticles[i] = null;
        }
        mBigParticles = null;
        for (int i = 0; i < mSpliceBoneParticles.Length; i++)
        {
            mSpliceBoneParticles[i] = null;
        }
        mSpliceBoneParticles = null;
        mGetGiftPrefab = null;
        mPuppyDollPrefab = null;
        mFireWorkPrefab = null;
        mFinishedParitlce = null;
        mClinicToolsParentObj = null;
        // The atlas texture is unloaded while mClinicAtlas still refers to it; the reference is
        // cleared only afterwards.
        Resources.UnloadAsset(mClinicAtlas.texture);
        mClinicAtlas = null;
        base.CleanContent();
    }

    protected override void InitUI()
    {
        base.InitUI();

        // Every sprite button routes clicks and presses to OnSpriteButtonClicked and
        // OnSpriteButtonPressed; the Main_Start button is also kept as the check-list button that
        // SetToolsShieldStatus toggles.
        GameUISpriteIDButton[] pSpriteBtns = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton pSpriteBtn in pSpriteBtns)
        {
            pSpriteBtn.onWidgetClicked += OnSpriteButtonClicked;
            pSpriteBtn.onWidgetPressed += OnSpriteButtonPressed;
            if (pSpriteBtn.buttonId == GameButtonId.Main_Start)
            {
                mCheckListButton = pSpriteBtn.gameObject;
            }
        }

        // Each drag item reports drag start, ongoing drag and release to the three handlers below,
        // and the NGUI press listener sends presses to OnItemPressed.
        GameUIDragDropItem[] pDragDropItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
        foreach (GameUIDragDropItem pDragDropItem in pDragDropItems)
        {
            pDragDropItem.onDragDorpItemStart += OnItemDragDropItemStart;
            pDragDropItem.onDragDorpItem += OnItemDragDorp;
            pDragDropItem.onDragDorpItemRelease += OnItemDragDropRelease;
            UIEventListener.Get(pDragDropItem.gameObject).onPress = OnItemPressed;
        }

        mUICamera = mUiRootTrans.GetComponentInParent<Camera>();
        mClinicToolsParentObj = GameObject.Find("UI - Obj - Foods");
        // The toolbar starts at its resting position, which SlideToolBarArraw and MoveToButton
        // treat as the up state.
        IsUpState = true;
        mClinicToolsShieldObj = GameObject.Find("ToolsShield");
        // Starts unshielded: tools shield collider off, check-list button clickable.
        SetToolsShieldStatus(false);
        mClinicPlateObj = GameObject.Find("Sprite_Plate");
        mClinicAtlas = mClinicPlateObj.GetComponent<UISprite>().atlas;
        mSmallParticles = GameObject.Find("SmallCompleteParticles").GetComponentsInChildren<ParticleSystem>();
        mBigParticles = GameObject.Find("BigCompleteParticles").GetComponentsInChildren<ParticleSystem>();
        mSpliceBoneParticles = GameObject.Find("SpliceBoneParticle").GetComponentsInChildren<ParticleSystem>();
        mXRayBonesPanel = GameObject.Find("Panel_Bones").GetComponent<UIPanel>();
        mXRayMachineTrans = GameObject.Find("XRayMachineParent").transform;
        // Each overlay is looked up first and only then deactivated, because GameObject.Find
        // cannot see inactive objects.
        mXRayMachineTrans.gameObject.SetActive(false);
        mMagnifierTrans = GameObject.Find("Magnifier_Parent").transform;
        mMagnifierTrans.gameObject.SetActive(false);
        mMagnifierCameraTrans = GameObject.Find("CameraMagnifier").transform;
        mMagnifierCameraTrans.gameObject.SetActive(false);
        mMagnifierPlateParentObj = GameObject.Find("magnigier_Bugs_parent");

        // Tints the skin UI texture with the centre pixel of the character body texture; a 512 by
        // 512 texture, for example, is sampled at (256, 256). GetPixel needs that texture to be
        // readable.
        Material pCharacterMaterial = GameObject.Find("character_body_001").GetComponent<Renderer>().material;
        Texture2D pCharacterTexture = (Texture2D)pCharacterMaterial.mainTexture;
        Color pCharacterBodyColor = pCharacterTexture.GetPixel(pCharacterTexture.width / 2, pCharacterTexture.height / 2);
        UITexture pSkinUITexture = GameObject.Find("Texture_Skin").GetComponentInChildren<UITexture>();
        pSkinUITexture.color = pCharacterBodyColor;

        // Hidden until MagnifierCheckProgress opens the bug game.
        mMagnifierPlateParentObj.SetActive(false);
        // Keeps exactly one of Sprite_Magcheck_0 to Sprite_Magcheck_2 active, picked at random;
        // for randomType 1, sprites 0 and 2 are deactivated.
        int randomType = Random.Range(0, 3);
        for (var i = 0; i < 3; i++)
        {
            if (i == randomType)
            {
                continue;
            }
            GameObject.Find("Sprite_Magcheck_" + i).SetActive(false);
        }

        mClinicListData = GameObject.FindObjectOfType<GameHospitalCureListData>();
        mUiPromptPanel = GameObject.FindWithTag("UIPanel_FeedPrompt");//Common Prefab中的tag
    }

    /// <summary>
    /// Unhooks the click, press and drag handlers InitUI attached, so a later InitUI does not add a
    /// second copy of each callback.
    /// </summary>
    protected override void CleanUI()
    {
        GameUISpriteIDButton[] pSpriteBtns = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton pSpriteBtn in pSpriteBtns)
        {
            pSpriteBtn.onWidgetClicked -= OnSpriteButtonClicked;
            pSpriteBtn.onWidgetPressed -= OnSpriteButtonPressed;
        }

        GameUIDragDropItem[] pDragDropItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
        foreach (GameUIDragDropItem pDragDropItem in pDragDropItems)
        {
            pDragDropItem.onDragDorpItemStart -= OnItemDragDropItemStart;
            pDragDropItem.onDragDorpItem -= OnItemDragDorp;
            pDragDropItem.onDragDorpItemRelease -= OnItemDragDropRelease;
        }
        base.CleanUI();
    }
    #endregion

    #region 播放过程内容
    protected override void PlayStart()
    {
        base.PlayStart();
        // Play status is set before the puppy exists, because CreatePuppyProgress builds it over
        // several frames.
        mPlayStatus = PlayStatus.Play;
        StartCoroutine(CreatePuppyProgress());
    }
    protected override void PlayUpdate()
    {
        base.PlayUpdate();
        if (Input.GetKeyDown(KeyCode.Q)) //直接结局
        {
            StartCoroutine(StartEndGameProgress());
        }
        if (Input.GetKeyDown(KeyCode.W)) //直接打碎骨头
        {
            int randomNum = Random.Range(0, 3);
            string targetName = "SpliceBonesParent_" + randomNum;
            mSpliceBoneGameParentObj = Instantiate(Resources.Load(targetName, typeof(GameObject))) as GameObject;
            mSpliceBoneGameParentObj.transform.parent = GameObject.Find("Anchor (Center)").transform;
            mSpliceBoneGameParentObj.transform.localPosition = Vector3.zero;
            mSpliceBoneGameParentObj.transform.localScale = Vector3.one;
            mSpliceBoneGameParentObj.SetActive(false);
        }
        // Polled every frame because this tap detection reads the touch count directly, not a
        // gesture callback.
        TapPuppy();
    }
    protected override void PlayEnd()
    {
        // Status goes to None before base.PlayEnd, so AllowUITouch, button clicks and drag
        // releases stop responding first.
        mPlayStatus = PlayStatus.None;
        base.PlayEnd();
    }
    public override bool ProcessBackEvent()
    {
        // Back closes the topmost layer first: base handling, then the cure check list, the
        // splice-bone game and the bug game, and only when none is open does it leave for the map.
        // The event is always reported handled. mSpliceBoneGameParentObj exists only once
        // CreatePuppyProgress has run to its end.
        if (base.ProcessBackEvent())
        {
            return true;
        }
        if (mClinicListData.IsCheckListShow)
        {
            mClinicListData.ShowOrHideCureList(false);
            return true;
        }
        if (mSpliceBoneGameParentObj.activeSelf)
        {
            ShowOrHideSpliceBoneGame(false);
            return true;
        }
        if (mMagnifierPlateParentObj.activeSelf)
        {
            ShowOrHideKillBugGameObj(false);
            return true;
        }
        GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);
        PlayEnd();
        return true;
    }
    #endregion

    #region 其它方法
    /// <summary>
    ///创建小狗
    /// </summary>
    IEnumerator CreatePuppyProgress()
    {
        // Spawns the puppy doll at the character's pose and dresses it with the same style items;
        // the loop waits frame by frame until the dress controller reports every item loaded.
        GameObject pObj = Instantiate(mPuppyDollPrefab, mCharacterTrans.position, mCharacterTrans.rotation) as GameObject;
        mDressController.SetDressCharacter(pObj.transform, mData.CharacterRootBoneName);
        while (!mDressController.AllWillAddedStyleItemsIsReady)
        {
            yield return new WaitForEndOfFrame();
        }
        // Applies the items, hides the original character and stops the doll's automatic
        // animation, so the GameAnimPlayerController added below alone drives it.
        mDressController.UpdateStyleItems(false, false, true);
        mCharacterTrans.gameObject.SetActive(false);
        pObj.GetComponent<Animation>().playAutomatically = false;
        pObj.GetComponent<Animation>().Stop();
        yield return new WaitForEndOfFrame();
        // The shared idle player is removed after a frame so it cannot override the clinic
        // animations.
        TallenorCommon.GlobalCommon.TallenorRoleIdleAnimationPlayer pPlayer = pObj.GetComponent<TallenorCommon.GlobalCommon.TallenorRoleIdleAnimationPlayer>();
        if (pPlayer != null)
        {
            Destroy(pPlayer);
        }
        // This capsule, sized to the doll, is what the raycasts in TapPuppy and
        // ProcessSceneTapAfterBase compare against mCharacterAnimPlayerController.transform.
        CapsuleCollider pCapCollider = pObj.AddComponent<CapsuleCollider>();
        pCapCollider.center = new Vector3(0, 0.27f, 0.05f);
        pCapCollider.radius = 0.25f;
        pCapCollider.height = 0.6f;
        mCharacterAnimPlayerController = pObj.AddComponent<GameAnimPlayerController>();
        mCharacterAnimPlayerController.InitAnimationCompoment(pObj.transform);
        mCharacterAnimPlayerController.PlayCharacterAnim(GameCharacterAnimType.Clinic_idle, WrapMode.Loop);

        // Signals that the dressed copy is ready, then waits for the scene transition to finish
        // before touching scene UI.
        mGameMainController.CopyDressStartPrepared = true;
        while (!mGameMainController.SceneSwitchTransitionFinished)
        {
            yield return new WaitForEndOfFrame();
        }
        // One random index picks both the broken-bone sprite left visible and the
        // SpliceBonesParent_N prefab loaded from Resources. For index 2, Sprite_BreakBone_0 and
        // Sprite_BreakBone_1 are hidden and SpliceBonesParent_2 is loaded. The instance sits under
        // the centre anchor at unit scale and stays inactive until ShowOrHideSpliceBoneGame opens
        // it.
        int pRandomBreakBoneIndex = Random.Range(0, 3);
        for (int i = 0; i < 3; i++)
        {
            if (i == pRandomBreakBoneIndex)
            {
                continue;
            }
            GameObject.Find("Sprite_BreakBone_" + i).SetActive(false);
        }
        string pSpliceSourceName = "SpliceBonesParent_" + pRandomBreakBoneIndex;
        mSpliceBoneGameParentObj = Instantiate(Resources.Load(pSpliceSourceName, typeof(GameObject))) as GameObject;
        mSpliceBoneGameParentObj.transform.parent = GameObject.Find("Anchor (Center)").transform;
        mSpliceBoneGameParentObj.transform.localPosition = Vector3.zero;
        mSpliceBoneGameParentObj.transform.localScale = Vector3.one;
        mSpliceBoneGameParentObj.SetActive(false);
    }
    /// <summary>
    /// Raycasts from the pointer and starts the tap reaction when the puppy's collider is hit. It
    /// returns false even then, so the tap is not reported as consumed, and it does nothing while a
    /// tool event runs.
    /// </summary>
    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
    {
        Debug.LogWarning("aaaa ");
        if (base.ProcessSceneTapAfterBase(pTapGesture))
        {
            return true;
        }
        if (pIsProgressing)
        {
            return false;
        }
        Ray pRay = mMainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit pHit;
        if (Physics.Raycast(pRay, out pHit))
        {
            if (pHit.transform == mCharacterAnimPlayerController.transform)
            {
                StartCoroutine(TapPuppyProgress(pHit.point));
            }
        }
        return false;
    }
    /// <summary>
    /// 点击小狗
    /// </summary>
    IEnumerator TapPuppyProgress(Vector3 pHitPos)
    {
        // Both ProcessSceneTapAfterBase and TapPuppy can start this coroutine; the flag drops any
        // tap that arrives within one second of the last accepted one.
        if (pIsTapping)
        {
            yield break;
        }
        pIsTapping = true;
        mCharacterAnimPlayerController.PlayCharacterAnimsQueue(GameCharacterAnimType.Clinic_TapPuppy, GameCharacterAnimType.Clinic_idle, true, AnimListPlayMode.RandomList);
        yield return new WaitForSeconds(1);
        pIsTapping = false;
    }
    bool IsDragNearCharacter() { return false; }
    protected void OnItemPressed(GameObject pObj, bool pIsPress)
    {
        // A press stops any running TweenRotation on the tool and zeroes its rotation, so it is
        // handled upright.
        TweenRotation pRotation = pObj.GetComponent<TweenRotation>();
        if (pRotation != null && pRotation.enabled)
        {
            pRotation.enabled = false;
            pRotation.transform.localEulerAngles = Vector3.zero;
        }
        GameUIDragDropItem pDragDropItem = pObj.GetComponent<GameUIDragDropItem>();
        // Press enlarges the tool to 1.1 times and starts its finger tip. Release returns it to
        // normal size only when no tool event runs and no drag happened, because dragged tools are
        // reset by the release handler or by StartToolEventProcess instead.
        if (pIsPress)
        {
            pDragDropItem.transform.localScale = Vector3.one * 1.1f;
            if (pDragDropItem.SelfToolTipController != null && pDragDropItem.SelfToolTipController.enabled)
            {
                pDragDropItem.SelfToolTipController.ShowOrStopTips(true);
                pDragDropItem.SelfToolTipController.StartFingerTip(pObj.transform.position);
            }
        }
        else
        {
            if (!pIsProgressing && !pIsDraged)
            {
                pDragDropItem.transform.localScale = Vector3.one;
            }
            if (pDragDropItem.SelfToolTipController != null && pDragDropItem.SelfToolTipController.enabled)
            {
                pDragDropItem.SelfToolTipController.ShowOrStopTips(false);
            }
            // Clearing here ends the drag window that OnItemDragDropItemStart opened.
            pIsDraged = false;
        }
    }

    protected void OnItemDragDropItemStart(GameUIDragDropItem pItem)
    {
        if (!AllowUITouch)
        {
            return;
        }
        // pIsNotResume is cleared so a later release may again restore the magnifier and X-ray
        // tools.
        pIsDraged = true;
        pIsNotResume = false;
        pItem.transform.localScale = Vector3.one * 1.1f;
        // While dragging, the tool's own collider is off, the shield is raised and its depth is
        // lifted. OnItemDragDropRelease, or the deferred branch at the end of
        // StartToolEventProcess, undoes all three.
        pItem.GetComponent<Collider>().enabled = false;
        SetToolsShieldStatus(true);
        pItem.SelfChangeUIDepth.ChangeUIDepth(true);
        pIsDragEnd = false;
        // Tools with an overlay blank their icon sprite and show the overlay instead: the
        // heartbeat shows its child effect, the magnifier its lens and camera, and the X-ray the
        // machine whose position drives the bone panel's clip offset.
        switch (pItem.mItemId)
        {
            case GameItemId.Clinic_Heartbeat:
                pItem.SelfUISprite.spriteName = string.Empty;
                pItem.childEffectObj.SetActive(true);
                break;
            case GameItemId.Clinic_DrugSpray:
                pItem.transform.localEulerAngles = Vector3.zero;
                pItem.SelfParticleSystem.Play();
                PlayTargetEffectAudio(GameAudioClipType.Clinic_SprayWorkAudioClip, true, false);
                break;
            case GameItemId.Clinic_Magnifier:
                pItem.SelfUISprite.spriteName = string.Empty;
                mMagnifierTrans.gameObject.SetActive(true);
                // The lens sits at local (-50, 50, 0) from the tool, the same offset
                // OnItemDragDorp keeps applying, and the magnifier camera is aimed through that
                // point.
                mMagnifierTrans.position = pItem.transform.TransformPoint(new Vector3(-50, 50, 0));
                mMagnifierCameraTrans.gameObject.SetActive(true);
                SetMagnifierCameraTrans(mMagnifierTrans.position);
                mMagnifierItem = pItem;
                break;
            case GameItemId.Clinic_XrayMachine:
                pItem.SelfUISprite.spriteName = string.Empty;
                mXRayMachineTrans.gameObject.SetActive(true);
                mXRayMachineTrans.position = pItem.transform.position;
                // The clip offset follows the machine's local position, so the bones panel shows
                // through wherever the machine is.
                mXRayBonesPanel.clipOffset = new Vector2(mXRayMachineTrans.localPosition.x, mXRayMachineTrans.localPosition.y);
                mXRayMachineItem = pItem;
                PlayTargetEffectAudio(GameAudioClipType.Clinic_XRayMoveAudioClip, true, false);
                break;
        }
    }

    protected void OnItemDragDorp(GameUIDragDropItem pItem)
    {
        // Recorded before the guards, so the current item is set even when touch is blocked.
        mCurSelectItem = pItem;
        if (!AllowUITouch)
        {
            return;
        }
        if (pIsProgressing)
        {
            return;
        }

        // LockedUsed tools are finished or inside an event and ignore further hits.
        if (pItem.SelfMessionStatus == GameMessionStatus.LockedUsed)
        {
            return;
        }
        StartCoroutine(HidePrompt());
        AllowShowPrompt = false;
        // Each tool tests a short segment through a tip point in its own local space, z from -1 to
        // 1 unless a case widens it. Only a GameClinicSickItemData of the matching check type
        // counts. A match locks input (pIsProgressing, IsCollision, LockedUsed) before starting
        // the event coroutine, so later drag frames stop at the guards above.
        Vector3 topV = pItem.transform.TransformPoint(new Vector3(0, 0, -1));
        Vector3 bottomV = pItem.transform.TransformPoint(new Vector3(0, 0, 1));
        switch (pItem.mItemId)
        {
            case GameItemId.Clinic_Thermometer:
                topV = pItem.transform.TransformPoint(new Vector3(-60, 60, -1));
                bottomV = pItem.transform.TransformPoint(new Vector3(-60, 60, 1));
                RaycastHit pHit;
                if (Physics.Linecast(topV, bottomV, out pHit))
                {
                    GameClinicSickItemData pData = pHit.transform.GetComponent<GameClinicSickItemData>();
                    if (pData != null && pData.selfItemType == PlayCheckItemType.Clinic_ThermometerCheck)
                    {
                        pIsProgressing = true;
                        pItem.IsCollision = true;
                        pItem.SelfMessionStatus = GameMessionStatus.LockedUsed;
                        StartCoroutine(StartToolEventProcess(pItem, pData));
                    }
                }
                break;
            case GameItemId.Clinic_Syringes:
                topV = pItem.transform.TransformPoint(new Vector3(-20, -20, -1));
                bottomV = pItem.transform.TransformPoint(new Vector3(-20, -20, 1));
                if (Physics.Linecast(topV, bottomV, out pHit))
                {
                    GameClinicSickItemData pData = pHit.transform.GetComponent<GameClinicSickItemData>();
                    if (pData != null && pData.selfItemType == PlayCheckItemType.Clinic_SyringesCheck)
                    {
                        pIsProgressing = true;
                        pItem.IsCollision = true;
                        pItem.SelfMessionStatus = GameMessionStatus.LockedUsed;
                        StartCoroutine(StartToolEventProcess(pItem, pData));
                    }
                }
                break;
            case GameItemId.Clinic_Heartbeat:
                topV = pItem.transform.TransformPoint(new Vector3(0, 50, -1));
                bottomV = pItem.transform.TransformPoint(new Vector3(0, 50, 1));
                if (Physics.Linecast(topV, bottomV, out pHit))
                {
                    GameClinicSickItemData pData = pHit.transform.GetComponent<GameClinicSickItemData>();
                    if (pData != null && pData.selfItemType == PlayCheckItemType.Clinic_HeartBeatCheck)
                    {
                        pIsProgressing = true;
                        pItem.IsCollision = true;
                        pItem.SelfMessionStatus = GameMessionStatus.LockedUsed;
                        StartCoroutine(StartToolEventProcess(pItem, pData));
                    }
                }
                break;
            case GameItemId.Clinic_Medication:
                topV = pItem.transform.TransformPoint(new Vector3(0, 0, -1));
                bottomV = pItem.transform.TransformPoint(new Vector3(0, 0, 1));
                if (Physics.Linecast(topV, bottomV, out pHit))
                {
                    GameClinicSickItemData pData = pHit.transform.GetComponent<GameClinicSickItemData>();
                    if (pData != null && pData.selfItemType == PlayCheckItemType.Clinic_MedicineCheck)
                    {
                        pIsProgressing = true;
                        pItem.IsCollision = true;
                        pItem.SelfMessionStatus = GameMessionStatus.LockedUsed;
                        StartCoroutine(StartToolEventProcess(pItem, pData));
                    }
                }
                break;
            // Two-stage tool: with status 0 it picks up a thorn, which sets status 1 and slides
            // the plate in; with status 1 it drops the thorn on the plate. The plate stage sets
            // LockedUsed, but the PlateCheck branch of StartToolEventProcess resets status to 0
            // before its first yield. The clips therefore stay usable until the third thorn, and
            // neither stage takes the pIsProgressing lock.
            case GameItemId.Clinic_Clips:
                topV = pItem.transform.TransformPoint(new Vector3(-20, -50, -1));
                bottomV = pItem.transform.TransformPoint(new Vector3(-20, -50, 1));
                if (Physics.Linecast(topV, bottomV, out pHit))
                {
                    GameClinicSickItemData pData = pHit.transform.GetComponent<GameClinicSickItemData>();
                    if (pItem.SelfMessionStatus == 0)
                    {
                        if (pData != null && pData.selfItemType == PlayCheckItemType.Clinic_ThornCheck)
                        {
                            mCurThornSickItem = pData;
                            pItem.SelfMessionStatus = 1;
                            ShowOrHidePlate(true);
                            StartCoroutine(StartToolEventProcess(pItem, pData));
                        }
                    }
                    else if (pItem.SelfMessionStatus == 1)
                    {
                        if (pData != null && pData.selfItemType == PlayCheckItemType.Clinic_PlateCheck)
                        {
                            pItem.SelfMessionStatus = GameMessionStatus.LockedUsed;
                            StartCoroutine(StartToolEventProcess(pItem, pData));
                        }
                    }
                }
                break;
            // No lock here: every drag frame over a scar fades it a little in
            // ClearScarAndHurtProgress, using a longer segment from z -20 to 20.
            case GameItemId.Clinic_DrugSpray:
                topV = pItem.transform.TransformPoint(new Vector3(-50, 50, -20));
                bottomV = pItem.transform.TransformPoint(new Vector3(-50, 50, 20));
                Debug.DrawLine(topV, bottomV, Color.red);
                if (Physics.Linecast(topV, bottomV, out pHit))
                {
                    GameClinicSickItemData pData = pHit.transform.GetComponent<GameClinicSickItemData>();
                    if (pData != null && pData.selfItemType == PlayCheckItemType.Clinic_ScarCheck)
                    {
                        ClearScarAndHurtProgress(pItem, pData);
                    }
                }
                break;
            // The lens and its camera follow the tool on each drag frame, and the hit test runs
            // through the lens centre rather than through the tool itself.
            case GameItemId.Clinic_Magnifier:
                mMagnifierTrans.position = pItem.transform.TransformPoint(new Vector3(-50, 50, 0));
                SetMagnifierCameraTrans(mMagnifierTrans.position);
                topV = mMagnifierTrans.TransformPoint(new Vector3(0, 0, -20));
                bottomV = mMagnifierTrans.TransformPoint(new Vector3(0, 0, 20));
                if (Physics.Linecast(topV, bottomV, out pHit))
                {
                    GameClinicSickItemData pData = pHit.transform.GetComponent<GameClinicSickItemData>();
                    if (pData != null && pData.selfItemType == PlayCheckItemType.Clinic_MagnifierCheck)
                    {
                        pIsProgressing = true;
                        pItem.IsCollision = true;
                        mMagnifierCheckData = pData;
                        pItem.SelfMessionStatus = GameMessionStatus.LockedUsed;
                        StartCoroutine(MagnifierCheckProgress(pItem, pData));
                    }
                }
                break;
            // The machine and the bone panel clip follow the tool on each drag frame. A hit on the
            // splice hotspot stores it for XRayMessionCompleteEvent and starts the scan.
            case GameItemId.Clinic_XrayMachine:
                mXRayMachineTrans.position = pItem.transform.position;
                mXRayBonesPanel.clipOffset = new Vector2(mXRayMachineTrans.localPosition.x, mXRayMachineTrans.localPosition.y);
                topV = pItem.transform.TransformPoint(new Vector3(0, 0, -20));
                bottomV = pItem.transform.TransformPoint(new Vector3(0, 0, 20));
                if (Physics.Linecast(topV, bottomV, out pHit))
                {
                    GameClinicSickItemData pData = pHit.transform.GetComponent<GameClinicSickItemData>();
                    if (pData != null && pData.selfItemType == PlayCheckItemType.Clinic_SpliceCheck)
                    {
                        pIsProgressing = true;
                        pItem.IsCollision = true;
                        mXRayCheckData = pData;
                        pItem.SelfMessionStatus = GameMessionStatus.LockedUsed;
                        StartCoroutine(XRayCheckProgress(pItem, pData));
                    }
                }
                break;
        }
    }

    protected void OnItemDragDropRelease(GameUIDragDropItem pItem)
    {
        // None means play has ended, so nothing is restored.
        if (mPlayStatus == PlayStatus.None)
        {
            return;
        }
        // During a tool event the cleanup is postponed; pIsDragEnd tells StartToolEventProcess or
        // the popup close to do it later.
        if (pIsProgressing)
        {
            pIsDragEnd = true;
            return;
        }
        // An ordinary release undoes drag start: scale, collider, shield, depth and collision
        // flag, then ForceResume.
        AllowShowPrompt = true;
        pItem.transform.localScale = Vector3.one;
        pItem.GetComponent<Collider>().enabled = true;
        SetToolsShieldStatus(false);
        pItem.SelfChangeUIDepth.ChangeUIDepth(false);
        pItem.IsCollision = false;
        pItem.ForceResume();
        switch (pItem.mItemId)
        {
            case GameItemId.Clinic_Heartbeat:
                // The icon pops from 0.01 back to full size over 0.3 s only when its sprite was
                // blanked at drag start; if it already shows the stethoscope, nothing animates.
                if (pItem.SelfMessionStatus == 0 || pItem.SelfMessionStatus == GameMessionStatus.LockedUsed)
                {
                    bool isTween = pItem.SelfUISprite.spriteName != "puppy_clinic_btn_stethoscope";
                    pItem.SelfUISprite.spriteName = "puppy_clinic_btn_stethoscope";
                    pItem.childEffectObj.SetActive(false);
                    pItem.transform.localPosition = Vector3.zero;
                    if (isTween)
                    {
                        pItem.transform.localScale = Vector3.one * 0.01f;
                        iTween.ScaleTo(pItem.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                    }
                }
                break;
            case GameItemId.Clinic_Clips:
                // Status 1 means a thorn is still held: the thorn reappears with its collider on,
                // the clip icon resets to status 0 and the plate slides away, so the pickup must
                // be redone.
                if (pItem.SelfMessionStatus == 1)
                {
                    pItem.SelfUISprite.spriteName = "puppy_clinic_btn_clip";
                    mCurThornSickItem.gameObject.SetActive(true);
                    mCurThornSickItem.GetComponent<Collider>().enabled = true;
                    pItem.SelfMessionStatus = 0;
                    ShowOrHidePlate(false);
                }
                break;
            case GameItemId.Clinic_DrugSpray:
                // Tilts the spray back to -35 degrees about Z, stops its particles and clears the
                // looping spray sound.
                pItem.transform.localEulerAngles = -Vector3.forward * 35;
                pItem.SelfParticleSystem.Stop();
                PlayTargetEffectAudio(GameAudioClipType.Clinic_SprayWorkAudioClip, true, true);
                break;
            case GameItemId.Clinic_Magnifier:
                // Skipped while pIsNotResume is set, because closing the bug popup has already
                // restored the magnifier icon.
                if (pItem.SelfMessionStatus == 0 && !pIsNotResume)
                {
                    pItem.SelfUISprite.spriteName = "puppy_clinic_btn_magnifier";
                    pItem.transform.localPosition = Vector3.zero;
                    pItem.transform.localScale = Vector3.one * 0.01f;
                    iTween.ScaleTo(pItem.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                    mMagnifierTrans.localPosition = new Vector3(1000, 1000, 0);
                    mMagnifierTrans.gameObject.SetActive(false);
                    mMagnifierCameraTrans.localPosition = new Vector3(1000, 1000, 0);
                    mMagnifierCameraTrans.gameObject.SetActive(false);
                }
                break;
            case GameItemId.Clinic_XrayMachine:
                // Same rule as the magnifier: the restore is skipped when the splice popup close
                // has already done it. Otherwise the machine is parked and the bone panel clip
                // moved away.
                if (pItem.SelfMessionStatus == 0 && !pIsNotResume)
                {
                    pItem.SelfUISprite.spriteName = "puppy_clinic_btn_xray";
                    pItem.transform.localPosition = Vector3.zero;
                    pItem.transform.localScale = Vector3.one * 0.01f;
                    iTween.ScaleTo(pItem.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                    mXRayMachineTrans.localPosition = new Vector3(1000, 1000, 0);
                    mXRayMachineTrans.gameObject.SetActive(false);
                    mXRayBonesPanel.clipOffset = new Vector2(1000, 1000);
                    PlayTargetEffectAudio(GameAudioClipType.Clinic_XRayMoveAudioClip, true, true);
                }
                break;
        }
    }
    GameObject InstantiateItemObj(GameObject pObj)
    {
        GameObject pReturnObj = GameObject.Instantiate(pObj) as GameObject;
        pReturnObj.transform.localPosition = TallenorGlobalDefs.GetWorldPos(mMainCamera, UICamera.currentTouch.pos, 0);
        return pReturnObj;
    }

    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
    {
        // No button works once play has ended.
        if (mPlayStatus == PlayStatus.None)
        {
            return false;
        }
        bool pResult = true;
        switch (pButton.ButtonId)
        {
            // These two buttons slide the toolbar up to local y 768 or back to its resting
            // position.
            case GameButtonId.Common_Effect:
                SlideToolBarArraw(true);
                break;
            case GameButtonId.Common_Scene_Down:
                SlideToolBarArraw(false);
                break;
            case GameButtonId.Main_Start:
                StartCoroutine(HidePrompt());
                AllowShowPrompt = false;
                mClinicListData.ShowOrHideCureList(true);
                break;
            case GameButtonId.Common_Close:
                // The prompt comes back on close only while the status value is below 100; at 100,
                // StartEndGameProgress is waiting for the list to close.
                if (mCurStatusValue < 100)
                {
                    AllowShowPrompt = true;
                }
                mClinicListData.ShowOrHideCureList(false);
                break;
            case GameButtonId.Map_PaintGame:
                // Logs a click event, remembers the clinic as the scene to return to from
                // painting, then switches scenes and ends play.
                Dictionary<string, object> pEvent = new Dictionary<string, object>();
                pEvent.Add("Click", "Click");
                TallenorAdRewardController.SharedController.ActivitiesNumberCount("Clinic_Click_Painting", pEvent);
                GameData.SharedData.targetSceneIdToPainting = GameSceneId.Clinic;
                GameMainController.SharedController.WillSwitchNextScene(GameSceneId.PaintGame);
                PlayEnd();
                break;
            default:
                pResult = false;
                break;

        }
        // Buttons not handled above fall through to the base handler.
        if (!pResult)
        {
            pResult = base.ProcessButtonClick(pButton);
        }
        return pResult;
    }
    protected override bool AllowUITouch
    {
        get
        {
            // Adds a Play-status check in front of the base rules, so touch stays off before
            // PlayStart, after PlayEnd and once the end sequence sets None.
            if (mPlayStatus != PlayStatus.Play)
            {
                return false;
            }
            return base.AllowUITouch;
        }
    }
    protected virtual void OnSpriteButtonDragStart(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (!AllowUITouch)
        {
            return;
        }

        Vector2 pPos = UICamera.currentTouch.pos;

    }
    protected virtual void OnSpriteButtonDrag(GameObject[] pObjs, Dictionary<GameObject, string[]> pAnis)
    {
        if (!AllowUITouch)
        {
            return;
        }
        int pId = 0;
    }
    protected virtual void OnSpriteButtonDragEnd(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
    {
        if (!AllowUITouch)
        {
            return;
        }
    }


    public void SetToolsShieldStatus(bool pIsActive)
    {
        // The shield collider and the check-list button collider are kept in opposite states:
        // while a tool is dragged or a popup is open, the shield is on and the list cannot be
        // opened.
        mClinicToolsShieldObj.GetComponent<Collider>().enabled = pIsActive;
        mCheckListButton.GetComponent<Collider>().enabled = !pIsActive;
    }


    #region 添加的功能点
    public void ShowOrHidePlate(bool pIsSHow, GameObject pChildObj = null)
    {
        // Shown, the plate slides to local (150, 190) with an overshoot; hidden, it slides to
        // (-150, 190); both take 0.3 s. A given child object, such as a dropped thorn, is sent to
        // the hidden position along with it.
        Vector3 targetPos = pIsSHow ? new Vector3(150, 190, 0) : new Vector3(-150, 190, 0);
        iTween.EaseType type = pIsSHow ? iTween.EaseType.easeOutBack : iTween.EaseType.easeInBack;
        iTween.MoveTo(mClinicPlateObj, iTween.Hash("position", targetPos, "islocal", true, "time", 0.3f, "easetype", type));
        if (pChildObj != null)
        {
            iTween.MoveTo(pChildObj, iTween.Hash("position", new Vector3(-150, 190, 0), "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
        }
    }
    Vector3 GetUIToScreenPos(Camera pCamera, Vector3 pPos)
    {
        return pCamera.WorldToScreenPoint(pPos);
    }
    /// <summary>
    /// Finishes one tool step for the hotspot type. Most cases animate the tool, send it back to
    /// its slot, play a big completion particle, then add to totalMessionCompleteNum and one part
    /// counter before SingleMessionCompleteEvent. The code after the switch handles a deferred
    /// release and decides what comes next.
    /// </summary>
    IEnumerator StartToolEventProcess(GameUIDragDropItem pToolItem, GameClinicSickItemData pItemData)
    {
        StartCoroutine(HidePrompt());
        AllowShowPrompt = false;
        if (pToolItem.SelfToolTipController != null && pToolItem.SelfToolTipController.enabled)
        {
            pToolItem.SelfToolTipController.ShowOrStopTips(false);
        }
        // First-part missions are syringes, heartbeat, medicine and magnifier; second-part
        // missions are thermometer, clips, spray and X-ray. That is four each, eight in total.
        switch (pItemData.selfItemType)
        {
            case PlayCheckItemType.Clinic_ThermometerCheck:
                pItemData.GetComponent<Collider>().enabled = false;
                iTween.MoveTo(pToolItem.gameObject, iTween.Hash("position", pItemData.transform.TransformPoint(new Vector3(50, -50, 0)), "time", 0.2f));
                yield return new WaitForSeconds(0.2f);
                // The slider fills at 0.35 per second up to a random reading in [0.75, 1]; going
                // from 0 to 0.9, for example, takes about 2.6 s. The clamp keeps the last frame
                // from overshooting the target.
                float pTargetValue = Random.Range(0.75f, 1f);
                while (pToolItem.SelfUISlider.value < pTargetValue)
                {
                    pToolItem.SelfUISlider.value += Time.deltaTime * 0.35f;
                    pToolItem.SelfUISlider.value = Mathf.Clamp(pToolItem.SelfUISlider.value, 0, pTargetValue);
                    yield return new WaitForEndOfFrame();
                }
                pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);
                pToolItem.transform.localScale = Vector3.one;
                iTween.MoveTo(pToolItem.gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.4f));
                yield return new WaitForSeconds(0.4f);
                pToolItem.SelfUIPlayTween.Play(true);
                PlayMessionCompleteParticleEffect(1, pToolItem.transform.position);
                // pIsProgressing clears before the final 0.4 s wait, so input reopens while the
                // counters are still unchanged.
                pIsProgressing = false;
                yield return new WaitForSeconds(0.4f);
                totalMessionCompleteNum += 1;
                secondPartMessionCompleteNum += 1;
                SingleMessionCompleteEvent(pToolItem);
                break;
            case PlayCheckItemType.Clinic_SyringesCheck:
                pItemData.GetComponent<Collider>().enabled = false;
                iTween.MoveTo(pToolItem.gameObject, iTween.Hash("position", pItemData.transform.TransformPoint(new Vector3(50, 50, 0)), "time", 0.2f));
                yield return new WaitForSeconds(0.2f);
                mCharacterAnimPlayerController.PlayCharacterAnimsQueue(GameCharacterAnimType.Clinic_pain_0, GameCharacterAnimType.Clinic_idle, true, AnimListPlayMode.RandomList);
                PlayTargetEffectAudio(GameAudioClipType.Clinic_SyringWorkAudioClip);
                // The slider drains at 0.35 per second down to 0.1, about 2.6 s from a full 1. The
                // clamp floor of 0.1 is what ends the loop.
                while (pToolItem.SelfUISlider.value > 0.1f)
                {
                    pToolItem.SelfUISlider.value -= Time.deltaTime * 0.35f;
                    pToolItem.SelfUISlider.value = Mathf.Clamp(pToolItem.SelfUISlider.value, 0.1f, 1f);
                    yield return new WaitForEndOfFrame();
                }
                pToolItem.transform.localScale = Vector3.one;
                iTween.MoveTo(pToolItem.gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.4f));
                yield return new WaitForSeconds(0.4f);
                pToolItem.SelfUIPlayTween.Play(true);
                PlayMessionCompleteParticleEffect(1, pToolItem.transform.position);
                pIsProgressing = false;
                yield return new WaitForSeconds(0.4f);
                totalMessionCompleteNum += 1;
                firtPartMessionCompleteNum += 1;
                SingleMessionCompleteEvent(pToolItem);
                break;
            case PlayCheckItemType.Clinic_HeartBeatCheck:
                pItemData.GetComponent<Collider>().enabled = false;
                iTween.MoveTo(pToolItem.gameObject, iTween.Hash("position", pItemData.transform.TransformPoint(new Vector3(0, -50, 0)), "time", 0.2f));
                yield return new WaitForSeconds(0.2f);
                // Waits for the tool's own effect coroutine to finish before the stethoscope is
                // returned.
                yield return StartCoroutine(pToolItem.SelfPlayToolEffect.PlayToolEffect(pToolItem.mItemId));
                pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);
                pToolItem.transform.localScale = Vector3.one;
                pToolItem.SelfUISprite.spriteName = "puppy_clinic_btn_stethoscope";
                pToolItem.childEffectObj.SetActive(false);
                pToolItem.transform.localPosition = Vector3.zero;
                // ScaleFrom grows the icon from 0.01 up to its current scale of one over 0.3 s.
                iTween.ScaleFrom(pToolItem.gameObject, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
                yield return new WaitForSeconds(0.3f);
                pToolItem.SelfUIPlayTween.Play(true);
                PlayMessionCompleteParticleEffect(1, pToolItem.transform.position);
                pIsProgressing = false;
                yield return new WaitForSeconds(0.4f);
                totalMessionCompleteNum += 1;
                firtPartMessionCompleteNum += 1;
                SingleMessionCompleteEvent(pToolItem);
                break;
            case PlayCheckItemType.Clinic_MedicineCheck:
                iTween.MoveTo(pToolItem.gameObject, iTween.Hash("position", pItemData.transform.position, "time", 0.2f));
                yield return new WaitForSeconds(0.2f);
                mCharacterAnimPlayerController.PlayCharacterAnimsQueue(GameCharacterAnimType.Clinic_EatMedicine, GameCharacterAnimType.Clinic_idle, true, AnimListPlayMode.RandomList);
                // The pill vanishes: its sprite turns transparent, the item is moved to its slot
                // only to record that world position for the particle, then parked at local y 1000
                // while the eat animation plays for 1.9 s.
                pToolItem.SelfUISprite.color = Color.clear;
                yield return new WaitForSeconds(0.1f);
                pToolItem.transform.localPosition = Vector3.zero;
                Vector3 pRecordPos = pToolItem.transform.position;
                pToolItem.transform.localPosition = Vector3.up * 1000;
                yield return new WaitForSeconds(1.9f);
                medicineCompleteNum++;
                pIsProgressing = false;
                // Only a count of exactly 1 completes the medicine mission.
                if (medicineCompleteNum == 1)
                {
                    pToolItem.SelfUIPlayTween.Play(true);
                    PlayMessionCompleteParticleEffect(1, pRecordPos);
                    yield return new WaitForSeconds(0.4f);
                    totalMessionCompleteNum += 1;
                    firtPartMessionCompleteNum += 1;
                    SingleMessionCompleteEvent(pToolItem);
                }
                break;
            case PlayCheckItemType.Clinic_ThornCheck:
                // Thorn stage: the clip icon switches to a sprite chosen by the thorn's
                // targetSpriteIndex; index 2 gives "puppy_clinic_btn_clip_02". The thorn hides
                // until it is dropped on the plate or put back by a release.
                mCharacterAnimPlayerController.PlayCharacterAnimsQueue(GameCharacterAnimType.Clinic_pain_1, GameCharacterAnimType.Clinic_idle, true, AnimListPlayMode.RandomList);
                PlayTargetEffectAudio(GameAudioClipType.Clinic_ClipThornAudioClip);
                pToolItem.SelfUISprite.spriteName = "puppy_clinic_btn_clip_0" + mCurThornSickItem.targetSpriteIndex;
                mCurThornSickItem.GetComponent<Collider>().enabled = false;
                mCurThornSickItem.gameObject.SetActive(false);
                break;
            case PlayCheckItemType.Clinic_PlateCheck:

                pToolItem.SelfUISprite.spriteName = "puppy_clinic_btn_clip";
                pToolItem.SelfMessionStatus = 0;
                PlayTargetEffectAudio(GameAudioClipType.Clinic_ThornDropAudioClip);
                // The dropped thorn is reparented next to the plate, placed on it and slid out
                // together with it; isNeedResetPosition is cleared first.
                mCurThornSickItem.isNeedResetPosition = false;
                mCurThornSickItem.gameObject.SetActive(true);
                mCurThornSickItem.transform.parent = mClinicPlateObj.transform.parent;
                mCurThornSickItem.transform.position = mClinicPlateObj.transform.position;
                ShowOrHidePlate(false, mCurThornSickItem.gameObject);
                clipCompleteNum++;
                // The third dropped thorn finishes the clip mission. Until then the switch falls
                // through to the tail with no counter change.
                if (clipCompleteNum == 3)
                {
                    pIsProgressing = true;
                    pToolItem.IsCollision = true;
                    pToolItem.transform.localScale = Vector3.one;
                    iTween.MoveTo(pToolItem.gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.4f));
                    yield return new WaitForSeconds(0.4f);
                    pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);
                    pToolItem.SelfUIPlayTween.Play(true);
                    PlayMessionCompleteParticleEffect(1, pToolItem.transform.position);
                    yield return new WaitForSeconds(0.4f);
                    totalMessionCompleteNum++;
                    secondPartMessionCompleteNum++;
                    pIsProgressing = false;
                    SingleMessionCompleteEvent(pToolItem);
                }
                break;
            case PlayCheckItemType.Clinic_ScarCheck:
                // Reached only once the third scar is gone; it stops the spray and returns it, as
                // a release would.
                pIsProgressing = true;
                pToolItem.IsCollision = true;
                pToolItem.SelfParticleSystem.Stop();
                pToolItem.transform.localScale = Vector3.one;
                pToolItem.transform.localEulerAngles = -Vector3.forward * 35;
                pIsProgressing = true;
                PlayTargetEffectAudio(GameAudioClipType.Clinic_SprayWorkAudioClip, true, true);
                iTween.MoveTo(pToolItem.gameObject, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.4f));
                yield return new WaitForSeconds(0.4f);
                pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);
                pToolItem.SelfUIPlayTween.Play(true);
                PlayMessionCompleteParticleEffect(1, pToolItem.transform.position);
                yield return new WaitForSeconds(0.4f);
                pIsProgressing = false;
                totalMessionCompleteNum += 1;
                secondPartMessionCompleteNum += 1;
                SingleMessionCompleteEvent(pToolItem);
                break;
            case PlayCheckItemType.Clinic_MagnifierCheck:
                // Reached after the fifth kill. Closing the popup restores the magnifier icon, so
                // only the completion tween and the counters remain here.
                ShowOrHideKillBugGameObj(false);
                pIsProgressing = true;
                yield return new WaitForSeconds(0.4f);
                pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);
                pToolItem.SelfUIPlayTween.Play(true);
                PlayMessionCompleteParticleEffect(1, pToolItem.transform.position);
                yield return new WaitForSeconds(0.4f);
                pIsProgressing = false;
                totalMessionCompleteNum += 1;
                firtPartMessionCompleteNum += 1;
                SingleMessionCompleteEvent(pToolItem);
                break;
            case PlayCheckItemType.Clinic_SpliceCheck:
                // Reached through XRayMessionCompleteEvent; closing the splice game restores the
                // X-ray icon.
                ShowOrHideSpliceBoneGame(false);
                pIsProgressing = true;
                yield return new WaitForSeconds(0.3f);
                pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);
                pToolItem.SelfUIPlayTween.Play(true);
                PlayMessionCompleteParticleEffect(1, pToolItem.transform.position);
                yield return new WaitForSeconds(0.4f);
                pIsProgressing = false;
                totalMessionCompleteNum += 1;
                secondPartMessionCompleteNum += 1;
                SingleMessionCompleteEvent(pToolItem);
                break;

        }
        // The release happened during the event, so its skipped cleanup runs now.
        if (pIsDragEnd)
        {
            pToolItem.transform.localScale = Vector3.one;
            pToolItem.GetComponent<Collider>().enabled = true;
            SetToolsShieldStatus(false);
            pToolItem.SelfChangeUIDepth.ChangeUIDepth(false);
            pToolItem.IsCollision = false;
            pToolItem.ForceResume();
        }
        if (totalMessionCompleteNum == 8)//达到游戏结束条件
        {
            StartCoroutine(HidePrompt());
            AllowShowPrompt = false;
            StartCoroutine(StartEndGameProgress());
            yield break;
        }
        // Prompts resume, then the toolbar moves. Once all four first-part tools are done it
        // slides up, and only while that count is not 4 do four second-part completions slide it
        // down. If the second part finishes first, each later completion slides the bar down,
        // until the total reaches 8 and the end sequence runs instead.
        AllowShowPrompt = true;
        if (firtPartMessionCompleteNum == 4)//上方物品全部被使用完毕
        {
            SlideToolBarArraw(true);
            yield break;
        }
        if (secondPartMessionCompleteNum == 4)//下方物品全部被使用完毕
        {
            SlideToolBarArraw(false);
            yield break;
        }
    }
    void SingleMessionCompleteEvent(GameUIDragDropItem pItem)
    {
        // Shared reward step: finish particle and sound, stars through PlayStar (started by name),
        // tip disabled, happy animation, check-list progress set to completed divided by 8 (3 done
        // gives 0.375), the step ticked, and IsCompleted set so GetGameUIDragDropItems leaves the
        // tool out.
        mFinishedParitlce.Play();
        PlayTargetEffectAudio(GameAudioClipType.Shower_StarsAudio);
        StartCoroutine("PlayStar", pItem.mItemId);
        if (pItem.SelfToolTipController != null)
        {
            pItem.SelfToolTipController.enabled = false;
        }
        mCharacterAnimPlayerController.PlayCharacterAnimsQueue(GameCharacterAnimType.Clinic_Happy_1, GameCharacterAnimType.Clinic_idle, true, AnimListPlayMode.RandomList);
        float pProgressValue = (float)totalMessionCompleteNum / 8;
        mClinicListData.SetCureProgressValue(pProgressValue);
        mClinicListData.ActiveCureStepFinishedObj(pItem);
        mCheckListButton.GetComponent<Animation>().Play();
        pItem.IsCompleted = true;
    }
    IEnumerator MagnifierCheckProgress(GameUIDragDropItem pToolItem, GameClinicSickItemData pItemData)
    {
        // Scan phase of the magnifier. The tool moves onto the hotspot and a highlight blinks four
        // times (0.28 s each, about 1.1 s). The bug popup then opens and the lens and its camera
        // are parked and hidden. pIsProgressing clears here, but the tool stays LockedUsed until
        // DeActiveKillBugsGameParent.
        pItemData.GetComponent<Collider>().enabled = false;
        iTween.MoveTo(pToolItem.gameObject, iTween.Hash("position", pItemData.transform.position, "time", 0.2f));
        yield return new WaitForSeconds(0.2f);
        UISprite pLightSprite = GameObject.Find("Sprite_findBug").GetComponent<UISprite>();
        pLightSprite.transform.position = pItemData.transform.position;
        int pFlashNum = 0;
        while (pFlashNum < 4)
        {
            PlayTargetEffectAudio(GameAudioClipType.Clinic_XRayTipAudioClip, false, false);
            pLightSprite.alpha = 1;
            yield return new WaitForSeconds(0.14f);
            pLightSprite.alpha = 0;
            yield return new WaitForSeconds(0.14f);
            pFlashNum++;
        }
        ShowOrHideKillBugGameObj(true);
        yield return new WaitForEndOfFrame();
        mMagnifierTrans.localPosition = new Vector3(1000, 1000, 0);
        mMagnifierTrans.gameObject.SetActive(false);
        mMagnifierCameraTrans.localPosition = new Vector3(1000, 1000, 0);
        mMagnifierCameraTrans.gameObject.SetActive(false);
        pIsProgressing = false;
    }
    void SetMagnifierCameraTrans(Vector3 targetPos)
    {
        // Maps a UI-space point into the 3D scene. The UI camera gives its screen position, and
        // the main camera's ray through that pixel sets the magnifier camera's facing. That screen
        // depth plus 1.3 becomes the distance in front of the main camera where the magnifier
        // camera is placed.
        Vector3 pScreenPos = mUICamera.WorldToScreenPoint(targetPos);
        Ray pRay = mMainCamera.ScreenPointToRay(pScreenPos);
        mMagnifierCameraTrans.forward = pRay.direction;
        pScreenPos += new Vector3(0, 0, 1.3f);
        mMagnifierCameraTrans.position = mMainCamera.ScreenToWorldPoint(pScreenPos);
    }
    public void MagnifierKillBugsProgress(GameObject pObj)
    {
        // Called once per kill; the bug's collider is disabled so it cannot count twice. The fifth
        // kill starts the magnifier mission with the item and hotspot stored when the scan hit.
        PlayTargetEffectAudio(GameAudioClipType.Clinic_KillBugsAudioClip);
        pObj.GetComponent<Collider>().enabled = false;
        magnifierCompleteNum++;
        if (magnifierCompleteNum == 5)
        {
            StartCoroutine(StartToolEventProcess(mMagnifierItem, mMagnifierCheckData));
        }
    }
    public void ShowOrHideKillBugGameObj(bool pIsShow)
    {
        // Opening raises the shield, hides prompts and pops the popup up from 0.01 scale. Closing
        // restores the magnifier icon at once, shrinks the popup over 0.3 s and schedules
        // DeActiveKillBugsGameParent after the same 0.3 s, so deactivation waits for the shrink.
        // pIsNotResume keeps a release in that window from restoring the tool again.
        if (pIsShow)
        {
            IsShowPop = true;
            StartCoroutine(HidePrompt());
            AllowShowPrompt = false;
            SetToolsShieldStatus(true);
            mMagnifierPlateParentObj.SetActive(true);
            mMagnifierPlateParentObj.transform.localScale = Vector3.one * 0.01f;
            iTween.ScaleTo(mMagnifierPlateParentObj, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            mMagnifierItem.SelfUISprite.spriteName = "puppy_clinic_btn_magnifier";
            mMagnifierItem.transform.localPosition = Vector3.zero;
            mMagnifierItem.transform.localScale = Vector3.one * 0.01f;
            iTween.ScaleTo(mMagnifierItem.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            iTween.ScaleTo(mMagnifierPlateParentObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
            pIsNotResume = true;
            Invoke("DeActiveKillBugsGameParent", 0.3f);
        }
    }
    void DeActiveKillBugsGameParent()
    {
        // If the finger lifted during the event, the shield drops here. The magnifier returns to
        // status 0 either way; with five kills the hotspot is hidden, otherwise its collider is
        // re-enabled so the scan can be repeated.
        if (pIsDragEnd)
        {
            SetToolsShieldStatus(false);
            pIsNotResume = false;
        }
        IsShowPop = false;
        AllowShowPrompt = true;
        mMagnifierPlateParentObj.SetActive(false);
        mMagnifierItem.SelfMessionStatus = 0;
        mMagnifierItem.ForceResume();
        if (magnifierCompleteNum == 5)
        {
            mMagnifierCheckData.gameObject.SetActive(false);
        }
        else
        {
            mMagnifierCheckData.GetComponent<Collider>().enabled = true;
        }
    }

    IEnumerator XRayCheckProgress(GameUIDragDropItem pToolItem, GameClinicSickItemData pItemData)
    {
        // Scan phase of the X-ray. The move sound is cleared, the tool moves onto the hotspot, and
        // the light sprite alternates between two frames four times (0.2 s each, 0.8 s total). The
        // splice game then opens, the machine is parked and the bone panel clip is moved away.
        pItemData.GetComponent<Collider>().enabled = false;
        PlayTargetEffectAudio(GameAudioClipType.Clinic_XRayMoveAudioClip, true, true);
        iTween.MoveTo(pToolItem.gameObject, iTween.Hash("position", pItemData.transform.position, "time", 0.2f));
        yield return new WaitForSeconds(0.2f);
        UISprite pLightSprite = GameObject.Find("Sprite_ light").GetComponent<UISprite>();
        int pFlashNum = 0;
        while (pFlashNum < 4)
        {
            PlayTargetEffectAudio(GameAudioClipType.Clinic_XRayTipAudioClip, false, false);
            pLightSprite.spriteName = "puppy_clinic_btn_xray_03";
            yield return new WaitForSeconds(0.1f);
            pLightSprite.spriteName = "puppy_clinic_btn_xray_02";
            yield return new WaitForSeconds(0.1f);
            pFlashNum++;
        }
        ShowOrHideSpliceBoneGame(true);
        yield return new WaitForEndOfFrame();

        mXRayMachineTrans.localPosition = new Vector3(1000, 1000, 0);
        mXRayMachineTrans.gameObject.SetActive(false);
        mXRayBonesPanel.clipOffset = new Vector2(1000, 1000);
        pIsProgressing = false;
    }
    public void XRayMessionCompleteEvent()
    {
        // Starts the X-ray mission with the item and hotspot stored when the scan hit.
        StartCoroutine(StartToolEventProcess(mXRayMachineItem, mXRayCheckData));
    }
    public void ShowOrHideSpliceBoneGame(bool pIsShow)
    {
        // Same open and close pattern as ShowOrHideKillBugGameObj, applied to the splice-bone game
        // and the X-ray tool.
        if (pIsShow)
        {
            IsShowPop = true;
            StartCoroutine(HidePrompt());
            AllowShowPrompt = false;
            SetToolsShieldStatus(true);
            mSpliceBoneGameParentObj.SetActive(true);
            mSpliceBoneGameParentObj.transform.localScale = Vector3.one * 0.01f;
            iTween.ScaleTo(mSpliceBoneGameParentObj, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            mXRayMachineItem.SelfUISprite.spriteName = "puppy_clinic_btn_xray";
            mXRayMachineItem.transform.localPosition = Vector3.zero;
            mXRayMachineItem.transform.localScale = Vector3.one * 0.01f;
            iTween.ScaleTo(mXRayMachineItem.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.3f, "easetype", iTween.EaseType.easeOutBack));
            iTween.ScaleTo(mSpliceBoneGameParentObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.3f, "easetype", iTween.EaseType.easeInBack));
            pIsNotResume = true;
            Invoke("DeActiveSpliceGameParent", 0.3f);
        }
    }
    void DeActiveSpliceGameParent()
    {
        // Mirrors DeActiveKillBugsGameParent. Completion is read from xRayCompleteCompleteNum
        // reaching 3, a public count that nothing in this class increments.
        if (pIsDragEnd)
        {
            pIsNotResume = false;
            SetToolsShieldStatus(false);
        }
        IsShowPop = false;
        AllowShowPrompt = true;
        mSpliceBoneGameParentObj.SetActive(false);
        mXRayMachineItem.SelfMessionStatus = 0;
        mXRayMachineItem.ForceResume();
        if (xRayCompleteCompleteNum == 3)
        {
            mXRayCheckData.gameObject.SetActive(false);
        }
        else
        {
            mXRayCheckData.GetComponent<Collider>().enabled = true;
        }
    }

    void ClearScarAndHurtProgress(GameUIDragDropItem pToolItem, GameClinicSickItemData pItemData)
    {
        // Runs on every drag frame over a scar. Alpha drops by 0.8 per second and is clamped at
        // 0.19 so it can cross the 0.2 threshold; starting from 1.0 that is about one second of
        // spraying. The pain animation replays at most every 0.833 s. Below 0.2 the scar hides and
        // is counted, and at three the spray mission starts with the last scar as its hotspot.
        pToolItem.SelfToolTipController.ShowOrStopTips(false);
        float pCurAlpha = pItemData.selfChildUISprite.alpha;
        pCurAlpha -= 0.8f * Time.deltaTime;
        pCurAlpha = Mathf.Clamp(pCurAlpha, 0.19f, 1);
        pItemData.selfChildUISprite.alpha = pCurAlpha;
        if (pPlaySprayAudiocDuration < Time.time)
        {
            mCharacterAnimPlayerController.PlayCharacterAnimsQueue(GameCharacterAnimType.Clinic_pain_1, GameCharacterAnimType.Clinic_idle, true, AnimListPlayMode.RandomList);
            pPlaySprayAudiocDuration = Time.time + 0.833f;
        }
        if (pCurAlpha < 0.2f)
        {
            pItemData.gameObject.SetActive(false);
            sprayCompleteNum++;
            PlayTargetEffectAudio(GameAudioClipType.Clinic_SingleEffectAudioClip);
            PlayMessionCompleteParticleEffect(0, pItemData.transform.position);
        }
        if (sprayCompleteNum == 3)
        {
            StartCoroutine(StartToolEventProcess(pToolItem, pItemData));
        }
    }

    /// <summary>
    /// True while the toolbar sits at its resting position; SlideToolBarArraw stores the opposite
    /// of its argument here.
    /// </summary>
    bool IsUpState
    {
        get;
        set;
    }
    public void SlideToolBarArraw(bool pIsUp)
    {
        // True moves the toolbar to local y 768 and false moves it back to zero, both over 0.4 s;
        // MoveToButton returns that same 0.4 as its wait.
        IsUpState = !pIsUp;
        if (pIsUp)
        {
            iTween.MoveTo(mClinicToolsParentObj, iTween.Hash("position", Vector3.up * 768, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
        }
        else
        {
            iTween.MoveTo(mClinicToolsParentObj, iTween.Hash("position", Vector3.zero, "islocal", true, "time", 0.4f, "easetype", iTween.EaseType.easeOutBack));
        }

    }
    public void PlayMessionCompleteParticleEffect(int pGroupIndex, Vector3 pTargetPosition)
    {
        // Group 0 is the small pool (silent), group 1 the big pool with the single-complete sound,
        // group 2 the splice pool with the effect sound. Each cursor wraps to 0 when it equals the
        // pool length, before use, so a pool of three plays 0, 1, 2, 0 and so on. Any other group
        // value does nothing.
        switch (pGroupIndex)
        {
            case 0:
                if (mSmallIndex == mSmallParticles.Length)
                {
                    mSmallIndex = 0;
                }
                mSmallParticles[mSmallIndex].transform.position = pTargetPosition;
                mSmallParticles[mSmallIndex].Play();
                mSmallIndex++;
                break;
            case 1:
                if (mBigIndex == mBigParticles.Length)
                {
                    mBigIndex = 0;
                }
                PlayTargetEffectAudio(GameAudioClipType.Clinic_SingleCompleteAudioClip);
                mBigParticles[mBigIndex].transform.position = pTargetPosition;
                mBigParticles[mBigIndex].Play();
                mBigIndex++;
                break;
            case 2:
                if (mSpliceIndex == mSpliceBoneParticles.Length)
                {
                    mSpliceIndex = 0;
                }
                PlayTargetEffectAudio(GameAudioClipType.Clinic_SingleEffectAudioClip);
                mSpliceBoneParticles[mSpliceIndex].transform.position = pTargetPosition;
                mSpliceBoneParticles[mSpliceIndex].Play();
                mSpliceIndex++;
                break;
        }
    }
    #endregion
    #endregion
    #region 关键变量

    /// <summary>
    /// The total reaches 8 to end the game, and each part counter reaches 4 to slide the toolbar.
    /// The per-tool counts follow multi-step tools: medicine completes at 1, clips at 3 thorns,
    /// spray at 3 scars and the magnifier at 5 kills.
    /// </summary>
    int totalMessionCompleteNum { get; set; }
    int thermometerCompleteNum { get; set; }
    int syringedCompleteNum { get; set; }
    int echometerCompleteNum { get; set; }
    int medicineCompleteNum { get; set; }

    int firtPartMessionCompleteNum { get; set; }
    int clipCompleteNum { get; set; }
    int sprayCompleteNum { get; set; }
    int magnifierCompleteNum { get; set; }
    public int xRayCompleteCompleteNum { get; set; }
    int secondPartMessionCompleteNum { get; set; }

    /// <summary>
    /// Thorn currently held by the clips; set on pickup and used to put it back on release or drop
    /// it on the plate.
    /// </summary>
    GameClinicSickItemData mCurThornSickItem { get; set; }
    public int[] ThornRandomType { get; set; }
    #endregion
    #region 结束过程中内容

    IEnumerator StartEndGameProgress()
    {
        // The happy animation plays while the puppy turns to face forward over 1 s, then the idle
        // loop starts. The coroutine waits until the status value reaches 100 and the check list
        // is closed. Only then does play status go to None, so fireworks, the gift effect, the
        // completion log, one added gift and the switch to the map all follow with input already
        // off.
        mCharacterAnimPlayerController.PlayCharacterAnim(GameCharacterAnimType.Clinic_Happy_2, WrapMode.Once);
        iTween.RotateTo(mCharacterAnimPlayerController.gameObject, iTween.Hash("rotation", Vector3.zero, "islocal", true, "time", 1.0f));
        yield return new WaitForSeconds(1);
        mCharacterAnimPlayerController.PlayCharacterAnimLoop(GameCharacterAnimType.Common_Idle);
        while (mCurStatusValue < 100)
        {
            yield return new WaitForEndOfFrame();
        }
        while (mClinicListData.IsCheckListShow)
        {
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(HidePrompt());
        AllowShowPrompt = false;
        mPlayStatus = PlayStatus.None;
        GameObject pGiftParentObj = GameObject.Find("Panel_Center_gift");
        GameObject pFireWorkObj = TallenorGlobalDefs.AddChild(pGiftParentObj, null, mFireWorkPrefab);
        pFireWorkObj.transform.localPosition = Vector3.up * 100;
        PlayTargetEffectAudio(GameAudioClipType.FireWork_Audio);
        yield return new WaitForSeconds(2);
        GameObject giftEffectObj = TallenorGlobalDefs.AddChild(pGiftParentObj, null, mGetGiftPrefab);
        giftEffectObj.transform.localPosition = Vector3.zero;
        giftEffectObj.GetComponent<GameGiftEffect>().UiCategoryButtonTrans = GameObject.Find("UI - Sprite Button (Id) - Map").transform;
        PlayTargetEffectAudio(GameAudioClipType.common_GetGiftAudio);
        yield return new WaitForSeconds(1);
        PlayTargetEffectAudio(GameAudioClipType.common_GiftEffectAudio);
        GameGiftEffect giftEffect = giftEffectObj.GetComponent<GameGiftEffect>();
        while (!giftEffect.IsGiftEffectHide)
        {
            yield return new WaitForEndOfFrame();
        }
        Dictionary<string, object> pCompletedEvent = new Dictionary<string, object>();
        pCompletedEvent.Add("Completed", "Completed");
        TallenorAdRewardController.SharedController.ActivitiesNumberCount(mData.mSceneName[mGameMainController.CurSceneId] + "_Completed", pCompletedEvent);
        mData.GiftAdd(1);
        EnterGameScene(GameSceneId.Map);

    }

    /// <summary>
    /// Declared with new, so calls through a base-class reference still reach the base version.
    /// Nothing plays when music is off or the clip type maps to an empty path. Looping clips go on
    /// this object's AudioSource, which is added on demand, and pIsStop only clears that source's
    /// clip before returning. One-shots go through NGUITools.PlaySound, and every call loads its
    /// clip from Resources again.
    /// </summary>
    new public void PlayTargetEffectAudio(GameAudioClipType pTargetType, bool pIsLoop = false, bool pIsStop = false)
    {
        if (!mGameMainController.MusicIsOn)
        {
            return;
        }
        string pPathString = mData.GameSceneAudioClipData(pTargetType);
        if (pPathString == string.Empty)
        {
            return;
        }
        if (GetComponent<AudioSource>() == null)
        {
            gameObject.AddComponent<AudioSource>();
        }
        if (pIsStop)
        {
            GetComponent<AudioSource>().clip = null;
            return;
        }
        AudioClip targetClip = Resources.Load(pPathString, typeof(AudioClip)) as AudioClip;
        if (targetClip == null)
        {
            return;
        }
        if (pIsLoop)
        {
            GetComponent<AudioSource>().loop = true;
            GetComponent<AudioSource>().clip = targetClip;
            GetComponent<AudioSource>().Play();
        }
        else
        {
            NGUITools.PlaySound(targetClip);
        }
    }
    #endregion

    #region 播放动画相关
    IEnumerator playItemsAni(GameItemAniData[] pItemAniDatas)
    {
        mPlayStatus = PlayStatus.PlayingAni;
        if (pItemAniDatas == null)
        {
            Debug.LogError("ItemAniDatas is null, please checkout it!!!");
        }
        bool isWaitItemMoveToPos = false;
        foreach (GameItemAniData itemAniData in pItemAniDatas)
        {
            if (itemAniData.mItemPos != Vector3.zero)
            {
                iTween.MoveTo(itemAniData.mItem, iTween.Hash("position", itemAniData.mItemPos, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.linear));
                isWaitItemMoveToPos = true;
            }
        }

        if (isWaitItemMoveToPos)
        {
            yield return new WaitForSeconds(0.2f);
        }

        AnimationClip tAnimationClip = null;
        for (int i = 0; i < pItemAniDatas[1].mItemAnis.Length; i++)
        {
            foreach (GameItemAniData itemAniData in pItemAniDatas)
            {
                if (itemAniData.mItemAnis[i] != string.Empty)
                {
                    PlayAniStartEvent(itemAniData.mItem, itemAniData.mItemAnis[i]);
                    itemAniData.mItem.GetComponent<Animation>().Play(itemAniData.mItemAnis[i]);
                    tAnimationClip = itemAniData.mItem.GetComponent<Animation>().GetClip(itemAniData.mItemAnis[i]);
                }
            }
            if (tAnimationClip == null)
            {
                Debug.LogError("AnimationClip is null, please checkout it!!!");
            }
            yield return new WaitForSeconds(tAnimationClip.length);
            foreach (GameItemAniData itemAniData in pItemAniDatas)
            {
                PlayAniFinshEvent(itemAniData.mItem, itemAniData.mItemAnis[i]);
            }
        }

        foreach (GameItemAniData itemAniData in pItemAniDatas)
        {
            if (itemAniData.mItem != mCharacterRootTrans.gameObject)
            {
                Destroy(itemAniData.mItem);
            }
        }
        pItemAniDatas = null;
        mPlayStatus = PlayStatus.Play;
    }
    void PlayAniStartEvent(GameObject pItem, string pAniName)
    {
    }
    void PlayAniFinshEvent(GameObject pItem, string pAniName)
    {

    }
    /// <summary>
    /// Draws a star count from RandomOneStarValue using the tool's remaining budget and subtracts
    /// it, so budgets only shrink; Clips at 14 drawing 5 leaves 9. A draw of 0 or less is returned
    /// unchanged and ends PlayStar, and unknown item ids return 0.
    /// </summary>
    int GetStarCount(GameItemId pItemId)
    {
        int itemCount = 0;
        switch (pItemId)
        {
            case GameItemId.Clinic_Clips:
                itemCount = RandomOneStarValue(ClipsValue);
                if (itemCount > 0)
                {
                    ClipsValue = ClipsValue - itemCount;
                    return itemCount;
                }
                else
                {
                    return itemCount;
                }
            case GameItemId.Clinic_DrugSpray:
                itemCount = RandomOneStarValue(DrugSprayValue);
                if (itemCount > 0)
                {
                    DrugSprayValue = DrugSprayValue - itemCount;
                    return itemCount;
                }
                else
                {
                    return itemCount;
                }
            case GameItemId.Clinic_Heartbeat:
                itemCount = RandomOneStarValue(HeartbeatValue);
                if (itemCount > 0)
                {
                    HeartbeatValue = HeartbeatValue - itemCount;
                    return itemCount;
                }
                else
                {
                    return itemCount;
                }
            case GameItemId.Clinic_Magnifier:
                itemCount = RandomOneStarValue(MagnifierValue);
                if (itemCount > 0)
                {
                    MagnifierValue = MagnifierValue - itemCount;
                    return itemCount;
                }
                else
                {
                    return itemCount;
                }
            case GameItemId.Clinic_Medication:
                itemCount = RandomOneStarValue(MedicationVaule);
                if (itemCount > 0)
                {
                    MedicationVaule = MedicationVaule - itemCount;
                    return itemCount;
                }
                else
                {
                    return itemCount;
                }
            case GameItemId.Clinic_Syringes:
                itemCount = RandomOneStarValue(SyringesValue);
                if (itemCount > 0)
                {
                    SyringesValue = SyringesValue - itemCount;
                    return itemCount;
                }
                else
                {
                    return itemCount;
                }
            case GameItemId.Clinic_Thermometer:
                itemCount = RandomOneStarValue(ThermometerValue);
                if (itemCount > 0)
                {
                    ThermometerValue = ThermometerValue - itemCount;
                    return itemCount;
                }
                else
                {
                    return itemCount;
                }
            case GameItemId.Clinic_XrayMachine:
                itemCount = RandomOneStarValue(XrayMachineVaule);
                if (itemCount > 0)
                {
                    XrayMachineVaule = XrayMachineVaule - itemCount;
                    return itemCount;
                }
                else
                {
                    return itemCount;
                }
            default:
                return 0;
        }

    }

    IEnumerator PlayStar(GameItemId pItem)
    {
        // Awards stars in batches 0.4 s apart. Each positive draw launches one
        // ItemStatusSingleFinished flight from (0, 300) to the status icon, and the loop ends on
        // the first draw that is not positive.
        int itemCount = GetStarCount(pItem);
        while (itemCount > 0)
        {
            StartCoroutine(ItemStatusSingleFinished(new Vector3(0, 300), GameObject.FindWithTag("Scene_StatusIcon").transform.position, itemCount));
            itemCount = GetStarCount(pItem);
            yield return new WaitForSeconds(0.4f);
        }
    }
    void TapPuppy()
    {

        // Frame-polled tap detection: an open popup, scene lock, running tool event, tap cooldown
        // or drag skips it. In Play, only the frame where the touch count goes from none to some
        // raycasts at the pointer, and pIsTouch resets once no touch remains.
        if (IsShowPop)
        {
            return;
        }
        if (mSceneIsLocking)
        {
            return;
        }
        if (pIsProgressing)
        {
            return;
        }
        if (pIsTapping)
        {
            return;
        }
        if (pIsDraged)
        {
            return;
        }
        if (mPlayStatus == PlayStatus.Play)
        {
            if (UICamera.touchCount > 0)
            {
                if (!pIsTouch)
                {
                    pIsTouch = true;
                    Ray pRay = mMainCamera.ScreenPointToRay(Input.mousePosition);
                    RaycastHit pHit;
                    if (Physics.Raycast(pRay, out pHit))
                    {
                        if (pHit.transform == mCharacterAnimPlayerController.transform)
                        {
                            StartCoroutine(TapPuppyProgress(pHit.point));
                        }
                    }
                }
            }
            else
            {
                if (pIsTouch)
                {
                    pIsTouch = false;
                }
            }
        }
    }
    protected override List<GameUIDragDropItem> GetGameUIDragDropItems()
    {
        // Lists the drag items not yet completed. SingleMessionCompleteEvent sets IsCompleted, so
        // finished tools drop out of this list.
        GameUIDragDropItem[] pDragDropItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
        List<GameUIDragDropItem> pItems = new List<GameUIDragDropItem>();
        foreach (GameUIDragDropItem pDragDropItem in pDragDropItems)
        {
            if (!pDragDropItem.IsCompleted)
            {
                pItems.Add(pDragDropItem);
            }
        }
        return pItems;
    }
    protected override float MoveToButton(GameUIDragDropItem pItem)
    {
        // Clips, spray, X-ray and thermometer belong to the group shown after sliding up, and all
        // other tools to the resting group. If the bar is on the wrong side it slides and returns
        // 0.4, the slide time; otherwise it returns 0.
        if (pItem.mItemId == GameItemId.Clinic_Clips || pItem.mItemId == GameItemId.Clinic_DrugSpray || pItem.mItemId == GameItemId.Clinic_XrayMachine || pItem.mItemId == GameItemId.Clinic_Thermometer)
        {
            if (IsUpState)
            {
                SlideToolBarArraw(true);
                return 0.4f;
            }
        }
        else
        {
            if (!IsUpState)
            {
                SlideToolBarArraw(false);
                return 0.4f;
            }
        }
        return 0;
    }
    #endregion
}
