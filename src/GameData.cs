using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

using TallenorCommon.GlobalCommon;

/// <summary>
/// The game's shared data: the tables the scenes read (names, music, sounds, animations, puppies,
/// store products) and the saved state (unlocks, consumables, gifts, invitations, flags), kept in
/// PlayerPrefs. Created on first use; the state is read then and written whenever it changes.
/// Nothing paid is unlocked by default: a paid scene, the puppies, the released consumables and
/// the removed ads come only from a store product's contents (a purchase or restore answered by
/// the store, or PurchaseStoreProduct).
/// </summary>
public class GameData
{
	#region Singleton

	private static GameData sSharedData = null;

	public static GameData SharedData
	{
		get
		{
			if (sSharedData == null)
			{
				sSharedData = new GameData();
			}
			return sSharedData;
		}
	}

	private GameData()
	{
		InitSceneTables();
		InitAudioTables();
		InitConsumeTables();
		InitPuppyTables();
		InitParkTables();

		LoadRecord();

		// One more start of the game.
		mSessionNumber++;
		PlayerPrefs.SetInt(KEY_SESSION_NUMBER, mSessionNumber);
	}

	#endregion


	#region Saved Keys

	private const string KEY_PREFIX = "GameData_";
	private const string KEY_SCENE_RELEASED = KEY_PREFIX + "SceneReleased_";
	private const string KEY_ADS_REMOVED = KEY_PREFIX + "AdsRemoved";
	private const string KEY_PUPPIES_UNLOCKED = KEY_PREFIX + "PuppiesUnlocked";
	private const string KEY_CUR_SELECT_PUPPY = KEY_PREFIX + "CurSelectPuppy";
	private const string KEY_SELECTED_FACE_TYPE = KEY_PREFIX + "SelectedFaceType";
	private const string KEY_CONSUME_COUNT = KEY_PREFIX + "ConsumeCount_";
	private const string KEY_CONSUME_TEMP_RELEASED = KEY_PREFIX + "ConsumeTempReleased_";
	private const string KEY_CONSUME_ALL_RELEASED = KEY_PREFIX + "ConsumeAllCountsReleased";
	private const string KEY_CONSUME_PARK_TOY_RELEASED = KEY_PREFIX + "ConsumeParkToyReleased";
	private const string KEY_RV_REWARD_ITEMS = KEY_PREFIX + "RvRewardItems";
	private const string KEY_FEED_STAR_COUNT = KEY_PREFIX + "FeedStarCount";
	private const string KEY_GIFT_COUNT = KEY_PREFIX + "GiftCount";
	private const string KEY_FIRST_OPEN_GAME = KEY_PREFIX + "FirstOpenGame";
	private const string KEY_FIRST_ENTER_RACE = KEY_PREFIX + "FirstEnterRace";
	private const string KEY_RATEUS_SHOWED = KEY_PREFIX + "RateusShowed";
	private const string KEY_INVITATION_REMAINING_TIMES = KEY_PREFIX + "InvitationRemainingTimes";
	private const string KEY_INVITATION_RELEASED = KEY_PREFIX + "InvitationTimesReleased";
	private const string KEY_DAILY_RACE_TICKET_DATE = KEY_PREFIX + "DailyRaceTicketDate";
	private const string KEY_SESSION_NUMBER = KEY_PREFIX + "SessionNumber";
	private const string KEY_GAME_DURATION = KEY_PREFIX + "GameDuration";

	private const char RV_ITEM_SEPARATOR = '|';
	private const string DATE_FORMAT = "yyyy-MM-dd";

	#endregion


	#region Scenes

	/// <summary>
	/// Analytics name of each scene ("<name>_duration_locked", "Map_Scene_Clicks" {Scene_Name:
	/// "<name>_locked"}, "<name>_Completed", "Got_to_Store" {Source: "<name>_<button>"}). Every scene
	/// id has an entry; Non and NotEnterScene have an empty name, which the callers skip.
	/// </summary>
	public readonly Dictionary<GameSceneId, string> mSceneName = new Dictionary<GameSceneId, string>();

	/// <summary>
	/// Scenes that must be bought (their mini store product is named in GameMiniStoreManager
	/// .SetSingleStoreProductId). Every other scene is free.
	/// </summary>
	private static readonly GameSceneId[] PAID_SCENES = new GameSceneId[] {
		GameSceneId.Bathroom,
		GameSceneId.Clinic,
		GameSceneId.Park,
		GameSceneId.Photo,
		GameSceneId.Dress
	};

	private readonly HashSet<GameSceneId> mReleasedScenes = new HashSet<GameSceneId>();

	/// <summary>
	/// The scene a daily invitation lets the player enter while an invitation is left.
	/// </summary>
	public GameSceneId InvitationAllowSceneId
	{
		get { return GameSceneId.Park; }
	}

	/// <summary>
	/// Set by a scene before it switches to the painting, so the painting knows where it came from.
	/// </summary>
	public GameSceneId targetSceneIdToPainting = GameSceneId.Non;

	private void InitSceneTables()
	{
		mSceneName.Add(GameSceneId.Non, string.Empty);
		mSceneName.Add(GameSceneId.Main, "Cover_Page");
		mSceneName.Add(GameSceneId.Map, "Map");
		mSceneName.Add(GameSceneId.Home, "Home");
		mSceneName.Add(GameSceneId.Feed, "Kitchen");
		mSceneName.Add(GameSceneId.Bedroom, "Bedroom");
		mSceneName.Add(GameSceneId.Bathroom, "Bathroom");
		mSceneName.Add(GameSceneId.Clinic, "Clinic");
		mSceneName.Add(GameSceneId.Park, "Park");
		mSceneName.Add(GameSceneId.Race, "Race");
		mSceneName.Add(GameSceneId.PaintGame, "PaintGame");
		mSceneName.Add(GameSceneId.Photo, "Photo");
		mSceneName.Add(GameSceneId.Dress, "Dress_Up");
		mSceneName.Add(GameSceneId.Store, "Store");
		mSceneName.Add(GameSceneId.NotEnterScene, string.Empty);
	}

