/*
 * Puppy picker button: a tap path outside this class calls ShowSelectFacePopup, which spawns the
 * PopupSelectFace prefab under the screen root and grows it out of this button's on-screen
 * position. The popup's sprite buttons are then wired to OnSpriteButtonClicked. Choosing an
 * unlocked puppy updates GameData, this button's sprite and the dress set, then closes the popup.
 * Choosing a locked one logs the click and opens the mini store. The show coroutine owns the
 * popup's whole life: it waits until the hide coroutine clears mSelectFacePopupIsShowing, then
 * unhooks the buttons, hides the screen mask, raises onSelectFacePopupFinished and destroys the
 * popup.
 */
using TallenorCommon.GlobalCommon;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using TallenorCommon.DressOrganization;

public class GameUISelectFaceButton : GameUISpriteIDButton {
  public delegate void OnSelectFacePopupFinished ();
  public event OnSelectFacePopupFinished onSelectFacePopupFinished;

  public GameObject PopupSelectFace;

  private GameMainController mMainController;
  private GameData mData;
  private GameObject mSelectFacePopupObject;
  /// <summary>
  /// Set at the start of the show coroutine and cleared only when the hide tween ends; the show
  /// coroutine's wait loop and ProcessBackEvent both read it.
  /// </summary>
  private bool mSelectFacePopupIsShowing;
  /// <summary>
  /// The button's position converted into the popup camera's world space; the hide tween shrinks
  /// the popup back to this point.
  /// </summary>
  private Vector3 mPopupOriginPosition;
  private float mTweenTime = 0.3f;
  private Dictionary<GameSelectFaceType, string> mFaceTypeSpriteNames;
  private bool mHasSelectFace = false;
  /// <summary>
  /// The popup button drawn as selected, so the next pick can clear its highlight.
  /// </summary>
  private GameUISpriteIDButton mCurSelectUISpriteIDButton;
  private TallenorDressController mDressController;

  // Use this for initialization
  void Start() {
    onWidgetClicked += OnClickButton;
    mMainController = GameMainController.SharedController;
    mData = GameData.SharedData;
    mDressController = TallenorDressController.SharedController;

    // The button face shows the currently selected puppy, indexed by mData.CurSelectPuppy;
    // OnSpriteButtonClicked sets it again after every change.
    gameObject.GetComponent<UISprite>().spriteName = mData.SelectPuppyButtonNames[mData.CurSelectPuppy];
  }

  // Update is called once per frame
  void Update() {

  }

  private void OnClickButton(TallenorUIWidget<TallenorUISpriteButtonData> pButton) {

  }

  /// <summary>
  /// Shows the select face popup.
  /// </summary>
  public void ShowSelectFacePopup() {
    StartCoroutine(StartShowSelectFacePopup());
  }

  /// <summary>
  /// Hides the select face popup.
  /// </summary>
  /// <param name="pDelay">P delay.</param>
  public void HideSelectFacePopup(float pDelay = 0f) {
    StartCoroutine(StartHideSelectFacePopup(pDelay));
  }

  /// <summary>
  /// Returns true when the back event was used to close an open popup, so the caller can stop
  /// handling it; otherwise returns false.
  /// </summary>
  public bool ProcessBackEvent() {
    if (mSelectFacePopupIsShowing) {
      HideSelectFacePopup();
      return true;
    }
    return false;
  }

