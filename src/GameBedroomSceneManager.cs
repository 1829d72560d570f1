/*
 * Runs the bedroom scene. The puppy idles in a lie loop while the player drags item buttons from
 * the UI onto a target: the puppy, the radio collider or the clock collider. A drop that lands on
 * its target starts ItemCollided, which spawns a 3D copy of the item, plays a scripted sleep or
 * wake sequence on the character, removes the copy, marks the button done and pays out stars from
 * per-item budgets through PlayStar. mPlayStatus and mIsDrag together gate input, so only one drop
 * sequence runs at a time. SwitchToEndFlowMode, started in InitUI, waits for mCurStatusValue to
 * reach 100, then grants a gift and returns to the map.
 */
using TallenorAudio;
using TallenorCommon.AdSystem;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TallenorCommon.DressOrganization;
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;
using TallenorCommon.TriggerBackEvent;

[AddComponentMenu("Game/Global/Scene Manager - Feed")]
public class GameBedroomSceneManager : GameStatusSceneManagerBase
{
	#region State Value

	/// <summary>
	/// AllowUITouch turns every drag handler into a no-op unless this is Play. PlayStart sets Play,
	/// and PlayEnd and the end flow set None, which stops new drops from starting.
	/// </summary>
	private enum PlayStatus
	{
		None,
		Play,
		PlayingAni
	}

	private PlayStatus mPlayStatus = PlayStatus.None;

	/// <summary>
	/// Set to Stand in PlayStart and back to None in PlayEnd.
	/// </summary>
	private enum PuppyStatus
	{
		None,
		Stand,
		Lie,
		Sleep
	}

	private PuppyStatus mCurPuppyStatus = PuppyStatus.None;

	#endregion


	#region Game UI controller

	/// <summary>
	/// ItemCollided clones these prefabs when the matching item lands on its target. The TableIamp
	/// item uses mBedRoomNippleItemObj.
	/// </summary>
	public GameObject mBedRoomRadioItemObj;
	public GameObject mBedRoomNippleItemObj;
	public GameObject mBedRoomClockItemObj;
	public GameObject mBedRoomBlanketsItemObj;
	public GameObject mBedRoomCubsItemObj;

	/// <summary>
	/// Public, but InitUI overwrites it with a scene lookup. It is shown when a drag starts, and
	/// hidden on release or at the end of a drop sequence.
	/// </summary>
	public GameObject mUIToolShieldObj;

	/// <summary>
	/// The live 3D copies of the radio, clock, blankets, cubs and nipple items share a rule. Each
	/// is non-null while its drop sequence runs. ItemCollided treats a non-null copy as "already
	/// running" and hands the button back instead of starting again. ProcessScenePress taps the
	/// live copies to replay their animations.
	/// </summary>
	private GameObject mRadioItemObj;

	/// <summary>
	/// A scene object found by tag rather than a spawned copy. Tapping it in ProcessScenePress
	/// toggles mIsIampLight.
	/// </summary>
	private GameObject mTableIampItemObj;

	private GameObject mClockItemObj;

	private GameObject mBlanketsItemObj;

	private GameObject mCubsItemObj;

	private GameObject mNippleItemObj;

	private GameObject mIconTarget;

	/// <summary>
	/// Sorting depth applied to a dragged item's sprite while it is held. resumeUIDepths is
	/// restored on a successful drop or on release.
	/// </summary>
	private int targetUIDepths = 11;

	private int resumeUIDepths = 6;

	/// <summary>
	/// setIampLightEffect picks one of these two textures from mIsIampLight. The flag starts true,
	/// so the scene opens with mLightOn and the mask hidden.
	/// </summary>
	public Texture mLightOn;
	public Texture mLightOff;
	private bool mIsIampLight = true;

	public GameObject mGetGiftPrefab;

	#endregion

	#region BedRoom Items Progress Value

	/// <summary>
	/// Star budgets per item. GetStarCount subtracts every positive draw from the item's budget.
	/// The budgets are public, so values set on the component replace these defaults. Nothing in
	/// this class refills them, so a later completion of the same item only pays out what remains.
	/// </summary>
	public int BlanketsValue = 18;
	public int ClockValue = 16;
	public int CubsValue = 25;
	public int RadioValue = 16;
	public int TableVaule = 25;

	#endregion

	#region Components

	/// <summary>
	/// Added to the character in InitContent if it is missing, and destroyed in CleanContent.
	/// </summary>
	private GameAnimPlayerController mCharacterAnimationController;

	/// <summary>
	/// Stays null until CreatePuppyProgress has run after the scene transition. The IsDragNear
	/// checks depend on that having happened.
	/// </summary>
	private Collider mBedroomPuppyCollider;

	private Collider mBedroomRadioCollider;

	private Collider mBedroomClockCollider;

	/// <summary>
	/// Means "a sequence is running" rather than literal dragging. It is true while a drop sequence
	/// or a tap animation plays. While true, it blocks new drops, drag-start and release handling,
	/// and further taps.
	/// </summary>
	private bool mIsDrag;

	private GameObject mMaskObj;

	private GameTipController mTipController;

	public GameObject mFireWorkPrefab;

	/// <summary>
	/// Played once at the end of each successful drop sequence.
	/// </summary>
	private ParticleSystem mFinishedParitlce;

	/// <summary>
	/// Set with mIsDrag during PlayTapAnimation, so a tap cannot restart the animation before its
	/// one-second run ends.
	/// </summary>
	private bool isPlayTapingAnimation = false;
	#endregion


	/// <summary>
	/// ORs UI and Content into the flags the base has already set, so the base's own element types
	/// are kept.
	/// </summary>
	protected override void InitSceneElementTypes()
	{
		base.InitSceneElementTypes();

		mOwnedSceneElementTypes |= TallenorSceneManagerBase.SceneElementType.UI |
								   TallenorSceneManagerBase.SceneElementType.Content;
	}

	/// <summary>
	/// Caches the character transforms from the main controller, plus the shared dress controller
	/// and game data, after base.Init has run.
	/// </summary>
	protected override void Init()
	{
		base.Init();

		mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
		mCharacterTrans = mGameMainController.SceneCharacterTrans;
		
		mDressController = TallenorDressController.SharedController;
		
		mData = GameData.SharedData;

	}

	protected override void Clean()
	{
		base.Clean();
	}

	/// <summary>
	/// Zeroes the character's rotation, then makes sure the character carries a
	/// GameAnimPlayerController. If one is missing, it adds one before initialising it.
	/// </summary>
	protected override void InitContent()
	{
		base.InitContent();
		mCharacterTrans.localEulerAngles = new Vector3(0f, -0f, 0f);

		mCharacterAnimationController = mCharacterTrans.GetComponent<GameAnimPlayerController>();
		if (mCharacterAnimationController == null)
		{
			mCharacterAnimationController = mCharacterTrans.gameObject.AddComponent<GameAnimPlayerController>();
		}
		mCharacterAnimationController.InitAnimationCompoment(mCharacterTrans);
	}
	/// <summary>
	/// Polls once per frame until the scene transition has finished. Only then does it look up the
	/// collision objects, the finished particle and the character shadow. GameObject.Find only sees
	/// active objects, so each named object must exist and be active at that point. The shadow is
	/// lowered to a local y of 0.009, keeping its x and z.
	/// </summary>
	private IEnumerator CreatePuppyProgress()
	{
		while (!mGameMainController.SceneSwitchTransitionFinished)
		{
			yield return new WaitForEndOfFrame();
		}

		GameObject tPuppyCollision = GameObject.Find("Collision_Puppy_Obj");
		mBedroomPuppyCollider = tPuppyCollision.GetComponent<Collider>();

		GameObject tRadioCollision = GameObject.Find("Collision_Radio_Obj");
		mBedroomRadioCollider = tRadioCollision.GetComponent<Collider>();

		GameObject tClockCollision = GameObject.Find("Collision_Clock_Obj");
		mBedroomClockCollider = tClockCollision.GetComponent<Collider>();

		mFinishedParitlce = GameObject.Find("FinishedParticle").GetComponent<ParticleSystem>();

		if (mCharacterTrans != null)
		{
			TallenorSceneObjectShadow pShadow = mCharacterTrans.GetComponentInChildren<TallenorSceneObjectShadow>();
			if (pShadow != null)
			{
				pShadow.transform.localPosition = new Vector3(pShadow.transform.localPosition.x, 0.009f, pShadow.transform.localPosition.z);
			}
		}
	}