	private static bool IsPaidScene(GameSceneId pSceneId)
	{
		return Array.IndexOf(PAID_SCENES, pSceneId) >= 0;
	}

	/// <summary>
	/// Purchase state only: a free scene is always released; a paid scene only once a store
	/// product released it. Daily invitations do not count here.
	/// </summary>
	public bool IsSceneReleasedAllowEnter(GameSceneId pSceneId)
	{
		if (!IsPaidScene(pSceneId))
		{
			return true;
		}
		return mReleasedScenes.Contains(pSceneId);
	}

	/// <summary>
	/// Whether the player may use the scene now: released, or the invitation scene while an
	/// invitation is left.
	/// </summary>
	public bool IsSceneAllowEnter(GameSceneId pSceneId)
	{
		if (IsSceneReleasedAllowEnter(pSceneId))
		{
			return true;
		}
		return (pSceneId == InvitationAllowSceneId) && InvitationHasRemainingTimes;
	}

	/// <summary>
	/// Called by the scene limitation content of a store product.
	/// </summary>
	public void ReleaseSceneAllowEnter(GameSceneId[] pSceneIds, bool pRelease)
	{
		if (pSceneIds == null)
		{
			return;
		}

		foreach (GameSceneId tSceneId in pSceneIds)
		{
			if (pRelease)
			{
				mReleasedScenes.Add(tSceneId);
			}
			else
			{
				mReleasedScenes.Remove(tSceneId);
			}
			PlayerPrefs.SetInt(KEY_SCENE_RELEASED + tSceneId.ToString(), pRelease ? 1 : 0);
		}
	}

	#endregion


	#region Music And Audio

	private readonly Dictionary<GameSceneId, string> mBgMusicBySceneId = new Dictionary<GameSceneId, string>();
	private readonly Dictionary<GameBgMusicType, string> mBgMusicByType = new Dictionary<GameBgMusicType, string>();
	private readonly Dictionary<GameAudioClipType, string> mAudioClipResources = new Dictionary<GameAudioClipType, string>();

	private void InitAudioTables()
	{
		mBgMusicBySceneId.Add(GameSceneId.Main, "Music/BgMusic_Cover");
		mBgMusicBySceneId.Add(GameSceneId.Map, "Music/BgMusic_Map");
		mBgMusicBySceneId.Add(GameSceneId.Home, "Music/BgMusic_Home");
		mBgMusicBySceneId.Add(GameSceneId.Feed, "Music/BgMusic_Home");
		mBgMusicBySceneId.Add(GameSceneId.Bedroom, "Music/BgMusic_Bedroom");
		mBgMusicBySceneId.Add(GameSceneId.Bathroom, "Music/BgMusic_Bathroom");
		mBgMusicBySceneId.Add(GameSceneId.Clinic, "Music/BgMusic_Clinic");
		mBgMusicBySceneId.Add(GameSceneId.Park, "Music/BgMusic_Park");
		mBgMusicBySceneId.Add(GameSceneId.Race, "Music/BgMusic_Race");
		mBgMusicBySceneId.Add(GameSceneId.PaintGame, "Music/BgMusic_Paint");
		mBgMusicBySceneId.Add(GameSceneId.Photo, "Music/BgMusic_Paint");
		mBgMusicBySceneId.Add(GameSceneId.Dress, "Music/BgMusic_Dress");
		mBgMusicBySceneId.Add(GameSceneId.Store, "Music/BgMusic_Map");

		foreach (GameBgMusicType tType in Enum.GetValues(typeof(GameBgMusicType)))
		{
			mBgMusicByType.Add(tType, "Music/BgMusic_" + tType.ToString());
		}

		// One plain resource per sound: "Audio/<value name>".
		foreach (GameAudioClipType tType in Enum.GetValues(typeof(GameAudioClipType)))
		{
			mAudioClipResources.Add(tType, "Audio/" + tType.ToString());
		}
	}

	/// <summary>
	/// Background music resource of a scene; empty for a scene without music.
	/// </summary>
	public string BgMusicResourceBySceneID(GameSceneId pSceneId)
	{
		string tResource;
		return mBgMusicBySceneId.TryGetValue(pSceneId, out tResource) ? tResource : string.Empty;
	}

	public string BgMusicResourceName(GameBgMusicType pType)
	{
		string tResource;
		return mBgMusicByType.TryGetValue(pType, out tResource) ? tResource : string.Empty;
	}

	/// <summary>
	/// Resource name of a scene sound; string.Empty (which the callers test for) when unknown.
	/// </summary>
	public string GameSceneAudioClipData(GameAudioClipType pType)
	{
		string tResource;
		return mAudioClipResources.TryGetValue(pType, out tResource) ? tResource : string.Empty;
	}

	#endregion


	#region Consumables

	/// <summary>
	/// Portions a new player starts with. The everyday foods have a few; the treats start at zero
	/// and come from gifts, rewarded videos or the food product.
	/// </summary>
	private static readonly Dictionary<GameConsumeCategory, int> DEFAULT_CONSUME_COUNTS = new Dictionary<GameConsumeCategory, int>() {
		{ GameConsumeCategory.DogFood, 5 },
		{ GameConsumeCategory.Milk, 5 },
		{ GameConsumeCategory.Egg, 5 },
		{ GameConsumeCategory.Beef, 5 },
		{ GameConsumeCategory.Sausage, 5 },
		{ GameConsumeCategory.Cake, 0 },
		{ GameConsumeCategory.Icecream, 0 },
		{ GameConsumeCategory.Popsicle, 0 }
	};