  private IEnumerator StartShowSelectFacePopup() {
    // Ignores a second show request while the popup is open, so only one popup instance and one
    // owning coroutine exist.
    if (mSelectFacePopupIsShowing)
      yield break;

    mSelectFacePopupIsShowing = true;
    mMainController.ShowScreenMask(true);
    mHasSelectFace = false;

    mSelectFacePopupObject = TallenorGlobalDefs.AddChild(mMainController.ScreenRootTrans.gameObject, PopupSelectFace);
    // The popup and this button may be drawn by different UI cameras, so the button's world
    // position goes through screen coordinates into the popup camera's world space.
    Camera uiScreenCamera = NGUITools.FindCameraForLayer(mSelectFacePopupObject.layer);
    Camera uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
    Vector3 screenPos = uiCamera.WorldToScreenPoint(transform.position);
    mPopupOriginPosition = uiScreenCamera.ScreenToWorldPoint(screenPos);
    // Starts at zero scale on the button so the ScaleTo and MoveTo below make the popup grow out
    // of the button.
    mSelectFacePopupObject.transform.localScale = Vector3.zero;
    mSelectFacePopupObject.transform.position = mPopupOriginPosition;

    // Each UIPlaySound in the popup is turned on or off to follow the music setting.
    bool tSound = TallenorGlobalDefs.Settings_MusicIsOn;
    UIPlaySound[] tButtonUIPlaySounds = mSelectFacePopupObject.GetComponentsInChildren<UIPlaySound>();
    foreach(UIPlaySound tUIPlaySound in tButtonUIPlaySounds) {
      tUIPlaySound.enabled = tSound;
    }

    yield return new WaitForEndOfFrame();

    GameUISpriteIDButton[] buttons = mSelectFacePopupObject.GetComponentsInChildren<GameUISpriteIDButton>();
    foreach(GameUISpriteIDButton button in buttons){
      // The button whose id matches the current puppy's id is remembered and drawn as selected;
      // every button gets the click and press handlers.
      if (button.buttonId == mData.PuppyButtonIds[mData.CurSelectPuppy])
      {
        Debug.LogWarning("button.buttonId is: " + button.buttonId);
        mCurSelectUISpriteIDButton = button;
        GameUISelectPuppySpriteButton tGameUISelectPuppySpriteButton = button.gameObject.GetComponent<GameUISelectPuppySpriteButton>();
        tGameUISelectPuppySpriteButton.setSelectState();
      }
      button.onWidgetClicked += OnSpriteButtonClicked;
      button.onWidgetPressed += OnSpriteButtonPressed;
    }

    // A local position of zero puts the popup at the centre of the screen root it was added under.
    Vector3 targetPos = Vector3.zero;
    
    iTween.ScaleTo(mSelectFacePopupObject, Vector3.one, mTweenTime);
    iTween.MoveTo(mSelectFacePopupObject, iTween.Hash("position", targetPos, "islocal", true, "time", mTweenTime, "easetype", iTween.EaseType.easeOutQuad));

    yield return new WaitForSeconds(mTweenTime);
    // Keeps the coroutine alive until StartHideSelectFacePopup clears the flag after its shrink
    // tween, so teardown runs only once the popup has visibly closed.
    while (mSelectFacePopupIsShowing)
      yield return new WaitForEndOfFrame();
    
    // Handlers are removed before the popup is destroyed.
    foreach(GameUISpriteIDButton button in buttons){
      button.onWidgetClicked -= OnSpriteButtonClicked;
      button.onWidgetPressed -= OnSpriteButtonPressed;
    }
    
    mMainController.ShowScreenMask(false);

    // Listeners are told before Destroy is called, so the popup object still exists during the
    // callback.
    if (onSelectFacePopupFinished != null)
      onSelectFacePopupFinished();

    Destroy(mSelectFacePopupObject);
  }

  /// <summary>
  /// Waits pDelay seconds first if it is positive. It does nothing if the popup was already
  /// destroyed. Otherwise it shrinks the popup toward mPopupOriginPosition (a world position, with
  /// no islocal) over mTweenTime, then clears the showing flag.
  /// </summary>
  private IEnumerator StartHideSelectFacePopup(float pDelay) {
    if (pDelay > 0f)
      yield return new WaitForSeconds(pDelay);
    if (mSelectFacePopupObject == null)
      yield break;

    iTween.ScaleTo(mSelectFacePopupObject, Vector3.zero, mTweenTime);
    iTween.MoveTo(mSelectFacePopupObject, iTween.Hash("position", mPopupOriginPosition, "time", mTweenTime, "easetype", iTween.EaseType.easeInQuad));

    yield return new WaitForSeconds(mTweenTime);
    mSelectFacePopupIsShowing = false;
  }

  private void UpdateFaceSprite() {
    target.spriteName = mFaceTypeSpriteNames[mData.SelectedFaceType];
  }

