/*
 * Drives the kitchen through the simulated engine. Each test starts a game and enters the kitchen
 * from the map. It then acts with taps, drags, gestures and the Back key, moves time on with Run
 * or RunUntil, and checks scene objects, stored game data, the log and the analytics lines.
 * DragOntoBowl is the shared way to feed, and Portions reads what a food has left. Stars reads the
 * star buttons that exist at that moment. Tests that need the mini store or a stored gift set it
 * up before entering, and most end with AssertNoErrors.
 */
using System;
using System.Linq;
using UnityEngine;
using TabTale.Plugins.PSDK;
using Xunit;

/// <summary>The kitchen (GameFeedSceneManager) and, tested in it, what the rooms share (GameStatusSceneManagerBase).</summary>
public class KitchenTests : GameTest
{
	#region Helpers

	/// <summary>
	/// Registers the kitchen's objects, starts the game and enters the feed scene from the map, in
	/// that order. A test that registers more objects does so before calling this.
	/// </summary>
	void EnterKitchen ()
	{
		KitchenObjects.Register ();
		StartGame ();
		EnterFromMap (GameSceneId.Feed);
	}

	/// <summary>
	/// Portions are counted per category, so the food id is first mapped to its category. The
	/// shared game data then returns the remaining consume count, the figure the food's number
	/// label is later checked against.
	/// </summary>
	static int Portions (GameItemId pId)
	{
		return GameData.SharedData.GetConsumeRemainingCount (KitchenObjects.Category (pId));
	}

	/// <summary>Presses the food, drags it over the table and onto the bowl, and lets go.</summary>
	static void DragOntoBowl (GameItemId pId)
	{
		GameUIDragDropItem tFood = Item (pId);
		Vector2 tStart = OnScreen (tFood.transform);
		// The bowl is a world position, so it is projected through the scene camera to get the
		// screen point where the drag ends.
		Vector2 tBowl = Main.SceneMainCamera.WorldToScreenPoint (KitchenObjects.BowlPosition);
		UICamera.Press (tFood.gameObject, tStart);
		// The halfway point makes the drag pass over the table before it reaches the bowl. For
		// example, a start of (100, 50) and a bowl at (500, 300) give (300, 175).
		UICamera.Drag ((tStart + tBowl) / 2f);
		UICamera.Drag (tBowl);
		UICamera.Release (null);
	}

	static GameUIStatusValueButton[] Stars {
		// Found afresh on each read, so the length drops as stars are collected and the array is
		// empty once every star has gone.
		get { return UnityEngine.Object.FindObjectsOfType<GameUIStatusValueButton> (); }
	}

	#endregion

	#region Shared room jobs

	[Fact]
	public void AStarIsCollectedByATapAndTheOthersByWaiting ()
	{
		EnterKitchen ();
		DragOntoBowl (GameItemId.Feed_DogFood);
		Run (2.5f);
		GameUIStatusValueButton tStar = Stars [0];
		int tValue = tStar.mStatusValue;
		// The dog food's 20 stars are split over several star buttons, so at least three must
		// exist and the first one carries only part of the 20.
		Assert.True (Stars.Length >= 3, "a dog food's 20 stars come in 3 to 5");
		UICamera.Tap (tStar.mStatusValueSpr);
		Run (0.7f);

		// 0.7 seconds after the tap only the tapped star has reached the bar, so the label shows
		// just its value over 100.
		Assert.Equal (tValue + "/100", StarLabel);
		// The untapped stars arrive with no tap within 9 seconds. The label then shows the full
		// 20, and the slider reads 20 / 100 = 0.2.
		Run (9f);
		Assert.Empty (Stars);
		Assert.Equal ("20/100", StarLabel);
		Assert.Equal (0.2f, GameObject.FindWithTag ("Scene_StatusObj").GetComponent<UISlider> ().value, 3);
		Assert.Equal (-320f, GameObject.FindWithTag ("Scene_StatusFG").transform.localPosition.x, 3);
		AssertNoErrors ();
	}