	private readonly Dictionary<GameConsumeCategory, ConsumeItemData> mConsumeItemDatas = new Dictionary<GameConsumeCategory, ConsumeItemData>();
	private readonly Dictionary<GameConsumeCategory, int> mConsumeRemainingCounts = new Dictionary<GameConsumeCategory, int>();
	private readonly HashSet<GameConsumeCategory> mConsumeTempReleased = new HashSet<GameConsumeCategory>();
	private bool mConsumeAllCountsReleased = false;
	private bool mConsumeParkToyReleased = false;

	private void InitConsumeTables()
	{
		// Profit: the portions one free unlock gives (GameFeedButtonData.AddOne adds 1).
		foreach (GameConsumeCategory tCategory in Enum.GetValues(typeof(GameConsumeCategory)))
		{
			mConsumeItemDatas.Add(tCategory, new ConsumeItemData(tCategory, 1, ConsumeShowType.HasShowCount, true));
		}
	}

	public ConsumeItemData getConsumeItemData(GameConsumeCategory pCategory)
	{
		ConsumeItemData tItemData;
		if (!mConsumeItemDatas.TryGetValue(pCategory, out tItemData))
		{
			tItemData = new ConsumeItemData(pCategory, 1);
			mConsumeItemDatas.Add(pCategory, tItemData);
		}
		return tItemData;
	}

	public int GetConsumeRemainingCount(GameConsumeCategory pCategory)
	{
		int tCount;
		return mConsumeRemainingCounts.TryGetValue(pCategory, out tCount) ? tCount : 0;
	}

	/// <summary>
	/// Adds (or with a negative count takes) portions; the count never goes below zero. Returns the
	/// new count, which is saved.
	/// </summary>
	public int AddConsumeRemainingCount(GameConsumeCategory pCategory, int pCount)
	{
		int tCount = Math.Max(0, GetConsumeRemainingCount(pCategory) + pCount);
		mConsumeRemainingCounts[pCategory] = tCount;
		PlayerPrefs.SetInt(KEY_CONSUME_COUNT + pCategory.ToString(), tCount);
		return tCount;
	}

	/// <summary>
	/// An item can be used when its count limit is released, it is released for now (rewarded
	/// video), or portions are left.
	/// </summary>
	public bool ConsumeHasRemainingCount(GameConsumeCategory pCategory)
	{
		if (ConsumeCountLimitationIsReleased(pCategory))
		{
			return true;
		}
		if (mConsumeTempReleased.Contains(pCategory))
		{
			return true;
		}
		return GetConsumeRemainingCount(pCategory) > 0;
	}

	/// <summary>
	/// Released by the food product (every category) or, for the toys of the park, by the park
	/// product. The park's toy buttons use the same categories, so the park release applies while
	/// the park is the current scene.
	/// </summary>
	public bool ConsumeCountLimitationIsReleased(GameConsumeCategory pCategory)
	{
		if (mConsumeAllCountsReleased)
		{
			return true;
		}
		return mConsumeParkToyReleased && CurrentSceneIsPark;
	}

	private static bool CurrentSceneIsPark
	{
		get
		{
			GameMainController tController = GameMainController.SharedController;
			return tController != null && tController.CurSceneId == GameSceneId.Park;
		}
	}

	public bool ConsumeAllCountsLimitationIsReleased()
	{
		return mConsumeAllCountsReleased;
	}

	public void ConsumeReleaseAllRemainingCountsLimitation()
	{
		mConsumeAllCountsReleased = true;
		PlayerPrefs.SetInt(KEY_CONSUME_ALL_RELEASED, 1);
	}

	public bool ConsumeParkToyLimitationIsReleased()
	{
		return mConsumeParkToyReleased;
	}

	public void ConsumeReleaseParkToyLimitation()
	{
		mConsumeParkToyReleased = true;
		PlayerPrefs.SetInt(KEY_CONSUME_PARK_TOY_RELEASED, 1);
	}

	/// <summary>
	/// A rewarded video releases a category until the room is completed (ClearTempReleaseConsume).
	/// </summary>
	public void AddTempReleaseConsume(GameConsumeCategory pCategory)
	{
		mConsumeTempReleased.Add(pCategory);
		PlayerPrefs.SetInt(KEY_CONSUME_TEMP_RELEASED + pCategory.ToString(), 1);
	}

	public void ClearTempReleaseConsume()
	{
		mConsumeTempReleased.Clear();
		foreach (GameConsumeCategory tCategory in Enum.GetValues(typeof(GameConsumeCategory)))
		{
			PlayerPrefs.SetInt(KEY_CONSUME_TEMP_RELEASED + tCategory.ToString(), 0);
		}
	}

	#endregion


	#region Rewarded Video Items

	private readonly HashSet<string> mRvRewardItems = new HashSet<string>();

	/// <summary>
	/// An item unlocked for good by a rewarded video (paint tools, characters).
	/// </summary>
	public void AddRvRewardItem(string pItemName)
	{
		if (string.IsNullOrEmpty(pItemName))
		{
			return;
		}
		if (mRvRewardItems.Add(pItemName))
		{
			SaveRvRewardItems();
		}
	}

	public bool HasRvRewardItem(string pItemName)
	{
		if (string.IsNullOrEmpty(pItemName))
		{
			return false;
		}
		return mRvRewardItems.Contains(pItemName);
	}

	private void SaveRvRewardItems()
	{
		List<string> tItems = new List<string>(mRvRewardItems);
		tItems.Sort(StringComparer.Ordinal);
		PlayerPrefs.SetString(KEY_RV_REWARD_ITEMS, string.Join(RV_ITEM_SEPARATOR.ToString(), tItems.ToArray()));
	}

	#endregion


	#region Feed

	private int mFeedStarCountValue = 0;

