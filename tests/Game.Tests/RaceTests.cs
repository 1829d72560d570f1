/*
 * Drives the race scene. Each test first hands RaceObjects.Register a callback that lays out the
 * track, then enters the race through EnterRace or the map button. It steers with swipes built
 * from drag events while Run and RunUntil move time on. PuppyRoot carries the run itself: x is the
 * lane (0 or ±0.75), y the height on a bridge and z the distance. The character transform below it
 * shows bounces and jumps. Results are read from the place sprite, the finish popup, the saved
 * game data and the analytics log, and each test ends with AssertNoErrors.
 */
using System.Collections.Generic;
using UnityEngine;
using TabTale.Plugins.PSDK;
using Xunit;

public class RaceTests : GameTest
{
	#region Helpers

	static GameRaceSceneManager Race {
		// A cast of the current scene manager, usable only once the race scene is current, as
		// after EnterRace.
		get { return (GameRaceSceneManager)Main.mCurrSceneManager; }
	}

	static Transform PuppyRoot {
		get { return Main.SceneCharacterRootTrans; }
	}

	static GameObject Find (string pName)
	{
		return GameObject.Find (pName);
	}

	static string Order {
		// The place sprite, puppy_race_number_1 to _3; the sprite object is looked up again on
		// each read.
		get { return Find ("UI - Sprite - Puppy - Order").GetComponent<UISprite> ().spriteName; }
	}

	/// <summary>From a started game with a full feed bar (as the kitchen leaves it) into the race, until it plays.</summary>
	void EnterRace (bool pFirstRace = false)
	{
		StartGame ();
		// At 100 feed stars the map opens the race, while 99 sends the player to the kitchen; the
		// race leaves the count at 0 whether it is finished or quit.
		GameData.SharedData.mFeedStarCount = 100;
		// Setting this to 1 turns on the first-race tutorial tips, which hold the run until their
		// swipes.
		GameData.SharedData.IsFristEnterRace = pFirstRace ? 1 : 0;
		EnterFromMap (GameSceneId.Race);
		Assert.True (RunUntil (() => Find ("UI - Sprite - Puppy - Order") != null), "the race plays");
	}

