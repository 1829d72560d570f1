using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using TallenorCommon.GlobalCommon;
using TallenorCommon.SceneManagement;
using TallenorCommon.DressOrganization;

/// <summary>
/// The class the engine starts. It makes what the scenes read (the screen root with its UI camera and screen
/// mask, the main camera, the character root and character, the tip dialog), keeps the game-wide state, and
/// switches scenes: WillSwitchNextScene records the next scene, the current scene's PlayEnd hands over, and
/// the next scene's object is made with its manager class (from the Resources prefab "Scenes/&lt;id&gt;" when one is
/// there) and run from Init to PlayStart. The back key goes to the current scene.
/// </summary>
public class GameMainController : MonoBehaviour, ITallenorSceneManagerController
{
	#region Fields

	/// <summary>The scenes of this game and the manager class that runs each.</summary>
	static readonly Dictionary<GameSceneId, Type> sSceneManagerTypes = new Dictionary<GameSceneId, Type> {
		{ GameSceneId.Map, typeof(GameMapSceneManager) },
		{ GameSceneId.Feed, typeof(GameFeedSceneManager) },
		{ GameSceneId.Bedroom, typeof(GameBedroomSceneManager) },
		{ GameSceneId.Bathroom, typeof(GameBathroomSceneManager) },
		{ GameSceneId.Clinic, typeof(GameClinicSceneManager) },
		{ GameSceneId.Park, typeof(GameParkSceneManager) },
		{ GameSceneId.Race, typeof(GameRaceSceneManager) },
		{ GameSceneId.PaintGame, typeof(GamePaintGameSceneManager) },
		{ GameSceneId.Store, typeof(GameStoreSceneManager) },
	};

	public const string SceneResourcePrefix = "Scenes/";
	public GameSceneId firstSceneId = GameSceneId.Map;
	public string tipDialogPrefabName = "common_tip_dialog";

	public GameSceneManagerBase mCurrSceneManager;
	public bool mHaveShowedRateUs;

	private Transform mScreenRootTrans;
	private Transform mSceneContentRootTrans;
	private Transform mCharacterRootTrans;
	private Transform mCharacterTrans;
	private Camera mMainCamera;
	private GameScreenMask mScreenMask;
	private AudioSource mBgMusicSource;
	private string mBgMusicResourceName;
	private bool mBgMusicLoop;

	private bool mHasNextScene;
	private GameSceneId mNextSceneId;

	private GameObject mTipDialog;
	private GameDialogController mDialogController;
	private bool mAppShelfIsShowing;

	public static GameMainController SharedController { get; private set; }

	#endregion

	#region Start

	void Awake ()
	{
		SharedController = this;
		DontDestroyOnLoad (gameObject);
		PreSceneID = GameSceneId.Main;
		CurSceneId = GameSceneId.Main;
		EnterStoreFromScene = GameSceneId.Non;
		SceneSwitchTransitionFinished = true;

		gameObject.AddComponent<GamePluginManager> ();
		gameObject.AddComponent<TallenorDressController> ();
		mBgMusicSource = gameObject.AddComponent<AudioSource> ();
		mBgMusicSource.playOnAwake = false;

		int tUILayer = LayerMask.NameToLayer ("UI");
		GameObject tScreenRoot = AddObject ("UI Root", transform, tUILayer);
		// Away from the 3D scene, so that the rays of the UI camera and of the main camera meet only their own colliders.
		tScreenRoot.transform.localPosition = new Vector3 (1000f, 0f, 0f);
		tScreenRoot.AddComponent<UIRoot> ();
		// As NGUI lays it out: the scenes' UI goes under the UI camera (the clinic and park find it as their parent).
		GameObject tUICamera = AddObject ("Camera", tScreenRoot.transform, tUILayer);
		mScreenRootTrans = tUICamera.transform;
		tUICamera.tag = "UI_Root";
		Camera tCamera = tUICamera.AddComponent<Camera> ();
		tCamera.orthographic = true;
		tCamera.orthographicSize = 1f;
		tCamera.nearClipPlane = -10f;
		tCamera.farClipPlane = 10f;
		tCamera.cullingMask = 1 << tUILayer;
		tUICamera.AddComponent<UICamera> ();

		GameObject tMask = AddObject ("Screen Mask", mScreenRootTrans, tUILayer);
		tMask.AddComponent<BoxCollider> ().enabled = false;
		tMask.AddComponent<UITexture> ().color = Color.clear;
		mScreenMask = tMask.AddComponent<GameScreenMask> ();

		GameObject tMainCamera = AddObject ("Main Camera", transform, 0);
		tMainCamera.tag = "MainCamera";
		mMainCamera = tMainCamera.AddComponent<Camera> ();
		mMainCamera.cullingMask = ~(1 << tUILayer);

		mSceneContentRootTrans = AddObject ("Scene Content", transform, 0).transform;
		GameObject tCharacterRoot = AddObject ("Character Root", transform, 0);
		tCharacterRoot.tag = "Scene_Character_Root";
		tCharacterRoot.AddComponent<CapsuleCollider> ();
		mCharacterRootTrans = tCharacterRoot.transform;
		GameObject tCharacter = AddObject ("Character", mCharacterRootTrans, 0);
		tCharacter.AddComponent<Animation> ();
		tCharacter.AddComponent<TallenorRoleIdleAnimationPlayer> ();
		mCharacterTrans = tCharacter.transform;
		AddObject ("Shadow", mCharacterTrans, 0).AddComponent<TallenorSceneObjectShadow> ();
		tCharacterRoot.SetActive (false);
	}