	/// <summary>
	/// Stars of the kitchen bar (0-100), set by the kitchen when it is left and reset by the race.
	/// Saved when set.
	/// </summary>
	public int mFeedStarCount
	{
		get { return mFeedStarCountValue; }
		set
		{
			mFeedStarCountValue = value;
			PlayerPrefs.SetInt(KEY_FEED_STAR_COUNT, value);
		}
	}

	// Per food, three steps played together: the puppy, the container and the food itself. The
	// arrays of one food have the same length; the puppy's step sets the step's length, so its
	// first entry must not be empty.
	public readonly string[] FeedDogFoodAni = FeedPuppyAni("eat_chew");
	public readonly string[] FeedDogFoodContainerAni = FeedContainerAni("dogfood");
	public readonly string[] FeedDogFoodItemAni = FeedItemAni("dogfood");
	public readonly string[] FeedMilkAni = FeedPuppyAni("eat_drink");
	public readonly string[] FeedMilkContainerAni = FeedContainerAni("milk");
	public readonly string[] FeedMilkItemAni = FeedItemAni("milk");
	public readonly string[] FeedEggAni = FeedPuppyAni("eat_chew");
	public readonly string[] FeedEggContainerAni = FeedContainerAni("egg");
	public readonly string[] FeedEggItemAni = FeedItemAni("egg");
	public readonly string[] FeedBeefAni = FeedPuppyAni("eat_chew");
	public readonly string[] FeedBeefContainerAni = FeedContainerAni("beef");
	public readonly string[] FeedBeefItemAni = FeedItemAni("beef");
	public readonly string[] FeedSausageAni = FeedPuppyAni("eat_chew");
	public readonly string[] FeedSausageContainerAni = FeedContainerAni("sausage");
	public readonly string[] FeedSausageItemAni = FeedItemAni("sausage");
	public readonly string[] FeedCakeAni = FeedPuppyAni("eat_chew");
	public readonly string[] FeedCakeContainerAni = FeedContainerAni("cake");
	public readonly string[] FeedCakeItemAni = FeedItemAni("cake");
	public readonly string[] FeedIcecreamAni = FeedPuppyAni("eat_lick");
	public readonly string[] FeedIcecreamContainerAni = FeedContainerAni("icecream");
	public readonly string[] FeedIcecreamItemAni = FeedItemAni("icecream");
	public readonly string[] FeedPopsicleAni = FeedPuppyAni("eat_lick");
	public readonly string[] FeedPopsicleContainerAni = FeedContainerAni("popsicle");
	public readonly string[] FeedPopsicleItemAni = FeedItemAni("popsicle");

	private static string[] FeedPuppyAni(string pEatAnim)
	{
		return new string[] { "eat_lookto", pEatAnim, "eat_happy" };
	}

	private static string[] FeedContainerAni(string pFood)
	{
		return new string[] { pFood + "_container_pour", pFood + "_container_wait", pFood + "_container_out" };
	}

	private static string[] FeedItemAni(string pFood)
	{
		return new string[] { pFood + "_item_pour", pFood + "_item_eaten", pFood + "_item_end" };
	}

	#endregion


	#region Gifts

	private int mGiftCount = 0;

	public int GiftCount
	{
		get { return mGiftCount; }
	}

	/// <summary>
	/// Adds gifts (a completed room or race) or, with -1, takes one that is opened. Never below zero.
	/// </summary>
	public void GiftAdd(int pCount)
	{
		mGiftCount = Math.Max(0, mGiftCount + pCount);
		PlayerPrefs.SetInt(KEY_GIFT_COUNT, mGiftCount);
	}

	#endregion


	#region Character

	/// <summary>
	/// Root bone of the puppy's skeleton ("puppy Head", "puppy Neck1" ... hang below it).
	/// </summary>
	public string CharacterRootBoneName
	{
		get { return "puppy"; }
	}

	// Bathroom animations of the puppy. "Standby" is the idle loop of the bathroom.
	public readonly TallenorRoleIdleAnimData mCharaterStandby = new TallenorRoleIdleAnimData("Standby", null);
	public readonly TallenorRoleIdleAnimData mCharaterShowerStart = new TallenorRoleIdleAnimData("shower_start", null);
	public readonly TallenorRoleIdleAnimData mCharaterShowerFirst = new TallenorRoleIdleAnimData("shower_01", null);
	public readonly TallenorRoleIdleAnimData mCharaterShowerSecond = new TallenorRoleIdleAnimData("shower_02", null);
	public readonly TallenorRoleIdleAnimData mCharaterShowerEnd = new TallenorRoleIdleAnimData("shower_end", null);
	public readonly TallenorRoleIdleAnimData mCharaterWater = new TallenorRoleIdleAnimData("shake_water", null);
	public readonly TallenorRoleIdleAnimData mCharaterSpaHappy = new TallenorRoleIdleAnimData("spa_happy", null);

	#endregion


	#region Puppies

	/// <summary>
	/// Puppies every player has; the others come with the puppies product.
	/// </summary>
	private static readonly GamePuppyId[] FREE_PUPPIES = new GamePuppyId[] {
		GamePuppyId.PuppyId_Puppy1,
		GamePuppyId.PuppyId_Puppy2
	};

	public readonly Dictionary<GamePuppyId, string> mPuppyName = new Dictionary<GamePuppyId, string>();
	public readonly Dictionary<GamePuppyId, string[]> PuppyBaseDress = new Dictionary<GamePuppyId, string[]>();
	public readonly Dictionary<GamePuppyId, GameButtonId> PuppyButtonIds = new Dictionary<GamePuppyId, GameButtonId>();
	public readonly Dictionary<GamePuppyId, string> SelectPuppyButtonNames = new Dictionary<GamePuppyId, string>();

	private bool mAllPuppiesUnlocked = false;
	private GamePuppyId mCurSelectPuppy = GamePuppyId.PuppyId_Puppy1;
	private GameSelectFaceType mSelectedFaceType;

