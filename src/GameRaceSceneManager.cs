/*
 * Runs the race mini-game: it sets up the player's character and two AI puppies, plays a start
 * camera path and countdown, moves the player forward along a curving three-lane track, and ends
 * with a result popup that turns collected bones into gifts. Init loads the race level.
 * InitContent prepares the character and starts CreateRole, which dresses the AI puppies and waits
 * for the scene transition. StartRace then plays the camera path and sets Race_Play. From then on
 * PlayUpdate drives movement each frame, while swipe handlers and trigger callbacks change lane,
 * jump, speed and tutorial state through shared fields. Pausing sets Time.timeScale to 0, and the
 * pause and countdown popups set it back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[AddComponentMenu ("Game/Global/Scene Manager - Race")]
public class GameRaceSceneManager : GameSceneManagerBase
{
	#region Race_MemberValue
	//游戏速度
	public float mCurSpeed = 1.5f;
	/// <summary>
	/// mRealSpeed is the speed actually applied to forward movement and to the run animation.
	/// setSpeed lerps mCurSpeed toward mMaxSpeed, then lerps mRealSpeed toward mCurSpeed.
	/// Collisions, tutorials and the finish write these fields directly.
	/// </summary>
	public float mRealSpeed = 0.1f;
	/// <summary>
	/// Ceiling for the speed lerp. GameOverEffect sets it to 0 when the race ends.
	/// </summary>
	public float mMaxSpeed = 4.5f;

	/// <summary>
	/// The run animation speed is mRealSpeed / Normal_Speed. At 3.0 the clip plays at normal rate;
	/// at the 4.5 maximum it plays at 1.5x.
	/// </summary>
	public const float Normal_Speed = 3.0f; 	//普通速度 
	/// <summary>
	/// Track distance along z that maps to the full thumbnail height. ChangeThumbnail clamps the
	/// ratio at 1, so any z at or past 174 shows at the top.
	/// </summary>
	public const float TrackLengh = 174;
	public const float Max_Speed = 4.5f;
	/// <summary>
	/// Number of AI puppies. ChangeThumbnail reads AI indexes 0 and 1 directly, so it expects
	/// exactly two.
	/// </summary>
	private const int RoleNum = 2;
	/// <summary>
	/// Height of the progress bar in UI units. A puppy at z = 87 is placed at 87 / 174 * 490 = 245.
	/// </summary>
	private const float ThumbnailLengh = 490.0f;
	/// <summary>
	/// Bones needed per gift; winners need fewer bones. With integer division, 95 bones give 95 /
	/// 30 = 3 gifts for first place and 95 / 50 = 1 otherwise.
	/// </summary>
	private const int BoneUnit_Win = 30;
	private const int BoneUnit_Lost = 50;
	/// <summary>
	/// Min_Speed (0.1) is read as a speed in OnPuppyTriggerAI, as a tween duration in SlowDown, and
	/// as a height threshold in isOnBridgeJump.
	/// </summary>
	private const float Min_Speed = 0.1f;
	/// <summary>
	/// Read only in SlowDown, as the 1.5-second wait before running resumes.
	/// </summary>
	private const float Init_Speed = 1.5f;
	private const int CurveNum = 4;

	private const float CurveAngle = 60f;		//弯道角速度
	/// <summary>
	/// Yaw in degrees given to the character when it changes lane. SetPuppyTransform lerps it back
	/// to 0, so the turn shows only briefly.
	/// </summary>
	private const float mChangeLineRot = 60.0f;	//变线转角
	/// <summary>
	/// Spawned under the centre anchor when the player wins, and cleared in CleanContent.
	/// </summary>
	public GameObject mFireWorkPrefab;

	/// <summary>
	/// Race phases. CreateRole sets Race_Start, StartRace sets Race_Play, the finish trigger sets
	/// Race_Finish, and PlayEnd sets None.
	/// </summary>
	private enum PlayStatus
	{
		None = 0,
		Race_Init,
		Race_Start,
		Race_Play,
		Race_Finish
	}
	
	/// <summary>
	/// Swipe direction passed to ChangeLine, getChangeLineType and BounceBack.
	/// </summary>
	private enum OperatDir
	{		
		Left = 0,
		Right,
		Up
	}
	
	/// <summary>
	/// The three lanes. SetPuppyTransform eases the root x toward -0.75, 0 or 0.75 for the left,
	/// centre and right lane.
	/// </summary>
	private enum TrackType
	{		
		LeftTrack = 0,
		CenterTrack,
		RightTrack
	}
	//判断换道类型
	private enum ChangeLinType
	{
		/// <summary>
		/// The first word names the surface under the current position and the second the surface
		/// under the target lane, both read by getChangeLineType. Bridge is an object named
		/// race_bridge_001, LowBridge is race_bridge_002, and Ground is anything else.
		/// </summary>
		GroundToGround = 0,
		GroundToLowBridge,
		GroundToBridge,
		LowBridgeToGround,
		LowBridgeToLowBridge,
		LowBridgeToBridge,
		BridgeToGround,
		BridgeToLowBridge,
		BridgeToBridge
	}

	/// <summary>
	/// Gates what PlayUpdate does, whether scene touches are accepted (AllowSceneTouch), and how
	/// back and pause requests are handled.
	/// </summary>
	private PlayStatus mPlayStatus;
	/// <summary>
	/// Set while the pause popup is open, so showPausePopup cannot stack a second popup.
	/// </summary>
	private bool mPause;
	
	//记录当前主相机状态
	private Vector3 mOldMainCameraPos;
	/// <summary>
	/// The camera pose from before the race, restored in CleanContent.
	/// </summary>
	private Vector3 mOldMainCameraAng;
	/// <summary>
	/// The root carries forward motion, lane x and bridge height. The child mCharacterTrans carries
	/// jump height, sideways bounce and yaw.
	/// </summary>
	private Transform mCharacterRootTrans;
	private Transform mCharacterTrans;
	private GameData mData;
	private TallenorCommon.DressOrganization.TallenorDressController mDressController = null;

	//关卡关键词
	public string RaceLevelName;

	//Race主相机的位置角度
	private Vector3 mCurMainCameraPos = new Vector3(0,1.2f,-2.9f);
	/// <summary>
	/// Race camera offset. SetPuppyTransform reuses the same 2.9 distance behind the root each
	/// frame.
	/// </summary>
	private Vector3 mCurMainCameraAng = new Vector3(15,0,0);

	//puppy们        
	public GameObject mPuppyPrefab;
	private float mIncreaseSpeed;
	private GameObject[] mCurRaceObstacleModels;
	private TallenorCommon.GlobalCommon.TallenorRoleIdleAnimationPlayer mCharacterAnimPlayer;
	/// <summary>
	/// Follows mCurCharacterRootTransEulY, which itself decays to 0, so a lane-change turn eases in
	/// and then out.
	/// </summary>
	private float mCurCharacterTransEulY;
	private float mCurCharacterRootTransEulY;
	/// <summary>
	/// Allows one action per swipe. It is cleared when a normal-mode swipe fires and re-armed when
	/// the drag ends.
	/// </summary>
	private bool mIsCanDarg;

	//Race界面相关
	private int mBoneNum;
	private UILabel mPlayBoneNumObj;
	private GameObject mRacePauseObj;
	public GameObject mPopupRacePausePrefab;
	private GameObject mRaceReadyGOObj;
	public GameObject mPopupRaceReadyGOPrefab;
	private GameObject mPuppyThumbnailObj;
	private GameObject mAI1ThumbnailObj;
	private GameObject mAI2ThumbnailObj;
	private GameObject mPuppyOrderObj;
	/// <summary>
	/// Player rank from 1 to 3. It is updated only during Race_Play, so after the finish it keeps
	/// the rank held at the line, which decides win or loss.
	/// </summary>
	private int mCurPuppyOrder;
	private GameObject mRaceFinishObj;
	public GameObject mPopupRaceFinishPrefab;

	//放AIPlayer的数组
	private GameAIPlayerController[] mAIController;

	//产生弯道控制器
	private RaceCurvedTool mRaceCurvedTool;

	/// <summary>
	/// Change in mCurRaceCurvedX per unit of distance travelled. ChangeRaceCurved flips its sign to
	/// swing the curve back and forth.
	/// </summary>
	private float mAddAngle;
	private float mCurRaceCurvedX;

	//puppy碰撞用的object
	private CapsuleCollider mCharacterCapsuleCollider;
	private Rigidbody mCharacterRigidbody;

	/// <summary>
	/// While true, setSpeed leaves both speeds untouched. Tutorial stops and SlowDown set it.
	/// </summary>
	private bool mIsLimitSpeed;
	//是否在跳，是否被撞
	private bool mIsJumping;
	private bool mIsSlowDown;

	//是否在跳下桥
	private bool mIsOnBridge;

	#region AudioClip
	public AudioClip mTimeReadyAudio;
	public AudioClip mTimeGOAudio;
	public AudioClip mJumpAudio;
	public AudioClip mCollideObstacleAudio;
	public AudioClip mGetBoneAudio;
	public AudioClip mFinishedAudio;
	public AudioClip mSocreAddingAudio;
	public AudioClip mShowPopupAudio;
	public AudioClip mGetGiftAudio;
	public AudioClip mFireWorkAudio;
	public AudioClip mWinAudio;
	
	/// <summary>
	/// Clip lookup filled by initAudio and read by PlayEffectAudio.
	/// </summary>
	private Dictionary<GameAudioClipType, AudioClip> mRaceAudioClipDatas;
	#endregion

	private GameAnimPlayerController mCharacterAnimationController;

	public GameObject mCongratulationPrefab;

	/// <summary>
	/// Sideways target for the child's local x. It is non-zero only for the first 0.15 s of
	/// BounceBack.
	/// </summary>
	private float mCharterPosX = 0.0f;
	private GameObject mSky;
	private GameObject mMaskObj;

	//教程提示
	private GameObject mTopTipObj;
	private GameObject mBottomTipObj;
	private GameObject mLeftTipObj;
	private GameObject mRightTipObj;
	/// <summary>
	/// Tutorial flags. Each is set by its tutorial trigger, which also stops the puppy, and is
	/// cleared by the matching gesture, which lifts the speed lock.
	/// </summary>
	private bool mTutorial_01;
	private bool mTutorial_02;
	private bool mTutorial_03;
	private bool mTutorial_04;

	/// <summary>
	/// Root y recorded at the end of the previous SetPuppyTransform. isOnBridgeJump uses it to
	/// lower the puppy gradually instead of snapping down.
	/// </summary>
	private float mFontPosY;
	private TallenorCommon.GlobalCommon.TallenorSceneObjectShadow mShadow;
	/// <summary>
	/// Toggled on every one-shot effect, so successive one-shots alternate between the character's
	/// audio and this object's AudioSource.
	/// </summary>
	private bool mIsChangeAudioSouce;
	/// <summary>
	/// The puppy starts in the centre lane, between the AI puppies at x = 0.75 and x = -0.75.
	/// </summary>
	private TrackType mCurTrackType = TrackType.CenterTrack;
	/// <summary>
	/// Name of the last bridge detected. It selects the descent rate: 4 per second for
	/// race_bridge_002, 5 for anything else.
	/// </summary>
	private string mCurBridge = string.Empty;
	#endregion

	/// <summary>
	/// Set by the first instance's Init. Any later instance destroys itself.
	/// </summary>
	private static GameRaceSceneManager mSharedRaceController = null;
	public static GameRaceSceneManager SharedRaceController
	{
		get
		{
			return mSharedRaceController;
		}
	}
	
	/// <summary>
	/// Adds the UI and Content element types to those claimed by the base class.
	/// </summary>
	protected override void InitSceneElementTypes ()
	{
		base.InitSceneElementTypes ();
		mOwnedSceneElementTypes |= TallenorCommon.SceneManagement.TallenorSceneManagerBase.SceneElementType.UI
				| TallenorCommon.SceneManagement.TallenorSceneManagerBase.SceneElementType.Content;
	}
	
	#region BaseFunc
	//初始化
	protected override void Init ()
	{
		base.Init ();

		// A second manager destroys only this component and returns before the level is loaded.
		if (mSharedRaceController != null)
		{
			Destroy (this);
			return;
		}
		mSharedRaceController = this;

		//获取各对象句柄
		mCharacterRootTrans = mGameMainController.SceneCharacterRootTrans;
		mCharacterTrans = mGameMainController.SceneCharacterTrans;
		mDressController = TallenorCommon.DressOrganization.TallenorDressController.SharedController;
		mData = GameData.SharedData;
		// Reuses the character's animation controller if one exists, otherwise adds one. Clean
		// destroys it either way.
		mCharacterAnimationController = mCharacterTrans.GetComponent<GameAnimPlayerController>();
		if( mCharacterAnimationController == null )
		{
			mCharacterAnimationController = mCharacterTrans.gameObject.AddComponent<GameAnimPlayerController>();
		}
		mCharacterAnimationController.InitAnimationCompoment(mCharacterTrans);

		// Held false until CreateRole has dressed every AI puppy, then set true there.
		mGameMainController.CopyDressStartPrepared = false;
		//加载场景
		Application.LoadLevel (RaceLevelName);
	}
	
	//清理
	protected override void Clean ()
	{
		// Drops the animation controller used for race clips and releases the audio clip
		// references before the base cleanup.
		if (mCharacterAnimationController != null)
		{
			Destroy (mCharacterAnimationController);
		}

		mTimeReadyAudio = null;
		mTimeGOAudio = null;
		mJumpAudio = null;
		mCollideObstacleAudio = null;
		mGetBoneAudio = null;
		mFinishedAudio = null;
		mSocreAddingAudio = null;
		mShowPopupAudio = null;
		
		base.Clean ();
	}
	
	//初始化内容需要的变量
	protected override void InitContent ()
	{
		base.InitContent ();

		// Removes any AudioSource already on the character before the race starts.
		if (mCharacterTrans.GetComponent<AudioSource>() != null)
		{
			Destroy(mCharacterTrans.GetComponent<AudioSource>());
		}

		//设置主相机
		mOldMainCameraPos = mMainCamera.transform.position;
		// The current camera pose is saved before it is replaced, so CleanContent can restore it.
		mMainCamera.transform.position = mCurMainCameraPos;
		mOldMainCameraAng = mMainCamera.transform.localEulerAngles;
		mMainCamera.transform.localEulerAngles = mCurMainCameraAng;
		//设置puppy
		mCharacterRootTrans.gameObject.SetActive (true);
		mCharacterTrans.gameObject.SetActive (true);
		mCharacterTrans.localPosition = Vector3.zero;
		mCharacterTrans.localEulerAngles = Vector3.zero;
		mDressController.UpdateStyleItems(true, true, true);								
		mDressController.StopCharacterIdleAnimation(false);

		//防止碰撞
		mCharacterRootTrans.GetComponent<Collider>().enabled = false;
		//puppy碰撞
		mCharacterCapsuleCollider = mCharacterTrans.gameObject.AddComponent<CapsuleCollider>();
		// A trigger capsule on the character. Unity needs a Rigidbody on one side to report
		// trigger contacts, so one is added with gravity off so the puppy does not fall.
		mCharacterCapsuleCollider.center = new Vector3(0.0f,0.3f,0.0f);
		mCharacterCapsuleCollider.isTrigger = true;
		mCharacterCapsuleCollider.radius = 0.2f;
		mCharacterCapsuleCollider.height = 0.4f;
		//puppy重力
		mCharacterRigidbody = mCharacterTrans.gameObject.AddComponent<Rigidbody>();
		mCharacterRigidbody.useGravity = false;
		//空闲动画
		mCharacterAnimPlayer = mCharacterTrans.GetComponent<TallenorCommon.GlobalCommon.TallenorRoleIdleAnimationPlayer>();
		//初始化AIPlayer数组
		mAIController = new GameAIPlayerController[RoleNum];
		//防止开始跑动
		mCharacterAnimPlayer.StopAnimation ();
		// Stops the idle player so it does not override the race animations. CleanContent
		// re-enables it.
		mCharacterAnimPlayer.enabled = false;

		// Must run before any PlayEffectAudio call, since that method looks clips up in this
		// dictionary.
		initAudio();

		//创建AI小狗
		StartCoroutine (CreateRole ());
	}
	
	/// <summary>
	/// Builds a new dictionary on each call, so Dictionary.Add does not meet keys left from an
	/// earlier race. Unassigned clips are stored as null.
	/// </summary>
	private void initAudio()
	{
		mRaceAudioClipDatas = new Dictionary<GameAudioClipType, AudioClip>();
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_TimeReadyAudio, mTimeReadyAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_TimeGOyAudio, mTimeGOAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_JumpAudio, mJumpAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_CollideObstacleAudio, mCollideObstacleAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_FinishedAudio, mFinishedAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_GetBoneAudio, mGetBoneAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_SocreAddingAudio, mSocreAddingAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_ShowPopupAudio, mShowPopupAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_GetGiftAudio, mGetGiftAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.FireWork_Audio, mFireWorkAudio);
		mRaceAudioClipDatas.Add(GameAudioClipType.Race_WinAudio, mWinAudio);
	}
	
	//创建场景
	private IEnumerator CreateRole()
	{			
		//创建小爱
		for (int i = 0; i < RoleNum; i++)
		{
			// x = 0.75 - i * 1.5 puts AI 0 at 0.75 (right lane) and AI 1 at -0.75 (left lane),
			// leaving the centre to the player.
			float pX = 0.75f - i * 1.5f;			
			// The empty root carries the trigger capsule (pushed 0.3 forward) and a gravity-free
			// Rigidbody. The puppy model is its child.
			GameObject pRootObj = new GameObject("AI_Puppy_Root_" + i);
			//添加碰撞
			CapsuleCollider pCapCollider = pRootObj.AddComponent<CapsuleCollider>();
			pCapCollider.center = new Vector3(0.0f,0.25f,0.3f);
			pCapCollider.isTrigger = true;
			pCapCollider.radius = 0.3f;
			pCapCollider.height = 0.5f;
			//添加AI重力
			Rigidbody pRoleRigidbody = pRootObj.AddComponent<Rigidbody>();			
			pRoleRigidbody.useGravity = false;
			//添加Puppy模型
			GameObject roleTemp = (GameObject)Instantiate(mPuppyPrefab);		
			roleTemp.name = "puppy " + i;			
			roleTemp.transform.parent = pRootObj.transform;
			roleTemp.transform.position = new Vector3(pX, 0f, 0f);								
			//添加控制AI脚本
			GameAIPlayerController pAIController = pRootObj.AddComponent<GameAIPlayerController>();
			//初始化控制AI脚本
			pAIController.init(roleTemp);
			//存起来
			mAIController[i] = pAIController;
			//当碰到小爱接触事件
			mAIController[i].onTriggerPuppy += OnPuppyTriggerAI;				
			//设置动画
			mDressController.SetDressCharacter(mAIController[i].AIPlayer.transform,mData.CharacterRootBoneName);
			mDressController.PrepareRandomStyleItems(false);
			//随机装扮
			int tRan = UnityEngine.Random.Range(0, mData.PuppyBaseDress.Count);
			GamePuppyId tPuppyId = GamePuppyId.PuppyId_Puppy6;
            switch (tRan)
            {
                case 0:
                    tPuppyId = GamePuppyId.PuppyId_Puppy1;
                    break;
                case 1:
                    tPuppyId = GamePuppyId.PuppyId_Puppy2;
                    break;
                case 2:
                    tPuppyId = GamePuppyId.PuppyId_Puppy3;
                    break;
                case 3:
                    tPuppyId = GamePuppyId.PuppyId_Puppy4;
                    break;
                case 4:
                    tPuppyId = GamePuppyId.PuppyId_Puppy5;
                    break;
                case 5:
                    tPuppyId = GamePuppyId.PuppyId_Puppy6;
                    break;
            }
			mDressController.PrepareDesignStyleItems(mData.PuppyBaseDress[tPuppyId]);							
			// Waits frame by frame until the dress items are loaded. Each AI is fully dressed
			// before the loop targets the next one with SetDressCharacter.
			while (!mDressController.AllWillAddedStyleItemsIsReady)
			{
				yield return new WaitForEndOfFrame();
			}
			mDressController.UpdateStyleItems(false, true, true);
		}
		
		yield return new WaitForEndOfFrame ();	
		// One extra frame passes after the last AI is dressed before copying is allowed to start.
		mGameMainController.CopyDressStartPrepared = true;
		
		// The race does not begin until the scene-switch transition has finished.
		while (!mGameMainController.SceneSwitchTransitionFinished)
		{
			yield return new WaitForEndOfFrame ();
		}		
		//找到弯道控制器
		mRaceCurvedTool = GameObject.FindWithTag ("Race_SpeedWay").GetComponent<RaceCurvedTool> ();	
		//设置主角动画
		mDressController.SetDressCharacter(mCharacterTrans,mData.CharacterRootBoneName);
		//设置弯道位置
		mRaceCurvedTool.SetOffsetY (-60.0f);
		//单赋值
		mAddAngle = 1.3793104f;
		// Reparents each AI root under the curve tool so the AI bends with the track, then places
		// it at its lane x.
		for (int i = 0; i < RoleNum; i++)
		{
			float pX = 0.75f - i * 1.5f;
			//设置AIPlayer位置
			mAIController[i].AIPlayer.transform.position = Vector3.zero;
			//设置AIPlayer为弯道控制器的子物体
			mAIController[i].transform.parent = mRaceCurvedTool.transform;
			//设置AIPlayer的偏移位置
			mAIController[i].transform.position = new Vector3(pX, 0f, 0f);
			mAIController[i].initDress(mRaceCurvedTool.QOffset);
		}		
		//设置阴影
		mShadow = mCharacterTrans.GetComponentInChildren<TallenorCommon.GlobalCommon.TallenorSceneObjectShadow>();
		// Shadow auto-update is turned off because isOnBridgeJump sets the shadow height itself
		// each frame.
		mShadow.NeedUpdate = false;		
		// In Race_Start scene touches are still refused, but back and pause work.
		mPlayStatus = PlayStatus.Race_Start;		
		//启动游戏开始
		StartCoroutine (StartRace ());
	}
	
	//清理内容
	protected override void CleanContent ()
	{
		//还原阴影	
		if (mShadow != null )
		{
			// Hands the shadow back to automatic updating and clears the offset given during the
			// race.
			mShadow.NeedUpdate = true;
			mShadow.transform.localPosition = Vector3.zero;
		}
		//还原主相机
		if (mMainCamera != null)
		{
			mMainCamera.transform.position = mOldMainCameraPos;
			mMainCamera.transform.localEulerAngles = mOldMainCameraAng;
		}
		if (mCharacterRootTrans != null)
		{
			// The root is reset, hidden, and its collider re-enabled, undoing InitContent.
			mCharacterRootTrans.localPosition = Vector3.zero;
			mCharacterRootTrans.localEulerAngles = Vector3.zero;
			mCharacterRootTrans.gameObject.SetActive (false);
			mCharacterRootTrans.GetComponent<Collider>().enabled = true;
		}
		if (mCharacterTrans != null)
		{
			if (mCharacterTrans.GetComponent<AudioSource>() != null)
			{
				Destroy(mCharacterTrans.GetComponent<AudioSource>());
			}
			mCharacterTrans.localPosition = Vector3.zero;
			mCharacterTrans.localEulerAngles = Vector3.zero;
			mCharacterTrans.gameObject.SetActive (false);
		}	
		
		if (mRaceReadyGOObj != null)
		{
			Destroy (mRaceReadyGOObj);
			mRaceReadyGOObj = null;
		}
		//删除puppy碰撞
		if (mCharacterCapsuleCollider != null)
		{
			Destroy (mCharacterCapsuleCollider);
		}
		//删除puppy重力
		if (mCharacterRigidbody != null)
		{
			Destroy (mCharacterRigidbody);
		}
		//拿到装扮
		if (mDressController != null)
		{
			mDressController.StopCharacterIdleAnimation (true);
		}		
		//AI
		if (mAIController != null)
		{
			// Ends each AI, unsubscribes its trigger handler, releases its dress binding and
			// destroys its puppy model.
			for (int i = 0; i < RoleNum; i++)
			{
				mAIController[i].endRace();
				mAIController[i].onTriggerPuppy -= OnPuppyTriggerAI;
				if (TallenorCommon.DressOrganization.TallenorDressController.SharedController != null)
				{
					TallenorCommon.DressOrganization.TallenorDressController.SharedController.CleanDressCharacter(mAIController[i].AIPlayer.transform);
				}
				Destroy (mAIController[i].AIPlayer);
			}
			mAIController = null;
		}
		//puppy空闲 
		if (mCharacterAnimPlayer != null)
		{
			mCharacterAnimPlayer.enabled = true;
		}
		if (mFireWorkPrefab != null)
		{
			mFireWorkPrefab = null;
		}
		//背包数量清零
		if (mData != null)
		{
			// Clears the feed-star count kept in GameData.
			mData.mFeedStarCount = 0;	
		}

		//cancle缓存
		base.CleanContent ();

		//加载一个空场景用于内存管理
		Application.LoadLevel ("Empty");
	}
	
	//初始化UI
	protected override void InitUI ()
	{
		// UI objects are found by name or tag in the loaded level, so renaming them in the scene
		// breaks these lookups.
		base.InitUI ();
		
		//拿到显示画的对象
		mTopTipObj = GameObject.Find("TopTip - Obj");
		mBottomTipObj = GameObject.Find("BottomTip - Obj");
		mLeftTipObj = GameObject.Find("LeftTip - Obj");
		mRightTipObj = GameObject.Find("RightTip - Obj");
		mMaskObj = GameObject.Find("UI - Texture - Mask");
		mSky = GameObject.FindWithTag("Race_Sky");
		mRaceFinishObj = GameObject.Find("Popup - Obj - RaceFinish");
		
		//thumbnail
		mPuppyThumbnailObj = GameObject.Find ("UI - Sprite - Puppy - Thumbnail");
		mAI1ThumbnailObj = GameObject.Find ("UI - Sprite - AI1 - Thumbnail");
		mAI2ThumbnailObj = GameObject.Find ("UI - Sprite - AI2 - Thumbnail");
		
		//trach number
		mPuppyOrderObj = GameObject.Find ("UI - Sprite - Puppy - Order");
		// The rank badge stays hidden until the first ChangeThumbnail call shows it.
		mPuppyOrderObj.SetActive (false);
		
		//bone
		mPlayBoneNumObj = GameObject.FindWithTag ("Race_Play_BoneNum").GetComponent<UILabel> ();
		mPlayBoneNumObj.text = mBoneNum.ToString ();
		
		//按键按下的监听
		GameUISpriteIDButton[] pUIButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
		foreach (GameUISpriteIDButton pUIButton in pUIButtons)
		{
			pUIButton.onWidgetClicked += OnSpriteButtonClicked;
			pUIButton.onWidgetPressed += OnSpriteButtonPressed;
		}
		//碰撞当前障碍物的监听
		GameRaceObstacle.onTriggerPuppy += OnPuppyTriggerObstacle;
		// Popups, mask and tutorial tips start hidden. Triggers and showFinishPopup switch them
		// on.
		mMaskObj.SetActive (false);
		mRaceFinishObj.SetActive (false);
		mTopTipObj.SetActive(false);
		mBottomTipObj.SetActive(false);
		mLeftTipObj.SetActive(false);
		mRightTipObj.SetActive(false);
	}

	protected override void CleanUI ()
	{		
		if (mUiRootTrans != null)
		{
			GameUISpriteIDButton[] pUIButtons = mUiRootTrans.GetComponentsInChildren<GameUISpriteIDButton>();
			foreach (GameUISpriteIDButton pUIButton in pUIButtons)
			{
				pUIButton.onWidgetClicked -= OnSpriteButtonClicked;
				pUIButton.onWidgetPressed -= OnSpriteButtonPressed;
			}
		}
		// onTriggerPuppy is static, so the handler is removed here, just as InitUI added it.
		GameRaceObstacle.onTriggerPuppy -= OnPuppyTriggerObstacle;
		
		base.CleanUI ();
	}

	#endregion

	#region PlayFun
	protected override void PlayStart ()
	{
		base.PlayStart ();
	
		// The character idles on loop during the start camera path and countdown.
		mCharacterAnimationController.PlayCharacterAnim( GameCharacterAnimType.Race_Idle, WrapMode.Loop);
	}

	protected override void PlayUpdate ()
	{
		base.PlayUpdate ();	
		// Only Race_Play and Race_Finish do work each frame. The other states leave the scene
		// still.
		switch (mPlayStatus)
		{
		case PlayStatus.Race_Play:						
			// Movement runs first so the curve, thumbnails and sky all use this frame's position.
			// The sky follows the root's z to stay in view.
			SetPuppyTransform ();			
			ChangeRaceCurved ();			
			ChangeThumbnail ();
			mSky.transform.localPosition = new Vector3 (mSky.transform.localPosition.x, mSky.transform.localPosition.y, mCharacterRootTrans.localPosition.z);
			break;
		case PlayStatus.Race_Finish:
			//播放动画跑一段距离
			mCharacterTrans.GetComponent<Animation> ()["run"].speed = mRealSpeed / Normal_Speed;
			// After the finish there is no lane or bridge handling. The puppy keeps running
			// straight while GameOverEffect tweens mRealSpeed down to 0.
			mCharacterRootTrans.localPosition += new Vector3 (0, 0, mRealSpeed * Time.deltaTime);
			//调整得分界面
			ChangeThumbnail ();
			mSky.transform.localPosition = new Vector3 (mSky.transform.localPosition.x, mSky.transform.localPosition.y, mCharacterRootTrans.localPosition.z);
			break;
		}		
	}
	
	//变弯道
	private void ChangeRaceCurved ()
	{
		// The value swings between about -60 and 60. Once it passes a limit the step flips sign,
		// so it may overshoot by one step before turning back.
		if (mCurRaceCurvedX  > 60f)
		{
			mAddAngle = -mAddAngle;
		} 
		else if (mCurRaceCurvedX  < -60f)
		{
			mAddAngle = -mAddAngle;
		}		
		// The step scales with distance covered this frame. At speed 4.5 and deltaTime 0.02 it
		// adds 1.3793104 * 0.09 ≈ 0.124.
		mCurRaceCurvedX += mAddAngle * (mRealSpeed * Time.deltaTime);
		mRaceCurvedTool.SetOffsetX (mCurRaceCurvedX);
	}
	
	//变thumbnail
	private void ChangeThumbnail ()
	{
		// Shows the rank badge on the first call.
		if (!mPuppyOrderObj.activeSelf)
		{
			mPuppyOrderObj.SetActive (true);
		}

		// Slot 0 is the player root's z and slots 1 and 2 are the AI roots' z, all compared as
		// local positions.
		float[] pZ = new float[3]{mCharacterRootTrans.localPosition.z, mAIController[0].transform.localPosition.z, mAIController[1].transform.localPosition.z};
		// Rank is the player's place among the three z values. A tie for the lead, including all
		// three equal, counts as first.
		if( mPlayStatus == PlayStatus.Race_Play )
		{
			//当前顺序
			if (Mathf.Max (pZ) == pZ [0])
			{
				mCurPuppyOrder = 1;
			}
			else if (Mathf.Min (pZ) == pZ [0])
			{
				mCurPuppyOrder = 3;
			}
			else
			{
				mCurPuppyOrder = 2;
			}
			//看变啥顺序，变顺序带color的label
			switch (mCurPuppyOrder)
			{
			case 1:
				mPuppyOrderObj.GetComponent<UISprite> ().spriteName = "puppy_race_number_1";
				break;
			case 2:
				mPuppyOrderObj.GetComponent<UISprite> ().spriteName = "puppy_race_number_2";
				break;
			case 3:
				mPuppyOrderObj.GetComponent<UISprite> ().spriteName = "puppy_race_number_3";
				break;
			}
		}

		//位置
		mPuppyThumbnailObj.transform.localPosition = new Vector3 (mPuppyThumbnailObj.transform.localPosition.x, (pZ [0] / TrackLengh > 1 ? 1 : pZ [0] / TrackLengh) * ThumbnailLengh, mPuppyThumbnailObj.transform.localPosition.z);
		// Each marker's y is min(z / 174, 1) * 490. A z of 200 clamps to 490, and only the top end
		// is clamped.
		mAI1ThumbnailObj.transform.localPosition = new Vector3 (mAI1ThumbnailObj.transform.localPosition.x, (pZ [1] / TrackLengh > 1 ? 1 : pZ [1] / TrackLengh) * ThumbnailLengh, mAI1ThumbnailObj.transform.localPosition.z);
		mAI2ThumbnailObj.transform.localPosition = new Vector3 (mAI2ThumbnailObj.transform.localPosition.x, (pZ [2] / TrackLengh > 1 ? 1 : pZ [2] / TrackLengh) * ThumbnailLengh, mAI2ThumbnailObj.transform.localPosition.z);
	}

	protected override void PlayEnd ()
	{
		// Sets the state to None so PlayUpdate stops, and sets IsEnterRace before the base ends
		// play.
		mPlayStatus = PlayStatus.None;
		mGameMainController.IsEnterRace = true;
		base.PlayEnd ();
	}
	#endregion

	#region Race_ButtonFun
	public override bool ProcessBackEvent ()
	{
		// Checked in order: base UI first, then the finish popup if gifts are not being counted,
		// then closing an open pause popup, then opening one if the race is not finished. It
		// always returns true, so the back key never leaves the scene directly.
		Debug.LogWarning ("ProcessBackEvent");
		//UI处理
		if (base.ProcessBackEvent ()) {
			return true;
		}
		
		//游戏结束没点击画的时候直接返回地图
		if (mPlayStatus == PlayStatus.Race_Finish && mRaceFinishObj.activeSelf && !mRaceFinishObj.GetComponent<GameUIRaceFinishePopup>().mIsAddGiftNum) {
			hideFinishPopup ();
			return true;
		}
		
		if (mRacePauseObj != null) {
			hidePausePopup (false);
			return true;
		}
		if (mPlayStatus != PlayStatus.Race_Finish) {
			showPausePopup ();
		}
		return true;
	}
	
	//按键界面
	protected override bool ProcessButtonClick (IGameUIButtonIdentifier pButton)
	{
		// Ids not handled by this switch are passed to the base handler.
		bool pResult = true;
		switch (pButton.ButtonId)
		{
		//点击关卡返回地图
		case GameButtonId.Common_Map:
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);
			PlayEnd ();
			break;

			//暂停游戏界面的处理
		case GameButtonId.Race_Pause:
			if (mPlayStatus != PlayStatus.Race_Finish)
			{
				showPausePopup ();
			}
			break;
		//暂停继续关
		case GameButtonId.Race_Pause_Continue:
		case GameButtonId.Race_Pause_Close:
			hidePausePopup (false);
			break;
		//暂停界面返回地图
		case GameButtonId.Race_Pause_Map:
			hidePausePopup (true);
			break;

			//游戏结束界面处理
		case GameButtonId.Race_Finish_Close:
		case GameButtonId.Race_Finish_OK:
			// Credits the popup's gift count, then closes the popup, which switches to the map.
			mData.GiftAdd(mRaceFinishObj.GetComponent<GameUIRaceFinishePopup>().mGifeNum);
			hideFinishPopup ();
			break;
		case GameButtonId.Race_Finish_Reset:
			// When everything is unlocked, Reset restarts at once. Otherwise it logs the click,
			// and if a reward video is available it restarts only after the video reports it was
			// played.
			if( mData.IsAllContentsObtained() )
			{
				GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Race);
				PlayEnd ();
			}
			else
			{
				GameUIRaceFinishePopup finishPopup = mRaceFinishObj.GetComponent<GameUIRaceFinishePopup>();
				if( !finishPopup.mIsCanReset )
				{
					Dictionary<string, object> tAllPara = new Dictionary<string, object>();
					tAllPara.Add(mData.mSceneName[GameSceneId.Race], "Race_Reset");
					TallenorAdRewardController.SharedController.ActivitiesNumberCount("Video_Item_Not_Available_Clicked", tAllPara);
				}
				else
				{
					Dictionary<string, object> tAllPara = new Dictionary<string, object>();
					tAllPara.Add(mData.mSceneName[GameSceneId.Race], "Race_Reset");
					TallenorAdRewardController.SharedController.ActivitiesNumberCount("Video_Item_Available_Clicked", tAllPara);
					
					StartCoroutine(TallenorAdRewardController.SharedController.PlayRewardVideo(delegate(bool pIsPlayed) {
						if (pIsPlayed)
						{
							GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Race);
							PlayEnd ();
						}
					}));
					break;
				}
			}			
			break;
		// 比赛结束点画图片调转到游戏界面
		case GameButtonId.Map_PaintGame:			
			// Records the click, stores the race as the painting's return scene, and switches to
			// PaintGame.
			Dictionary<string, object> tAllParamter = new Dictionary<string, object>();
			tAllParamter.Add("Click","Click");
			TallenorAdRewardController.SharedController.ActivitiesNumberCount("Race_Click_Painting",tAllParamter);
			GameData.SharedData.targetSceneIdToPainting = GameSceneId.Race;
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.PaintGame);
			PlayEnd ();
			break;
		default:
			pResult = false;
			break;
		}
		if(!pResult)
		{
			pResult = base.ProcessButtonClick(pButton);
		}
		return pResult;
	}
	
	//重置数据
	private void reset ()
	{
		// Clears pause, jump and slowdown flags, removes any pause popup, hides the finish popup
		// and puts the root back at the origin.
		mPause = false;
		mIsJumping = false;
		mIsSlowDown = false;
		if (mRacePauseObj != null)
		{
			Destroy (mRacePauseObj);
			mRacePauseObj = null;
		}
		mRaceFinishObj.SetActive (false);
		mCharacterRootTrans.localPosition = Vector3.zero;
	}
	#endregion	

	//最小化的回调
	private void OnApplicationPause (bool paused) 
	{
		// Unity calls this with false when the app regains focus. A race in progress then opens
		// the pause popup.
		if (mPlayStatus == PlayStatus.Race_Play && !paused)
		{
			showPausePopup ();
		}
	}

	#region ShowPopup
	//三个界面show的方法
	private void showFinishPopup ()
	{	
		// Dims the screen with the mask and plays the popup sound before showing the result.
		mMaskObj.SetActive (true);
		PlayEffectAudio(GameAudioClipType.Race_ShowPopupAudio, false, false, 1f);
		mRaceFinishObj.SetActive (true);
		//播放加分数声音
		GameUIRaceFinishePopup finishPopupScript = mRaceFinishObj.GetComponent<GameUIRaceFinishePopup>();
		finishPopupScript.onPlayAudio += PlayAddScoreAudio;
		// Winners use BoneUnit_Win, others BoneUnit_Lost. For example, 40 bones give 40 / 30 = 1
		// gift in first place and 40 / 50 = 0 otherwise.
		int pUnitBoneNum;
		if (mCurPuppyOrder == 1)
		{
			pUnitBoneNum = BoneUnit_Win;
		}
		else
		{
			pUnitBoneNum = BoneUnit_Lost;
		}
		int pAddGiftNum = mBoneNum / pUnitBoneNum;
		finishPopupScript.setFinishPopup (mCurPuppyOrder == 1, pUnitBoneNum, mBoneNum, pAddGiftNum);
		//show动效
		iTween.ScaleFrom (mRaceFinishObj, iTween.Hash ("scale", Vector3.one * 0.01f, "time", 1.0f, "easetype", iTween.EaseType.easeOutBounce));
	}

	private void hideFinishPopup ()
	{
		// Unsubscribes before shrinking. When the shrink ends, iTween sends
		// HideFinishPopupComplete to this object, which goes to the map.
		mRaceFinishObj.GetComponent<GameUIRaceFinishePopup>().onPlayAudio -= PlayAddScoreAudio;
		iTween.ScaleTo(mRaceFinishObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "HideFinishPopupComplete", "oncompletetarget", gameObject));
	}
	
	private void HideFinishPopupComplete ()
	{
		mMaskObj.SetActive (false);
		mRaceFinishObj.SetActive (false);
		GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);
		PlayEnd ();
	}
	
	/// <summary>
	/// pIsStart is true for the opening countdown and false for the countdown after a pause.
	/// </summary>
	private void showReadyGOPopup (bool pIsStart)
	{
		mRaceReadyGOObj = TallenorCommon.GlobalCommon.TallenorGlobalDefs.AddChild (GameMainController.SharedController.ScreenRootTrans.gameObject, mPopupRaceReadyGOPrefab);
		GameUIRaceReadyGO pRaceReadyGOScript = mRaceReadyGOObj.GetComponent<GameUIRaceReadyGO> ();
		pRaceReadyGOScript.init ();
		//准备动作完成，监听
		pRaceReadyGOScript.onReadyGoFinish += ReadyGOFinish;
		//播放准备声音的方法
		pRaceReadyGOScript.onPlayAudio += PlayReadyGOAudio;
		pRaceReadyGOScript.ShowReadyGO (pIsStart);
	}
	
	//播放Ready声音的方法
	private void PlayReadyGOAudio (GameAudioClipType pAudioType)
	{
		PlayEffectAudio(pAudioType, false, false, 1f);
	}

	//播放数字变化加分数声音的方法
	private void PlayAddScoreAudio (GameAudioClipType pAudioType, bool pOneShot)
	{
		PlayEffectAudio(pAudioType, false, pOneShot, 1f);
	}
	
	//ready动作完成后注销监听，移除ready画
	private void ReadyGOFinish ()
	{
		// Detaches the countdown's events and destroys it. When resuming a race in play, time
		// restarts only here, after the countdown.
		GameUIRaceReadyGO pRaceReadyGOScript = mRaceReadyGOObj.GetComponent<GameUIRaceReadyGO> ();
		pRaceReadyGOScript.onReadyGoFinish -= ReadyGOFinish;
		pRaceReadyGOScript.onPlayAudio -= PlayReadyGOAudio;
		
		if (mRaceReadyGOObj != null)
		{
			Destroy (mRaceReadyGOObj);
			mRaceReadyGOObj = null;
		}
		if (mPlayStatus == PlayStatus.Race_Play)
		{
			Time.timeScale = 1.0f;
		}
	}
	
	private void showPausePopup ()
	{
		// Returns at once if a pause popup is already open.
		if (mPause)
		{
			return;
		}
		//如果暂停的那一瞬间是ready动作，那么停止ready动作
		if (mPlayStatus == PlayStatus.Race_Play && mRaceReadyGOObj != null)
		{
			// A countdown left over from an earlier pause is stopped and removed, so resuming
			// starts a new one.
			GameUIRaceReadyGO pRaceReadyGOScript = mRaceReadyGOObj.GetComponent<GameUIRaceReadyGO> ();
			pRaceReadyGOScript.StopReadyGO (false);
			Destroy (mRaceReadyGOObj);
			mRaceReadyGOObj = null;
		}
		
		mPause = true;	
		PlayEffectAudio(GameAudioClipType.Race_ShowPopupAudio, false, false, 1f);
		if (GetComponent<AudioSource>() != null)
		{
			GetComponent<AudioSource>().Pause ();
		}
		mRacePauseObj = TallenorCommon.GlobalCommon.TallenorGlobalDefs.AddChild (GameMainController.SharedController.ScreenRootTrans.gameObject, mPopupRacePausePrefab);
		// ignoretimescale lets the popup animate even though timeScale is set to 0 below.
		iTween.ScaleFrom (mRacePauseObj, iTween.Hash ("scale", Vector3.one * 0.01f, "time", 1.0f, "easetype", iTween.EaseType.easeOutBounce, "ignoretimescale", true));
		GameUISpriteIDButton[] pUIButtons = mRacePauseObj.GetComponentsInChildren<GameUISpriteIDButton> ();
		foreach (GameUISpriteIDButton pUIButton in pUIButtons)
		{
			pUIButton.onWidgetClicked += OnSpriteButtonClicked;
			pUIButton.onWidgetPressed += OnSpriteButtonPressed;
		}
		if (mGameMainController != null)
		{
			// Dims the screen and enables the mask's BoxCollider, which takes touches meant for
			// the scene.
			mGameMainController.ScreenFadeMask (new Color(0, 0, 0, 0.5f), 0.3f);
			mGameMainController.MainScreenMask.gameObject.GetComponent<BoxCollider>().enabled = true;
		}
		// Freezes scaled time. Movement multiplied by deltaTime, iTween moves and WaitForSeconds
		// coroutines all halt until timeScale returns.
		Time.timeScale = 0.0f;
	}
	
	private void hidePausePopup (bool pIsGoMap)
	{		
		// The shrink also ignores timeScale. pIsGoMap is passed to HidePausePopupComplete when the
		// shrink ends.
		iTween.ScaleTo (mRacePauseObj, iTween.Hash ("scale", Vector3.one * 0.01f, "time", 0.5f, "easetype", iTween.EaseType.easeInBack, "oncomplete", "HidePausePopupComplete", "oncompletetarget", gameObject, "oncompleteparams", pIsGoMap, "ignoretimescale", true));
	}
	
	private void HidePausePopupComplete (bool pIsGoMap)
	{
		if (mRacePauseObj != null)
		{
			Destroy (mRacePauseObj);
			mRacePauseObj = null;
		}
		mPause = false;		
		if (GetComponent<AudioSource>() != null)
		{
			GetComponent<AudioSource>().Play ();
		}
		if (mGameMainController != null)
		{
			mGameMainController.ScreenFadeMask (new Color(0, 0, 0, 0), 0f);
			mGameMainController.MainScreenMask.gameObject.GetComponent<BoxCollider>().enabled = false;
		}
		// Going to the map restores time at once. Resuming during Race_Play leaves timeScale at 0
		// until the new countdown ends in ReadyGOFinish. During Race_Start time restarts
		// immediately.
		if (pIsGoMap)
		{
			//隐藏时调转至地图	
			if (mGameMainController != null)
			{
				mGameMainController.ScreenFadeMask (new Color(0, 0, 0, 0), 0f);
				mGameMainController.MainScreenMask.gameObject.GetComponent<BoxCollider>().enabled = false;
			}
			Time.timeScale = 1.0f;
			GameMainController.SharedController.WillSwitchNextScene(GameSceneId.Map);
			PlayEnd ();
		} 
		else if (mPlayStatus == PlayStatus.Race_Play)
		{
			//重新显示ready的倒计时
			showReadyGOPopup (false);
		} 
		else if( mPlayStatus == PlayStatus.Race_Start )
		{
			Time.timeScale = 1.0f;
		}
	}
	#endregion	
	
	#region PuppyMoveFun
	//可以点击
	protected override bool AllowUITouch
	{
		get
		{
			return base.AllowUITouch;
		}
	}
	//定义游戏可用手势
	protected override void InitSceneGestureTypes ()
	{
		base.InitSceneGestureTypes ();
		
		// Adds Tap, Down, Up and Drag to the gestures the base class accepts.
		mValidGestureTypes |= TallenorCommon.SceneManagement.TallenorGestureType.Tap
				| TallenorCommon.SceneManagement.TallenorGestureType.Down
				| TallenorCommon.SceneManagement.TallenorGestureType.Up
				| TallenorCommon.SceneManagement.TallenorGestureType.Drag;
	}
	
	//定义游戏可用手势关系
	protected override void InitSceneGestureMaps ()
	{
		base.InitSceneGestureMaps ();
		mInferiorityGestureMaps.Add(TallenorCommon.SceneManagement.TallenorGestureType.Pinch, new TallenorCommon.SceneManagement.TallenorGestureType[]{
				TallenorCommon.SceneManagement.TallenorGestureType.TwoFingerDrag});
	}
	protected override bool AllowSceneTouch
	{
		get
		{
			// Scene touches are refused outside Race_Play, so swipes do nothing during the
			// countdown or after the finish.
			if( mPlayStatus != PlayStatus.Race_Play )
			{
				return false;
			}
			return base.AllowSceneTouch;
		}
	}
	//按下
	protected override bool ProcessScenePress (FingerDownEvent pDownEvent)
	{
		if (!AllowSceneTouch) 
		{
			return false;
		}
		// The fourth tutorial ends on any press. It also writes IsFristEnterRace = 0 and saves, so
		// later swipes take the normal branch.
		if (mTutorial_04)
		{
			mBottomTipObj.SetActive(false);
			mTutorial_04 = false;
			mIsLimitSpeed = false;
			mData.IsFristEnterRace = 0;
			mData.saveFristRace();
		}
		//点中以后开始跑		
		return true;
	}

	//拖拽
	protected override bool ProcessSceneDragAfterBase (DragGesture pDragGesture)
	{
		if (!AllowSceneTouch) 
		{
			return false;
		}
		//先交给父类处理
		if (base.ProcessSceneDragAfterBase (pDragGesture)) 
		{
			return true;
		}		
		// Only Updated acts. Ended re-arms mIsCanDarg, and Started is ignored.
		switch (pDragGesture.Phase)
		{			
		case ContinuousGesturePhase.Started:
			break;
		case ContinuousGesturePhase.Updated:
			if( !mIsCanDarg )
			{
				break;
			}
			// Deltas are measured from the drag's start, so they grow as the finger moves. The
			// first Updated frame with any movement decides the action.
			float pDeltaX = pDragGesture.Position.x - pDragGesture.StartPosition.x;
			float pDeltaY = pDragGesture.Position.y - pDragGesture.StartPosition.y;
			//滑动距离
			float pDragLength = Mathf.Sqrt (Mathf.Pow (pDeltaX, 2) + Mathf.Pow (pDeltaY, 2));
			// While a tutorial is active, only its own gesture counts: left, right or up,
			// whichever axis dominates. Anything else is ignored, and the puppy waits at zero
			// speed.
			if (mTutorial_01)
			{				
				float pHorizontalExcess = Mathf.Abs(pDeltaX) - Mathf.Abs(pDeltaY);
				//向左边转
				if (pDragLength > 0 && pHorizontalExcess > 0 && pDeltaX < 0)
				{
					mLeftTipObj.SetActive(false);
					mTutorial_01 = false;
					mIsLimitSpeed = false;					
					ChangeLine (OperatDir.Left);
				}				
			}
			else if (mTutorial_02)
			{
				float pHorizontalExcess =  Mathf.Abs(pDeltaX) - Mathf.Abs(pDeltaY);
				if (pDragLength > 0 && pHorizontalExcess > 0 && pDeltaX > 0)
				{
					mRightTipObj.SetActive(false);
					mTutorial_02 = false;
					mIsLimitSpeed = false;					
					ChangeLine (OperatDir.Right);
				}
			}
			else if (mTutorial_03)
			{
				float pHorizontalExcess = Mathf.Abs(pDeltaX) - Mathf.Abs(pDeltaY);
				if (pDragLength > 0 && pHorizontalExcess < 0 && pDeltaY > 0)
				{
					mTopTipObj.SetActive(false);
					mTutorial_03 = false;
					mIsLimitSpeed = false;
					StartCoroutine (Jump ());					
				}
			}
			else if (mTutorial_04)
			{
				break;
			}
			else		
			{
				// While the first-race flag is still 1 and no tutorial is active, swipes are
				// ignored.
				if (mData.IsFristEnterRace == 1)
				{
					break;
				}
				if (pDragLength > 0)
				{
					//每次滑动只触发一次
					mIsCanDarg = false;
					// The dominant axis picks the action. dx = -80 and dy = 30 give an excess of
					// 50 > 0, so a left lane change; dx = 10 and dy = 60 give a jump. A mostly
					// downward swipe does nothing but still uses up the swipe.
					float pHorizontalExcess = Mathf.Abs (pDeltaX) - Mathf.Abs (pDeltaY);
					if (pHorizontalExcess > 0)
					{
						if (pDeltaX > 0)
						{
							//取换道类型
							switch (getChangeLineType (OperatDir.Right))
						{
							//换道
							case ChangeLinType.GroundToGround:
							case ChangeLinType.LowBridgeToGround:
							case ChangeLinType.LowBridgeToLowBridge:
							case ChangeLinType.BridgeToGround:
							case ChangeLinType.BridgeToLowBridge:
							case ChangeLinType.BridgeToBridge:			
								ChangeLine (OperatDir.Right);
								break;
							//弹回 桥外到桥
							case ChangeLinType.GroundToBridge:				
								// Stepping from the ground straight onto the high bridge is always
								// refused with a bounce.
								StartCoroutine (BounceBack (OperatDir.Right));
								break;
							//桥外到桥低，桥低到桥，需要跳起高度高于0.3才换道
							case ChangeLinType.GroundToLowBridge:
							case ChangeLinType.LowBridgeToBridge:
								// Climbing onto the low bridge, or from it onto the high bridge,
								// needs a jump with the child at least 0.3 up. Jump peaks at 0.6,
								// so this is roughly the middle of the jump.
								if (mIsJumping && mCharacterTrans.localPosition.y >= 0.3f)
								{
									ChangeLine (OperatDir.Right);
								}
							else
							{
									//否则弹回
									StartCoroutine (BounceBack (OperatDir.Right));
							}
								break;
							}
						} 
					else if (pDeltaX < 0)
						{
							//取换道类型
							switch (getChangeLineType (OperatDir.Left))
						{
							// The left side applies the same rules as the right.
							case ChangeLinType.GroundToGround:
								ChangeLine (OperatDir.Left);
								break;
							//弹回，桥外到桥
							case ChangeLinType.GroundToBridge:								
								StartCoroutine (BounceBack (OperatDir.Left));
								break;
							//桥到桥外，桥到桥，换道
							case ChangeLinType.BridgeToGround:
							case ChangeLinType.BridgeToBridge:
							case ChangeLinType.LowBridgeToGround:
							case ChangeLinType.LowBridgeToLowBridge:
							case ChangeLinType.BridgeToLowBridge:
								ChangeLine (OperatDir.Left);
								break;
							//桥外到桥低，桥低到桥，需要跳起高度高于0.3才换道
							case ChangeLinType.GroundToLowBridge:
							case ChangeLinType.LowBridgeToBridge:
								if (mIsJumping && mCharacterTrans.localPosition.y >= 0.3f)
									ChangeLine (OperatDir.Left);
								else
									StartCoroutine (BounceBack (OperatDir.Left));
								break;
							}
						}
					}
					//否则为跳
					else if (pDeltaY > 0)
					{
						StartCoroutine (Jump ());
					}
				}
				break;
			}
			break;
		case ContinuousGesturePhase.Ended:
			// Lifting the finger re-arms swipes for the next drag.
			mIsCanDarg = true;
			break;
		}
		// Every drag is reported as handled once scene touch is allowed.
		return true;
	}
	#endregion
	
	#region RaceMoveFun
	//开始游戏
	private IEnumerator StartRace ()
	{
		//初始化raceCamera相关属性
		Transform tCameraStartTrans = GameObject.FindWithTag ("Race_CameraStart").transform;
		// While the start camera animation plays, the main camera copies the animated position and
		// looks at the animated focus each frame.
		Transform tCameraStartPosTrans = GameObject.FindWithTag ("Race_CameraStart_Pos").transform;
		Transform tCameraStartFocusTrans = GameObject.FindWithTag ("Race_CameraStart_Focus").transform;
		tCameraStartTrans.GetComponent<Animation>().Play ();
		yield return new WaitForEndOfFrame ();
		//显示准备倒计时
		showReadyGOPopup (true);				
		// The countdown popup is already showing, so the puppies start running only after the
		// camera path ends.
		while (tCameraStartTrans.GetComponent<Animation>().isPlaying)
		{
			mMainCamera.transform.position = tCameraStartPosTrans.position;
			mMainCamera.transform.LookAt (tCameraStartFocusTrans);
			yield return new WaitForEndOfFrame();
		}
		//播放动画
		mCharacterTrans.GetComponent<Animation>()["run"].speed = 1;
		// Resets the run clip speed to 1 before the run loop starts. SetPuppyTransform takes over
		// the speed from the next frame.
		mCharacterAnimationController.PlayCharacterAnim( GameCharacterAnimType.Race_Run, WrapMode.Loop);
		//设置开始游戏状态
		mIsCanDarg = true;
		for (int i = 0; i < RoleNum; i++)
		{						
			// The AI puppies start together with the player, and Race_Play then enables touch and
			// movement.
			mAIController[i].startRace ();
		}
		mPlayStatus = PlayStatus.Race_Play;
	}
	//方向的操作
	private void ChangeLine (OperatDir pDire)
	{				
		// The sound plays even when the move is refused. Left in the left lane or right in the
		// right lane leaves the lane and yaw unchanged.
		PlayEffectAudio(GameAudioClipType.Race_JumpAudio, false, true, 1f);
		switch (mCurTrackType)
		{
		case TrackType.LeftTrack:
			if (pDire == OperatDir.Right)
			{
				mCurCharacterRootTransEulY = mChangeLineRot;
				mCurTrackType = TrackType.CenterTrack;
			}
			break;
		case TrackType.CenterTrack:
			if (pDire == OperatDir.Left)
			{
				mCurCharacterRootTransEulY = -mChangeLineRot;
				mCurTrackType = TrackType.LeftTrack;
			}
			else if (pDire == OperatDir.Right)
			{
				mCurCharacterRootTransEulY = mChangeLineRot;
				mCurTrackType = TrackType.RightTrack;
			}
			break;
		case TrackType.RightTrack:
			if (pDire == OperatDir.Left)
			{
				mCurCharacterRootTransEulY = -mChangeLineRot;
				mCurTrackType = TrackType.CenterTrack;
			}
			break;
		}		
	}

	//lerp调整速度
	private void setSpeed ()
	{
		// Each frame both lerps use t = deltaTime * 10. With deltaTime 0.02, t = 0.2, so mCurSpeed
		// goes 1.5 to 2.1 and mRealSpeed goes 0.1 to 0.5. Mathf.Lerp clamps t at 1, so a frame of
		// 0.1 s or longer jumps straight to the target.
		if (!mIsLimitSpeed)
		{
			mCurSpeed = Mathf.Lerp (mCurSpeed, mMaxSpeed, Time.deltaTime * 10f);
			mRealSpeed = Mathf.Lerp (mRealSpeed, mCurSpeed, Time.deltaTime * 10f);
		}
	}

	//检测是否在桥上还跳
	private bool isOnBridgeJump ()
	{
		// Casts a vertical line from y = 200 to y = -200 at the root's world x and z against the
		// Obstacle layer. Only the two bridge names count as bridges. It returns true only when
		// over a bridge while jumping.
		RaycastHit hitInfo;
		Vector3 fromPos = new Vector3 (mCharacterRootTrans.position.x, 200, mCharacterRootTrans.position.z);
		Vector3 toPos = new Vector3 (mCharacterRootTrans.position.x, -200, mCharacterRootTrans.position.z);
		//在桥上且跳的情况下，不降
		if (Physics.Linecast (fromPos, toPos, out hitInfo, 1 << LayerMask.NameToLayer ("Obstacle")))
		{
			if (hitInfo.transform.name == "race_bridge_001" || hitInfo.transform.name == "race_bridge_002")
			{
				mIsOnBridge = true;
				mCurBridge = hitInfo.transform.name;
				if (!mIsJumping)
				{
					// Not jumping: if last frame's root y is more than 0.3 above the surface, the
					// puppy sinks at 4 or 5 per second, stopping at 0; otherwise it snaps to 0.01
					// above the surface. From y = 1.0 over a surface at 0.5, 0.51 > 0.3, so it
					// sinks.
					if (mFontPosY - hitInfo.point.y + 0.01f > 0.3f)
					{
						float curY = mFontPosY;
						if (mCurBridge == "race_bridge_002")
						{
							curY = curY - 4f * Time.deltaTime > 0 ? curY - 4f * Time.deltaTime : 0;
						}
						else
						{
						curY = curY - 5f * Time.deltaTime > 0 ? curY - 5f * Time.deltaTime : 0;
						}
						mCharacterRootTrans.localPosition = new Vector3 (mCharacterRootTrans.localPosition.x, curY, mCharacterRootTrans.localPosition.z);
					}
					else
					{
						mCharacterRootTrans.localPosition = new Vector3 (mCharacterRootTrans.localPosition.x, hitInfo.point.y + 0.01f, mCharacterRootTrans.localPosition.z);
					}
				}
				else
				{
					//小狗位置高过碰撞点时为正常比，否则为硬拉下
					if (mCharacterRootTrans.localPosition.y + mCharacterTrans.localPosition.y < hitInfo.point.y + 0.01f)
					{
						// Jumping: if root plus jump height is below the surface, the root is
						// raised so the jump offset lands the feet 0.01 above it. Otherwise the
						// root keeps its height.
						mCharacterRootTrans.localPosition = new Vector3 (mCharacterRootTrans.localPosition.x, hitInfo.point.y + 0.01f - mCharacterTrans.localPosition.y, mCharacterRootTrans.localPosition.z);
					}
					else
					{
					mCharacterRootTrans.localPosition = new Vector3 (mCharacterRootTrans.localPosition.x, mCharacterRootTrans.localPosition.y, mCharacterRootTrans.localPosition.z);
					}
					// The true result makes SetPuppyTransform keep the camera from dropping during
					// the jump.
					return true;
				}
				// The shadow sits on the bridge surface while walking on the bridge.
				mShadow.transform.position = new Vector3 (mShadow.transform.position.x, hitInfo.point.y + 0.01f, mShadow.transform.position.z);
				return false;
			}
		}
		//在桥上，桥下是地面时失去标记
		if (mIsOnBridge && mCharacterRootTrans.localPosition.y + mCharacterTrans.localPosition.y < Min_Speed)
		{
			// Away from a bridge, once the combined height drops below 0.1 the bridge flag is
			// cleared. While the flag is still set and the puppy is jumping, the root height is
			// held.
			mIsOnBridge = false;
		}
		else if (mIsOnBridge && mIsJumping)
		{
			mCharacterRootTrans.localPosition = new Vector3 (mCharacterRootTrans.localPosition.x, mCharacterRootTrans.localPosition.y, mCharacterRootTrans.localPosition.z);
		}
		else
		{
			// Otherwise the root sinks toward 0 at the rate chosen by the last bridge name.
			float curY = mCharacterRootTrans.localPosition.y;
			if (mCurBridge == "race_bridge_002")
			{
				curY = curY - 4f * Time.deltaTime > 0 ? curY - 4f * Time.deltaTime : 0;
			}
			else
			{
				curY = curY - 5f * Time.deltaTime > 0 ? curY - 5f * Time.deltaTime : 0;
			}
			mCharacterRootTrans.localPosition = new Vector3 (mCharacterRootTrans.localPosition.x, curY, mCharacterRootTrans.localPosition.z);
		}		
		// Away from bridges the shadow goes to world y = 0.
		mShadow.transform.position = new Vector3 (mShadow.transform.position.x, 0, mShadow.transform.position.z);
		return false;
	}

	//获取转道类型
	private ChangeLinType getChangeLineType (OperatDir pDir)
	{
		// Two upward line casts over a 400-unit span: one under the puppy's current position, and
		// one 0.75 to the side in the swipe direction.
		RaycastHit hitInfo;
		string pHitInfoNameTop = string.Empty;

		//从下往上打一条射线，获取当前位置的障碍物
		Vector3 fromPos = new Vector3 (mCharacterRootTrans.position.x, mCharacterRootTrans.position.y - 200, mCharacterRootTrans.position.z);
		Vector3 toPos = new Vector3 (mCharacterRootTrans.position.x, mCharacterRootTrans.position.y + 200, mCharacterRootTrans.position.z);
		if (Physics.Linecast (fromPos, toPos, out hitInfo, 1 << LayerMask.NameToLayer ("Obstacle")))
		{
			pHitInfoNameTop = hitInfo.transform.name;
		}

		if (pDir == OperatDir.Left)
		{
			//判断如果向左换道的话
			fromPos = new Vector3 (mCharacterRootTrans.position.x - 0.75f, mCharacterRootTrans.position.y - 200, mCharacterRootTrans.position.z);
			toPos = new Vector3 (mCharacterRootTrans.position.x - 0.75f, mCharacterRootTrans.position.y + 200, mCharacterRootTrans.position.z);
		} 
		else if (pDir == OperatDir.Right)
		{
			fromPos = new Vector3 (mCharacterRootTrans.position.x + 0.75f, mCharacterRootTrans.position.y - 200, mCharacterRootTrans.position.z);
			toPos = new Vector3 (mCharacterRootTrans.position.x + 0.75f, mCharacterRootTrans.position.y + 200, mCharacterRootTrans.position.z);
		}
		
		// When the target lane is a bridge, the result depends on both hits.
		if (Physics.Linecast (fromPos, toPos, out hitInfo, 1 << LayerMask.NameToLayer ("Obstacle")))
		{
			if (hitInfo.transform.name == "race_bridge_001")
			{
				if (pHitInfoNameTop == "race_bridge_001")
				{
					return ChangeLinType.BridgeToBridge;
				} 
				else if (pHitInfoNameTop == "race_bridge_002")
				{
					return ChangeLinType.LowBridgeToBridge;
				} 
				else
				{
					return ChangeLinType.GroundToBridge;
				}
			} 
			else if (hitInfo.transform.name == "race_bridge_002")
			{
				//换到低桥
				if (pHitInfoNameTop == "race_bridge_001")
				{
					return ChangeLinType.BridgeToLowBridge;
				} 
				else if (pHitInfoNameTop == "race_bridge_002")
				{
					return ChangeLinType.LowBridgeToLowBridge;
				} 
				else
				{
					return ChangeLinType.GroundToLowBridge;
				}
			}
		}
		// When the target lane is not a bridge, only the current surface decides the type.
		if (pHitInfoNameTop == "race_bridge_001")
		{
			return ChangeLinType.BridgeToGround;
		} 
		else if (pHitInfoNameTop == "race_bridge_002")
		{
			return ChangeLinType.LowBridgeToGround;
		} 
		else
		{
			return ChangeLinType.GroundToGround;
		}
	}

	//前进和换道
	private void SetPuppyTransform ()
	{
		// Forward movement is mRealSpeed * deltaTime along local z. At 4.5 and deltaTime 0.02 that
		// is 0.09 per frame.
		mCharacterTrans.GetComponent<Animation>()["run"].speed = mRealSpeed / Normal_Speed;
		mCharacterRootTrans.localPosition += new Vector3 (0, 0, mRealSpeed * Time.deltaTime);
		
		//看是不是再跳
		if(isOnBridgeJump())
		{
			// The camera x follows 0.75 of the root x, and z stays 2.9 behind. While jumping on a
			// bridge, Mathf.Max keeps the camera from dropping below its current height.
			mMainCamera.transform.localPosition = new Vector3((mCurMainCameraPos.x + mCharacterRootTrans.localPosition.x) * 0.75f, Mathf.Max (mMainCamera.transform.localPosition.y, mCurMainCameraPos.y + mCharacterRootTrans.localPosition.y), mCharacterRootTrans.localPosition.z - 2.9f);
		}
		else
		{
			mMainCamera.transform.localPosition = new Vector3((mCurMainCameraPos.x + mCharacterRootTrans.localPosition.x) * 0.75f, mCurMainCameraPos.y + mCharacterRootTrans.localPosition.y, mCharacterRootTrans.localPosition.z - 2.9f);
		}
		// The child's x eases toward mCharterPosX, which holds the sideways offset during a
		// bounce.
		float pPosX = mCharacterTrans.localPosition.x;
		pPosX = Mathf.Lerp (pPosX, mCharterPosX, Time.deltaTime * 10f);
		mCharacterTrans.localPosition = new Vector3 (pPosX, mCharacterTrans.localPosition.y, mCharacterTrans.localPosition.z);
		//过度到0
		float pRootPosX = mCharacterRootTrans.localPosition.x;
		// The lane-change yaw decays to 0, and the visible yaw trails it, giving a short turn.
		mCurCharacterRootTransEulY = Mathf.Lerp (mCurCharacterRootTransEulY, 0.0f, Time.deltaTime * 10f);
		mCurCharacterTransEulY = Mathf.Lerp (mCurCharacterTransEulY, mCurCharacterRootTransEulY, Time.deltaTime * 10f);
		// The root's x approaches the lane centre at t = deltaTime * 5, so about 10% of the gap
		// closes each 0.02 s frame.
		switch (mCurTrackType)
		{
		case TrackType.LeftTrack:
			pRootPosX = Mathf.Lerp (pRootPosX, -0.75f, Time.deltaTime * 5f);
			break;
		case TrackType.CenterTrack:
			pRootPosX = Mathf.Lerp (pRootPosX, 0.0f, Time.deltaTime * 5f);
			break;
		case TrackType.RightTrack:
			pRootPosX = Mathf.Lerp (pRootPosX, 0.75f, Time.deltaTime * 5f);						
			break;
		}
		mCharacterRootTrans.localPosition = new Vector3 (pRootPosX, mCharacterRootTrans.localPosition.y, mCharacterRootTrans.localPosition.z);
		mCharacterTrans.localEulerAngles = new Vector3 (0, mCurCharacterTransEulY, 0);
		// The root y is saved after this frame's adjustments, for isOnBridgeJump to use next
		// frame.
		mFontPosY = mCharacterRootTrans.localPosition.y;
		// The speed lerp runs last, so this frame moved at the previous speed.
		setSpeed ();
	}

	//相撞回弹
	private IEnumerator BounceBack (OperatDir pDire)
	{
		// A refused lane change pushes the child 0.35 toward the blocked side and turns it 90
		// degrees that way. After 0.15 s both targets return to 0 and the lane stays the same.
		// mCurSpeed is zeroed, and setSpeed builds it back up.
		float tPosX = 0.35f;
		float tAngelY = mChangeLineRot;
		if (pDire == OperatDir.Left)
		{
			tPosX = -0.35f;
			tAngelY = -90.0f;
		}
		else if (pDire == OperatDir.Right)
		{
			tPosX = 0.35f;
			tAngelY = 90.0f;
		}
		mCurSpeed = 0f;
		mCharterPosX = tPosX;
		mCurCharacterRootTransEulY = tAngelY;
		yield return new WaitForSeconds (0.15f);
		mCharterPosX = 0.0f;
		mCurCharacterRootTransEulY = 0;
		yield return new WaitForSeconds (0.15f);
	}
	
	//跳起来
	private IEnumerator Jump ()
	{
		// Jumping is refused while already jumping or while slowed by a hurdle.
		if (mIsJumping)
		{
			yield break;
		}
		if (mIsSlowDown)
		{
			yield break;
		}
		mIsJumping = true;

		PlayEffectAudio(GameAudioClipType.Race_JumpAudio, false, true, 1f);

		mCharacterAnimationController.PlayCharacterAnim( GameCharacterAnimType.Race_Jump, WrapMode.Once);
		// The child rises to local y 0.6 in 0.3 s and falls back in 0.3 s, so a jump lasts 0.6 s
		// of scaled time.
		iTween.MoveTo (mCharacterTrans.gameObject, iTween.Hash ("y", 0.6f, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (0.3f);		
		iTween.MoveTo (mCharacterTrans.gameObject, iTween.Hash ("y", 0f, "islocal", true, "time", 0.3f, "easetype", iTween.EaseType.easeInQuad));
		yield return new WaitForSeconds (0.3f);
		// If a hurdle was hit mid-jump, the run loop is not restarted here, because SlowDown
		// restarts it.
		if (!mIsSlowDown)
		{
			mCharacterAnimationController.PlayCharacterAnim( GameCharacterAnimType.Race_Run, WrapMode.Loop);
		}
		mIsJumping = false;
	}
	
	//减速
	private IEnumerator SlowDown ()
	{
		// Locks setSpeed, zeroes mCurSpeed and halves mRealSpeed (4.0 becomes 2.0). After a
		// 0.5-high hop lasting 0.2 s, mRealSpeed is tweened to 0 over 1.4 s and the fall clip
		// plays. 1.5 s later running resumes and setSpeed ramps the speed up again.
		mIsSlowDown = true;
		mIsLimitSpeed = true;

		mCurSpeed = 0f;
		mRealSpeed = mRealSpeed / 2f;
	
		mCharacterAnimationController.PlayCharacterAnim( GameCharacterAnimType.Race_Jump, WrapMode.Once);
		iTween.MoveTo (mCharacterTrans.gameObject, iTween.Hash ("y", 0.5f, "islocal", true, "time", Min_Speed, "easetype", iTween.EaseType.easeOutQuad));
		yield return new WaitForSeconds (Min_Speed);		
		iTween.MoveTo (mCharacterTrans.gameObject, iTween.Hash ("y", 0f, "islocal", true, "time", Min_Speed, "easetype", iTween.EaseType.easeInQuad));
		yield return new WaitForSeconds (Min_Speed);
		iTween.ValueTo(gameObject, iTween.Hash("from", mRealSpeed, "to", 0, "time", 1.4f, "onupdate", "CollideSpeedDown"));
		mCharacterAnimationController.PlayCharacterAnim( GameCharacterAnimType.Race_Fallover, WrapMode.Once);

		yield return new WaitForSeconds (Init_Speed);
		mCharacterAnimationController.PlayCharacterAnim( GameCharacterAnimType.Race_Run, WrapMode.Loop);
		mIsLimitSpeed = false;
		mIsSlowDown = false;
	}

	private void CollideSpeedDown (float pValue)
	{
		// A tween writes only while mRealSpeed is above 0. Once it reaches 0, or another path sets
		// it to 0, later tween steps have no effect.
		if (mRealSpeed > 0)
		{
			mRealSpeed = pValue;
		}
	}

	private void OnPuppyTriggerObstacle (GameRaceObstacleId pObstacleId)
	{
		// Bones add to the count. Hurdles start a slowdown unless one is already running. The
		// finish ends play. Each tutorial marker shows its tip, locks the speed and stops the
		// puppy until the matching gesture.
		switch (pObstacleId)
		{
		case GameRaceObstacleId.Obstacle_Bone:	
			PlayEffectAudio(GameAudioClipType.Race_GetBoneAudio, false, true, 1f);
			mBoneNum++;
			mPlayBoneNumObj.text = mBoneNum.ToString ();
			break;
		case GameRaceObstacleId.Obstacle_Hurdles:
			if (mIsSlowDown)
			{
				break;
			}
			PlayEffectAudio(GameAudioClipType.Race_CollideObstacleAudio, false, true, 1f);
			StartCoroutine (SlowDown ());
			break;
		case GameRaceObstacleId.Obstacle_Bridge:
			break;
		case GameRaceObstacleId.Obstacle_Finished:
			// Race_Finish stops touch input and freezes the rank that decides win or loss.
			mPlayStatus = PlayStatus.Race_Finish;
			StartCoroutine (GameOverEffect ());
			break;
		case GameRaceObstacleId.Obstacle_Tutorial_01:
			mLeftTipObj.SetActive(true);
			mTutorial_01 = true;
			mIsLimitSpeed = true;
			mRealSpeed = 0;
			break;
		case GameRaceObstacleId.Obstacle_Tutorial_02:
			mRightTipObj.SetActive(true);
			mTutorial_02 = true;
			mIsLimitSpeed = true;
			mRealSpeed = 0;
			break;
		case GameRaceObstacleId.Obstacle_Tutorial_03:
			mTopTipObj.SetActive(true);
			mTutorial_03 = true;
			mIsLimitSpeed = true;
			mRealSpeed = 0;
			break;	
		case GameRaceObstacleId.Obstacle_Tutorial_04:
			mBottomTipObj.SetActive(true);
			mTutorial_04 = true;
			mIsLimitSpeed = true;
			mRealSpeed = 0;
			break;
		}
	}
	
	//碰撞小狗的方法
	private void OnPuppyTriggerAI (GameAIPlayerController pAI)
	{		
		//AI在前面时自己减速
		if(pAI.transform.localPosition.z > mCharacterRootTrans.localPosition.z)
		{
			// When the AI ahead is hit, the player stalls, with mRealSpeed at 0 and mCurSpeed at
			// 0.1. When the player is ahead, the AI is told of the hit along with the player's
			// speed.
			mCurSpeed = Min_Speed;
			mRealSpeed = 0f;
		}
		//否则通知AI被撞
		else
		{
			pAI.AITriggerPuppy(mRealSpeed);
		}		
	}
	
    private void CreateCompletePaperEffectObjs()
	{

		// The confetti effect is placed under the top anchor with zeroed local transform, and the
		// anchor's layer is copied onto its root object.
		Transform tTopAnchorTrans =  GameObject.Find("Anchor (Top)").transform;

		//祝贺光彩
		GameObject tLightColorGo = (GameObject)GameObject.Instantiate(mCongratulationPrefab);
		tLightColorGo.transform.parent = tTopAnchorTrans;
		tLightColorGo.transform.localPosition = Vector3.zero;
		tLightColorGo.transform.localEulerAngles = Vector3.zero;
		tLightColorGo.transform.localScale = Vector3.one;

		tLightColorGo.layer = tTopAnchorTrans.gameObject.layer;

	}
	
	private IEnumerator showEndCamera()
	{
		Transform tCameraEndTrans = GameObject.FindWithTag("Race_CameraEnd").transform;
		Transform tCameraEndPosTrans = GameObject.FindWithTag("Race_CameraEnd_Pos").transform;
		Transform tCameraEndFocusTrans = GameObject.FindWithTag("Race_CameraEnd_Focus").transform;
		tCameraEndTrans.GetComponent<Animation>().Play ();
		yield return new WaitForEndOfFrame ();
		while (tCameraEndTrans.GetComponent<Animation>().isPlaying)
		{
			// The end camera path is offset by the player root's x and z, so the path plays around
			// wherever the puppy is.
			mMainCamera.transform.position = new Vector3 (tCameraEndPosTrans.position.x + mCharacterRootTrans.localPosition.x, tCameraEndPosTrans.position.y, tCameraEndPosTrans.position.z + mCharacterRootTrans.localPosition.z);
			mMainCamera.transform.LookAt (new Vector3 (tCameraEndFocusTrans.position.x + mCharacterRootTrans.localPosition.x, tCameraEndFocusTrans.position.y, tCameraEndFocusTrans.position.z + mCharacterRootTrans.localPosition.z));
			yield return new WaitForEndOfFrame();
		}
	}

	private IEnumerator GameOverEffect ()
	{
		// Zeroes the speed targets and tweens mRealSpeed to 0 over 2 s. PlayUpdate's Race_Finish
		// branch uses it to slow the final run.
		mMaxSpeed = 0f;

		PlayEffectAudio(GameAudioClipType.Race_FinishedAudio, false, true, 1f);

		mCurSpeed = 0f;
		iTween.ValueTo(gameObject, iTween.Hash("from", mRealSpeed, "to", 0, "time", 2.0f, "onupdate", "CollideSpeedDown"));
		//赢的时候播动画		
		if (mCurPuppyOrder == 1)
		{
			// A win also spawns the firework 100 units above the centre anchor and plays its
			// sound.
			GameObject pGiftParentObj = GameObject.Find("Anchor (Center)");
			
			GameObject pFireWorkObj = TallenorCommon.GlobalCommon.TallenorGlobalDefs.AddChild(pGiftParentObj, null, mFireWorkPrefab);
			pFireWorkObj.transform.localPosition = Vector3.up * 100;
			
			PlayEffectAudio(GameAudioClipType.FireWork_Audio, false, true, 1f);
		}

		// The end camera runs alongside. A winner waits 2 s, then plays win then idle with
		// confetti and waits 3.5 s more; a loser idles after 2 s. The popup then appears 5.5 s or
		// 2 s after the finish.
		StartCoroutine (showEndCamera ());
		yield return new WaitForSeconds (2f);
		//播放赢和输的动画
		if (mCurPuppyOrder == 1)
		{
			//win动画后面待机动画
			mCharacterAnimationController.PlayCharacterAnimsQueue( GameCharacterAnimType.Race_Win, GameCharacterAnimType.Race_Idle, true, AnimListPlayMode.OneByOneCycle);
			//弹彩带
			CreateCompletePaperEffectObjs ();
			yield return new WaitForSeconds (3.5f);
		} 
		else
		{
			mCharacterAnimationController.PlayCharacterAnim( GameCharacterAnimType.Race_Idle, WrapMode.Loop);
		}
		//显示结算界面
		showFinishPopup ();
	}

	#endregion
	
	//播放音效
	public void PlayEffectAudio(GameAudioClipType pTargetType, bool pIsLoop = false, bool pIsOneShot = false, float pVolume = 1f)
	{
		// Nothing plays while music is switched off. The AudioSource on this object is added on
		// first use.
		if (!mGameMainController.MusicIsOn) return;

		AudioSource pAudioSource = transform.GetComponent<AudioSource> ();
		if(pAudioSource == null)
		{
			pAudioSource = gameObject.AddComponent<AudioSource> ();
		}
		// Unknown clip types are logged and skipped.
		if (!mRaceAudioClipDatas.ContainsKey (pTargetType))
		{
			Debug.LogWarning ("not exist");
			return;
		}
		AudioClip pTargetAudioClip = mRaceAudioClipDatas [pTargetType];
		// One-shots alternate between the character's animation controller and this object's
		// AudioSource, toggling mIsChangeAudioSouce each time.
		if (pIsOneShot)
		{
			if( !mIsChangeAudioSouce )
			{
				mCharacterAnimationController.PlayTargetAudio(pTargetAudioClip, false, false, 1f);
			}
			else
			{
				pAudioSource.PlayOneShot(pTargetAudioClip);
			}
			mIsChangeAudioSouce = !mIsChangeAudioSouce;
			return;
		}
			
		// Non-one-shot sounds replace the clip on this object's AudioSource, which the pause popup
		// also pauses and resumes.
		pAudioSource.volume = pVolume;
		pAudioSource.loop = pIsLoop;
		pAudioSource.clip = pTargetAudioClip;
		pAudioSource.Play ();
	}

}