	static GameObject AddObject (string pName, Transform pParent, int pLayer)
	{
		GameObject tObject = new GameObject (pName);
		tObject.layer = pLayer;
		tObject.transform.SetParent (pParent, false);
		return tObject;
	}

	void Start ()
	{
		GameData tData = GameData.SharedData;
		TallenorDressController.SharedController.SetDressCharacter (mCharacterTrans, tData.CharacterRootBoneName);
		TallenorDressController.SharedController.PrepareDesignStyleItems (tData.PuppyBaseDress [tData.CurSelectPuppy]);
		Debug.Log ("GameMainController: session " + tData.SessionNumber + ", entering " + firstSceneId);
		WillSwitchNextScene (firstSceneId);
		StartCoroutine (SwitchScene ());
	}

	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape) && mCurrSceneManager != null)
			mCurrSceneManager.ProcessBackEvent ();
	}

	#endregion

	#region Scene switch

	public GameSceneId PreSceneID { get; private set; }

	public GameSceneId CurSceneId { get; private set; }

	public string CurSceneName {
		get {
			string tName;
			return GameData.SharedData.mSceneName.TryGetValue (CurSceneId, out tName) ? tName : CurSceneId.ToString ();
		}
	}

	/// <summary>False from the switch request until the next scene plays.</summary>
	public bool SceneSwitchTransitionFinished { get; private set; }

	public GameSceneId EnterStoreFromScene { get; set; }

	public bool IsEnterRace { get; set; }

	public bool CopyDressStartPrepared { get; set; }

	/// <summary>Records the next scene; the current scene's PlayEnd then hands over. A scene this game has not is refused.</summary>
	public void WillSwitchNextScene (GameSceneId pSceneId)
	{
		if (!sSceneManagerTypes.ContainsKey (pSceneId)) {
			Debug.LogWarning ("GameMainController: there is no scene " + pSceneId + " here; staying in " + CurSceneId);
			return;
		}
		mNextSceneId = pSceneId;
		mHasNextScene = true;
		SceneSwitchTransitionFinished = false;
	}

	public void WillReturnPrevScene ()
	{
		WillSwitchNextScene (PreSceneID);
	}

	public void OnScenePlayEnded (TallenorSceneManagerBase pScene)
	{
		if (mHasNextScene)
			StartCoroutine (SwitchScene ());
		else
			pScene.ResumePlay ();
	}

	IEnumerator SwitchScene ()
	{
		mHasNextScene = false;
		yield return null;
		if (mCurrSceneManager != null) {
			mCurrSceneManager.EndScene ();
			Destroy (mCurrSceneManager.gameObject);
			// Destroy takes effect at the end of the frame: the next scene starts once this one is gone.
			yield return null;
		}
		PreSceneID = CurSceneId;
		CurSceneId = mNextSceneId;
		Debug.Log ("GameMainController: entering " + CurSceneId + " from " + PreSceneID);
		mCurrSceneManager = CreateSceneManager (CurSceneId);
		mCurrSceneManager.StartScene ();
		while (!mCurrSceneManager.IsPlaying)
			yield return null;
		yield return null;
		SceneSwitchTransitionFinished = !mHasNextScene;
	}

	GameSceneManagerBase CreateSceneManager (GameSceneId pSceneId)
	{
		Type tType = sSceneManagerTypes [pSceneId];
		GameObject tPrefab = Resources.Load (SceneResourcePrefix + pSceneId) as GameObject;
		GameObject tScene = tPrefab != null ? (GameObject)Instantiate (tPrefab) : new GameObject (pSceneId + " Scene");
		tScene.transform.parent = transform;
		GameSceneManagerBase tManager = (GameSceneManagerBase)(tScene.GetComponent (tType) ?? tScene.AddComponent (tType));
		tManager.SceneId = pSceneId;
		tManager.MainController = this;
		return tManager;
	}

	public void RequestCleanAssets ()
	{
		GC.Collect ();
	}

	#endregion

	#region What the scenes read

	public Transform ScreenRootTrans {
		get { return mScreenRootTrans; }
	}

	public Transform SceneContentRootTrans {
		get { return mSceneContentRootTrans; }
	}

	public Transform SceneCharacterRootTrans {
		get { return mCharacterRootTrans; }
	}

	public Transform SceneCharacterTrans {
		get { return mCharacterTrans; }
	}

	public Camera SceneMainCamera {
		get { return mMainCamera; }
	}

	public GameScreenMask MainScreenMask {
		get { return mScreenMask; }
	}

	public string ScreenshotPath {
		get { return Path.Combine (Application.persistentDataPath, "screenshot.png"); }
	}

	public bool ScreenPopupIsShowing { get; set; }

	public void ShowScreenMask (bool pShow)
	{
		mScreenMask.ColliderEnabled = pShow;
		ScreenFadeMask (pShow ? new Color (0f, 0f, 0f, 0.5f) : Color.clear, 0.3f);
	}

	public void ScreenFadeMask (Color pColor, float pDuration)
	{
		mScreenMask.FadeTo (pColor, pDuration);
	}

	/// <summary>The publisher's cross-promotion shelf; the SDK stand-in shows none, so only its state is kept.</summary>
	public void ShowOrHideAppShelf (bool pShow)
	{
		if (mAppShelfIsShowing != pShow)
			Debug.Log ("GameMainController: app shelf " + (pShow ? "shown" : "hidden"));
		mAppShelfIsShowing = pShow;
	}

	public void GesturePromptGestureUsed (GameSceneId pSceneId, TallenorGestureType pGestureType)
	{
		PlayerPrefs.SetInt ("GesturePromptUsed_" + pSceneId + "_" + pGestureType, 1);
	}

	public static void ActivitiesNumberCount (string pEventName, string pKey, string pValue)
	{
		TallenorAdRewardController.SharedController.ActivitiesNumberCount (pEventName, new Dictionary<string, object> { { pKey, pValue } });
	}

	#endregion

	#region Music

	public bool MusicIsOn {
		get { return TallenorGlobalDefs.Settings_MusicIsOn; }
		set {
			TallenorGlobalDefs.Settings_MusicIsOn = value;
			if (!value)
				mBgMusicSource.Stop ();
			else if (mBgMusicResourceName != null)
				PlayBgMusic (mBgMusicResourceName, mBgMusicLoop);
		}
	}

	public void PlayBgMusic (string pResourceName, bool pLoop)
	{
		mBgMusicResourceName = pResourceName;
		mBgMusicLoop = pLoop;
		if (!MusicIsOn || string.IsNullOrEmpty (pResourceName))
			return;
		mBgMusicSource.clip = Resources.Load (pResourceName, typeof(AudioClip)) as AudioClip;
		mBgMusicSource.loop = pLoop;
		mBgMusicSource.Play ();
	}

	#endregion

	#region Tip dialog

	public bool IsTipShow { get; private set; }

	public bool ShouldGoNewScene { get; private set; }

	public string tipLabel { get; set; }

	public GameSceneId TipTargetId { get; set; }

	public GameDialogController Controller {
		get { return mDialogController; }
	}

	/// <summary>Shows the tip dialog (Resources tipDialogPrefabName) with tipLabel, or closes it; Go closes it with pGoNewScene true.</summary>
	public IEnumerator ShowOrHideTip (bool pShow, bool pGoNewScene, GameObject pDialog = null)
	{
		if (pShow) {
			if (mTipDialog != null)
				yield break;
			ShouldGoNewScene = false;
			GameObject tPrefab = Resources.Load (tipDialogPrefabName) as GameObject;
			if (tPrefab == null) {
				Debug.LogWarning ("GameMainController: no tip dialog " + tipDialogPrefabName);
				yield break;
			}
			mTipDialog = TallenorGlobalDefs.AddChild (mScreenRootTrans.gameObject, tPrefab);
			// The dialog starts (its Start takes the game data) before it is filled.
			yield return null;
			mDialogController = mTipDialog.GetComponentInChildren<GameDialogController> ();
			mDialogController.SetTargetData (tipLabel);
			IsTipShow = true;
			ShowScreenMask (true);
		} else {
			ShouldGoNewScene = pGoNewScene;
			ShowScreenMask (false);
			Destroy (mTipDialog != null ? mTipDialog : pDialog);
			mTipDialog = null;
			mDialogController = null;
			IsTipShow = false;
		}
		yield return null;
	}

	#endregion
}