	private void InitPuppyTables()
	{
		GameButtonId[] tButtonIds = new GameButtonId[] {
			GameButtonId.Map_Select_Puppy1,
			GameButtonId.Map_Select_Puppy2,
			GameButtonId.Map_Select_Puppy3,
			GameButtonId.Map_Select_Puppy4,
			GameButtonId.Map_Select_Puppy5,
			GameButtonId.Map_Select_Puppy6
		};

		int tIndex = 0;
		foreach (GamePuppyId tPuppyId in Enum.GetValues(typeof(GamePuppyId)))
		{
			int tNumber = tIndex + 1;
			string tName = "Puppy" + tNumber;
			mPuppyName.Add(tPuppyId, tName);
			// Style items of the puppy's own look: body, ears and tail.
			PuppyBaseDress.Add(tPuppyId, new string[] { tName + "_Body", tName + "_Ears", tName + "_Tail" });
			PuppyButtonIds.Add(tPuppyId, tIndex < tButtonIds.Length ? tButtonIds[tIndex] : GameButtonId.None);
			SelectPuppyButtonNames.Add(tPuppyId, "common_btn_puppy" + tNumber);
			tIndex++;
		}
	}

	/// <summary>
	/// Whether the puppies product was obtained (all puppies unlocked).
	/// </summary>
	public bool isPuppyObtained()
	{
		return mAllPuppiesUnlocked;
	}

	public bool isPuppyObtained(GamePuppyId pPuppyId)
	{
		if (Array.IndexOf(FREE_PUPPIES, pPuppyId) >= 0)
		{
			return true;
		}
		return mAllPuppiesUnlocked;
	}

	public void UnlockAllPuppy()
	{
		mAllPuppiesUnlocked = true;
		PlayerPrefs.SetInt(KEY_PUPPIES_UNLOCKED, 1);
	}

	/// <summary>
	/// The player's puppy. A locked puppy cannot be selected; a saved puppy that is not obtained
	/// reads as the first one.
	/// </summary>
	public GamePuppyId CurSelectPuppy
	{
		get
		{
			return isPuppyObtained(mCurSelectPuppy) ? mCurSelectPuppy : FREE_PUPPIES[0];
		}
		set
		{
			if (!isPuppyObtained(value))
			{
				Debug.LogWarning("[GameData] Puppy " + value + " is locked; not selected.");
				return;
			}
			mCurSelectPuppy = value;
			PlayerPrefs.SetInt(KEY_CUR_SELECT_PUPPY, (int)value);
		}
	}

	public GameSelectFaceType SelectedFaceType
	{
		get { return mSelectedFaceType; }
	}

	#endregion


	#region Status

	/// <summary>
	/// Landing slots of the status stars, in UI units. GameStatusSceneManagerBase draws slot
	/// indexes 0-4, so there are exactly five.
	/// </summary>
	public readonly Vector3[] StatusValueObjsPos = new Vector3[] {
		new Vector3(-320f, 180f, 0f),
		new Vector3(-160f, 230f, 0f),
		new Vector3(0f, 250f, 0f),
		new Vector3(160f, 230f, 0f),
		new Vector3(320f, 180f, 0f)
	};

	#endregion


	#region Park

	/// <summary>
	/// Which idle set ParkSceneIdleRandomAnimList draws from: 0 standing, 1 seated.
	/// </summary>
	public int mCurParkRandomIndex = 0;

	private readonly List<GameSceneSimpleAnimData[]> mParkIdleAnimSets = new List<GameSceneSimpleAnimData[]>();

	private void InitParkTables()
	{
		mParkIdleAnimSets.Add(new GameSceneSimpleAnimData[] {
			new GameSceneSimpleAnimData { TargetAnimName = "Standby", TargetAudionName = string.Empty },
			new GameSceneSimpleAnimData { TargetAnimName = "idle_look", TargetAudionName = string.Empty },
			new GameSceneSimpleAnimData { TargetAnimName = "idle_sniff", TargetAudionName = "Audio/Park_IdleSniff" },
			new GameSceneSimpleAnimData { TargetAnimName = "idle_bark", TargetAudionName = "Audio/Park_IdleBark" }
		});
		mParkIdleAnimSets.Add(new GameSceneSimpleAnimData[] {
			new GameSceneSimpleAnimData { TargetAnimName = "Seat", TargetAudionName = string.Empty },
			new GameSceneSimpleAnimData { TargetAnimName = "seat_idle_look", TargetAudionName = string.Empty },
			new GameSceneSimpleAnimData { TargetAnimName = "seat_idle_yawn", TargetAudionName = "Audio/Park_IdleYawn" }
		});
	}

	/// <summary>
	/// A new list of the current idle set (mCurParkRandomIndex) in random order; never empty.
	/// </summary>
	public List<GameSceneSimpleAnimData> ParkSceneIdleRandomAnimList()
	{
		int tSetIndex = (mCurParkRandomIndex >= 0 && mCurParkRandomIndex < mParkIdleAnimSets.Count) ? mCurParkRandomIndex : 0;
		List<GameSceneSimpleAnimData> tList = new List<GameSceneSimpleAnimData>(mParkIdleAnimSets[tSetIndex]);
		for (int i = tList.Count - 1; i > 0; i--)
		{
			int j = UnityEngine.Random.Range(0, i + 1);
			GameSceneSimpleAnimData tSwap = tList[i];
			tList[i] = tList[j];
			tList[j] = tSwap;
		}
		return tList;
	}

	#endregion


	#region Flags

	private bool mIsFirstOpenGame = true;
	private int mIsFristEnterRace = 1;

	private bool mRateusShowedValue = false;

	/// <summary>
	/// Set when the rate-us popup was shown; saved when set.
	/// </summary>
	public bool mRateusShowed
	{
		get { return mRateusShowedValue; }
		set
		{
			mRateusShowedValue = value;
			PlayerPrefs.SetInt(KEY_RATEUS_SHOWED, value ? 1 : 0);
		}
	}