	[Fact]
	public void FeedingFillsTheBarTo100AndThenOffersTheRace ()
	{
		EnterKitchen ();
		// Five foods are fed 2.5 seconds apart, which brings the bar to 100. The tip dialog may
		// take up to 15 seconds more to open.
		foreach (GameItemId tId in KitchenObjects.Foods.Take (5)) {
			DragOntoBowl (tId);
			Run (2.5f);
		}
		Assert.True (RunUntil (() => Main.IsTipShow, 15f), "the tip dialog opened");

		Assert.Equal ("100/100", StarLabel);
		Assert.True (GameObject.Find ("LightEffect").transform.Find ("Light").gameObject.activeSelf, "the full bar lit its lights");
		Assert.NotNull (GameObject.Find ("Fire Work(Clone)"));
		Assert.True (Logged ("[Analytics] Popup_FeedingEnd_to_Race {Clicks: Popup_Opened}"));
		AssertNoErrors ();
		// Tapping OK logs the Go click, enters the race and leaves 100 stored as the feed star
		// count.
		UICamera.Tap (Main.Controller.buttonOkObj);
		Assert.True (RunUntil (() => Main.CurSceneId == GameSceneId.Race), "the race is entered");
		Assert.True (Logged ("[Analytics] Popup_FeedingEnd_to_Race {Clicks: Go}"));
		Assert.Equal (100, GameData.SharedData.mFeedStarCount);
	}

	[Fact]
	public void TheMapButtonLeavesTheKitchenAndItsOwnTabStays ()
	{
		EnterKitchen ();
		// The scene manager is held across the switch. Unity compares a destroyed object equal to
		// null, and the later check relies on that to see the kitchen was destroyed.
		GameSceneManagerBase tKitchen = Main.mCurrSceneManager;
		Tap (GameButtonId.Common_Scene_Feed);
		Run (0.5f);
		Assert.True (tKitchen.IsPlaying, "the kitchen's own tab does nothing");

		Tap (GameButtonId.Common_Map);
		RunUntilSceneReady (GameSceneId.Map);
		Assert.True (tKitchen == null, "the kitchen was cleaned up");
		Assert.Equal ("Empty", Application.loadedLevelName);
		AssertNoErrors ();
	}

	[Theory]
	[InlineData (GameButtonId.Common_Scene_Bedroom, GameSceneId.Bedroom, true)]
	[InlineData (GameButtonId.Common_Scene_Bathroom, GameSceneId.Bathroom, false)]
	public void ARoomTabSwitchesRoomsAndCountsTheChoiceOnlyForAnOpenRoom (GameButtonId pTab, GameSceneId pRoom, bool pOpen)
	{
		EnterKitchen ();
		// Runs once for an open room and once for a locked one. Both tabs take the selection from
		// the kitchen tab and both rooms are entered, but only the open bedroom logs a
		// Home_Selected line.
		GameUISlectSceneButton tTab = Button (pTab).GetComponent<GameUISlectSceneButton> ();
		Tap (pTab);

		Assert.True (tTab.Select && !Button (GameButtonId.Common_Scene_Feed).GetComponent<GameUISlectSceneButton> ().Select);
		Assert.Equal (pOpen, Logged ("[Analytics] Home_Selected_" + (pOpen ? "Bedroom" : "Bath")));
		AssertNoErrors ();
		Assert.True (RunUntil (() => Main.CurSceneId == pRoom), "the room is entered");
	}

	[Fact]
	public void TheHomePopupClosesOnTheCurrentRoomAndLeadsToAnother ()
	{
		EnterKitchen ();
		GameSceneManagerBase tKitchen = Main.mCurrSceneManager;
		Tap (GameButtonId.Map_Home);
		Run (1f);
		// The home popup is a clone under the screen root, looked up by its instance name.
		Transform tPopup = Main.ScreenRootTrans.Find ("Popup - Obj - SelectScene(Clone)");
		Assert.True (Logged ("[Analytics] Clicks_on_Home_Button_within_a_Scene {Scene: Kitchen}"));
		Assert.True (tPopup.Find ("bathroom_lock").gameObject.activeSelf, "the locked bathroom shows its lock");
		Assert.False (tPopup.Find ("Map_Feed/NewFlag").gameObject.activeSelf, "the kitchen is no longer new");

		// Choosing the room that is already open only closes the popup. The destroyed popup then
		// compares equal to null, and the kitchen keeps playing.
		Tap (GameButtonId.Map_Feed);
		Run (1.2f);
		Assert.True (tPopup == null && tKitchen.IsPlaying, "the popup closed and the kitchen goes on");
		Tap (GameButtonId.Map_Home);
		Run (1f);
		AssertNoErrors ();
		Tap (GameButtonId.Map_Bedroom);
		Assert.True (RunUntil (() => Main.CurSceneId == GameSceneId.Bedroom), "the bedroom is entered");
	}

