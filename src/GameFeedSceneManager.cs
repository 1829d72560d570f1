/*
 * Runs the feeding scene: the player drags food buttons onto a bowl, and each accepted drop plays
 * a timed animation with spawned props, then awards stars from a per-food budget. PlayStart starts
 * CreatePuppyProgress, which waits for the scene transition and then finds the bowl collider, adds
 * the character's animation controller and starts OpenTip; the drag handlers and playItemsAni
 * depend on those objects. mIsDrag works as one busy flag shared by feeding, the tap animation and
 * OpenTip, and mPlayStatus tells the release handlers whether a feed animation is running. A gift
 * button spends one stored gift to show a popup with one to three portions of a random food, which
 * are added to that food's remaining count once the popup hides. InitUI/CleanUI and
 * PlayStart/PlayEnd subscribe and unsubscribe the same handlers in pairs.
 */
using System.Collections;
using UnityEngine;
using TallenorCommon.SceneManagement;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using System.Collections.Generic;
[AddComponentMenu("Game/Global/Scene Manager - Feed")]
public class GameFeedSceneManager : GameStatusSceneManagerBase {

    /// <summary>
    /// Joined with an item id to form each food button's new-flag key, e.g. "NewFlag_Feed_" +
    /// "Feed_Beef"; InitUI uses it to set the flag and playItemsAni uses it to hide the flag after
    /// the first feed of that food.
    /// </summary>
    private const string newFlagPrefixString = "NewFlag_Feed_";

    #region Play Status

    /// <summary>
    /// None outside play, Play while idle in the scene, PlayingAni only while playItemsAni runs;
    /// the press and release handlers read it to tell a running feed from an idle one.
    /// </summary>
    enum PlayStatus { None = 0, Play, PlayingAni };
    PlayStatus mPlayStatus = PlayStatus.None;

    #endregion

    #region Feed Pre Obj

    /// <summary>
    /// Each food has a container prefab and an item prefab; OnItemDragDorp creates both at the
    /// dragged button's screen position and hands them to playItemsAni, which destroys them when
    /// the feed ends.
    /// </summary>
    public GameObject mFeedDogFoodContainerObj;
    public GameObject mFeedDogFoodItemObj;

    public GameObject mFeedMilkContainerObj;
    public GameObject mFeedMilkItemObj;

    public GameObject mFeedBeefContainerObj;
    public GameObject mFeedBeefItemObj;

    public GameObject mFeedEggContainerObj;
    public GameObject mFeedEggItemObj;

    public GameObject mFeedSausageContainerObj;
    public GameObject mFeedSausageItemObj;

    //new UI
    public GameObject mFeedCakeContainerObj;
    public GameObject mFeedCakeItemObj;

    public GameObject mFeedIcecreamContainerObj;
    public GameObject mFeedIcecreamItemObj;

    public GameObject mFeedPopsicleContainerObj;
    public GameObject mFeedPopsicleItemObj;

    /// <summary>
    /// InitUI overwrites any inspector value with the scene object named "Feed_Sprite_ToolShield"
    /// and hides it; it is shown when a drop is accepted and hidden again at the end of
    /// playItemsAni.
    /// </summary>
    public GameObject mUIToolShieldObj;

    #endregion

    #region UI
    /// <summary>
    /// Created once per ShowGift call under the "Anchor (Center)" object; its GameGiftEffect
    /// component carries the label, icon and hide state that ShowGift reads.
    /// </summary>
    public GameObject mGetGiftPrefab;

    /// <summary>
    /// Stays null until CreatePuppyProgress finds "feed_bowl_001", so IsDragNearCharacter can only
    /// be used after the scene transition has finished.
    /// </summary>
    Collider mFeedBowlCollider;

    GameTipController mTipController;

    /// <summary>
    /// Both are set in InitUI from the Feed_Gift button; UpdateGiftCount does nothing while the
    /// label is null.
    /// </summary>
    GameObject mGiftButtonObject;
    UILabel mGiftCountLabel;

    /// <summary>
    /// Found and hidden in InitUI. It is given to a gift popup as its finger tip only while it is
    /// inactive and tips are still allowed, and it is destroyed the first time the player dismisses
    /// a gift while it is showing.
    /// </summary>
    GameObject mGiftTip;

    /// <summary>
    /// The gift popup now on screen. ShowGift compares it with its own local copy to learn whether
    /// a newer gift has replaced it; after Destroy, Unity's null comparison makes it read as null.
    /// </summary>
    GameObject mCurrentGift;

    /// <summary>
    /// Busy flag: set when a drop on the bowl is accepted and cleared when playItemsAni ends, and
    /// also held for the one second of the tap animation. The drag handlers return early while it
    /// is set, and OpenTip waits for it to clear.
    /// </summary>
    bool mIsDrag = false;
    #endregion

    #region Character
    /// <summary>
    /// Added to the character in CreatePuppyProgress and destroyed in CleanContent, so each visit
    /// to the scene adds exactly one.
    /// </summary>
    GameAnimPlayerController mCharacterAnimPlayerController;
    #endregion

    #region Effect
    public GameObject mFireWorkPrefab;
    ParticleSystem mFinishedParitlce;
    #endregion

    /// <summary>
    /// Sprite depths for a food button: 11 while pressed or dragged so it draws above its
    /// neighbours, 6 once released or dropped.
    /// </summary>
    int targetUIDepths = 11;
    int resumeUIDepths = 6;

    /// <summary>
    /// Becomes false once PlayerPrefs holds isFingerTip = 1 or once the gift tip has been
    /// destroyed; after that no gift popup gets a finger tip.
    /// </summary>
    bool isCanFingerTip = true;

    /// <summary>
    /// The food button panel has two pages: local y = 768 shows DogFood, Cake, IceCream and
    /// Popsicle, and y = 0 shows Milk, Egg, Beef and Sausage (see ShakeItemButton and ShowGift).
    /// </summary>
    GameObject foodUIParent;

    /// <summary>
    /// Category of the gift in mCurrentGift. ShowGift reads it when its own gift hides, and it must
    /// be passed on to DelayAddGiftCount before a new gift overwrites it.
    /// </summary>
    GameConsumeCategory mGiftCategory;

    #region Scene Manager

    /// <summary>
    /// The |= keeps the gesture types set by the base class and adds tap (for the character) and
    /// drag (for the food buttons).
    /// </summary>
    protected override void InitSceneGestureTypes() {
        base.InitSceneGestureTypes();
        mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Drag;
    }

    protected override void Init() {
        base.Init();

        mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
        mCharacterTrans = mGameMainController.SceneCharacterTrans;

        mDressController = TallenorDressController.SharedController;

        mData = GameData.SharedData;
    }

    protected override void Clean() {
        base.Clean();
    }

    protected override void InitContent() {
        base.InitContent();
    }