	/// <summary>
	/// The rate-us popup is offered once, from the third start of the game on.
	/// </summary>
	private const int RATEUS_MIN_SESSION_NUMBER = 3;

	public bool IsFirstOpenGame
	{
		get { return mIsFirstOpenGame; }
		set
		{
			mIsFirstOpenGame = value;
			PlayerPrefs.SetInt(KEY_FIRST_OPEN_GAME, value ? 1 : 0);
		}
	}

	/// <summary>
	/// 1 until the race tutorial was done; saved by saveFristRace.
	/// </summary>
	public int IsFristEnterRace
	{
		get { return mIsFristEnterRace; }
		set { mIsFristEnterRace = value; }
	}

	public void saveFristRace()
	{
		PlayerPrefs.SetInt(KEY_FIRST_ENTER_RACE, mIsFristEnterRace);
	}

	public bool CanShowRetausPopup
	{
		get { return !mRateusShowed && mSessionNumber >= RATEUS_MIN_SESSION_NUMBER; }
	}

	#endregion


	#region Invitations

	/// <summary>
	/// Invitations do not pile up: at most one is waiting.
	/// </summary>
	private const int INVITATION_MAX_REMAINING_TIMES = 1;

	private int mInvitationRemainingTimes = 0;
	private bool mInvitationTimesReleased = false;

	public int InvitationRemainingTimes
	{
		get { return mInvitationRemainingTimes; }
	}

	/// <summary>
	/// True while an invitation is left, or always once the park product released the limit.
	/// </summary>
	public bool InvitationHasRemainingTimes
	{
		get { return mInvitationTimesReleased || mInvitationRemainingTimes > 0; }
	}

	public bool InvitationTimesLimitationIsReleased
	{
		get { return mInvitationTimesReleased; }
	}

	public void InvitationAddRemainingTimes(int pCount)
	{
		mInvitationRemainingTimes = Mathf.Clamp(mInvitationRemainingTimes + pCount, 0, INVITATION_MAX_REMAINING_TIMES);
		PlayerPrefs.SetInt(KEY_INVITATION_REMAINING_TIMES, mInvitationRemainingTimes);
	}

	public void InvitationReleaseRemainingTimesLimitation()
	{
		mInvitationTimesReleased = true;
		PlayerPrefs.SetInt(KEY_INVITATION_RELEASED, 1);
	}

	/// <summary>
	/// Whole days from the date the last invitation was given to today; 1 when none was ever given
	/// (the first day brings one), 0 when the saved date is today or later.
	/// </summary>
	public int DailyPresentIntervalDays
	{
		get
		{
			string tSaved = PlayerPrefs.GetString(KEY_DAILY_RACE_TICKET_DATE, string.Empty);
			if (string.IsNullOrEmpty(tSaved))
			{
				return 1;
			}

			DateTime tSavedDate;
			if (!DateTime.TryParseExact(tSaved, DATE_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.None, out tSavedDate))
			{
				return 1;
			}

			int tDays = (DateTime.Today - tSavedDate.Date).Days;
			return tDays > 0 ? tDays : 0;
		}
	}

	public void DailyRaceTicketSaveDate()
	{
		PlayerPrefs.SetString(KEY_DAILY_RACE_TICKET_DATE, DateTime.Today.ToString(DATE_FORMAT, CultureInfo.InvariantCulture));
	}

	#endregion


	#region Session

	private int mSessionNumber = 0;
	private int mPreviousGameDuration = 0;

	/// <summary>
	/// How many times the game was started, this start included.
	/// </summary>
	public int SessionNumber
	{
		get { return mSessionNumber; }
	}

	/// <summary>
	/// Seconds played in all starts. Read when the app closes or loses focus, so the total is saved
	/// here too.
	/// </summary>
	public int GameDuration
	{
		get
		{
			int tDuration = CurrentGameDuration;
			PlayerPrefs.SetInt(KEY_GAME_DURATION, tDuration);
			return tDuration;
		}
	}

	private int CurrentGameDuration
	{
		get { return mPreviousGameDuration + (int)Time.realtimeSinceStartup; }
	}

	#endregion


	#region Ads

	private bool mAdsIsRemoved = false;

	public bool AdsIsRemoved
	{
		get { return mAdsIsRemoved; }
	}

	public void RemoveAds()
	{
		mAdsIsRemoved = true;
		PlayerPrefs.SetInt(KEY_ADS_REMOVED, 1);
	}

	#endregion


	#region Store Products

	private List<TallenorStoreProductItemData> mStoreProductDatas = null;
	private readonly Dictionary<GameStoreProductId, TallenorStoreProductItemData> mStoreProductsById = new Dictionary<GameStoreProductId, TallenorStoreProductItemData>();

	/// <summary>
	/// One product per GameStoreProductId, in the store's order. Built on first use with the
	/// bundle ids of GamePluginManager; empty (and built again later) while there is no plugin
	/// manager, so nothing reads as obtained then.
	/// </summary>
	public List<TallenorStoreProductItemData> StoreProductDatas
	{
		get
		{
			if (mStoreProductDatas == null)
			{
				GamePluginManager tPluginManager = GamePluginManager.ShareManager;
				if (tPluginManager == null)
				{
					Debug.LogError("[GameData] No GamePluginManager: the store products have no bundle ids yet.");
					return new List<TallenorStoreProductItemData>();
				}
				mStoreProductDatas = CreateStoreProductDatas(tPluginManager);
			}
			return mStoreProductDatas;
		}
	}