	[Fact]
	public void AfterEightIdleSecondsABubbleSuggestsAFoodAndATapShakesIt ()
	{
		EnterKitchen ();
		GameUIDragDropItem tFood = TapTheIdleHint ();

		// Suggesting any of these four foods pages the food bar up to a y of 768. Any other
		// suggested food leaves the bar at 0.
		bool tUpperPage = Array.IndexOf (new GameItemId[] { GameItemId.Feed_DogFood, GameItemId.Feed_Cake, GameItemId.Feed_Popsicle, GameItemId.Feed_IceCream }, tFood.mItemId) >= 0;
		Assert.Equal (tUpperPage ? 768f : 0f, GameObject.Find ("UI - Obj - Foods").transform.localPosition.y, 1);
		AssertNoErrors ();
	}

	#endregion

	#region Kitchen jobs

	[Fact]
	public void EachFoodDraggedOntoTheBowlIsEatenAndUsesOnePortion ()
	{
		EnterKitchen ();
		// Goes through every food in order. A food with no portion first gets one through a
		// rewarded video, so each pass eats exactly once.
		foreach (GameItemId tId in KitchenObjects.Foods) {
			GameFeedButtonData tData = Item (tId).GetComponent<GameFeedButtonData> ();
			if (Portions (tId) == 0) {
				Assert.True (tData.isLock, tId + " has no portion and is locked");
				// Making an ad ready turns the locked food into one that offers a free video.
				// Dragging it then grants a single portion instead of feeding.
				PSDKMgr.Instance.GetRewardedAdsService ().MakeAdReadyForTest ();
				Assert.True (tData.isGetFreeState, tId + " offers a video");
				DragOntoBowl (tId);
				Assert.Equal (1, Portions (tId));
			}
			int tLeft = Portions (tId);
			DragOntoBowl (tId);
			// The prop shown while eating is named after the id without its prefix, so Feed_Milk
			// gives "Milk Container(Clone)". It must exist right after the drop and be gone 2.5
			// seconds later.
			string tProp = tId.ToString ().Substring ("Feed_".Length) + " Container(Clone)";
			Assert.NotNull (GameObject.Find (tProp));
			Run (2.5f);

			Assert.Equal (tLeft - 1, Portions (tId));
			Assert.Equal ((tLeft - 1).ToString (), tData.mLabelNum.text);
			// A food locks when its last portion is eaten, so the lock is expected only when one
			// portion was left.
			Assert.Equal (tLeft == 1, tData.isLock);
			Assert.Null (GameObject.Find (tProp));
		}
		// Each pass adds one eating animation, and the video drags add none.
		Assert.Equal (8, Log.Count (l => l.StartsWith ("playItemsAni mPlayStatus is :PlayingAni")));
		AssertNoErrors ();
	}