	/// <summary>
	/// Removes the components this scene put on the character and drops the firework and particle
	/// references, then lets the base clean up.
	/// </summary>
	protected override void CleanContent()
	{
		if (mCharacterAnimationController != null)
		{
			Destroy(mCharacterAnimationController);
		}

		if (mCharacterTrans.GetComponent<AudioSource>() != null)
		{
			Destroy(mCharacterTrans.GetComponent<AudioSource>());
		}

		mFireWorkPrefab = null;
		mFinishedParitlce = null;

		base.CleanContent();
	}

	/// <summary>
	/// Caches scene objects, subscribes to every sprite button and drag item under the UI root, and
	/// marks the bedroom scene button as selected. mMaskObj must be found before setIampLightEffect
	/// runs, because that method toggles the mask.
	/// </summary>
	protected override void InitUI()
	{
		base.InitUI();

		mIconTarget = GameObject.FindWithTag("BedRoom_Icon_Target");
		mTableIampItemObj = GameObject.FindWithTag("Bedroom_TableIamp");

		mMaskObj = GameObject.Find("UI - Texture - Mask");

		setIampLightEffect();

		GameUISpriteIDButton[] tButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton tBtn in tButtons)
		{
			tBtn.onWidgetClicked += OnSpriteButtonClicked;
			tBtn.onWidgetPressed += OnSpriteButtonPressed;
			if (tBtn.buttonId == GameButtonId.Common_Scene_Bedroom)
			{
				mCurSelectSceneBtn = tBtn.gameObject.GetComponent<GameUISlectSceneButton>();
				mCurSelectSceneBtn.Select = true;
			}

		}

		GameUIDragDropItem[] tDragItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
		foreach (GameUIDragDropItem tItem in tDragItems)
		{
			tItem.onDragDorpItemStart += OnItemDragDorpStart;
			tItem.onDragDorpItem += OnItemDragDorp;
			tItem.onDragDorpItemRelease += OnItemDragDorpRelease;

			// Assigns with "=", so this replaces any onPress delegate already on the item's
			// listener instead of adding to it.
			UIEventListener.Get(tItem.gameObject).onPress = OnItemPressed;


		}

		mTipController = mUiRootTrans.GetComponentInChildren<GameTipController>();

		// Find only succeeds while the shield is active, so the lookup has to come before it is
		// hidden here.
		mUIToolShieldObj = GameObject.Find("Bedroom_Sprite_ToolShield");
		mUIToolShieldObj.SetActive(false);

		// This coroutine keeps polling for the rest of the scene, until the status value reaches
		// 100.
		StartCoroutine(SwitchToEndFlowMode());