	private List<TallenorStoreProductItemData> CreateStoreProductDatas(GamePluginManager pPluginManager)
	{
		mStoreProductsById.Clear();
		List<TallenorStoreProductItemData> tList = new List<TallenorStoreProductItemData>();

		// Unlock all: every scene, every consumable, the park invitations, the puppies and no ads.
		AddStoreProduct(tList, pPluginManager, GameStoreProductId.Unlock_All, new TallenorStoreProductItemContentBaseData[] {
			new GameStoreProductItemContentSceneLimitationData((GameSceneId[])PAID_SCENES.Clone()),
			new GameStoreProductItemConsumeCategoryData(),
			new GameStoreProductItemConsumeParkData(),
			new GameStoreProductItemContentInvitationLimitationData(),
			new GameStoreProductItemPuppyData(),
			new GameStoreProductItemContentRemoveAdsData()
		});
		AddStoreProduct(tList, pPluginManager, GameStoreProductId.RemoveAds, new TallenorStoreProductItemContentBaseData[] {
			new GameStoreProductItemContentRemoveAdsData()
		});
		// The park: the scene, its toys, and no more waiting for the daily invitation.
		AddStoreProduct(tList, pPluginManager, GameStoreProductId.SceneLimitation_Park, new TallenorStoreProductItemContentBaseData[] {
			new GameStoreProductItemContentSceneLimitationData(GameSceneId.Park),
			new GameStoreProductItemConsumeParkData(),
			new GameStoreProductItemContentInvitationLimitationData()
		});
		AddStoreProduct(tList, pPluginManager, GameStoreProductId.SceneLimitation_Bath, new TallenorStoreProductItemContentBaseData[] {
			new GameStoreProductItemContentSceneLimitationData(GameSceneId.Bathroom)
		});
		AddStoreProduct(tList, pPluginManager, GameStoreProductId.SceneLimitation_Clinic, new TallenorStoreProductItemContentBaseData[] {
			new GameStoreProductItemContentSceneLimitationData(GameSceneId.Clinic)
		});
		AddStoreProduct(tList, pPluginManager, GameStoreProductId.SceneLimitation_Photo, new TallenorStoreProductItemContentBaseData[] {
			new GameStoreProductItemContentSceneLimitationData(GameSceneId.Photo)
		});
		// Food and dresses: the dress-up scene and no count limit on the consumables (foods,
		// bedroom items, paint tools).
		AddStoreProduct(tList, pPluginManager, GameStoreProductId.SceneLimitation_Food_Dresses, new TallenorStoreProductItemContentBaseData[] {
			new GameStoreProductItemContentSceneLimitationData(GameSceneId.Dress),
			new GameStoreProductItemConsumeCategoryData()
		});
		AddStoreProduct(tList, pPluginManager, GameStoreProductId.Unlock_Puppies, new TallenorStoreProductItemContentBaseData[] {
			new GameStoreProductItemPuppyData()
		});

		return tList;
	}

	private void AddStoreProduct(List<TallenorStoreProductItemData> pList, GamePluginManager pPluginManager, GameStoreProductId pProductId, TallenorStoreProductItemContentBaseData[] pContents)
	{
		string tKey = pProductId.ToString().ToLowerInvariant();

		TallenorUISpriteButtonData tUiData = new TallenorUISpriteButtonData();
		tUiData.normalSprite = "store_btn_" + tKey;
		tUiData.pressedSprite = "store_btn_" + tKey + "_pressed";

		GameStoreProductItemData tProduct = new GameStoreProductItemData(
			string.Empty,
			pPluginManager.StoreProductBundleIdentifier(pProductId),
			"txt_store_product_" + tKey,
			tUiData,
			"Store/store_preview_" + tKey,
			pContents,
			string.Empty);

		pList.Add(tProduct);
		mStoreProductsById[pProductId] = tProduct;
	}

	private TallenorStoreProductItemData FindStoreProduct(string pBundleId)
	{
		if (string.IsNullOrEmpty(pBundleId))
		{
			return null;
		}
		foreach (TallenorStoreProductItemData tProduct in StoreProductDatas)
		{
			if (tProduct.BundleId == pBundleId)
			{
				return tProduct;
			}
		}
		return null;
	}

	public bool IsTargetProductContentsObtained(GameStoreProductId pProductId)
	{
		if (StoreProductDatas.Count == 0)
		{
			return false;
		}
		TallenorStoreProductItemData tProduct;
		return mStoreProductsById.TryGetValue(pProductId, out tProduct) && tProduct.IsContentsObtained;
	}

	/// <summary>
	/// Whether every product's contents are obtained.
	/// </summary>
	public bool IsAllContentsObtained()
	{
		List<TallenorStoreProductItemData> tProducts = StoreProductDatas;
		if (tProducts.Count == 0)
		{
			return false;
		}
		foreach (TallenorStoreProductItemData tProduct in tProducts)
		{
			if (!tProduct.IsContentsObtained)
			{
				return false;
			}
		}
		return true;
	}

	/// <summary>
	/// Obtains a product's contents without the store: used by the debug "god mode" button only.
	/// </summary>
	public void PurchaseStoreProduct(string pBundleId)
	{
		TallenorStoreProductItemData tProduct = FindStoreProduct(pBundleId);
		if (tProduct == null)
		{
			Debug.LogWarning("[GameData] PurchaseStoreProduct: no product " + pBundleId);
			return;
		}
		Debug.LogWarning("[GameData] PurchaseStoreProduct (debug): " + pBundleId);
		tProduct.ObtainContents(true);
	}

	#endregion


	#region Record