  /// <summary>
  /// Loads the base dress of the newly chosen puppy and waits each frame until all pending style
  /// items are ready. It then applies them and closes the popup, so the popup stays open while the
  /// dress loads.
  /// </summary>
  private IEnumerator ChangePuppy(){
    Debug.LogWarning("ChangePuppy  ******************");
    mDressController.PrepareDesignStyleItems(mData.PuppyBaseDress[mData.CurSelectPuppy]);
    mDressController.ResetStyleItemDatas();
    while(!mDressController.AllWillAddedStyleItemsIsReady)
      yield return new WaitForEndOfFrame();
    mDressController.UpdateStyleItems(false, false, true);
    HideSelectFacePopup();
  }

  private void OnSpriteButtonClicked(TallenorUIWidget<TallenorUISpriteButtonData> pButton) {
    // The popup's buttons are GameUISpriteIDButton instances, whose ButtonId can only be read
    // through this interface cast.
    IGameUIButtonIdentifier tIGameUIButtonIdentifier = (IGameUIButtonIdentifier)pButton;
    switch (tIGameUIButtonIdentifier.ButtonId) {
      case GameButtonId.Map_Select_Close:
        HideSelectFacePopup();
        break;
      case GameButtonId.Map_Select_OK:
        break;
      case GameButtonId.Map_Select_Puppy1:
      case GameButtonId.Map_Select_Puppy2:
      case GameButtonId.Map_Select_Puppy3:
      case GameButtonId.Map_Select_Puppy4:
      case GameButtonId.Map_Select_Puppy5:
      case GameButtonId.Map_Select_Puppy6:
        GameUISelectPuppySpriteButton tSelectPuppySpriteButton = (pButton as GameUISpriteIDButton).gameObject.GetComponent<GameUISelectPuppySpriteButton>();

        // Locked puppy: logs the click with the puppy's name, closes the popup, opens the mini
        // store for Unlock_Puppies, and logs the store visit with the popup and button names as
        // its source.
        if (tSelectPuppySpriteButton.isLock())
        {
          string lPuppyName = GameData.SharedData.mPuppyName[tSelectPuppySpriteButton.mPuppyId];
          Dictionary<string, object> parameters = new Dictionary<string, object>();
          parameters.Add("Puppy", lPuppyName);
          TallenorAdRewardController.SharedController.ActivitiesNumberCount("Puppy_Locked_Clicked", parameters);
          HideSelectFacePopup();
          StartCoroutine(GameMainController.SharedController.mCurrSceneManager.UpdateProductInfosAndShowMiniStore(GameStoreProductId.Unlock_Puppies, null));
          GameMainController.ActivitiesNumberCount("Got_to_Store", "Source", mSelectFacePopupObject.name + "_" + (pButton as GameUISpriteIDButton).name);
        } else
        {
          string lPuppyName = GameData.SharedData.mPuppyName[tSelectPuppySpriteButton.mPuppyId];
          Dictionary<string, object> parameters = new Dictionary<string, object>();
          parameters.Add("Puppy", lPuppyName);
          TallenorAdRewardController.SharedController.ActivitiesNumberCount("Puppy_Unlocked_Clicked", parameters);
          // Tapping the puppy that is already selected only logs the click.
          if (mCurSelectUISpriteIDButton == (pButton as GameUISpriteIDButton))
            break;
          // Moves the highlight from the old button to the new one, stores the new puppy id,
          // updates this button's face and starts the dress change, which closes the popup when
          // done.
          GameUISelectPuppySpriteButton tCurSelectGameUISelectPuppySpriteButton = mCurSelectUISpriteIDButton.gameObject.GetComponent<GameUISelectPuppySpriteButton>();
          tCurSelectGameUISelectPuppySpriteButton.IsSlect = false;
          mCurSelectUISpriteIDButton = (GameUISpriteIDButton)pButton;
          tSelectPuppySpriteButton.IsSlect = true;
          mData.CurSelectPuppy = tSelectPuppySpriteButton.mPuppyId;
          gameObject.GetComponent<UISprite>().spriteName = mData.SelectPuppyButtonNames[mData.CurSelectPuppy];
          StartCoroutine(ChangePuppy());
        }
        break;
      default:
        break;
    }
  }

  /// <summary>
  /// Mirrors the raw press state onto the button so it shows its pressed look.
  /// </summary>
  private void OnSpriteButtonPressed(TallenorUIWidget<TallenorUISpriteButtonData> pButton, bool pIsDown) {
    pButton.Pressed = pIsDown;
  }
}