	[Fact]
	public void ALockedFoodWithoutAVideoOpensTheMiniStoreWhereBuyingFreesTheFoods ()
	{
		SceneObjects.RegisterMiniStore ();
		EnterKitchen ();
		GameFeedButtonData tCake = Item (GameItemId.Feed_Cake).GetComponent<GameFeedButtonData> ();
		// No ad is made ready here, so the cake starts locked with no video on offer, and its
		// impression is logged on entry.
		Assert.True (tCake.isLcokState);
		Assert.True (Logged ("[Analytics] Video_Item_Not_Available_Impression {Kitchen: UI - Sprite Button (Id) - Feed - Cake}"));
		DragOntoBowl (GameItemId.Feed_Cake);
		Run (0.5f);

		// While the store is open the cake can't be dragged.
		Assert.False (Item (GameItemId.Feed_Cake).IsCanMove);
		Assert.Equal (GameStoreProductId.SceneLimitation_Food_Dresses, UnityEngine.Object.FindObjectOfType<GameMiniStoreManager> ().singleStoreProductId);
		Assert.True (Logged ("[Analytics] Video_Item_Not_Available_Clicked {Kitchen: UI - Sprite Button (Id) - Feed - Cake}"));
		Assert.True (Logged ("[Analytics] Got_to_Store {Source: Kitchen_UI - Sprite Button (Id) - Feed - Cake}"));
		Tap (GameButtonId.Store_Close);
		Assert.True (RunUntil (() => UnityEngine.Object.FindObjectOfType<GameMiniStoreManager> () == null));
		Run (0.2f);
		Assert.True (tCake.isLock && Item (GameItemId.Feed_Cake).IsCanMove, "closed unbought: still locked, movable again");

		DragOntoBowl (GameItemId.Feed_Cake);
		Run (0.5f);
		// The bundle is marked as paid before the product is tapped, so the purchase completes and
		// the store closes by itself.
		NativeStoreKit.SetPaidForTest (Bundle (GameStoreProductId.SceneLimitation_Food_Dresses));
		UICamera.Tap (SingleProduct);
		Assert.True (RunUntil (() => UnityEngine.Object.FindObjectOfType<GameMiniStoreManager> () == null));
		Run (0.2f);
		Assert.False (tCake.isLock, "bought: the cake is free");
		DragOntoBowl (GameItemId.Feed_Cake);
		Run (2.5f);
		// Only the feed after buying played the eating animation. Both earlier drops while the
		// cake was locked opened the store instead.
		Assert.Equal (1, Log.Count (l => l.StartsWith ("playItemsAni mPlayStatus")));
		Assert.False (tCake.isLock, "no count is kept any more");
		AssertNoErrors ();
	}

	[Fact]
	public void AGiftOpensIntoOneToThreePortionsOfAFood ()
	{
		// One gift is stored before the kitchen opens, so the gift button has something to open.
		GameData.SharedData.GiftAdd (1);
		EnterKitchen ();
		int tBefore = KitchenObjects.Foods.Sum (f => Portions (f));
		Tap (GameButtonId.Feed_Gift);
		Run (0.5f);
		GameGiftEffect tGift = UnityEngine.Object.FindObjectOfType<GameGiftEffect> ();
		// The gift label is an X followed by the count, for example "X2". Trimming the X leaves
		// "2", which parses to 2.
		int tCount = int.Parse (tGift.label.text.TrimStart ('X'));

		Assert.InRange (tCount, 1, 3);
		Assert.Equal ("0", Button (GameButtonId.Feed_Gift).GetComponentInChildren<UILabel> ().text);
		Assert.False (Button (GameButtonId.Feed_Gift).GetComponent<UITweener> ().enabled, "no gift left to wobble");
		// 7.5 seconds lets the gift reach its food. The sum over all foods must then grow by
		// exactly the shown count, and the isFingerTip preference reads 1.
		Run (7.5f);
		Assert.True (tGift == null, "the gift flew to its food and went");
		Assert.Equal (tBefore + tCount, KitchenObjects.Foods.Sum (f => Portions (f)));
		Assert.Equal (1, PlayerPrefs.GetInt ("isFingerTip"));
		AssertNoErrors ();
	}

	[Fact]
	public void TheFoodBarPagesUpAndDown ()
	{
		EnterKitchen ();
		Transform tFoods = GameObject.Find ("UI - Obj - Foods").transform;
		// The effect button pages the food bar up to a y of 768, and the scene-down button pages
		// it back to 0.
		Tap (GameButtonId.Common_Effect);
		Run (0.5f);
		Assert.Equal (768f, tFoods.localPosition.y, 1);
		Tap (GameButtonId.Common_Scene_Down);
		Run (0.5f);
		Assert.Equal (0f, tFoods.localPosition.y, 1);
		AssertNoErrors ();
	}