    /// <summary>
    /// Polls every frame until the scene switch transition has finished, because the bowl, the
    /// character's animation setup and the finished particle are fetched only after that.
    /// </summary>
    IEnumerator CreatePuppyProgress() {
        while (!mGameMainController.SceneSwitchTransitionFinished) {
            yield return new WaitForEndOfFrame();
        }
        // Started by name so that PlayEnd's StopCoroutine("OpenTip") can stop it; Unity stops a
        // coroutine by string only when it was started with the string overload.
        StartCoroutine("OpenTip");
        GameObject tFeedBowl = GameObject.Find("feed_bowl_001");
        mFeedBowlCollider = tFeedBowl.GetComponent<Collider>();

        // Adding the component each time depends on CleanContent having destroyed the previous
        // one; the looping eat animation started next is the idle state that playItemsAni and
        // PlayTapAnimation return to.
        mCharacterAnimPlayerController = mCharacterTrans.gameObject.AddComponent<GameAnimPlayerController>();
        mCharacterAnimPlayerController.InitAnimationCompoment(mCharacterTrans);

        mCharacterAnimPlayerController.PlayCharacterAnimLoop(GameCharacterAnimType.FeedEatby);

        mFinishedParitlce = GameObject.Find("FinishedParticle").GetComponent<ParticleSystem>();
    }

    /// <summary>
    /// Undoes what CreatePuppyProgress added to the character (the animation controller and any
    /// AudioSource on it) before the base cleanup runs.
    /// </summary>
    protected override void CleanContent() {
        if (mCharacterTrans.GetComponent<AudioSource>() != null) {
            Destroy(mCharacterTrans.GetComponent<AudioSource>());
        }
        if (mCharacterAnimPlayerController.GetComponent<GameAnimPlayerController>() != null) {
            Destroy(mCharacterAnimPlayerController.GetComponent<GameAnimPlayerController>());
            mCharacterAnimPlayerController = null;
        }

        mFinishedParitlce = null;
        base.CleanContent();
    }

    /// <summary>
    /// Wires every sprite button and drag item under the UI root to this scene's handlers. It also
    /// marks the feed scene button as selected, caches the gift button and its count label, and
    /// sets up the new flag of each food button. It then finds the tool shield, gift tip, prompt
    /// panel and food panel by name or tag.
    /// </summary>
    protected override void InitUI() {
        base.InitUI();
        GameUISpriteIDButton[] tButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton tButton in tButtons) {
            tButton.onWidgetClicked += OnSpriteButtonClicked;
            tButton.onWidgetPressed += OnSpriteButtonPressed;

            if (tButton.buttonId == GameButtonId.Common_Scene_Feed) {
                mCurSelectSceneBtn = tButton.gameObject.GetComponent<GameUISlectSceneButton>();
                mCurSelectSceneBtn.Select = true;
            }

            if (tButton.buttonId == GameButtonId.Feed_Gift) {
                mGiftButtonObject = tButton.gameObject;
                mGiftCountLabel = tButton.GetComponentInChildren<UILabel>();
                UpdateGiftCount();
            }
        }

        GameUIDragDropItem[] tItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
        foreach (GameUIDragDropItem tItem in tItems) {
            tItem.onDragDorpItemStart += OnItemDragDorpStart;
            tItem.onDragDorpItem += OnItemDragDorp;
            tItem.onDragDorpItemRelease += OnItemDragDorpRelease;
            // onPress is assigned with = rather than +=, so this handler replaces any press
            // listener the item already had.
            UIEventListener.Get(tItem.gameObject).onPress = OnItemPressed;

            GameNewFlagButton tFlagButton = tItem.GetComponent<GameNewFlagButton>();
            if (tFlagButton != null) {
                tFlagButton.InitFlag(newFlagPrefixString + tItem.mItemId.ToString());
            }
        }

        mTipController = mUiRootTrans.GetComponentInChildren<GameTipController>();
        mUIToolShieldObj = GameObject.Find("Feed_Sprite_ToolShield");
        mUIToolShieldObj.SetActive(false);

        // A stored value of 1 means the finger tip was shown before, so gifts in this session get
        // no tip.
        if (PlayerPrefs.HasKey("isFingerTip") && PlayerPrefs.GetInt("isFingerTip") == 1) {
            isCanFingerTip = false;
        }

        mGiftTip = GameObject.Find("GiftTips");
        mGiftTip.SetActive(false);