	static void Swipe (float pX, float pY)
	{
		// Every swipe runs from (500, 300) by (pX, pY), with the delta given only on the Updated
		// phase; Swipe (-100, 20) changes to the left lane, and Swipe (10, 100) jumps.
		Vector2 tStart = new Vector2 (500f, 300f), tEnd = tStart + new Vector2 (pX, pY);
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Started, tStart, tStart, Vector2.zero);
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Updated, tStart, tEnd, tEnd - tStart);
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Ended, tStart, tEnd, Vector2.zero);
	}

	static void Bones (int pCount, float pZ)
	{
		// Stacks pCount bones at one distance; 60 bones at z 3 make the bone label read 60.
		for (int i = 0; i < pCount; i++)
			RaceObjects.Obstacle (GameRaceObstacleId.Obstacle_Bone, pZ);
	}

	#endregion

	[Fact]
	public void TheRaceCountsDownRunsAgainstTwoAIPuppiesAndOkAtTheFinishGivesTheGifts ()
	{
		RaceObjects.Register (() => {
			Bones (60, 3f);
			RaceObjects.Obstacle (GameRaceObstacleId.Obstacle_Finished, 12f, 0f, 3f);
		});
		EnterRace ();
		List<string> tCount = new List<string> ();
		// Records each distinct countdown sprite in order until four have been seen and the
		// countdown object is gone.
		RunUntil (() => {
			GameUIRaceReadyGO tReady = Object.FindObjectOfType<GameUIRaceReadyGO> ();
			if (tReady != null && !tCount.Contains (tReady.mNumberSprObj.spriteName))
				tCount.Add (tReady.mNumberSprObj.spriteName);
			return tCount.Count == 4 && tReady == null;
		});
		Assert.Equal (new string[] { "puppy_race_time_3", "puppy_race_time_2", "puppy_race_time_1", "puppy_race_time_go" }, tCount);
		GameAIPlayerController[] tAIs = Object.FindObjectsOfType<GameAIPlayerController> ();
		Assert.Equal (2, tAIs.Length);
		Assert.All (tAIs, a => Assert.True (a.transform.localPosition.z > 1f, "the AI puppies run"));
		Assert.Equal ("60", GameObject.FindWithTag ("Race_Play_BoneNum").GetComponent<UILabel> ().text);

		Assert.True (RunUntil (() => Find ("Popup - Obj - RaceFinish") != null, 15f), "the finish popup shows");
		Assert.Equal ("puppy_race_number_1", Order);
		GameUIRaceFinishePopup tPopup = Find ("Popup - Obj - RaceFinish").GetComponent<GameUIRaceFinishePopup> ();
		// Winning with 60 bones pays 2 gifts, shown with the win title, the fireworks and the
		// congratulation.
		Assert.Equal (2, tPopup.mGifeNum);
		Assert.True (tPopup.winTitleObj.activeSelf);
		Assert.NotNull (Find ("Anchor (Center)").transform.Find ("Race Firework(Clone)"));
		Assert.NotNull (Find ("Anchor (Top)").transform.Find ("Race Congratulation(Clone)"));

		Tap (GameButtonId.Race_Finish_OK);
		RunUntilSceneReady (GameSceneId.Map);
		// OK credits both gifts, spends the feed stars and records that the race was entered.
		Assert.Equal (2, GameData.SharedData.GiftCount);
		Assert.Equal (0, GameData.SharedData.mFeedStarCount);
		Assert.True (Main.IsEnterRace);
		Assert.True (Logged ("[Analytics] Scene_Entry {From_Map_Click: Race_unlocked"));
		AssertNoErrors ();
	}

	[Fact]
	public void LeftAndRightSwipesChangeLaneAndAnUpSwipeJumpsAHurdle ()
	{
		RaceObjects.Register (() => RaceObjects.Obstacle (GameRaceObstacleId.Obstacle_Hurdles, 20f, 0.75f));
		EnterRace ();
		RunUntil (() => PuppyRoot.localPosition.z > 4f);

		// Left, left, right, right from the middle: the second left stays at -0.75 because there
		// is no further lane, so the puppy ends at 0.75, the hurdle's lane.
		foreach (float tSwipe in new float[] { -1f, -1f, 1f, 1f }) {
			Swipe (tSwipe * 100f, 20f);
			Run (0.5f);
		}
		Run (0.5f);
		Assert.InRange (PuppyRoot.localPosition.x, 0.7f, 0.75f);
		Assert.True (RunUntil (() => PuppyRoot.localPosition.z > 18.5f));
		// Jumping after z 18.5 clears the hurdle at z 20; z then passes 21 with mRealSpeed above
		// 4, so the hurdle cost no speed.
		Swipe (10f, 100f);
		Run (0.2f);
		Assert.True (Main.SceneCharacterTrans.localPosition.y > 0.4f, "the puppy jumps");
		Run (1f);
		Assert.True (PuppyRoot.localPosition.z > 21f && Race.mRealSpeed > 4f, "over the hurdle at full speed");
		AssertNoErrors ();
	}

	[Fact]
	public void PauseByButtonBackKeyOrReturnToTheAppResumeAfterACountdownOrQuitToTheMap ()
	{
		RaceObjects.Register (() => {});
		EnterRace ();
		Run (1f);

		Tap (GameButtonId.Race_Pause);
		Run (1f);
		// z is read one second after the pause and checked a second later; equal values show the
		// run is frozen at timeScale 0.
		float tZ = PuppyRoot.localPosition.z;
		Run (1f);
		Assert.NotNull (Find ("Race Pause Popup(Clone)"));
		Assert.Equal (0f, Time.timeScale);
		Assert.True (Main.MainScreenMask.ColliderEnabled);
		Assert.Null (Object.FindObjectOfType<GameUIRaceReadyGO> ());
		Assert.Equal (tZ, PuppyRoot.localPosition.z);

		// Continue closes the popup and starts a countdown, and timeScale returns to 1 only when
		// the countdown ends.
		Tap (GameButtonId.Race_Pause_Continue);
		Run (1f);
		Assert.Null (Find ("Race Pause Popup(Clone)"));
		Assert.NotNull (Object.FindObjectOfType<GameUIRaceReadyGO> ());
		Assert.False (Main.MainScreenMask.ColliderEnabled);
		Assert.True (RunUntil (() => Time.timeScale == 1f), "the countdown ends the pause");
		Assert.Null (Object.FindObjectOfType<GameUIRaceReadyGO> ());
		Run (0.5f);
		Assert.True (PuppyRoot.localPosition.z > tZ + 1f, "the race runs on");

		// The first Escape pauses and the second resumes.
		EngineHost.PressKey (KeyCode.Escape);
		Run (1f);
		Assert.NotNull (Find ("Race Pause Popup(Clone)"));
		EngineHost.PressKey (KeyCode.Escape);
		Assert.True (RunUntil (() => Time.timeScale == 1f), "back resumes");

		// Losing and regaining focus pauses as well; the map button then restores timeScale to 1
		// and spends the feed stars.
		EngineHost.SetApplicationFocus (false);
		EngineHost.SetApplicationFocus (true);
		Run (1f);
		Assert.NotNull (Find ("Race Pause Popup(Clone)"));
		Assert.Equal (0f, Time.timeScale);
		Tap (GameButtonId.Race_Pause_Map);
		RunUntilSceneReady (GameSceneId.Map);
		Assert.Equal (1f, Time.timeScale);
		Assert.Equal (0, GameData.SharedData.mFeedStarCount);
		AssertNoErrors ();
	}

	[Fact]
	public void BelowAHundredFeedStarsTheRaceButtonSendsToTheKitchenThroughTheTip ()
	{
		RaceObjects.Register (() => {});
		SceneObjects.RegisterTipDialog ();
		SceneObjects.RegisterKitchen ();
		StartGame ();
		// One star short of the 100 the race needs.
		GameData.SharedData.mFeedStarCount = 99;

		Tap (GameButtonId.Map_Race);
		Run (2f);
		Assert.Equal (GameSceneId.Map, Main.CurSceneId);
		Assert.True (Main.IsTipShow);
		Assert.Equal ("txt_tip_goFeed", Main.Controller.targetTipLabel.text);
		Assert.True (Logged ("[Analytics] Popup_RaceClick_to_Feeding {Clicks: Popup_Opened}"));
		UICamera.Tap (Main.Controller.buttonOkObj);
		RunUntilSceneReady (GameSceneId.Feed);
		Assert.True (Logged ("[Analytics] Popup_RaceClick_to_Feeding {Clicks: Go}"));
		AssertNoErrors ();
	}

	[Fact]
	public void TheFinishScreenReplaysAfterAVideoReadySinceItOpenedIsWatchedAndGoesToPainting ()
	{
		RaceObjects.Register (() => RaceObjects.Obstacle (GameRaceObstacleId.Obstacle_Finished, 3f, 0f, 3f));
		EnterRace ();
		Assert.True (RunUntil (() => Find ("Popup - Obj - RaceFinish") != null));
		// The replay's video flag shows only while an ad is ready, and the open popup picks up an
		// ad made ready after it opened.
		GameObject tVideoFlag = Find ("Popup - Obj - RaceFinish").GetComponent<GameUIRaceFinishePopup> ().resetVideoFlagObj;
		Assert.False (tVideoFlag.activeSelf);
		Tap (GameButtonId.Race_Finish_Reset);
		Run (1f);
		Assert.True (Logged ("[Analytics] Video_Item_Not_Available_Clicked {Race: Race_Reset}"));
		Assert.NotNull (Find ("Popup - Obj - RaceFinish"));
		PSDKMgr.Instance.GetRewardedAdsService ().MakeAdReadyForTest ();
		Assert.True (tVideoFlag.activeSelf, "the replay offers the video");
		Tap (GameButtonId.Race_Finish_Reset);
		Assert.True (RunUntil (() => Main.PreSceneID == GameSceneId.Race), "the race starts again");
		RunUntilSceneReady (GameSceneId.Race);
		Assert.True (Logged ("[Analytics] Video_Item_Available_Clicked {Race: Race_Reset}"));

		Assert.True (RunUntil (() => Find ("Popup - Obj - RaceFinish") != null));
		// The painting button records the race as the scene painting was opened from.
		Tap (GameButtonId.Map_PaintGame);
		RunUntilSceneReady (GameSceneId.PaintGame);
		Assert.True (Logged ("[Analytics] Race_Click_Painting {Click: Click}"));
		Assert.Equal (GameSceneId.Race, GameData.SharedData.targetSceneIdToPainting);
		AssertNoErrors ();
	}

	[Fact]
	public void TheFirstRaceStopsAtEachTutorialTipUntilItsGestureAndThenSavesThatItIsDone ()
	{
		RaceObjects.Register (() => {
			for (int i = 0; i < 4; i++)
				RaceObjects.Obstacle (GameRaceObstacleId.Obstacle_Tutorial_01 + i, 8f + 4f * i, 0f, 3f);
		});
		EnterRace (true);
		RunUntil (() => PuppyRoot.localPosition.z > 4f);
		Swipe (-100f, 0f);
		Run (0.5f);
		// Before the first tip a left swipe is ignored, so the lane stays 0.
		Assert.Equal (0f, PuppyRoot.localPosition.x);

		string[] tTips = { "LeftTip - Obj", "RightTip - Obj", "TopTip - Obj" };
		Vector2[] tSwipes = { new Vector2 (-100f, 0f), new Vector2 (100f, 0f), new Vector2 (0f, 100f) };
		for (int i = 0; i < 3; i++) {
			// RunUntil runs inside this iteration, so the lambda's shared loop variable i still
			// names this tip.
			Assert.True (RunUntil (() => Find (tTips [i]) != null), tTips [i]);
			float tZ = PuppyRoot.localPosition.z;
			// The wrong gesture is the next tip's own: right at the left tip, up at the right tip
			// and left at the top tip.
			Swipe (tSwipes [(i + 1) % 3].x, tSwipes [(i + 1) % 3].y);
			Run (1f);
			Assert.True (Find (tTips [i]) != null && PuppyRoot.localPosition.z == tZ, "held at " + tTips [i] + " until its own swipe");
			Swipe (tSwipes [i].x, tSwipes [i].y);
			Run (0.1f);
			Assert.Null (Find (tTips [i]));
			Assert.True (PuppyRoot.localPosition.z > tZ);
		}
		Assert.True (Main.SceneCharacterTrans.localPosition.y > 0.3f, "the up swipe jumps");
		Assert.True (RunUntil (() => Find ("BottomTip - Obj") != null));
		// A finger down dismisses the last tip and saves the tutorial as done; the default of 1
		// makes an unsaved key fail the check.
		FingerGestures.RaiseFingerDown (new Vector2 (500f, 300f));
		Assert.Null (Find ("BottomTip - Obj"));
		Assert.Equal (0, PlayerPrefs.GetInt ("GameData_FirstEnterRace", 1));
		Run (1f);
		Swipe (100f, 0f);
		Run (1f);
		Assert.InRange (PuppyRoot.localPosition.x, 0.7f, 0.75f);
		AssertNoErrors ();
	}

	[Fact]
	public void ThePlaceFollowsTheDistanceAndAPuppyBehindGetsAGiftPerFiftyBones ()
	{
		RaceObjects.Register (() => {
			Bones (60, 3f);
			RaceObjects.Obstacle (GameRaceObstacleId.Obstacle_Tutorial_01, 25f, 0f, 3f);
			RaceObjects.Obstacle (GameRaceObstacleId.Obstacle_Finished, 29f, 0f, 3f);
		});
		// Seed 1 fixes the race's random draws, so the overtaking happens the same way each run.
		Random.InitState (1);
		EnterRace (true);
		Assert.True (RunUntil (() => Find ("LeftTip - Obj") != null));
		Assert.Equal ("puppy_race_number_1", Order);
		// While the puppy waits at the tip, the AI puppies pass it one at a time, from first place
		// to third; the left swipe then lets it run on.
		Assert.True (RunUntil (() => Order == "puppy_race_number_2"));
		Assert.Single (Object.FindObjectsOfType<GameAIPlayerController> (), a => a.transform.localPosition.z > PuppyRoot.localPosition.z);
		Assert.True (RunUntil (() => Order == "puppy_race_number_3"));
		Run (2f);
		Swipe (-100f, 0f);

		Assert.True (RunUntil (() => Find ("Popup - Obj - RaceFinish") != null));
		GameUIRaceFinishePopup tPopup = Find ("Popup - Obj - RaceFinish").GetComponent<GameUIRaceFinishePopup> ();
		Assert.Equal ("puppy_race_number_3", Order);
		// Third place with 60 bones pays 1 gift, with the lose title and nothing spawned under the
		// center anchor.
		Assert.Equal (1, tPopup.mGifeNum);
		Assert.True (tPopup.loseTitleObj.activeSelf && !tPopup.winTitleObj.activeSelf);
		Assert.Equal (0, Find ("Anchor (Center)").transform.childCount);
		// Escape leaves the finish popup open; only its close button leads to the map.
		EngineHost.PressKey (KeyCode.Escape);
		Run (1f);
		Assert.NotNull (Find ("Popup - Obj - RaceFinish"));
		Tap (GameButtonId.Race_Finish_Close);
		RunUntilSceneReady (GameSceneId.Map);
		Assert.Equal (1, GameData.SharedData.GiftCount);
		AssertNoErrors ();
	}

	[Fact]
	public void ALowBridgeBesideTakesALaneChangeOnlyFromAJumpAHighOneNever ()
	{
		RaceObjects.Register (() => {
			// By the positions checked below, these are low 0.25 bridges on both side lanes from z
			// 3 to 60 and a 0.6 high one on the left from z 62.
			RaceObjects.Bridge ("race_bridge_002", -0.75f, 3f, 57f, 0.25f);
			RaceObjects.Bridge ("race_bridge_002", 0.75f, 3f, 57f, 0.25f);
			RaceObjects.Bridge ("race_bridge_001", -0.75f, 62f, 40f, 0.6f);
		});
		EnterRace ();
		RunUntil (() => PuppyRoot.localPosition.z > 5f);
		foreach (float tSide in new float[] { -1f, 1f }) {
			// A plain side swipe meets the low bridge: the character bounces and the root stays in
			// lane 0.
			Swipe (tSide * 100f, 0f);
			Run (0.1f);
			Assert.True (Mathf.Abs (Main.SceneCharacterTrans.localPosition.x) > 0.1f, "the puppy bounces");
			Run (0.5f);
			Assert.Equal (0f, PuppyRoot.localPosition.x, 2);
			// Swiping sideways 0.15 s into a jump lands the root on the low bridge at its lane and
			// y 0.26, and a swipe back returns it to 0.
			Swipe (0f, 100f);
			Run (0.15f);
			Swipe (tSide * 100f, 0f);
			Run (1.5f);
			Assert.Equal (tSide * 0.75f, PuppyRoot.localPosition.x, 2);
			Assert.Equal (0.26f, PuppyRoot.localPosition.y, 2);
			Swipe (-tSide * 100f, 0f);
			Run (1f);
			Assert.Equal (0f, PuppyRoot.localPosition.x, 2);
			Assert.Equal (0f, PuppyRoot.localPosition.y, 2);
		}
		Assert.True (RunUntil (() => PuppyRoot.localPosition.z > 64f));
		// Past z 64 the high bridge takes no lane change, even from a jump.
		Swipe (0f, 100f);
		Run (0.15f);
		Swipe (-100f, 0f);
		Run (1f);
		Assert.Equal (0f, PuppyRoot.localPosition.x, 2);
		AssertNoErrors ();
	}
}