	[Fact]
	public void TappingThePuppyPlaysItsClickForASecondWhileNoFoodIsTaken ()
	{
		EnterKitchen ();
		Animation tPuppy = Main.SceneCharacterTrans.GetComponent<Animation> ();
		Assert.True (tPuppy.IsPlaying ("FeedEatby"));
		// The tap is raised at the screen point of the character root, projected through the scene
		// camera.
		FingerGestures.RaiseTap (Main.SceneMainCamera.WorldToScreenPoint (Main.SceneCharacterRootTrans.position));

		Assert.False (tPuppy.IsPlaying ("FeedEatby"), "eat_click plays");
		// The drag during the click is not taken, and milk still has five portions afterwards.
		DragOntoBowl (GameItemId.Feed_Milk);
		Assert.Equal (5, Portions (GameItemId.Feed_Milk));
		// About a second later the click has ended and the eating loop plays again.
		Run (1.1f);
		Assert.True (tPuppy.IsPlaying ("FeedEatby"));
		AssertNoErrors ();
	}

	[Fact]
	public void ThePaintButtonTakesTheKitchenToThePainting ()
	{
		EnterKitchen ();
		Tap (GameButtonId.Map_PaintGame);

		Assert.True (Logged ("[Analytics] Kitchen_Click_Painting {Click: Click}"));
		// The painting gets the kitchen as its target scene through the shared game data before
		// the scene switches.
		Assert.Equal (GameSceneId.Feed, GameData.SharedData.targetSceneIdToPainting);
		AssertNoErrors ();
		Assert.True (RunUntil (() => Main.CurSceneId == GameSceneId.PaintGame), "the painting is entered");
	}

	#endregion

	#region Rules

	[Fact]
	public void EveryFeedPaysItsFoodsWholeStarBudgetAlsoWhenAnotherFoodComesInBetween ()
	{
		EnterKitchen ();
		// Milk is dropped 0.5 seconds into the beef's payout, and each star on screen then carries
		// 1 to 7.
		DragOntoBowl (GameItemId.Feed_Beef);
		Run (0.5f);
		DragOntoBowl (GameItemId.Feed_Milk);
		Run (3f);
		Assert.True (Stars.All (s => s.mStatusValue >= 1 && s.mStatusValue <= 7));
		DragOntoBowl (GameItemId.Feed_Beef);
		// Two beef feeds and one milk feed add up to 81 on the label once every star is collected.
		// So the milk in between cost the beef none of its stars.
		Run (12f);

		Assert.Equal ("81/100", StarLabel);
		AssertNoErrors ();
	}

	[Fact]
	public void TheKitchenKeepsItsBarWhenThePlayerComesBackAndAfterARestart ()
	{
		EnterKitchen ();
		DragOntoBowl (GameItemId.Feed_DogFood);
		// Eleven seconds lets all 20 of the dog food's stars arrive. The count is in the shared
		// data once the map is reached.
		Run (11f);
		Tap (GameButtonId.Common_Map);
		RunUntilSceneReady (GameSceneId.Map);
		Assert.Equal (20, GameData.SharedData.mFeedStarCount);
		Run (2f);

		EnterFromMap (GameSceneId.Feed);
		Run (0.1f);
		Assert.Equal ("20/100", StarLabel);
		Assert.Equal (0.2f, GameObject.FindWithTag ("Scene_StatusObj").GetComponent<UISlider> ().value, 3);

		// Restart begins a fresh game, and the 20 must come back from what was stored.
		Restart ();
		EnterKitchen ();
		Run (0.1f);
		Assert.Equal ("20/100", StarLabel);
		AssertNoErrors ();
	}

	[Fact]
	public void TheRaceOfferWaitsWhileTheHomePopupIsOpen ()
	{
		EnterKitchen ();
		foreach (GameItemId tId in KitchenObjects.Foods.Take (5)) {
			DragOntoBowl (tId);
			Run (2.5f);
		}
		// The firework marks the full bar, and the home popup is opened before the tip can follow.
		Assert.True (RunUntil (() => GameObject.Find ("Fire Work(Clone)") != null, 15f));
		Tap (GameButtonId.Map_Home);
		Run (3f);
		// With the popup open the tip holds back for 3 seconds. It opens within 1.5 seconds of the
		// popup closing.
		Assert.False (Main.IsTipShow);
		Tap (GameButtonId.Common_Popup_Close);
		Run (1.5f);
		Assert.True (Main.IsTipShow);
		AssertNoErrors ();
	}