        mUiPromptPanel = GameObject.FindWithTag("UIPanel_FeedPrompt");
        foodUIParent = GameObject.Find("UI - Obj - Foods");
    }

    /// <summary>
    /// Removes the same handlers InitUI added. It then stores the scene's status value, cast to
    /// int, as the feed star count before the base cleanup runs.
    /// </summary>
    protected override void CleanUI() {
        GameUISpriteIDButton[] tButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
        foreach (GameUISpriteIDButton tButton in tButtons) {
            tButton.onWidgetClicked -= OnSpriteButtonClicked;
            tButton.onWidgetPressed -= OnSpriteButtonPressed;
        }

        GameUIDragDropItem[] tItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
        foreach (GameUIDragDropItem tItem in tItems) {
            tItem.onDragDorpItemStart -= OnItemDragDorpStart;
            tItem.onDragDorpItem -= OnItemDragDorp;
            tItem.onDragDorpItemRelease -= OnItemDragDorpRelease;
        }
        mUIToolShieldObj = null;
        mData.mFeedStarCount = (int)mCurStatusValue;
        base.CleanUI();
    }

    /// <summary>
    /// Subscribes the button refresh to the reward-video refresh event (PlayEnd removes it) and
    /// sets Play so the press and release handlers treat the scene as idle. Clearing the map flag
    /// uses the enum name, e.g. "NewFlag_Map_" + "Feed".
    /// </summary>
    protected override void PlayStart() {
        base.PlayStart();
        TallenorAdRewardController.SharedController.RefreshRvEvent += UpdateFeedButtonState;
        mPlayStatus = PlayStatus.Play;
        PlayerPrefs.SetInt("NewFlag_Map_" + GameSceneId.Feed.ToString(), 0);
        StartCoroutine(CreatePuppyProgress());
        UpdateFeedButtonState();
    }

    /// <summary>
    /// Stops only OpenTip; feeds, star and gift coroutines already running go on by themselves.
    /// </summary>
    protected override void PlayEnd() {
        TallenorAdRewardController.SharedController.RefreshRvEvent -= UpdateFeedButtonState;
        mPlayStatus = PlayStatus.None;
        StopCoroutine("OpenTip");
        base.PlayEnd();
    }

    /// <summary>
    /// Back is handled in order: first by the base class, then by dismissing an open gift popup,
    /// and otherwise by switching to the map scene. Every path returns true.
    /// </summary>
    public override bool ProcessBackEvent() {
        if (base.ProcessBackEvent()) {
            return true;
        }
        if (mCurrentGift != null) {
            StartCoroutine(mCurrentGift.GetComponent<GameGiftEffect>().StartGiftDisappear());
            return true;
        }
        GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);
        PlayEnd();
        return true;
    }
    #endregion

    /// <summary>
    /// The result depends only on the current mouse position. Collider.Raycast tests just the bowl
    /// collider, so other scene objects in front of it do not block the drop, and only hits within
    /// 100 units count.
    /// </summary>
    bool IsDragNearCharacter(GameUIDragDropItem pItem) {
        Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit tHit;
        if (mFeedBowlCollider.Raycast(tRay, out tHit, 100.0f)) {
            return true;
        }
        return false;
    }

    #region UI

    /// <summary>
    /// On press it stops the button's rotation tween, raises the sprite depth, enlarges the button
    /// by 10%, dismisses any open gift and starts the finger tip for unlocked food. On release it
    /// restores the depth and stops the tip, and for a plain tap without a feed it runs the lock
    /// check that can start the unlock flow.
    /// </summary>
    protected void OnItemPressed(GameObject pObj, bool pIsPress) {
        TweenRotation tTweenRotation = pObj.GetComponent<TweenRotation>();
        if (tTweenRotation != null) {
            tTweenRotation.enabled = false;
            // Zeroing the angles after disabling the tween keeps the button from staying tilted at
            // whatever angle the shake had reached.
            tTweenRotation.transform.localEulerAngles = Vector3.zero;
        }

        GameUIDragDropItem tGameUIDragDropItem = pObj.GetComponent<GameUIDragDropItem>();
        tGameUIDragDropItem.GetComponent<UISprite>().depth = pIsPress ? targetUIDepths : resumeUIDepths;

        if (pIsPress) {
            tGameUIDragDropItem.transform.localScale = Vector3.one * 1.1f;
            if (mCurrentGift != null) {
                if (mGiftTip != null && mGiftTip.activeSelf && isCanFingerTip) {
                    isCanFingerTip = false;
                    Destroy(mGiftTip);
                }
                // Only the disappear effect starts here; ShowGift's wait loop, which still tracks
                // this gift, adds its portions once the effect reports hidden.
                StartCoroutine(mCurrentGift.transform.GetComponent<GameGiftEffect>().StartGiftDisappear());
            }
            GameFeedButtonData tGameFeedButtonData = tGameUIDragDropItem.gameObject.GetComponent<GameFeedButtonData>();
            // A locked button gets no finger tip; its unlock or store flow runs from drag start or
            // from release instead.
            if (tGameFeedButtonData.isLock) {
                return;
            }

            StartCoroutine(mTipController.StartTipEffect());
            mTipController.StartFingerTip(pObj.transform.position);
        } else {
            // While a feed is running its button stays hidden at zero scale, so release leaves that
            // button's scale alone; any other button goes back to one. A locked food whose drag start
            // already ran the unlock flow (IsCanMove false) does not run it again.
            if (!mIsDrag) {
                tGameUIDragDropItem.transform.localScale = Vector3.one;
                if (tGameUIDragDropItem.IsCanMove) {
                    isButtonEnable(tGameUIDragDropItem);
                }
            } else if (tGameUIDragDropItem != mCurSelectItem || mPlayStatus != PlayStatus.PlayingAni) {
                tGameUIDragDropItem.transform.localScale = Vector3.one;
            }
            mTipController.StopTipEffect();
        }
    }

    /// <summary>
    /// Raises the depth only for an unlocked button; isButtonEnable both answers the lock question
    /// and, for a locked button, stops the drag and starts the reward-video or store flow.
    /// </summary>
    protected void OnItemDragDorpStart(GameUIDragDropItem pItem) {
        if (!AllowUITouch) {
            return;
        }

        if (mIsDrag) {
            return;
        }

        if (!isButtonEnable(pItem)) {
            return;
        }

        pItem.GetComponent<UISprite>().depth = targetUIDepths;
    }

    /// <summary>
    /// Hides the prompt on every call that gets past the guards, even when the pointer is not over
    /// the bowl. Only a position over the bowl turns the drag into a feed, which then locks out
    /// further drags through mIsDrag.
    /// </summary>
    protected void OnItemDragDorp(GameUIDragDropItem pItem) {
        if (!AllowUITouch) {
            return;
        }

        if (mIsDrag) {
            return;
        }

        StartCoroutine(HidePrompt());
        AllowShowPrompt = false;

        if (!IsDragNearCharacter(pItem)) {
            return;
        }
        mIsDrag = true;
        mUIToolShieldObj.SetActive(true);
        GameFeedButtonData tGameFeedButtonData = pItem.gameObject.GetComponent<GameFeedButtonData>();
        if (tGameFeedButtonData != null) {
            // Takes one portion of this food from its count.
            tGameFeedButtonData.ReduceOne();
        }
        mCurSelectItem = pItem;
        mCurSelectItem.IsCollision = true;
        // Zero scale hides the button during the feed; playItemsAni later puts it back at its
        // local origin and scales it up to one.
        mCurSelectItem.transform.localScale = Vector3.zero;
        pItem.GetComponent<UISprite>().depth = resumeUIDepths;

        // The UI camera turns the button's world position into a screen point, the spawn position
        // given to InstantiateItemObj.
        Camera tUICamera = NGUITools.FindCameraForLayer(mUiRootTrans.gameObject.layer);

        // Every case builds the same three entries: the character first (its clip lengths set the
        // step timing in playItemsAni), then the container, then the item. A non-zero vector moves
        // the prop to that local position before the clips start; Vector3.zero leaves it where it
        // spawned, as with the DogFood and Milk items.
        switch (pItem.mItemId) {
            case GameItemId.Feed_DogFood: {
                    StartCoroutine(playItemsAni(new GameItemAniData[] {
                        new GameItemAniData(mGameMainController.SceneCharacterTrans.gameObject,mData.FeedDogFoodAni,Vector3.zero),
                        new GameItemAniData(InstantiateItemObj(mFeedDogFoodContainerObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedDogFoodContainerAni,new Vector3(-0.4f,0.2f,0.32f)),
                        new GameItemAniData(InstantiateItemObj(mFeedDogFoodItemObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedDogFoodItemAni,Vector3.zero)
                    }));
                    break;
                }
            case GameItemId.Feed_Milk: {
                    StartCoroutine(playItemsAni(new GameItemAniData[] {
                        new GameItemAniData(mGameMainController.SceneCharacterTrans.gameObject,mData.FeedMilkAni,Vector3.zero),
                        new GameItemAniData(InstantiateItemObj(mFeedMilkContainerObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedMilkContainerAni,new Vector3(-0.4f,0.2f,0.32f)),
                        new GameItemAniData(InstantiateItemObj(mFeedMilkItemObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedMilkItemAni,Vector3.zero)
                    }));
                    break;
                }
            case GameItemId.Feed_Egg: {
                    StartCoroutine(playItemsAni(new GameItemAniData[] {
                        new GameItemAniData(mGameMainController.SceneCharacterTrans.gameObject,mData.FeedEggAni,Vector3.zero),
                        new GameItemAniData(InstantiateItemObj(mFeedEggContainerObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedEggContainerAni,new Vector3(-0.4f,0.2f,0.32f)),
                        new GameItemAniData(InstantiateItemObj(mFeedEggItemObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedEggItemAni,new Vector3(-0.4f,0.2f,0.32f))
                    }));
                    break;
                }
            case GameItemId.Feed_Beef: {
                    StartCoroutine(playItemsAni(new GameItemAniData[] {
                        new GameItemAniData(mGameMainController.SceneCharacterTrans.gameObject,mData.FeedBeefAni,Vector3.zero),
                        new GameItemAniData(InstantiateItemObj(mFeedBeefContainerObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedBeefContainerAni,new Vector3(-0.4f,0.2f,0.32f)),
                        new GameItemAniData(InstantiateItemObj(mFeedBeefItemObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedBeefItemAni,new Vector3(-0.4f,0.2f,0.32f))
                    }));
                    break;
                }
            case GameItemId.Feed_Sausage: {
                    StartCoroutine(playItemsAni(new GameItemAniData[] {
                        new GameItemAniData(mGameMainController.SceneCharacterTrans.gameObject,mData.FeedSausageAni,Vector3.zero),
                        new GameItemAniData(InstantiateItemObj(mFeedSausageContainerObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedSausageContainerAni,new Vector3(-0.4f,0.2f,0.32f)),
                        new GameItemAniData(InstantiateItemObj(mFeedSausageItemObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedSausageItemAni,new Vector3(-0.4f,0.2f,0.32f))
                    }));
                    break;
                }
            case GameItemId.Feed_Cake: {
                    StartCoroutine(playItemsAni(new GameItemAniData[] {
                        new GameItemAniData(mGameMainController.SceneCharacterTrans.gameObject,mData.FeedCakeAni,Vector3.zero),
                        new GameItemAniData(InstantiateItemObj(mFeedCakeContainerObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedCakeContainerAni,new Vector3(-0.4f,0.2f,0.32f)),
                        new GameItemAniData(InstantiateItemObj(mFeedCakeItemObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedCakeItemAni,new Vector3(-0.4f,0.2f,0.32f))
                    }));
                    break;
                }
            case GameItemId.Feed_Popsicle: {
                    StartCoroutine(playItemsAni(new GameItemAniData[] {
                        new GameItemAniData(mGameMainController.SceneCharacterTrans.gameObject,mData.FeedPopsicleAni,Vector3.zero),
                        new GameItemAniData(InstantiateItemObj(mFeedPopsicleContainerObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedPopsicleContainerAni,new Vector3(-0.4f,0.2f,0.32f)),
                        new GameItemAniData(InstantiateItemObj(mFeedPopsicleItemObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedPopsicleItemAni,new Vector3(-0.4f,0.2f,0.32f))
                    }));
                    break;
                }
            case GameItemId.Feed_IceCream: {
                    StartCoroutine(playItemsAni(new GameItemAniData[] {
                        new GameItemAniData(mGameMainController.SceneCharacterTrans.gameObject,mData.FeedIcecreamAni,Vector3.zero),
                        new GameItemAniData(InstantiateItemObj(mFeedIcecreamContainerObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedIcecreamContainerAni,new Vector3(-0.4f,0.2f,0.32f)),
                        new GameItemAniData(InstantiateItemObj(mFeedIcecreamItemObj,tUICamera.WorldToScreenPoint(mCurSelectItem.transform.position)),mData.FeedIcecreamItemAni,new Vector3(-0.4f,0.2f,0.32f))
                    }));
                    break;
                }
        }
    }

    /// <summary>
    /// Does nothing while a feed runs, because playItemsAni turns the prompt back on itself at the
    /// end; otherwise it turns the prompt back on and resets the depth and finger tip after a drag
    /// that did not feed.
    /// </summary>
    protected void OnItemDragDorpRelease(GameUIDragDropItem pItem) {
        if (!AllowUITouch) {
            return;
        }

        if (mIsDrag) {
            return;
        }
        if (mPlayStatus != PlayStatus.PlayingAni) {
            AllowShowPrompt = true;
        }

        pItem.GetComponent<UISprite>().depth = resumeUIDepths;
        mTipController.StopTipEffect();
    }

    /// <summary>
    /// Handles the gift, the two page-switch buttons and the painting shortcut; any other id is
    /// passed to the base class, whose answer is returned.
    /// </summary>
    protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton) {
        bool tIsResolved = true;
        switch (pButton.ButtonId) {
            case GameButtonId.Feed_Gift: {
                    // Started by name, so it can also be stopped by name.
                    StartCoroutine("ShowGift");
                    break;
                }
            case GameButtonId.Common_Effect: {
                    // Page switch over 0.3 s: Common_Effect shows the y = 768 page and
                    // Common_Scene_Down returns to y = 0.
                    iTween.MoveTo(foodUIParent, iTween.Hash("position", Vector3.up * 768, "time", 0.3F, "islocal", true));
                    break;
                }
            case GameButtonId.Common_Scene_Down: {
                    iTween.MoveTo(foodUIParent, iTween.Hash("position", Vector3.zero, "time", 0.3F, "islocal", true));
                    break;
                }
            case GameButtonId.Map_PaintGame: {
                    Dictionary<string, object> parm = new Dictionary<string, object>();
                    parm.Add("Click","Click");
                    TallenorAdRewardController.SharedController.ActivitiesNumberCount("Kitchen_Click_Painting",parm);
                    // Records the feed scene so the painting scene knows where to come back to,
                    // then leaves through the same switch-and-PlayEnd sequence that
                    // ProcessBackEvent uses.
                    GameData.SharedData.targetSceneIdToPainting = GameSceneId.Feed;
                    GameMainController.SharedController.WillSwitchNextScene(GameSceneId.PaintGame);
                    PlayEnd();
                    break;
                }
            default:
                tIsResolved = false;
                break;
        }
        if (!tIsResolved) {
            tIsResolved = base.ProcessButtonClick(pButton);
        }
        return tIsResolved;
    }

    #endregion

    #region UI Input Check

    protected override bool AllowUITouch {
        get {
            return base.AllowUITouch;
        }
    }

    #endregion

    #region Sprite Button Events

    /// <summary>
    /// These virtual hooks only return early when UI touch is not allowed; any behavior has to come
    /// from an override.
    /// </summary>
    protected virtual void OnSpriteButtonDragStart(TallenorUIWidget<TallenorUISpriteButtonData> pButton) {
        if (!AllowUITouch) {
            return;
        }

        Vector2 tPos = UICamera.currentTouch.pos;
    }

    protected virtual void OnSpriteButtonDrag(GameObject[] pObjs, Dictionary<GameObject, string[]> pAnis) {
        if (!AllowUITouch) {
            return;
        }
    }

    protected virtual void OnSpriteButtonDragEnd(TallenorUIWidget<TallenorUISpriteButtonData> pButton) {
        if (!AllowUITouch) {
            return;
        }
    }
    #endregion

    /// <summary>
    /// After the base shake, it scrolls the food panel over 0.2 s to the page holding the shaken
    /// button, using the same page split as ShowGift's isInFirstPage.
    /// </summary>
    protected override void ShakeItemButton(GameUIDragDropItem pItem) {
        base.ShakeItemButton(pItem);
        switch(pItem.mItemId){
            case GameItemId.Feed_DogFood:
            case GameItemId.Feed_Cake:
            case GameItemId.Feed_Popsicle:
            case GameItemId.Feed_IceCream: {
                    iTween.MoveTo(foodUIParent, iTween.Hash("position", Vector3.up * 768, "time", 0.2f, "islocal", true));
                    break;
                }
            case GameItemId.Feed_Milk:
            case GameItemId.Feed_Beef:
            case GameItemId.Feed_Egg:
            case GameItemId.Feed_Sausage: {
                    iTween.MoveTo(foodUIParent, iTween.Hash("position", Vector3.zero, "time", 0.2f, "islocal", true));
                    break;
                }
        }
    }

    /// <summary>
    /// Plays one feed. It stops the tip and the idle loop and marks PlayingAni, then moves offset
    /// props into place. Next it plays the entries' clips step by step, waiting for the character's
    /// clip each time, and plays sounds on the first and last steps. At the end it brings the
    /// button back, starts the stars, destroys the props and returns every flag to idle.
    /// </summary>
    IEnumerator playItemsAni(GameItemAniData[] pItemAniDatas) {

        mTipController.StopTipEffect();
        mCharacterAnimPlayerController.StopLoopAnimAndAudio();
        mPlayStatus = PlayStatus.PlayingAni;
        Debug.LogWarning("playItemsAni mPlayStatus is :" + mPlayStatus);
        if (pItemAniDatas == null) {
            Debug.LogError("ItemAniDatas is null, please checkout it!!!");
        }
        bool isWaitItemMoveToPos = false;
        foreach (GameItemAniData itemAniData in pItemAniDatas) {
            // Only entries with a non-zero target are moved, and the 0.2 s wait below is skipped
            // when none were, so DogFood and Milk, whose item stays put, still wait for their
            // container.
            if (itemAniData.mItemPos != Vector3.zero) {
                iTween.MoveTo(itemAniData.mItem, iTween.Hash("position", itemAniData.mItemPos, "islocal", true, "time", 0.2f, "easetype", iTween.EaseType.easeOutQuad));
                isWaitItemMoveToPos = true;
            }
        }
        if (isWaitItemMoveToPos) {
            yield return new WaitForSeconds(0.2f);
        }

        int i = 0;
        AnimationClip tAnimationClip = null;
        Debug.LogWarning("pItemAniDatas[0].mItemAnis.Length is:" + pItemAniDatas[0].mItemAnis.Length);
        // The step count comes from the first entry, the character, and every other entry is
        // indexed with the same i, so each entry needs at least that many clip names.
        while (i < pItemAniDatas[0].mItemAnis.Length) {
            foreach (GameItemAniData itemAniData in pItemAniDatas) {
                // An empty name means this entry sits out the current step while the others play.
                if (itemAniData.mItemAnis[i] != string.Empty) {
                    PlayAniStartEvent(itemAniData.mItem, itemAniData.mItemAnis[i]);
                    itemAniData.mItem.GetComponent<Animation>().Play(itemAniData.mItemAnis[i]);
                    if (itemAniData.mItem == mGameMainController.SceneCharacterTrans.gameObject) {
                        // tAnimationClip is not reset between steps, so if the character sits out
                        // a step the wait reuses the character clip from the previous step.
                        tAnimationClip = itemAniData.mItem.GetComponent<Animation>().GetClip(itemAniData.mItemAnis[i]);
                    }
                }
            }

            if (tAnimationClip == null) {
                Debug.LogError("AnimationClip is null, please checkout it!!!");
            }
            // On step 0 the look and pour sounds start; on the last step the eat sound plays. With
            // a single step, step 0 is also the last one, but the else-if means only the step 0
            // sounds play.
            if (i == 0) {
                PlayTargetEffectAudio(GameAudioClipType.Feed_LookTo, false, false);
                StartCoroutine(playPourEffectAudio());
            } else if (i == pItemAniDatas[0].mItemAnis.Length - 1) {//最后一段动画
                playEatEffectAudio(mCurSelectItem.mItemId);
            }

            // Each step lasts exactly the character clip's length; props with longer clips are cut
            // off by the next Play call or by being destroyed at the end.
            yield return new WaitForSeconds(tAnimationClip.length);
            foreach (GameItemAniData itemAniData in pItemAniDatas) {
                PlayAniFinshEvent(itemAniData.mItem, itemAniData.mItemAnis[i]);
            }
            i++;
        }

        // The button returns to its local origin at zero scale and grows to full size over 0.2 s
        // with easeOutBack, which overshoots a little before settling.
        mCurSelectItem.transform.localPosition = Vector3.zero;
        mCurSelectItem.transform.localScale = Vector3.zero;
        iTween.ScaleTo(mCurSelectItem.gameObject, iTween.Hash("scale", Vector3.one, "time", 0.2f, "easetype", iTween.EaseType.easeOutBack));

        mFinishedParitlce.Play();
        PlayTargetEffectAudio(GameAudioClipType.Shower_StarsAudio, false, false);
        // PlayStar receives the item id now and copies mCurSelectItem on its first frame, so a
        // feed that starts later cannot change which budget it draws from.
        StartCoroutine(PlayStar(mCurSelectItem.mItemId));

        GameNewFlagButton pNewFlagButton = mCurSelectItem.GetComponent<GameNewFlagButton>();
        if (pNewFlagButton != null) {
            pNewFlagButton.HideNewFlag(newFlagPrefixString + mCurSelectItem.mItemId.ToString());
        }

        // Only the spawned container and item are destroyed; the character entry is left alone.
        foreach (GameItemAniData itemAniData in pItemAniDatas) {
            if (itemAniData.mItem != mGameMainController.SceneCharacterTrans.gameObject) {
                Destroy(itemAniData.mItem);
            }
        }
        pItemAniDatas = null;
        mCharacterAnimPlayerController.PlayCharacterAnimLoop(GameCharacterAnimType.FeedEatby);
        // Clearing mIsDrag frees the drag handlers and lets a waiting OpenTip continue;
        // ForceResume is the last step of putting the button back.
        mIsDrag = false;
        mPlayStatus = PlayStatus.Play;
        mUIToolShieldObj.SetActive(false);
        mCurSelectItem.IsCollision = false;
        mCurSelectItem.ForceResume();
        AllowShowPrompt = true;
    }

    /// <summary>
    /// Called at the start and end of each step for each entry, but both hooks do nothing here.
    /// </summary>
    void PlayAniStartEvent(GameObject pItem, string pAniName) {
    }

    void PlayAniFinshEvent(GameObject pItem, string pAniName) {
    }
    /// <summary>
    /// Star budgets per food: GetStarCount draws from them in random amounts and initStarCount
    /// restores the starting value once a round is used up; beef starts at 32, egg 15, dog food 20
    /// and milk 17.
    /// </summary>
    int BeefValue = 32;

    int EggValue = 15;

    int DogFoodValue = 20;

    int MilkValue = 17;
    /// <summary>
    /// Resets only the budget for the given item's food. PlayStar passes the item it paid for: another
    /// feed may start (mCurSelectItem changes) while its stars still come.
    /// </summary>
    private void initStarCount(GameUIDragDropItem pItem) {
        switch (pItem.mItemId) {
            case GameItemId.Feed_Beef:
                BeefValue = 32;
                break;
            case GameItemId.Feed_Egg:
                EggValue = 15;
                break;
            case GameItemId.Feed_DogFood:
                DogFoodValue = 20;
                break;
            case GameItemId.Feed_Milk:
                MilkValue = 17;
                break;
            case GameItemId.Feed_Sausage:
                SausageVaule = 23;
                break;
            case GameItemId.Feed_Cake:
                CakeValue = 23;
                break;
            case GameItemId.Feed_IceCream:
                IcecreamValue = 23;
                break;
            case GameItemId.Feed_Popsicle:
                PopsicleValue = 23;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The remaining four foods each start with a budget of 23.
    /// </summary>
    int SausageVaule = 23;
    int CakeValue = 23;
    int IcecreamValue = 23;
    int PopsicleValue = 23;

    /// <summary>
    /// Asks RandomOneStarValue for an amount based on the food's remaining budget. A positive
    /// amount is subtracted and returned; zero or less is returned without changing anything and
    /// ends PlayStar's loop. E.g. beef at 32 drawing 5 leaves 27 and returns 5. Unknown ids return
    /// 0.
    /// </summary>
    private int GetStarCount(GameItemId pItemId) {
        int temValue = 0;
        switch (pItemId) {
            case GameItemId.Feed_Beef:
                temValue = RandomOneStarValue(BeefValue);
                if (temValue > 0) {
                    BeefValue -= temValue;
                    return temValue;
                } else{
                    return temValue;
                }
            case GameItemId.Feed_Egg:
                temValue = RandomOneStarValue(EggValue);
                if (temValue > 0) {
                    EggValue -= temValue;
                    return temValue;
                } else{
                    return temValue;
                }
            case GameItemId.Feed_DogFood:
                temValue = RandomOneStarValue(DogFoodValue);
                if (temValue > 0) {
                    DogFoodValue -= temValue;
                    return temValue;
                }else{
                    return temValue;
                }
            case GameItemId.Feed_Milk:
                temValue = RandomOneStarValue(MilkValue);
                if (temValue > 0) {
                    MilkValue -= temValue;
                    return temValue;
                }else {
                    return temValue;
                }
            case GameItemId.Feed_Sausage:
                temValue = RandomOneStarValue(SausageVaule);
                if (temValue > 0) {
                    SausageVaule -= temValue;
                    return temValue;
                }else {
                    return temValue;
                }
            case GameItemId.Feed_Cake:
                temValue = RandomOneStarValue(CakeValue);
                // Same effect as the if/else blocks above: only a positive draw lowers the budget.
                CakeValue -= temValue > 0 ? temValue : 0;
                return temValue;
            case GameItemId.Feed_IceCream:
                temValue = RandomOneStarValue(IcecreamValue);
                IcecreamValue -= temValue > 0 ? temValue : 0;
                return temValue;
            case GameItemId.Feed_Popsicle:
                temValue = RandomOneStarValue(PopsicleValue);
                PopsicleValue -= temValue > 0 ? temValue : 0;
                return temValue;
            default:
                return 0;
        }
    }

    /// <summary>
    /// Each positive draw starts one star flying from (0, 300) to the status icon with that draw as
    /// its value, and the next draw follows 0.4 s later. When a draw returns zero or less, the
    /// budget of the fed item is reset for its next feed.
    /// </summary>
    IEnumerator PlayStar(GameItemId pItem) {
        GameUIDragDropItem tFedItem = mCurSelectItem;
        int itemCount = GetStarCount(pItem);
        while (itemCount > 0) {
            StartCoroutine(ItemStatusSingleFinished(new Vector3(0, 300), GameObject.FindWithTag("Scene_StatusIcon").transform.position, itemCount));
            itemCount = GetStarCount(pItem);
            yield return new WaitForSeconds(0.4F);
        }
        initStarCount(tFedItem);
    }

    /// <summary>
    /// Shows the stored gift count capped at "99+", e.g. 7 shows "7" and 150 shows "99+". The
    /// button's tween plays while at least one gift is stored and is disabled at zero.
    /// </summary>
    void UpdateGiftCount() {
        if (mGiftCountLabel != null) {
            int tGiftCount = mData.GiftCount;
            string tGiftText = (tGiftCount == int.MaxValue) || (tGiftCount > 99) ? "99+" : tGiftCount.ToString();
            mGiftCountLabel.text = tGiftText;

            bool tHasGift = tGiftCount > 0;
            UITweener tTweener = mGiftButtonObject.GetComponent<UITweener>();
            if (tHasGift) {
                tTweener.enabled = true;
                tTweener.PlayForward();
            } else {
                tTweener.enabled = false;
            }
        }
    }

    /// <summary>
    /// Does nothing with no stored gifts. Otherwise it spends one gift and creates a popup with a
    /// random food and one to three portions, then waits until the popup reports hidden. If its
    /// popup is still the current one, it adds the portions to that food's count.
    /// </summary>
    IEnumerator ShowGift() {
        if (mData.GiftCount > 0) {
            GameObject tempGift = null;
            // If an earlier gift is still on screen, it is dismissed and its portions are handed
            // to DelayAddGiftCount using the current mGiftCategory. That must happen before
            // mGiftCategory is overwritten below.
            if (mCurrentGift != null) {
                if (mGiftTip != null && mGiftTip.activeSelf && isCanFingerTip) {
                    isCanFingerTip = false;
                    Destroy(mGiftTip);
                }
                StartCoroutine(mCurrentGift.transform.GetComponent<GameGiftEffect>().StartGiftDisappear());
                StartCoroutine(DelayAddGiftCount(mCurrentGift, mGiftCategory));
                yield return new WaitForEndOfFrame();
            }

            // The stored gift count is lowered as soon as the popup is created, not when its
            // portions are added.
            mData.GiftAdd(-1);
            UpdateGiftCount();

            // Unity's integer Random.Range excludes the upper bound, so the portion count is 1, 2
            // or 3; the food below is picked from 1 to 8, one case each.
            int randomCount = UnityEngine.Random.Range(1, 4);
            GameObject pGiftParentObj = GameObject.Find("Anchor (Center)");
            mCurrentGift = TallenorGlobalDefs.AddChild(pGiftParentObj, null, mGetGiftPrefab);
            mCurrentGift.transform.localPosition = Vector3.zero;

            PlayTargetEffectAudio(GameAudioClipType.common_GetGiftAudio, false, false);

            int randomType = UnityEngine.Random.Range(1, 9);

            // tempGift keeps this call's popup; if a later ShowGift replaces mCurrentGift, the
            // wait loop below exits and the later call hands this popup's portions to
            // DelayAddGiftCount.
            tempGift = mCurrentGift;
            string name = string.Empty;
            bool isInFirstPage = true;
            switch (randomType) {
                case 1: {
                    isInFirstPage = true;
                    mGiftCategory = GameConsumeCategory.DogFood;
                    name = "puppy_feed_btn_cookies";
                    mCurrentGift.GetComponent<GameGiftEffect>().UiCategoryButtonTrans = GameObject.Find("UI - Sprite Button (Id) - Feed - DogFood").transform;
                    break;
                }
                case 2: {
                    isInFirstPage = false;
                    mGiftCategory = GameConsumeCategory.Milk;
                    name = "puppy_feed_btn_milk";
                    mCurrentGift.GetComponent<GameGiftEffect>().UiCategoryButtonTrans = GameObject.Find("UI - Sprite Button (Id) - Feed - Milk").transform;
                    break;
                }
                case 3: {
                    isInFirstPage = false;
                    mGiftCategory = GameConsumeCategory.Egg;
                    name = "puppy_feed_btn_eggs";
                    mCurrentGift.GetComponent<GameGiftEffect>().UiCategoryButtonTrans = GameObject.Find("UI - Sprite Button (Id) - Feed - Egg").transform;
                    break;
                }
                case 4: {
                    isInFirstPage = false;
                    mGiftCategory = GameConsumeCategory.Beef;
                    name = "puppy_feed_btn_steak";
                    mCurrentGift.GetComponent<GameGiftEffect>().UiCategoryButtonTrans = GameObject.Find("UI - Sprite Button (Id) - Feed - Beef").transform;
                    break;
                }
                case 5: {
                    isInFirstPage = false;
                    mGiftCategory = GameConsumeCategory.Sausage;
                    name = "puppy_feed_btn_sausage";
                    mCurrentGift.GetComponent<GameGiftEffect>().UiCategoryButtonTrans = GameObject.Find("UI - Sprite Button (Id) - Feed - Sausage").transform;
                    break;
                }
                case 6: {
                    isInFirstPage = true;
                    mGiftCategory = GameConsumeCategory.Cake;
                    name = "cake";
                    mCurrentGift.GetComponent<GameGiftEffect>().UiCategoryButtonTrans = GameObject.Find("UI - Sprite Button (Id) - Feed - Cake").transform;
                    break;
                }
                case 7: {
                    isInFirstPage = true;
                    mGiftCategory = GameConsumeCategory.Icecream;
                    name = "icecream";
                    mCurrentGift.GetComponent<GameGiftEffect>().UiCategoryButtonTrans = GameObject.Find("UI - Sprite Button (Id) - Feed - IceCream").transform;
                    break;
                }
                case 8: {
                    isInFirstPage = true;
                    mGiftCategory = GameConsumeCategory.Popsicle;
                    name = "popside";
                    mCurrentGift.GetComponent<GameGiftEffect>().UiCategoryButtonTrans = GameObject.Find("UI - Sprite Button (Id) - Feed - Popsicle").transform;
                    break;
                }
            }
            // Scrolls to the page that holds the gifted food: y = 768 for DogFood, Cake, IceCream
            // and Popsicle, y = 0 for the rest.
            Vector3 pPos = isInFirstPage ? Vector3.up * 768 : Vector3.zero;
            iTween.MoveTo(foodUIParent, iTween.Hash("position", pPos, "time", 0.15F, "islocal", true));
            if (name != string.Empty) {
                mCurrentGift.GetComponent<GameGiftEffect>().foodIconTrans.GetComponent<UISprite>().spriteName = name;
                mCurrentGift.GetComponent<GameGiftEffect>().foodIconTrans.GetComponent<UISprite>().MakePixelPerfect();
                mCurrentGift.GetComponent<GameGiftEffect>().foodIconTrans.localScale = new Vector3(1.2f, 1.2f, 1);
            }

            // The label text is also where the portions are read back from when the gift is
            // collected: "X3" with the X trimmed gives 3.
            mCurrentGift.GetComponent<GameGiftEffect>().label.text = string.Format("X{0}", randomCount);
            mCurrentGift.GetComponent<GameGiftEffect>().label.fontSize = 70;
            mCurrentGift.GetComponent<GameGiftEffect>().label.MakePixelPerfect();

            if (mGiftTip != null && !mGiftTip.activeSelf && isCanFingerTip) {
                mCurrentGift.GetComponent<GameGiftEffect>().mFingerTips = mGiftTip;
            }

            // A one-second pause after the popup appears, before the effect sound plays and the
            // wait for the hide starts.
            yield return new WaitForSeconds(1F);

            PlayTargetEffectAudio(GameAudioClipType.common_GiftEffectAudio, false, false);
            while (!mCurrentGift.GetComponent<GameGiftEffect>().IsGiftEffectHide) {
                if (tempGift != mCurrentGift) {
                    yield break;
                }
                yield return new WaitForEndOfFrame();
            }

            // The award and the Destroy run only while the popup object still exists.
            if (mCurrentGift != null) {
                GameData.SharedData.AddConsumeRemainingCount(mGiftCategory, int.Parse(mCurrentGift.GetComponent<GameGiftEffect>().label.text.Trim(new char[] { 'X' })));//随机取一个礼物资源增加
                Destroy(mCurrentGift);
            }
            UpdateFeedButtonState();

            // With pIsStop true the call only clears the clip on this object's AudioSource and
            // plays nothing.
            PlayTargetEffectAudio(GameAudioClipType.common_GiftEffectAudio, false, true);
        }
    }

    /// <summary>
    /// Collects portions for a gift that was replaced by a newer one. The category arrives as an
    /// argument, so later changes to mGiftCategory do not affect it. The popup is removed through
    /// its own delayed destroy rather than directly.
    /// </summary>
    IEnumerator DelayAddGiftCount(GameObject gift, GameConsumeCategory type) {
        while (!gift.GetComponent<GameGiftEffect>().IsGiftEffectHide) {
            yield return new WaitForEndOfFrame();
        }
        GameData.SharedData.AddConsumeRemainingCount(type, int.Parse(gift.GetComponent<GameGiftEffect>().label.text.Trim(new char[] { 'X' })));//随机取一个礼物资源增加
        UpdateFeedButtonState();
        StartCoroutine(gift.transform.GetComponent<GameGiftEffect>().DelayDestory());
    }

    #region Effect

    /// <summary>
    /// Reads mCurSelectItem when it starts. Egg waits 0.6 s before its pour sound; Cake, IceCream
    /// and Popsicle have no pour sound and fall to default.
    /// </summary>
    IEnumerator playPourEffectAudio() {
        switch (mCurSelectItem.mItemId) {
            case GameItemId.Feed_DogFood: {
                    PlayTargetEffectAudio(GameAudioClipType.Feed_PourDogfood, false, false);
                    break;
                }
            case GameItemId.Feed_Milk: {
                    PlayTargetEffectAudio(GameAudioClipType.Feed_PourMilk, false, false);
                    break;
                }
            case GameItemId.Feed_Egg: {
                    yield return new WaitForSeconds(0.6f);
                    PlayTargetEffectAudio(GameAudioClipType.Feed_PourEggs, false, false);
                    break;
                }
            case GameItemId.Feed_Sausage: {
                    PlayTargetEffectAudio(GameAudioClipType.Feed_PourSausage, false, false);
                    break;
                }
            case GameItemId.Feed_Beef: {
                    PlayTargetEffectAudio(GameAudioClipType.Feed_PourBeef, false, false);
                    break;
                }
            default: {
                    break;
                }
        }
    }

    /// <summary>
    /// Regular foods get one of the three generic eat sounds at random (Random.Range(1, 4) gives 1
    /// to 3); Cake, IceCream and Popsicle override the index with 4, 5 or 6 for their own sound.
    /// </summary>
    void playEatEffectAudio(GameItemId pTargetItemId = GameItemId.None) {
        int pIndex = UnityEngine.Random.Range(1, 4);
        switch (pTargetItemId) {
            case GameItemId.Feed_Cake: {
                    pIndex = 4;
                    break;
                }
            case GameItemId.Feed_IceCream: {
                    pIndex = 5;
                    break;
                }
            case GameItemId.Feed_Popsicle: {
                    pIndex = 6;
                    break;
                }
        }
        switch (pIndex) {
            case 1: {
                    PlayTargetEffectAudio(GameAudioClipType.Feed_Eat01, false, false);
                    break;
                }
            case 2: {
                    PlayTargetEffectAudio(GameAudioClipType.Feed_Eat02, false, false);
                    break;
                }
            case 3: {
                    PlayTargetEffectAudio(GameAudioClipType.Feed_Eat03, false, false);
                    break;
                }
            case 4: {
                    PlayTargetEffectAudio(GameAudioClipType.Feed_EatCake, false, false);
                    break;
                }
            case 5: {
                    PlayTargetEffectAudio(GameAudioClipType.Feed_EatIcecream, false, false);
                    break;
                }
            case 6: {
                    PlayTargetEffectAudio(GameAudioClipType.Feed_EatPopsicle, false, false);
                    break;
                }
            default: {
                    break;
                }
        }
    }

    /// <summary>
    /// Waits until the scene's status value reaches 100 and no feed or tap is busy. It then shows
    /// fireworks 100 units above the center anchor for two seconds, waits while the scene select
    /// popup exists, and moves on to the race scene. PlayEnd stops it by name.
    /// </summary>
    IEnumerator OpenTip() {
        while (mCurStatusValue < 100) {
            yield return new WaitForEndOfFrame();
        }
        while (mIsDrag) {
            yield return new WaitForEndOfFrame();
        }
        GameObject pGiftParentObj = GameObject.Find("Anchor (Center)");
        GameObject pFireWorkObj = TallenorGlobalDefs.AddChild(pGiftParentObj, null, mFireWorkPrefab);
        pFireWorkObj.transform.localPosition = Vector3.up * 100;
        PlayTargetEffectAudio(GameAudioClipType.FireWork_Audio, false, false);

        yield return new WaitForSeconds(2F);

        while (GameObject.Find("Popup - Obj - SelectScene(Clone)") != null) {
            yield return new WaitForEndOfFrame();
        }
        StartCoroutine(EnterNextSceneOnTip(GameSceneId.Race));
    }

    /// <summary>
    /// Resolves the clip name for the type through GameData and loads it from Resources on every
    /// call; an empty name or a clip that fails to load plays nothing. Looping sounds use an
    /// AudioSource added to this object and restart only when the clip changes. One-shots go
    /// through NGUITools.PlaySound.
    /// </summary>
    void PlayTargetEffectAudio(GameAudioClipType pTargetType, bool pIsLoop = false, bool pIsStop = false) {
        string pAudioName = mData.GameSceneAudioClipData(pTargetType);
        if (pAudioName == string.Empty) {
            return;
        }
        if (GetComponent<AudioSource>() == null) {
            gameObject.AddComponent<AudioSource>();
        }
        if (pIsStop) {
            GetComponent<AudioSource>().clip = null;
            return;
        }
        AudioClip tAudioClip = Resources.Load(pAudioName, typeof(AudioClip)) as AudioClip;
        if (tAudioClip == null) {
            return;
        }
        if (pIsLoop) {
            if (GetComponent<AudioSource>().clip != tAudioClip) {
                GetComponent<AudioSource>().loop = true;
                GetComponent<AudioSource>().clip = tAudioClip;
                GetComponent<AudioSource>().Play();
            }
        } else {
            NGUITools.PlaySound(tAudioClip);
        }
    }
    #endregion

    #region Sale
    /// <summary>
    /// A store purchase can change item counts or locks, so every food button is refreshed.
    /// </summary>
    public override void OnStoreSuccessful() {
        UpdateFeedButtonState();
    }

    /// <summary>
    /// Refreshes each food button's status and sets IsCanMove back to true on all of them, which
    /// undoes the false that isButtonEnable sets on a locked button. It runs after purchases,
    /// reward-video refreshes, gift awards and unlock results.
    /// </summary>
    private void UpdateFeedButtonState() {
        GameUIDragDropItem[] tItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
        foreach (GameUIDragDropItem tItem in tItems) {
            GameFeedButtonData pFeedData = tItem.gameObject.GetComponent<GameFeedButtonData>();
            pFeedData.updateStatus();
            tItem.IsCanMove = true;
        }
    }

    /// <summary>
    /// Returns true only for an unlocked button. For a locked one it always stops the drag and
    /// freezes the button. A free-by-video button shows a rewarded ad, adds a portion on success
    /// and unfreezes in either case. A store-locked button opens the mini store. A locked button in
    /// neither state stays frozen until the next UpdateFeedButtonState.
    /// </summary>
    private bool isButtonEnable(GameUIDragDropItem pItem) {
        GameFeedButtonData pFeedData = pItem.gameObject.GetComponent<GameFeedButtonData>();
        bool tIsLock = pFeedData.isLock;
        if (tIsLock) {
            pItem.StopDraging();
            pItem.IsCanMove = false;
            if (pFeedData.isGetFreeState) {
                GameMainController.ActivitiesNumberCount("Video_Item_Available_Clicked", mData.mSceneName[GameSceneId.Feed], pFeedData.name);
                GameUnlockItemController tItemLck = pItem.GetComponent<GameUnlockItemController>();
                StartCoroutine(tItemLck.ShowRewardAdsUnlockItem((bool pResult) => {
                    if (pResult) {
                        pFeedData.AddOne();
                    }
                    UpdateFeedButtonState();
                    pItem.IsCanMove = true;
                }));
            } else if (pFeedData.isLcokState) {
                GameMainController.ActivitiesNumberCount("Video_Item_Not_Available_Clicked", mData.mSceneName[GameSceneId.Feed], pFeedData.name);
                StartCoroutine(UpdateProductInfosAndShowMiniStore(GameStoreProductId.SceneLimitation_Food_Dresses));
                GameMainController.ActivitiesNumberCount("Got_to_Store", "Source", mData.mSceneName[this.SceneId] + "_" + pItem.name);
            }
        }
        return !tIsLock;
    }
    #endregion

    #region Gesture Scene

    /// <summary>
    /// Checks the first thing hit by a ray from the main scene camera at the pointer. A hit on the
    /// character starts the tap animation only when no feed or tap is running. Apart from the base
    /// class case it returns false, so the tap is never reported as consumed.
    /// </summary>
    protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture) {
        if (base.ProcessSceneTapAfterBase(pTapGesture)) {
            return true;
        }
        Ray tRay = mMainCamera.ScreenPointToRay(Input.mousePosition);
        RaycastHit tRayCastHit;
        if (Physics.Raycast(tRay, out tRayCastHit)) {
            if (tRayCastHit.transform.tag == "Scene_Character_Root" && !mIsDrag && !isPlayTapingAnimation) {
                mIsDrag = true;
                isPlayTapingAnimation = true;
                StartCoroutine(PlayTapAnimation());
            }
        }
        return false;
    }

    /// <summary>
    /// Stops taps from stacking while the one-second tap animation runs; mIsDrag is held at the
    /// same time, so no feed can start.
    /// </summary>
    bool isPlayTapingAnimation = false;
    /// <summary>
    /// Cross-fades to "eat_click" over 0.1 s with a sound, then after a fixed second (not the
    /// clip's length) clears both flags and returns to the idle eat loop.
    /// </summary>
    IEnumerator PlayTapAnimation() {
        mCharacterTrans.GetComponent<Animation>().CrossFade("eat_click", 0.1f);
        PlayTargetEffectAudio(GameAudioClipType.Park_TapHeadAudio, false, false);
        yield return new WaitForSeconds(1.0f);
        mIsDrag = false;
        isPlayTapingAnimation = false;
        mCharacterAnimPlayerController.PlayCharacterAnimLoop(GameCharacterAnimType.FeedEatby);
    }

    #endregion
}