	private void LoadRecord()
	{
		foreach (GameSceneId tSceneId in PAID_SCENES)
		{
			if (PlayerPrefs.GetInt(KEY_SCENE_RELEASED + tSceneId.ToString(), 0) == 1)
			{
				mReleasedScenes.Add(tSceneId);
			}
		}

		mAdsIsRemoved = PlayerPrefs.GetInt(KEY_ADS_REMOVED, 0) == 1;
		mAllPuppiesUnlocked = PlayerPrefs.GetInt(KEY_PUPPIES_UNLOCKED, 0) == 1;
		mCurSelectPuppy = (GamePuppyId)PlayerPrefs.GetInt(KEY_CUR_SELECT_PUPPY, (int)GamePuppyId.PuppyId_Puppy1);
		if (!Enum.IsDefined(typeof(GamePuppyId), mCurSelectPuppy))
		{
			mCurSelectPuppy = GamePuppyId.PuppyId_Puppy1;
		}
		mSelectedFaceType = (GameSelectFaceType)PlayerPrefs.GetInt(KEY_SELECTED_FACE_TYPE, 0);

		foreach (GameConsumeCategory tCategory in Enum.GetValues(typeof(GameConsumeCategory)))
		{
			int tDefault;
			if (!DEFAULT_CONSUME_COUNTS.TryGetValue(tCategory, out tDefault))
			{
				tDefault = 0;
			}
			mConsumeRemainingCounts[tCategory] = Math.Max(0, PlayerPrefs.GetInt(KEY_CONSUME_COUNT + tCategory.ToString(), tDefault));
			if (PlayerPrefs.GetInt(KEY_CONSUME_TEMP_RELEASED + tCategory.ToString(), 0) == 1)
			{
				mConsumeTempReleased.Add(tCategory);
			}
		}
		mConsumeAllCountsReleased = PlayerPrefs.GetInt(KEY_CONSUME_ALL_RELEASED, 0) == 1;
		mConsumeParkToyReleased = PlayerPrefs.GetInt(KEY_CONSUME_PARK_TOY_RELEASED, 0) == 1;

		string tRvItems = PlayerPrefs.GetString(KEY_RV_REWARD_ITEMS, string.Empty);
		foreach (string tItem in tRvItems.Split(RV_ITEM_SEPARATOR))
		{
			if (!string.IsNullOrEmpty(tItem))
			{
				mRvRewardItems.Add(tItem);
			}
		}

		mFeedStarCountValue = Mathf.Clamp(PlayerPrefs.GetInt(KEY_FEED_STAR_COUNT, 0), 0, 100);
		mGiftCount = Math.Max(0, PlayerPrefs.GetInt(KEY_GIFT_COUNT, 0));
		mIsFirstOpenGame = PlayerPrefs.GetInt(KEY_FIRST_OPEN_GAME, 1) == 1;
		mIsFristEnterRace = PlayerPrefs.GetInt(KEY_FIRST_ENTER_RACE, 1);
		mRateusShowedValue = PlayerPrefs.GetInt(KEY_RATEUS_SHOWED, 0) == 1;

		mInvitationRemainingTimes = Mathf.Clamp(PlayerPrefs.GetInt(KEY_INVITATION_REMAINING_TIMES, 0), 0, INVITATION_MAX_REMAINING_TIMES);
		mInvitationTimesReleased = PlayerPrefs.GetInt(KEY_INVITATION_RELEASED, 0) == 1;

		mSessionNumber = Math.Max(0, PlayerPrefs.GetInt(KEY_SESSION_NUMBER, 0));
		mPreviousGameDuration = Math.Max(0, PlayerPrefs.GetInt(KEY_GAME_DURATION, 0));
	}

	/// <summary>
	/// Writes the whole record.
	/// </summary>
	public void SaveRecord()
	{
		foreach (GameSceneId tSceneId in PAID_SCENES)
		{
			PlayerPrefs.SetInt(KEY_SCENE_RELEASED + tSceneId.ToString(), mReleasedScenes.Contains(tSceneId) ? 1 : 0);
		}

		PlayerPrefs.SetInt(KEY_ADS_REMOVED, mAdsIsRemoved ? 1 : 0);
		PlayerPrefs.SetInt(KEY_PUPPIES_UNLOCKED, mAllPuppiesUnlocked ? 1 : 0);
		PlayerPrefs.SetInt(KEY_CUR_SELECT_PUPPY, (int)mCurSelectPuppy);
		PlayerPrefs.SetInt(KEY_SELECTED_FACE_TYPE, (int)mSelectedFaceType);

		foreach (GameConsumeCategory tCategory in Enum.GetValues(typeof(GameConsumeCategory)))
		{
			PlayerPrefs.SetInt(KEY_CONSUME_COUNT + tCategory.ToString(), GetConsumeRemainingCount(tCategory));
			PlayerPrefs.SetInt(KEY_CONSUME_TEMP_RELEASED + tCategory.ToString(), mConsumeTempReleased.Contains(tCategory) ? 1 : 0);
		}
		PlayerPrefs.SetInt(KEY_CONSUME_ALL_RELEASED, mConsumeAllCountsReleased ? 1 : 0);
		PlayerPrefs.SetInt(KEY_CONSUME_PARK_TOY_RELEASED, mConsumeParkToyReleased ? 1 : 0);
		SaveRvRewardItems();

		PlayerPrefs.SetInt(KEY_FEED_STAR_COUNT, mFeedStarCountValue);
		PlayerPrefs.SetInt(KEY_GIFT_COUNT, mGiftCount);
		PlayerPrefs.SetInt(KEY_FIRST_OPEN_GAME, mIsFirstOpenGame ? 1 : 0);
		PlayerPrefs.SetInt(KEY_FIRST_ENTER_RACE, mIsFristEnterRace);
		PlayerPrefs.SetInt(KEY_RATEUS_SHOWED, mRateusShowedValue ? 1 : 0);

		PlayerPrefs.SetInt(KEY_INVITATION_REMAINING_TIMES, mInvitationRemainingTimes);
		PlayerPrefs.SetInt(KEY_INVITATION_RELEASED, mInvitationTimesReleased ? 1 : 0);

		PlayerPrefs.SetInt(KEY_SESSION_NUMBER, mSessionNumber);
		PlayerPrefs.SetInt(KEY_GAME_DURATION, CurrentGameDuration);

		PlayerPrefs.Save();
	}

	#endregion
}