	[Fact]
	public void TheBubbleGoesAfterEightSecondsAndStaysAwayWhileTheHomePopupIsOpen ()
	{
		EnterKitchen ();
		// The bubble appears after eight idle seconds and is gone eight seconds later.
		Run (8.5f);
		Assert.NotNull (UnityEngine.Object.FindObjectOfType<GamePrompt> ());
		Run (8f);
		Assert.Null (UnityEngine.Object.FindObjectOfType<GamePrompt> ());
		Tap (GameButtonId.Map_Home);
		// With the home popup open, no bubble comes in 10 seconds. Once the popup closes, a bubble
		// shows within 9.5 seconds.
		Run (10f);
		Assert.Null (UnityEngine.Object.FindObjectOfType<GamePrompt> ());

		Tap (GameButtonId.Common_Popup_Close);
		Run (9.5f);
		Assert.NotNull (UnityEngine.Object.FindObjectOfType<GamePrompt> ());
		AssertNoErrors ();
	}

	[Fact]
	public void AGiftOpenedOverAnotherGrantsBothAndWithoutAGiftNothingOpens ()
	{
		// Two gifts are stored. The second is opened 1.5 seconds after the first, while the first
		// is still on its way.
		GameData.SharedData.GiftAdd (2);
		EnterKitchen ();
		int tBefore = KitchenObjects.Foods.Sum (f => Portions (f));
		Tap (GameButtonId.Feed_Gift);
		Run (1.5f);
		GameGiftEffect tFirst = UnityEngine.Object.FindObjectOfType<GameGiftEffect> ();
		int tCount = int.Parse (tFirst.label.text.TrimStart ('X'));
		Tap (GameButtonId.Feed_Gift);
		Run (1.5f);
		GameGiftEffect tSecond = UnityEngine.Object.FindObjectOfType<GameGiftEffect> ();
		tCount += int.Parse (tSecond.label.text.TrimStart ('X'));
		// Tapping the second gift's sprite button ends it early. Within 1.5 seconds both gifts are
		// gone and the portions include both counts.
		UICamera.Tap (tSecond.GetComponentInChildren<GameUISpriteIDButton> ().gameObject);
		Run (1.5f);

		Assert.True (tFirst == null && tSecond == null, "both gifts went, the second on its tap");
		Assert.Equal (tBefore + tCount, KitchenObjects.Foods.Sum (f => Portions (f)));
		// With no gift left, tapping the button opens nothing.
		Tap (GameButtonId.Feed_Gift);
		Run (0.5f);
		Assert.Null (UnityEngine.Object.FindObjectOfType<GameGiftEffect> ());
		AssertNoErrors ();
	}

	[Fact]
	public void BackClosesTheHomePopupThenTheGiftThenLeavesForTheMap ()
	{
		GameData.SharedData.GiftAdd (1);
		EnterKitchen ();
		Tap (GameButtonId.Map_Home);
		Run (1f);
		// Each press of Back closes only the topmost thing: the home popup first, then the open
		// gift. Only the third press leaves the kitchen for the map.
		EngineHost.PressKey (KeyCode.Escape);
		Run (1.2f);
		Assert.Null (Main.ScreenRootTrans.Find ("Popup - Obj - SelectScene(Clone)"));
		Tap (GameButtonId.Feed_Gift);
		Run (1.5f);
		EngineHost.PressKey (KeyCode.Escape);
		Run (1.2f);

		Assert.Null (UnityEngine.Object.FindObjectOfType<GameGiftEffect> ());
		Assert.Equal (GameSceneId.Feed, Main.CurSceneId);
		EngineHost.PressKey (KeyCode.Escape);
		RunUntilSceneReady (GameSceneId.Map);
		AssertNoErrors ();
	}

	#endregion
}