		mUiPromptPanel = GameObject.FindWithTag("UIPanel_FeedPrompt");
	}

	/// <summary>
	/// Unsubscribes the same click, press and drag handlers that InitUI added, so a reloaded scene
	/// does not receive duplicate callbacks.
	/// </summary>
	protected override void CleanUI()
	{

		GameUISpriteIDButton[] tButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton tBtn in tButtons)
		{
			tBtn.onWidgetClicked -= OnSpriteButtonClicked;
			tBtn.onWidgetPressed -= OnSpriteButtonPressed;

			if (tBtn.buttonId == GameButtonId.Common_Scene_Bedroom)
			{
				mCurSelectSceneBtn = tBtn.gameObject.GetComponent<GameUISlectSceneButton>();
				mCurSelectSceneBtn.Select = true;
			}
		}

		GameUIDragDropItem[] tDragItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
		foreach (GameUIDragDropItem tItem in tDragItems)
		{
			tItem.onDragDorpItemStart -= OnItemDragDorpStart;
			tItem.onDragDorpItem -= OnItemDragDorp;
			tItem.onDragDorpItemRelease -= OnItemDragDorpRelease;
		}

		mUIToolShieldObj = null;

		base.CleanUI();
	}
	/// <summary>
	/// Enters Play and starts the idle loop. The loop cycles lie-by, lie, lie-by, and every drop
	/// sequence and tap restores this same list when it ends. The reward refresh event is
	/// subscribed here and removed in PlayEnd, so lock states redraw whenever ad availability
	/// changes. CreatePuppyProgress starts last and fills in the colliders once the transition is
	/// over.
	/// </summary>
	protected override void PlayStart()
	{
		base.PlayStart();

		TallenorAdRewardController.SharedController.RefreshRvEvent += UpdateButtonState;
		mPlayStatus = PlayStatus.Play;

		mCharacterAnimationController.PlayCharacterAnimListLoop(new[]{GameCharacterAnimType.Bedroom_LieBy,
																	  GameCharacterAnimType.Bedroom_Lie,
																	  GameCharacterAnimType.Bedroom_LieBy});
		mCurPuppyStatus = PuppyStatus.Stand;

		UpdateButtonState();

		StartCoroutine(CreatePuppyProgress());
	}

	/// <summary>
	/// Undoes PlayStart: unsubscribes from the reward event and resets both status values before
	/// the base ends play.
	/// </summary>
	protected override void PlayEnd()
	{
		TallenorAdRewardController.SharedController.RefreshRvEvent -= UpdateButtonState;
		mPlayStatus = PlayStatus.None;
		mCurPuppyStatus = PuppyStatus.None;

		base.PlayEnd();
	}

	/// <summary>
	/// If the base does not consume the back event, it queues a switch to the map and ends play.
	/// Both paths return true, so the back event is always reported as handled.
	/// </summary>
	public override bool ProcessBackEvent()
	{
		if (base.ProcessBackEvent())
			return true;

		GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);
		PlayEnd();

		return true;
	}

	/// <summary>
	/// Collider.Raycast tests only the puppy collider, up to 100 units along the ray from the main
	/// camera through the pointer. Other colliders in between do not block the hit.
	/// </summary>
	private bool IsDragNearCharacter()
	{

		Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit tRayHit;
		if (mBedroomPuppyCollider.Raycast(tRay, out tRayHit, 100f))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same pointer ray as IsDragNearCharacter, tested only against the radio collider.
	/// </summary>
	private bool IsDragNearRadio()
	{
		Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit tRayHit;
		if (mBedroomRadioCollider.Raycast(tRay, out tRayHit, 100f))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Same pointer ray, tested only against the clock collider.
	/// </summary>
	private bool IsDragNearClock()
	{
		Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit tRayHit;
		if (mBedroomClockCollider.Raycast(tRay, out tRayHit, 100f))
		{
			return true;
		}

		return false;
	}

	/// <summary>
	/// Projects a world point to the screen with the main camera, then back into world space with
	/// the UI camera, so the selected button can tween there over 0.5 s. The 0.6 s wait outlasts
	/// the tween before the button is hidden by scaling it to zero.
	/// </summary>
	private IEnumerator IconTargetEffect(Vector3 pPosition)
	{
		Camera uiCamera = NGUITools.FindCameraForLayer(mUiRootTrans.gameObject.layer);
		Vector3 tScreenPos = mMainCamera.WorldToScreenPoint(pPosition);
		Vector3 tPos = uiCamera.ScreenToWorldPoint(tScreenPos);

		iTween.MoveTo(mCurSelectItem.gameObject,
					  iTween.Hash("position", tPos,
								  "islocal", false,
								  "time", 0.5f,
								  "easetype", iTween.EaseType.easeInOutQuart));


		yield return new WaitForSeconds(0.6f);

		mCurSelectItem.transform.localScale = Vector3.zero;
		

	}

	/// <summary>
	/// Runs one drop sequence for mCurSelectItem. That field is read again after every yield, and
	/// mIsDrag stops another drop from replacing it meanwhile. Each branch follows the same
	/// pattern. It hides the button, spawns and tweens in the 3D copy, and plays the character
	/// clips. It then slides the copy out, destroys it and regrows the button. Finally it resumes
	/// play and awards stars.
	/// </summary>
	private IEnumerator ItemCollided()
	{
		AllowShowPrompt = false;
		StartCoroutine(HidePrompt());
		mTipController.StopTipEffect();
		mCharacterAnimationController.StopLoopAnimAndAudio();

		Camera uiCamera = NGUITools.FindCameraForLayer(mUiRootTrans.gameObject.layer);

		switch (mCurSelectItem.mItemId)
		{
			case GameItemId.Bedroom_Radio:
				if (mRadioItemObj == null)
				{
					PlayTargetEffectAudio(GameAudioClipType.Bedroom_Item_Down);

					mCurSelectItem.transform.localScale = Vector3.zero;
					// Passes the button's current screen position under the UI camera to
					// InitItemObj's counterpart, InstantiateItemObj, along with the radio prefab.
					mRadioItemObj = InstantiateItemObj(mBedRoomRadioItemObj, uiCamera.WorldToScreenPoint(mCurSelectItem.transform.position));

					iTween.MoveTo(mRadioItemObj,
								  iTween.Hash("position", new Vector3(0.38f, -0.17f, 0.38f),
											  "islocal", true,
											  "time", 0.5f,
											  "easetype", iTween.EaseType.easeInOutCubic));
					iTween.RotateTo(mRadioItemObj,
							  iTween.Hash("rotation", new Vector3(0f, -20f, 0f),
										  "islocal", true,
										  "time", 0.5f,
										  "easetype", iTween.EaseType.easeInOutCubic));

					yield return new WaitForSeconds(0.5f);

					mRadioItemObj.GetComponent<Animation>().Play("bedroom_radio_001");

					// Switches the background music to the radio track while the puppy sleeps. The
					// scene's own track is restored after the wake-up.
					GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceName(GameBgMusicType.Bedroom_Radio), true);
					mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Bedroom_LieToSleep,
					                                                      GameCharacterAnimType.Bedroom_Sleep, true, AnimListPlayMode.OneByOneCycle);
					// Together with the next wait, this gives the puppy 5 s of sleep: 1 s plus 4
					// s, counted after the 0.5 s move-in.
					yield return new WaitForSeconds(1f);

					yield return new WaitForSeconds(4f);
					mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Bedroom_SleepToLie);
					// Polls by clip name. If no clip named "sleep_lie" is playing on the first
					// check, the loop exits at once and the idle list starts immediately.
					while (mCharacterAnimationController.GetComponent<Animation>().IsPlaying("sleep_lie"))
					{
						yield return new WaitForEndOfFrame();
					}
					mCharacterAnimationController.PlayCharacterAnimListLoop(new[]{GameCharacterAnimType.Bedroom_LieBy,
					                                                              GameCharacterAnimType.Bedroom_Lie,
					                                                              GameCharacterAnimType.Bedroom_LieBy});
					GameMainController.SharedController.PlayBgMusic(GameData.SharedData.BgMusicResourceBySceneID(SceneId), true);

					// Slides the copy out to a local x of -1.5 over 1 s. The 1.1 s wait below
					// outlasts the tween, so Destroy only runs after the slide finishes.
					iTween.MoveTo(mRadioItemObj,
								  iTween.Hash("position", new Vector3(-1.5f, -0.17f, 0.38f),
											  "islocal", true,
											  "time", 1f,
											  "easetype", iTween.EaseType.easeInOutCubic));
					yield return new WaitForSeconds(1.1f);
					Destroy(mRadioItemObj);
					mRadioItemObj = null;

					// Puts the button back at its slot origin and grows it from zero to full size
					// over 0.2 s.
					mCurSelectItem.transform.localPosition = Vector3.zero;
					mCurSelectItem.transform.localScale = Vector3.zero;
					iTween.ScaleTo(mCurSelectItem.gameObject,
														iTween.Hash("scale", Vector3.one,
																	"time", 0.2f,
																	"easetype", iTween.EaseType.linear));

					// A completed item is left out of GetGameUIDragDropItems.
					mCurSelectItem.IsCompleted = true;
					mCurSelectItem.transform.parent.FindChild("CompleteParent").gameObject.SetActive(true);


					mIsDrag = false;
					mCurSelectItem.ForceResume();
					mPlayStatus = PlayStatus.Play;
					if (mUIToolShieldObj.activeSelf)
					{
						mUIToolShieldObj.SetActive(false);
					}

					mFinishedParitlce.Play();

					PlayTargetEffectAudio(GameAudioClipType.Shower_StarsAudio);

					StartCoroutine(PlayStar(mCurSelectItem.mItemId));
				}
				else
				{
					// A radio copy already exists, so the drop is undone: the collision flag is
					// cleared, the item may move again, mIsDrag is released and the button is
					// resumed.
					mCurSelectItem.IsCollision = false;
					mCurSelectItem.IsCanMove = true;
					mIsDrag = false;
					mCurSelectItem.ForceResume();
				}
				break;

			case GameItemId.Bedroom_Blankets:
				if (mBlanketsItemObj == null)
				{
					PlayTargetEffectAudio(GameAudioClipType.Bedroom_Item_Down);

					mCurSelectItem.transform.localScale = Vector3.zero;
					mBlanketsItemObj = InstantiateItemObj(mBedRoomBlanketsItemObj, uiCamera.WorldToScreenPoint(mCurSelectItem.transform.position));

					iTween.MoveTo(mBlanketsItemObj,
								  iTween.Hash("position", new Vector3(0, 0, 0),
											  "islocal", true,
											  "time", 0.5f,
											  "easetype", iTween.EaseType.easeInOutCubic));
					iTween.RotateTo(mBlanketsItemObj,
							  iTween.Hash("rotation", new Vector3(0, 0, 0),
										  "islocal", true,
										  "time", 0.5f,
										  "easetype", iTween.EaseType.easeInOutCubic));

					yield return new WaitForSeconds(0.5f);

					mBlanketsItemObj.GetComponent<Animation>().Play("bedroom_quilt_001");
					// Unlike the radio, the blankets clip is allowed to finish before the puppy
					// starts falling asleep.
					while (mBlanketsItemObj.GetComponent<Animation>().isPlaying)
					{
						yield return new WaitForEndOfFrame();
					}

					mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Bedroom_LieToSleep,
					                                                      GameCharacterAnimType.Bedroom_Sleep, true, AnimListPlayMode.OneByOneCycle);
					yield return new WaitForSeconds(1f);
					yield return new WaitForSeconds(4f);
					mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Bedroom_SleepToLie);
					while (mCharacterAnimationController.GetComponent<Animation>().IsPlaying("sleep_lie"))
					{
						yield return new WaitForEndOfFrame();
					}
					mCharacterAnimationController.PlayCharacterAnimListLoop(new[]{GameCharacterAnimType.Bedroom_LieBy,
					                                                              GameCharacterAnimType.Bedroom_Lie,
					                                                              GameCharacterAnimType.Bedroom_LieBy});

					iTween.MoveTo(mBlanketsItemObj,
								  iTween.Hash("position", new Vector3(-1.5f, 0, 0),
											  "islocal", true,
											  "time", 1f,
											  "easetype", iTween.EaseType.easeInOutCubic));
					yield return new WaitForSeconds(1.1f);
					Destroy(mBlanketsItemObj);
					mBlanketsItemObj = null;

					mCurSelectItem.transform.localPosition = Vector3.zero;
					mCurSelectItem.transform.localScale = Vector3.zero;
					iTween.ScaleTo(mCurSelectItem.gameObject,
														iTween.Hash("scale", Vector3.one,
																	"time", 0.2f,
																	"easetype", iTween.EaseType.linear));


					mCurSelectItem.transform.parent.FindChild("CompleteParent").gameObject.SetActive(true);

					mIsDrag = false;
					mCurSelectItem.ForceResume();
					mPlayStatus = PlayStatus.Play;

					if (mUIToolShieldObj.activeSelf)
					{
						mUIToolShieldObj.SetActive(false);
					}

					mFinishedParitlce.Play();

					PlayTargetEffectAudio(GameAudioClipType.Shower_StarsAudio);

					StartCoroutine(PlayStar(mCurSelectItem.mItemId));
				}
				else
				{
					mCurSelectItem.IsCollision = false;
					mCurSelectItem.IsCanMove = true;
					mIsDrag = false;
					mCurSelectItem.ForceResume();
				}
				break;

			case GameItemId.Bedroom_Clock:
				if (mClockItemObj == null)
				{
					PlayTargetEffectAudio(GameAudioClipType.Bedroom_Item_Down);

					mCurSelectItem.transform.localScale = Vector3.zero;
					mClockItemObj = InstantiateItemObj(mBedRoomClockItemObj, uiCamera.WorldToScreenPoint(mCurSelectItem.transform.position));

					iTween.MoveTo(mClockItemObj,
								  iTween.Hash("position", new Vector3(0.61f, 0.19f, 0.13f),
											  "islocal", true,
											  "time", 0.5f,
											  "easetype", iTween.EaseType.easeInOutCubic));
					iTween.RotateTo(mClockItemObj,
							  iTween.Hash("rotation", new Vector3(0, -22, 0),
										  "islocal", true,
										  "time", 0.5f,
										  "easetype", iTween.EaseType.easeInOutCubic));

					yield return new WaitForSeconds(0.5f);

					mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Bedroom_LieToSleep,
					                                                      GameCharacterAnimType.Bedroom_Sleep, true, AnimListPlayMode.OneByOneCycle);
					yield return new WaitForSeconds(1f);
					yield return new WaitForSeconds(4f);
					// The clock clip and ring sound start 5 s into the sleep. One second later,
					// the puppy wakes with SleepToWake rather than SleepToLie.
					mClockItemObj.GetComponent<Animation>().Play("bedroom_clockw_0010");

					PlayTargetEffectAudio(GameAudioClipType.Bedroom_Clock_Sound);
					yield return new WaitForSeconds(1f);
					mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Bedroom_SleepToWake);
					// Waits for the wake clip by its name, "sleepwake". If no clip of that name is
					// playing, the wait ends at once.
					while (mCharacterAnimationController.GetComponent<Animation>().IsPlaying("sleepwake"))
					{
						yield return new WaitForEndOfFrame();
					}
					mCharacterAnimationController.PlayCharacterAnimListLoop(new[]{GameCharacterAnimType.Bedroom_LieBy,
					                                                              GameCharacterAnimType.Bedroom_Lie,
					                                                              GameCharacterAnimType.Bedroom_LieBy});

					iTween.MoveTo(mClockItemObj,
								  iTween.Hash("position", new Vector3(-1.5f, 0.19f, 0.13f),
											  "islocal", true,
											  "time", 1f,
											  "easetype", iTween.EaseType.easeInOutCubic));
					yield return new WaitForSeconds(1.1f);
					Destroy(mClockItemObj);
					mClockItemObj = null;

					mCurSelectItem.transform.localPosition = Vector3.zero;
					mCurSelectItem.transform.localScale = Vector3.zero;
					iTween.ScaleTo(mCurSelectItem.gameObject,
														iTween.Hash("scale", Vector3.one,
																	"time", 0.2f,
																	"easetype", iTween.EaseType.linear));
					mCurSelectItem.transform.parent.FindChild("CompleteParent").gameObject.SetActive(true);

					mIsDrag = false;
					mCurSelectItem.ForceResume();
					mPlayStatus = PlayStatus.Play;

					if (mUIToolShieldObj.activeSelf)
					{
						mUIToolShieldObj.SetActive(false);
					}

					mFinishedParitlce.Play();

					PlayTargetEffectAudio(GameAudioClipType.Shower_StarsAudio);
					StartCoroutine(PlayStar(mCurSelectItem.mItemId));
				}
				else
				{
					mCurSelectItem.IsCollision = false;
					mIsDrag = false;
					mCurSelectItem.ForceResume();
				}
				break;

			case GameItemId.Bedroom_Cubs:
				if (mCubsItemObj == null)
				{
					PlayTargetEffectAudio(GameAudioClipType.Bedroom_Bear_Click);

					mCurSelectItem.transform.localScale = Vector3.zero;
					mCubsItemObj = InstantiateItemObj(mBedRoomCubsItemObj, uiCamera.WorldToScreenPoint(mCurSelectItem.transform.position));

					iTween.MoveTo(mCubsItemObj,
								  iTween.Hash("position", new Vector3(-0.12f, 0.09f, 0.22f),
											  "islocal", true,
											  "time", 0.5f,
											  "easetype", iTween.EaseType.easeInOutCubic));
					iTween.RotateTo(mCubsItemObj,
							  iTween.Hash("rotation", new Vector3(-35f, -35f, -19f),
										  "islocal", true,
										  "time", 0.5f,
										  "easetype", iTween.EaseType.easeInOutCubic));

					yield return new WaitForSeconds(0.5f);

					// The cubs drop first plays the cubs clip with lie queued behind it. Only
					// after the "bear" clip stops does the usual 5 s sleep sequence follow.
					mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Bedroom_Cubs,
					                                                      GameCharacterAnimType.Bedroom_Lie, true, AnimListPlayMode.OneByOneCycle);
					while (mCharacterAnimationController.GetComponent<Animation>().IsPlaying("bear"))
					{
						yield return new WaitForEndOfFrame();
					}
					mCharacterAnimationController.PlayCharacterAnimsQueue(GameCharacterAnimType.Bedroom_LieToSleep,
					                                                      GameCharacterAnimType.Bedroom_Sleep, true, AnimListPlayMode.OneByOneCycle);
					yield return new WaitForSeconds(1f);
					yield return new WaitForSeconds(4f);
					mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Bedroom_SleepToLie);
					while (mCharacterAnimationController.GetComponent<Animation>().IsPlaying("sleep_lie"))
					{
						yield return new WaitForEndOfFrame();
					}
					mCharacterAnimationController.PlayCharacterAnimListLoop(new[]{GameCharacterAnimType.Bedroom_LieBy,
					                                                              GameCharacterAnimType.Bedroom_Lie,
					                                                              GameCharacterAnimType.Bedroom_LieBy});

					iTween.MoveTo(mCubsItemObj,
								  iTween.Hash("position", new Vector3(-1.5f, 0.09f, 0.22f),
											  "islocal", true,
											  "time", 1f,
											  "easetype", iTween.EaseType.easeInOutCubic));
					yield return new WaitForSeconds(1.1f);
					Destroy(mCubsItemObj);
					mCubsItemObj = null;

					mCurSelectItem.transform.localPosition = Vector3.zero;
					mCurSelectItem.transform.localScale = Vector3.zero;
					iTween.ScaleTo(mCurSelectItem.gameObject,
														iTween.Hash("scale", Vector3.one,
																	"time", 0.2f,
																	"easetype", iTween.EaseType.linear));


					mCurSelectItem.transform.parent.FindChild("CompleteParent").gameObject.SetActive(true);

					mIsDrag = false;
					mCurSelectItem.ForceResume();
					mPlayStatus = PlayStatus.Play;
					if (mUIToolShieldObj.activeSelf)
					{
						mUIToolShieldObj.SetActive(false);
					}

					mFinishedParitlce.Play();

					PlayTargetEffectAudio(GameAudioClipType.Shower_StarsAudio);

					StartCoroutine(PlayStar(mCurSelectItem.mItemId));
				}
				else
				{
					mCurSelectItem.IsCollision = false;
					mIsDrag = false;
					mCurSelectItem.ForceResume();
				}
				break;

			case GameItemId.Bedroom_TableIamp:
				// The TableIamp drop spawns the nipple prefab without a position. The sequence
				// then steps through five character clips. Each step starts a matching take on the
				// prop and waits for the named character clip to end, which keeps the prop and the
				// character in step.
				if (mNippleItemObj == null)
				{
					PlayTargetEffectAudio(GameAudioClipType.Bedroom_TableIamp_Click);

					mCurSelectItem.transform.localScale = Vector3.zero;
					mNippleItemObj = Instantiate(mBedRoomNippleItemObj);

					mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Bedroom_Nipple);
					mNippleItemObj.GetComponent<Animation>().Play("Take 001");
					while (mCharacterAnimationController.GetComponent<Animation>().IsPlaying("sleepnipple"))
					{
						yield return new WaitForEndOfFrame();
					}
					mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Bedroom_LieToSleep);
					mNippleItemObj.GetComponent<Animation>().Play("Take 003");
					while (mCharacterAnimationController.GetComponent<Animation>().IsPlaying("lie_sleep"))
					{
						yield return new WaitForEndOfFrame();
					}

					mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Bedroom_Sleep);
					mNippleItemObj.GetComponent<Animation>().Play("Take 005");
					while (mCharacterAnimationController.GetComponent<Animation>().IsPlaying("sleep"))
					{
						yield return new WaitForEndOfFrame();
					}

					mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Bedroom_SleepToLie);
					mNippleItemObj.GetComponent<Animation>().Play("Take 004");
					while (mCharacterAnimationController.GetComponent<Animation>().IsPlaying("sleep_lie"))
					{
						yield return new WaitForEndOfFrame();
					}

					mCharacterAnimationController.PlayCharacterAnim(GameCharacterAnimType.Bedroom_Nipple01);
					mNippleItemObj.GetComponent<Animation>().Play("Take 002");
					while (mCharacterAnimationController.GetComponent<Animation>().IsPlaying("sleepnipple0"))
					{
						yield return new WaitForEndOfFrame();
					}
					mCharacterAnimationController.PlayCharacterAnimListLoop(new[]{GameCharacterAnimType.Bedroom_LieBy,
					                                                              GameCharacterAnimType.Bedroom_Lie,
					                                                              GameCharacterAnimType.Bedroom_LieBy});
					// This branch destroys the prop immediately, with no slide-out, and waits 0.2
					// s before regrowing the button.
					Destroy(mNippleItemObj);


					yield return new WaitForSeconds(0.2f);
					mCurSelectItem.transform.localPosition = Vector3.zero;
					mCurSelectItem.transform.localScale = Vector3.zero;
					iTween.ScaleTo(mCurSelectItem.gameObject,
														iTween.Hash("scale", Vector3.one,
																	"time", 0.2f,
																	"easetype", iTween.EaseType.linear));
					mCurSelectItem.transform.parent.FindChild("CompleteParent").gameObject.SetActive(true);

					mIsDrag = false;
					mCurSelectItem.ForceResume();
					mPlayStatus = PlayStatus.Play;
					if (mUIToolShieldObj.activeSelf)
					{
						mUIToolShieldObj.SetActive(false);
					}
					mFinishedParitlce.Play();

					PlayTargetEffectAudio(GameAudioClipType.Shower_StarsAudio);
					StartCoroutine(PlayStar(mCurSelectItem.mItemId));
				}
				else
				{
					mCurSelectItem.IsCollision = false;
					mIsDrag = false;
					mCurSelectItem.ForceResume();
				}
				break;
		}
		// Prompts come back only while the status is below 100. At 100 they stay off, so they
		// cannot appear during the end flow.
		if (mCurStatusValue < 100f)
		{
			AllowShowPrompt = true;
		}
	}

	/// <summary>
	/// The end flow waits, frame by frame, for two conditions: the status value must reach 100, and
	/// the character must be playing "lie". Because "lie" belongs to the idle loop, the finale does
	/// not start until any running drop sequence has returned to idle. It then logs completion,
	/// adds one gift and sets None to stop new drops. It plays fireworks, and 2 s later the gift
	/// effect. It moves to the map only after the effect reports that it is hidden.
	/// </summary>
	private IEnumerator SwitchToEndFlowMode()
	{
		while (mCurStatusValue < 100f)
		{
			yield return new WaitForEndOfFrame();
		}

		while (!mCharacterAnimationController.GetComponent<Animation>().IsPlaying("lie"))
		{
			yield return new WaitForEndOfFrame();
		}

		AllowShowPrompt = false;
		StartCoroutine(HidePrompt());


		Dictionary<string, object> pCompletedEvent = new Dictionary<string, object>();
		pCompletedEvent.Add("Completed", "Completed");
		// The event name is the current scene's entry in mSceneName with "_Completed" appended.
		TallenorAdRewardController.SharedController.ActivitiesNumberCount(mData.mSceneName[mGameMainController.CurSceneId] + "_Completed", pCompletedEvent);


		mData.GiftAdd(1);
		mData.ClearTempReleaseConsume();

		mPlayStatus = PlayStatus.None;
		yield return new WaitForEndOfFrame();

		GameObject pGiftParentObj = GameObject.Find("GiftPanel");
		GameObject pFireWorkObj = TallenorGlobalDefs.AddChild(pGiftParentObj, null, mFireWorkPrefab);
		// Places the firework 100 units above the gift panel's origin, in local space.
		pFireWorkObj.transform.localPosition = Vector3.up * 100;

		PlayTargetEffectAudio(GameAudioClipType.FireWork_Audio);
		yield return new WaitForSeconds(2f);
		GameObject giftEffectObj = TallenorGlobalDefs.AddChild(pGiftParentObj, null, mGetGiftPrefab);
		giftEffectObj.transform.localPosition = Vector3.zero;
		// Gives the gift effect the home button's transform; the button is found by its object
		// name.
		giftEffectObj.GetComponent<GameGiftEffect>().UiCategoryButtonTrans = GameObject.Find("UI - Sprite Button (Id) - Home").transform;

		PlayTargetEffectAudio(GameAudioClipType.common_GetGiftAudio);
		yield return new WaitForSeconds(1f);
		PlayTargetEffectAudio(GameAudioClipType.common_GiftEffectAudio);

		GameGiftEffect giftEffect = giftEffectObj.GetComponent<GameGiftEffect>();
		while (!giftEffect.IsGiftEffectHide)
		{
			yield return new WaitForEndOfFrame();
		}

		EnterGameScene(GameSceneId.Map);
	}

	/// <summary>
	/// A locked item still grows on press but shows no tip; on release, unless a drop sequence is
	/// running, the size resets and isButtonEnable runs the unlock flow, unless a drag start has
	/// already begun it (IsCanMove false).
	/// </summary>
	protected void OnItemPressed(GameObject pObj, bool pIsPress)
	{
		// Stops any rotation tween on the item and zeroes its rotation, so a wobbling button is
		// upright while it is handled.
		TweenRotation pItemTween = pObj.GetComponent<TweenRotation>();
		if (pItemTween != null)
		{
			pItemTween.enabled = false;
			pItemTween.transform.localEulerAngles = Vector3.zero;
		}

		GameUIDragDropItem pItem = pObj.GetComponent<GameUIDragDropItem>();

		if (pIsPress)
		{
			// Grows the item to 1.1 times its size as press feedback. This happens before the lock
			// check, so locked items grow too.
			pItem.transform.localScale = Vector3.one * 1.1f;
			GameFeedButtonData pFeedData = pItem.gameObject.GetComponent<GameFeedButtonData>();
			if (pFeedData.isLock)
			{
				return;
			}
			// The tip positions are fixed per item, in UI coordinates. An item ID not listed here
			// keeps the tip wherever it was last placed.
			switch (pItem.mItemId)
			{
				case GameItemId.Bedroom_Blankets:
					mTipController.setTipPosition(new Vector3(95, -91, 0));
					break;
				case GameItemId.Bedroom_Cubs:
					mTipController.setTipPosition(new Vector3(97, -162, 0));
					break;
				case GameItemId.Bedroom_TableIamp:
					mTipController.setTipPosition(new Vector3(-38.8f, -63, 0));
					break;
				case GameItemId.Bedroom_Radio:
					mTipController.setTipPosition(new Vector3(-253, -299, 0));
					break;
				case GameItemId.Bedroom_Clock:
					mTipController.setTipPosition(new Vector3(-355, -70, 0));
					break;
			}

			StartCoroutine(mTipController.StartTipEffect());
			mTipController.StartFingerTip(pObj.transform.position);
		}
		else
		{
			// While a drop sequence runs, the release leaves the size alone, because ItemCollided
			// resets it. IsCanMove is false when isButtonEnable has already started an unlock flow
			// during a drag start, and this check stops that flow from starting twice.
			if (!mIsDrag)
			{
				pItem.transform.localScale = Vector3.one;
				if (pItem.IsCanMove)
				{
					isButtonEnable(pItem);
				}
			}
			mTipController.StopTipEffect();
		}
	}

	/// <summary>
	/// Gated by AllowUITouch and mIsDrag. isButtonEnable is both the lock check and the unlock
	/// trigger. For a locked item it returns false after starting the ad or store flow, so the drag
	/// never raises the sprite. An unlocked item shows the shield and moves its sprite to
	/// targetUIDepths.
	/// </summary>
	protected void OnItemDragDorpStart(GameUIDragDropItem pItem)
	{

		if (!AllowUITouch)
		{
			return;
		}
		if (mIsDrag)
		{
			return;
		}
		if (!isButtonEnable(pItem))
		{
			return;
		}
		mUIToolShieldObj.SetActive(true);
		pItem.GetComponent<UISprite>().depth = targetUIDepths;
	}

	/// <summary>
	/// Re-tests the pointer against the dragged item's target while the drag is in progress.
	/// Blankets, cubs and TableIamp aim at the puppy; radio and clock aim at their own colliders. A
	/// miss changes nothing apart from hiding the prompt. A hit sets mIsDrag first, so later calls
	/// during the same drag return early. It then records the item, restores the sprite depth and
	/// starts ItemCollided.
	/// </summary>
	protected void OnItemDragDorp(GameUIDragDropItem pItem)
	{

		if (!AllowUITouch)
		{
			return;
		}
		if (mIsDrag)
		{
			return;
		}
		StartCoroutine(HidePrompt());
		AllowShowPrompt = false;
		switch (pItem.mItemId)
		{
			case GameItemId.Bedroom_Blankets:

				if (IsDragNearCharacter())
				{
					mIsDrag = true;
					mCurSelectItem = pItem;
					mCurSelectItem.IsCollision = true;
					pItem.GetComponent<UISprite>().depth = resumeUIDepths;

					StartCoroutine(ItemCollided());
				}
				break;

			case GameItemId.Bedroom_Cubs:

				if (IsDragNearCharacter())
				{
					mIsDrag = true;
					mCurSelectItem = pItem;
					mCurSelectItem.IsCollision = true;
					pItem.GetComponent<UISprite>().depth = resumeUIDepths;

					StartCoroutine(ItemCollided());
				}
				break;

			case GameItemId.Bedroom_TableIamp:

				if (IsDragNearCharacter())
				{
					mIsDrag = true;
					mCurSelectItem = pItem;
					mCurSelectItem.IsCollision = true;
					pItem.GetComponent<UISprite>().depth = resumeUIDepths;

					StartCoroutine(ItemCollided());
				}
				break;

			case GameItemId.Bedroom_Radio:

				if (IsDragNearRadio())
				{
					mIsDrag = true;
					mCurSelectItem = pItem;
					mCurSelectItem.IsCollision = true;
					pItem.GetComponent<UISprite>().depth = resumeUIDepths;
					StartCoroutine(ItemCollided());
				}
				break;

			case GameItemId.Bedroom_Clock:

				if (IsDragNearClock())
				{
					mIsDrag = true;
					mCurSelectItem = pItem;
					mCurSelectItem.IsCollision = true;
					pItem.GetComponent<UISprite>().depth = resumeUIDepths;
					StartCoroutine(ItemCollided());
				}
				break;
		}
	}

	/// <summary>
	/// Runs only when no drop fired during this drag. It restores the depth, hides the shield and
	/// stops the tip. After a drop, mIsDrag is true and these steps are left to ItemCollided.
	/// </summary>
	protected void OnItemDragDorpRelease(GameUIDragDropItem pItem)
	{

		if (!AllowUITouch)
		{
			return;
		}
		if (mIsDrag)
		{
			return;
		}
		pItem.GetComponent<UISprite>().depth = resumeUIDepths;
		if (mUIToolShieldObj.activeSelf)
		{
			mUIToolShieldObj.SetActive(false);
		}
		mTipController.StopTipEffect();
	}

	/// <summary>
	/// Handles only the painting button. It logs the click, records Bedroom as the scene to return
	/// to from painting, queues the switch and ends play. Every other button falls through to the
	/// base, and the return value says whether either one handled the click.
	/// </summary>
	protected override bool ProcessButtonClick(IGameUIButtonIdentifier pButton)
	{
		bool tResult = true;

		switch (pButton.ButtonId)
		{
			case GameButtonId.Map_PaintGame:
				Dictionary<string, object> tActivities = new Dictionary<string, object>();
				tActivities.Add("Click", "Click");
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Bedroom_Click_Painting", tActivities);

				GameData.SharedData.targetSceneIdToPainting = GameSceneId.Bedroom;
				GameMainController.SharedController.WillSwitchNextScene(GameSceneId.PaintGame);
				PlayEnd();
				break;

			default:
				tResult = false;
				break;
		}

		if (!tResult)
			tResult = base.ProcessButtonClick(pButton);

		return tResult;
	}

	/// <summary>
	/// UI input is refused outside Play, before the base rules are consulted.
	/// </summary>
	protected override bool AllowUITouch
	{
		get
		{
			if (mPlayStatus != PlayStatus.Play)
				return false;

			return base.AllowUITouch;
		}
	}

	/// <summary>
	/// Returns at once when UI touch is not allowed; the remaining body has no further effect.
	/// </summary>
	protected virtual void OnSpriteButtonDragStart(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
	{
		if (!AllowUITouch)
		{
			return;
		}
		Vector2 tMousePos = UICamera.currentTouch.pos;

	}

	protected virtual void OnSpriteButtonDrag(GameObject[] pObjs, Dictionary<GameObject, string[]> pAnis)
	{

		if (!AllowUITouch)
		{
			return;
		}

		int pDragIndex = 0;
	}

	protected virtual void OnSpriteButtonDragEnd(TallenorUIWidget<TallenorUISpriteButtonData> pButton)
	{

		if (!AllowUITouch)
		{
			return;
		}
	}

	/// <summary>
	/// ORs Tap, Down and Up into the gesture types the base already accepts.
	/// </summary>
	protected override void InitSceneGestureTypes()
	{
		base.InitSceneGestureTypes();

		mValidGestureTypes |= TallenorGestureType.Tap | TallenorGestureType.Down | TallenorGestureType.Up;
	}

	protected override void InitSceneGestureMaps()
	{
		base.InitSceneGestureMaps();

		mInferiorityGestureMaps.Add(TallenorGestureType.Pinch, new[]{TallenorGestureType.TwoFingerDrag});
	}

	protected override bool AllowSceneTouch
	{
		get { return base.AllowSceneTouch; }
	}

	/// <summary>
	/// Shows the on or off texture from mIsIampLight and hides the mask when the light is on.
	/// Renderer.material gives this renderer its own material instance, so the shared material is
	/// left unchanged. It returns early when the TableIamp object was not found. Otherwise it needs
	/// mMaskObj and a BedroomIampLight component on the TableIamp object.
	/// </summary>
	private void setIampLightEffect()
	{
		if (mTableIampItemObj == null)
		{
			return;
		}

		MeshRenderer tMeshRenderer = mTableIampItemObj.GetComponent<MeshRenderer>();
		BedroomIampLight tLight = mTableIampItemObj.GetComponent<BedroomIampLight>();

		if (mIsIampLight == true)
		{
			tMeshRenderer.material.mainTexture = mLightOn;
			mMaskObj.SetActive(false);
		}
		else
		{
			tMeshRenderer.material.mainTexture = mLightOff;
			mMaskObj.SetActive(true);
		}
		tLight.IsLight = mIsIampLight;
	}

	/// <summary>
	/// Casts one pointer ray and tests it against each tappable object's collider separately, so
	/// one press can trigger more than one object. The radio starts its click animation and the
	/// TableIamp toggles its light. The clock, blankets and cubs each replay a clip with a sound.
	/// It returns true whenever scene touch is allowed, even when nothing was hit.
	/// </summary>
	protected override bool ProcessScenePress(FingerDownEvent pDownEvent)
	{
		if (!AllowSceneTouch)
			return false;
		Ray tRay = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit tRayHit;

		if (mRadioItemObj != null)
		{
			Collider tRadioCollider = mRadioItemObj.GetComponent<Collider>();
			if (tRadioCollider.Raycast(tRay, out tRayHit, 100f))
			{
				PlayTargetEffectAudio(GameAudioClipType.Bedroom_Item_Down);

				StartCoroutine(playRadioClickAni());
			}
		}

		if (mTableIampItemObj != null)
		{
			Collider tIampCollider = mTableIampItemObj.GetComponent<Collider>();
			if (tIampCollider.Raycast(tRay, out tRayHit, 100f))
			{
				PlayTargetEffectAudio(GameAudioClipType.Bedroom_TableIamp_Click);
				mIsIampLight = !(mIsIampLight);
				setIampLightEffect();
			}
		}

		if (mClockItemObj != null)
		{
			Collider tClockCollider = mClockItemObj.GetComponent<Collider>();
			if (tClockCollider.Raycast(tRay, out tRayHit, 100f))
			{
				PlayTargetEffectAudio(GameAudioClipType.Bedroom_Item_Down);
				mClockItemObj.GetComponent<Animation>().Play("bedroom_clockw_001");
			}
		}

		if (mBlanketsItemObj != null)
		{
			Collider tBlanketCollider = mBlanketsItemObj.GetComponent<Collider>();
			if (tBlanketCollider.Raycast(tRay, out tRayHit, 100f))
			{
				PlayTargetEffectAudio(GameAudioClipType.Bedroom_Item_Down);
				mBlanketsItemObj.GetComponent<Animation>().Play("bedroom_quilt_0010");
			}
		}

		if (mCubsItemObj != null)
		{
			Collider tCubsCollider = mCubsItemObj.GetComponent<Collider>();
			if (tCubsCollider.Raycast(tRay, out tRayHit, 100f))
			{
				PlayTargetEffectAudio(GameAudioClipType.Bedroom_Bear_Click);
				mCubsItemObj.GetComponent<Animation>().Play("bedroom_toybear_001");
			}
		}

		return true;

	}

	/// <summary>
	/// Plays the radio's click clip for its full length, then returns to the "bedroom_radio_001"
	/// clip that the drop sequence started. The copy may have been destroyed during the wait, so it
	/// is checked again first.
	/// </summary>
	private IEnumerator playRadioClickAni()
	{
		if (mRadioItemObj == null)
		{
			Debug.LogError("playRadioClickAni -- mRadioItemObj is null !!!");
		}

		mRadioItemObj.GetComponent<Animation>().Play("bedroom_radio_0010");
		AnimationClip tAnimationClip = mRadioItemObj.GetComponent<Animation>().GetClip("bedroom_radio_0010");
		yield return new WaitForSeconds(tAnimationClip.length);

		if (mRadioItemObj != null)
		{
			mRadioItemObj.GetComponent<Animation>().Play("bedroom_radio_001");
		}
	}

	/// <summary>
	/// Draws one star value from the item's budget through RandomOneStarValue and subtracts
	/// positive draws from that budget. For example, with ClockValue at 16 and a draw of 5, it
	/// returns 5 and leaves 11. A draw of zero or less is returned unchanged and the budget is
	/// untouched. An item ID not in the switch yields 0.
	/// </summary>
	private int GetStarCount(GameItemId pItemId)
	{
		int tRandomValue = 0;
		switch (pItemId)
		{
			case GameItemId.Bedroom_Blankets:
				tRandomValue = RandomOneStarValue(BlanketsValue);
				if (tRandomValue > 0)
				{
					BlanketsValue -= tRandomValue;
					return tRandomValue;
				}
				return tRandomValue;
			case GameItemId.Bedroom_Clock:

				tRandomValue = RandomOneStarValue(ClockValue);
				if (tRandomValue > 0)
				{
					ClockValue -= tRandomValue;
					return tRandomValue;
				}
				return tRandomValue;

			case GameItemId.Bedroom_Cubs:
				tRandomValue = RandomOneStarValue(CubsValue);
				if (tRandomValue > 0)
				{
					CubsValue -= tRandomValue;
					return tRandomValue;
				}
				return tRandomValue;
			case GameItemId.Bedroom_Radio:
				tRandomValue = RandomOneStarValue(RadioValue);
				if (tRandomValue > 0)
				{
					RadioValue -= tRandomValue;
					return tRandomValue;
				}
				return tRandomValue;
			case GameItemId.Bedroom_TableIamp:
				tRandomValue = RandomOneStarValue(TableVaule);
				if (tRandomValue > 0)
				{
					TableVaule -= tRandomValue;
					return tRandomValue;
				}
				return tRandomValue;
		}

		return 0;
	}

	/// <summary>
	/// Each positive draw sends one star from (0, 300, 0) to the status icon, carrying that value.
	/// The next draw comes before the 0.4 s wait. For example, a budget of 16 drawn as 5, 6 and 5
	/// gives three stars 0.4 s apart. The loop ends as soon as a draw is zero or less.
	/// </summary>
	private IEnumerator PlayStar(GameItemId pItem)
	{
		int itemCount = GetStarCount(pItem);
		while (itemCount > 0)
		{
			StartCoroutine(ItemStatusSingleFinished(new Vector3(0, 300f, 0), GameObject.FindWithTag("Scene_StatusIcon").transform.position, itemCount));
			itemCount = GetStarCount(pItem);
			yield return new WaitForSeconds(0.4f);
		}
	}

	/// <summary>
	/// Looks up the clip name for the audio type and returns if it is empty. Even when not looping,
	/// it makes sure this object has an AudioSource. Stop mode only clears that source's clip. The
	/// clip is loaded from Resources on each call. Looping playback restarts only when the clip
	/// differs from the current one, so repeated calls do not restart it. One-shot sounds go
	/// through NGUITools.PlaySound rather than the AudioSource.
	/// </summary>
	public void PlayTargetEffectAudio(GameAudioClipType pTargetType, bool pIsLoop = false, bool pIsStop = false)
	{
		string tClipName = mData.GameSceneAudioClipData(pTargetType);

		if (tClipName == string.Empty)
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

		AudioClip tAudioClip = Resources.Load(tClipName, typeof(AudioClip)) as AudioClip;

		if (tAudioClip == null)
		{
			return;
		}

		if (pIsLoop)
		{
			if (GetComponent<AudioSource>().clip != tAudioClip)
			{
				GetComponent<AudioSource>().loop = true;
				GetComponent<AudioSource>().clip = tAudioClip;
				GetComponent<AudioSource>().Play();
			}

		}
		else
		{
			NGUITools.PlaySound(tAudioClip);
		}
	}

	/// <summary>
	/// Once the base declines the tap, it raycasts from mMainCamera against all colliders. It
	/// starts the tap animation only when the first hit is tagged Scene_Character_Root and neither
	/// a drop nor a tap is running. It always returns false, even after starting the animation.
	/// </summary>
	protected override bool ProcessSceneTapAfterBase(TapGesture pTapGesture)
	{
		if (base.ProcessSceneTapAfterBase(pTapGesture))
			return true;
		Ray tRay = mMainCamera.ScreenPointToRay(Input.mousePosition);
		RaycastHit tRayHit;
		if ((Physics.Raycast(tRay, out tRayHit) == true)
			&& ((tRayHit.transform.tag == "Scene_Character_Root"))
			&& mIsDrag == false
			&& isPlayTapingAnimation == false)
		{
			mCharacterAnimationController.StopLoopAnimAndAudio();
			mIsDrag = true;
			isPlayTapingAnimation = true;
			StartCoroutine(PlayTapAnimation());
		}

		return false;
	}

	/// <summary>
	/// Crossfades to "lie_click" over 0.1 s. After a fixed 1 s, whatever the clip's length, it
	/// clears both guard flags and restarts the idle loop.
	/// </summary>
	private IEnumerator PlayTapAnimation()
	{
		mCharacterTrans.GetComponent<Animation>().CrossFade("lie_click", 0.1f);
		PlayTargetEffectAudio(GameAudioClipType.Park_TapHeadAudio);
		yield return new WaitForSeconds(1f);

		mIsDrag = false;
		isPlayTapingAnimation = false;
		mCharacterAnimationController.PlayCharacterAnimListLoop(new[]{GameCharacterAnimType.Bedroom_LieBy,
		                                                              GameCharacterAnimType.Bedroom_Lie,
		                                                              GameCharacterAnimType.Bedroom_LieBy});
	}

	/// <summary>
	/// After a purchase, refreshes every item's lock state and makes it draggable again.
	/// </summary>
	public override void OnStoreSuccessful()
	{
		UpdateButtonState();
	}

	/// <summary>
	/// Recomputes each item's lock status and sets IsCanMove back to true on every item. This
	/// clears the false that isButtonEnable sets when it starts an unlock flow.
	/// </summary>
	private void UpdateButtonState()
	{
		GameUIDragDropItem[] tItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
		foreach (var tItem in tItems)
		{
			GameFeedButtonData pFeedData = tItem.gameObject.GetComponent<GameFeedButtonData>();
			pFeedData.updateStatus();
			tItem.IsCanMove = true;
		}
	}

	/// <summary>
	/// Unlocked items return true with no side effects. A locked item has its drag stopped and
	/// movement blocked. It then either shows a reward ad (free state) or opens the mini store
	/// (lock state), with an analytics event each way. If the ad succeeds, the item is released
	/// temporarily. The callback always refreshes the buttons and re-enables movement. The result
	/// comes from isLock as read at the start, so an ad finishing later cannot change it.
	/// </summary>
	private bool isButtonEnable(GameUIDragDropItem pItem)
	{
		GameFeedButtonData pFeedData = pItem.gameObject.GetComponent<GameFeedButtonData>();
		bool pTempIsLock = pFeedData.isLock;
		if (pTempIsLock)
		{
			pItem.StopDraging();
			pItem.IsCanMove = false;
			if (pFeedData.isGetFreeState)
			{
				//try to unlock.
				Dictionary<string, object> normalActivities = new Dictionary<string, object>();
				normalActivities.Add(mData.mSceneName[GameSceneId.Bedroom], pFeedData.name);
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Video_Item_Available_Clicked", normalActivities);

				GameUnlockItemController pUnlockItemController = pItem.GetComponent<GameUnlockItemController>();

				StartCoroutine(pUnlockItemController.ShowRewardAdsUnlockItem((bool pResult) =>
																			 {
																				 if (pResult)
																				 {
																					 pFeedData.TempReleas();
																				 }
																				 UpdateButtonState();
																				 pItem.IsCanMove = true;
																			 }));
			}
			else if (pFeedData.isLcokState)
			{
				Dictionary<string, object> normalActivities = new Dictionary<string, object>();
				normalActivities.Add(mData.mSceneName[GameSceneId.Bedroom], pFeedData.name);
				TallenorAdRewardController.SharedController.ActivitiesNumberCount("Video_Item_Not_Available_Clicked", normalActivities);

				StartCoroutine(UpdateProductInfosAndShowMiniStore(GameStoreProductId.SceneLimitation_Food_Dresses, null));
				GameMainController.ActivitiesNumberCount("Got_to_Store", "Source", mData.mSceneName[SceneId] + "_" + pItem.name);
			}
		}
		return !pTempIsLock;
	}

	/// <summary>
	/// Builds a new list holding only the drag items under the UI root whose IsCompleted flag is
	/// not set.
	/// </summary>
	protected override List<GameUIDragDropItem> GetGameUIDragDropItems()
	{
		GameUIDragDropItem[] tItems = mUiRootTrans.GetComponentsInChildren<GameUIDragDropItem>();
		List<GameUIDragDropItem> pListItems = new List<GameUIDragDropItem>();
		foreach (var tItem in tItems)
		{
			if (!tItem.IsCompleted)
			{
				pListItems.Add(tItem);
			}
		}
		return pListItems;
	}
}
