/*
 * Drives the park scene through UICamera press, drag and release on the toys and FingerGestures
 * taps and drags on the puppy, with Run and RunUntil moving game time on between steps. Every test
 * calls EnterPark and ends with AssertNoErrors. In between, it checks the puppy's animation clips,
 * the clip name on its AudioSource, the toy slot sprites, the ToolsShield collider and the star
 * label. The label only rises after CollectStars taps the landed stars. Jobs tests follow what a
 * player does, and Rules tests follow how stars and locks are dealt.
 */
using UnityEngine;
using TabTale.Plugins.PSDK;
using Xunit;

/// <summary>The park (GameParkSceneManager): playing with the toys, petting, the meter and its gift, the locked toys.</summary>
public class ParkTests : GameTest
{
	#region Helpers

	/// <summary>
	/// Pelvis bone returned by AddPuppyBones, set again by each EnterPark; the petting test lifts
	/// it to local y 0.1 so the next body tap plays the sitting reaction interaction04.
	/// </summary>
	Transform mPelvis;

	/// <summary>Starts the game, buys the park through the store stand-in (unless pBuy is false: the map's daily invitation
	/// lets the player in), and enters it from the map.</summary>
	void EnterPark (bool pBuy = true)
	{
		ParkObjects.Register ();
		SceneObjects.RegisterMiniStore ();
		SceneObjects.RegisterLockMask ();
		StartGame ();
		mPelvis = ParkObjects.AddPuppyBones (Main.SceneCharacterTrans);
		// With the purchase every toy the tests drop can play; without it InvitationRemainingTimes
		// reads 1 on entry and only stocked toys are free.
		if (pBuy)
			Buy (GameStoreProductId.SceneLimitation_Park);
		EnterFromMap (GameSceneId.Park);
	}

	static Vector2 OnScreen (Vector3 pWorld)
	{
		// The depth of the screen point is dropped when the Vector3 result converts to the Vector2
		// that the UICamera and FingerGestures calls take.
		return Main.SceneMainCamera.WorldToScreenPoint (pWorld);
	}

	static Vector2 Puppy (float pHeight = 0.3f)
	{
		// Aims pHeight world units above the puppy's root: the tests use 0.45 for the head, 0.1
		// for the body, 0.3 for drops and stroke starts and 0.25 for stroke ends.
		return OnScreen (Main.SceneCharacterRootTrans.position + Vector3.up * pHeight);
	}

	/// <summary>Presses the toy, drags it onto the puppy; pRelease lets it go there.</summary>
	static void DropOnPuppy (GameItemId pId, bool pRelease = true)
	{
		GameUIDragDropItem tToy = Item (pId);
		UICamera.Press (tToy.gameObject, OnScreen (tToy.transform));
		UICamera.Drag (Puppy ());
		// With pRelease false the press stays down, so a held toy such as the water gun keeps
		// acting until a later UICamera.Release (null).
		if (pRelease)
			UICamera.Release (null);
	}

	/// <summary>The puppy's clip was started and not stopped since (a clip nobody registered has length 0, so IsPlaying
	/// answers only for looping ones).</summary>
	static bool Plays (string pClip)
	{
		return PuppyAnim [pClip].time > 0f || PuppyAnim.IsPlaying (pClip);
	}

	static string PuppySound {
		// Null when the character has no AudioSource or no clip is set on it.
		get { AudioSource tSource = Main.SceneCharacterTrans.GetComponent<AudioSource> (); return tSource == null || tSource.clip == null ? null : tSource.clip.name; }
	}

	/// <summary>Taps the stars (a star takes a tap once it has landed) until none is left.</summary>
	static void CollectStars ()
	{
		// The cap of 100 rounds of 0.1 s bounds the wait to ten seconds of game time; each round
		// taps every star found, then lets time run so falling stars can land.
		for (int i = 0; i < 100 && UnityEngine.Object.FindObjectsOfType<GameUIStatusValueButton> ().Length > 0; i++) {
			foreach (GameUIStatusValueButton tStar in UnityEngine.Object.FindObjectsOfType<GameUIStatusValueButton> ()) {
				UICamera.Press (tStar.mStatusValueSpr, Vector2.zero);
				UICamera.Release (null);
			}
			Run (0.1f);
		}
	}

	#endregion

	#region Jobs

	[Fact]
	public void EachToyDroppedOnThePuppyPlaysWithItAndPaysItsStars ()
	{
		EnterPark ();
		// Each toy's clip, the sprite its slot shows again when the play ends, and its stars; the
		// budgets add up to 70, so the meter ends at 70/100 and never fills.
		var tPlays = new[] {
			new { Id = GameItemId.Park_Balloon, Clip = "play06", Sprite = "puppy_play_btn_qiqiu", Stars = 10 },
			new { Id = GameItemId.Park_PaperBox, Clip = "play03", Sprite = "puppy_play_btn_xiangzi", Stars = 12 },
			new { Id = GameItemId.Park_Kiss, Clip = "play04", Sprite = "puppy_play_btn_zui", Stars = 8 },
			new { Id = GameItemId.Park_TenissBall, Clip = "play08a", Sprite = "puppy_play_btn_bangqiu", Stars = 10 },
			new { Id = GameItemId.Park_FlyPlate, Clip = "play02a", Sprite = "puppy_play_btn_feipan", Stars = 10 },
			new { Id = GameItemId.Park_DropBone, Clip = "play01", Sprite = "puppy_play_btn_gutou", Stars = 8 },
			new { Id = GameItemId.Park_BigBall, Clip = "play05", Sprite = "puppy_play_btn_piqiu", Stars = 12 }
		};
		int tMeter = 0;
		foreach (var tPlay in tPlays) {
			GameUIDragDropItem tToy = Item (tPlay.Id);
			DropOnPuppy (tPlay.Id);
			Run (0.1f);
			Assert.True (Plays (tPlay.Clip), tPlay.Id + " plays " + tPlay.Clip);
			// While the toy is out its slot sprite is blank; RunUntil then waits up to 10 s for
			// the toy's own sprite to return, the sign that the play has ended, with the toy back
			// at its slot origin.
			Assert.Equal ("", tToy.SelfUISprite.spriteName);
			Assert.True (RunUntil (() => tToy.SelfUISprite.spriteName == tPlay.Sprite, 10f), tPlay.Id + " ends");
			Assert.Equal (Vector3.zero, tToy.transform.localPosition);
			CollectStars ();
			// The running total is added before the compare, giving 10/100 after the balloon,
			// 22/100 after the box and 30/100 after the kiss.
			Assert.Equal ((tMeter += tPlay.Stars) + "/100", StarLabel);
		}
		AssertNoErrors ();
	}

	[Fact]
	public void HoldingTheWaterGunOnThePuppyWetsItAndPaysStarsOnRelease ()
	{
		EnterPark ();
		GameUIDragDropItem tGun = Item (GameItemId.Park_WaterGun);
		DropOnPuppy (GameItemId.Park_WaterGun, false);
		// Held for 1.5 s, the water object stays under the finger's screen point at depth 1 in
		// front of the camera, and no stars are paid while the gun is held.
		Run (1.5f);
		Assert.True (PuppyAnim.IsPlaying ("play07"), "the puppy plays in the water");
		Transform tWater = UnityEngine.Object.FindObjectOfType<GameToysParentController> ().GetTargetToyObj (GameItemId.Park_WaterGun).transform;
		Assert.Equal (Main.SceneMainCamera.ScreenToWorldPoint (new Vector3 (Puppy ().x, Puppy ().y, 1)), tWater.position);
		Assert.Equal ("", tGun.SelfUISprite.spriteName);
		Assert.Equal ("0/100", StarLabel);

		UICamera.Release (null);
		Run (0.1f);
		Assert.Equal ("puppy_play_btn_shuiqiang", tGun.SelfUISprite.spriteName);
		// Releasing parks the water at local y -10 and ends play07; the 1.5 s hold pays 16 stars,
		// the same as a 1.1 s hold in the meter tests.
		Assert.Equal (-10f, tWater.localPosition.y);
		Assert.False (PuppyAnim.IsPlaying ("play07"), "the puppy stops");
		CollectStars ();
		Assert.Equal ("16/100", StarLabel);
		AssertNoErrors ();
	}

	[Fact]
	public void AfterEightIdleSecondsABubbleSuggestsAToyAndATapShakesIt ()
	{
		// Seed 2 fixes which toy the idle bubble picks, so the toy bar slides to the same page on
		// every run.
		Random.InitState (2);
		EnterPark ();
		GameUIDragDropItem tToy = TapTheIdleHint ();
		// The box, kiss, plate and big ball sit on the page the bar shows slid up: the bar slides there.
		Assert.Contains (tToy.mItemId, new[] { GameItemId.Park_PaperBox, GameItemId.Park_Kiss, GameItemId.Park_FlyPlate, GameItemId.Park_BigBall });
		Assert.Equal (768f, GameObject.Find ("UI - Obj - Foods").transform.localPosition.y, 1);
		AssertNoErrors ();
	}

	[Fact]
	public void TappingTheBalloonPopsIt ()
	{
		EnterPark ();
		DropOnPuppy (GameItemId.Park_Balloon);
		Run (1f);
		GameParkToyItemType tBalloon = UnityEngine.Object.FindObjectOfType<GameParkToyItemType> ();
		Assert.Equal (ParkObjects.BalloonPosition, tBalloon.transform.position);
		FingerGestures.RaiseTap (OnScreen (tBalloon.transform.position));
		Run (0.1f);

		// The pop shows in three ways: the balloon child's Default Take clip has started, the
		// puppy plays play06b and the pop sound is set.
		Assert.True (tBalloon.targetChildAnim ["Default Take"].time > 0f, "the balloon pops");
		Assert.True (Plays ("play06b"));
		Assert.Equal ("Park_PlayBalloonExpAudio", PuppySound);
		Run (3.5f);
		// Unity's overloaded == reports a destroyed object as null, so this passes once the popped
		// balloon is destroyed; the pop still pays the balloon's 10 stars.
		Assert.True (tBalloon == null, "the popped balloon is gone");
		CollectStars ();
		Assert.Equal ("10/100", StarLabel);
		AssertNoErrors ();
	}

	[Fact]
	public void TappingAndStrokingThePuppyPetsIt ()
	{
		EnterPark ();
		// The ToolsShield collider is enabled while a petting reaction runs, which keeps presses
		// off the toy bar.
		Collider tShield = GameObject.Find ("ToolsShield").GetComponent<Collider> ();
		FingerGestures.RaiseTap (Puppy (0.45f));
		Run (0.1f);
		Assert.True (Plays ("interaction01"), "a tap on the head");
		Assert.Equal ("Park_TapHeadAudio", PuppySound);
		Assert.True (tShield.enabled, "the toys wait");
		Run (1.5f);
		Assert.False (tShield.enabled);
		FingerGestures.RaiseTap (Puppy (0.1f));
		Run (0.1f);
		Assert.True (Plays ("interaction02"), "a tap on the body");
		Run (1.8f);
		// With the pelvis raised, the same body tap picks interaction04 instead of interaction02.
		mPelvis.localPosition = Vector3.up * 0.1f;
		FingerGestures.RaiseTap (Puppy (0.1f));
		Run (0.1f);
		Assert.True (Plays ("interaction04"), "a tap on the sitting puppy");
		Run (3f);
		Assert.Equal (1, GameData.SharedData.mCurParkRandomIndex);

		// A stroke is a drag that starts 0.3 above the root and moves to 0.25; the shield stays up
		// until it ends, and petting pays no stars.
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Started, Puppy (), Puppy (), Vector2.zero);
		Run (0.1f);
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Updated, Puppy (), Puppy (0.25f), Vector2.zero);
		Run (0.1f);
		Assert.True (Plays ("interaction03"), "a stroke");
		Assert.Equal ("Park_TouchPuppyAudio", PuppySound);
		Assert.True (tShield.enabled);
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Ended, Puppy (), Puppy (0.25f), Vector2.zero);
		Run (0.5f);
		Assert.False (tShield.enabled);
		Assert.Equal ("0/100", StarLabel);
		AssertNoErrors ();
	}

	[Fact]
	public void AFullMeterSetsOffFireworksAndAGiftThatLeadsToTheMap ()
	{
		EnterPark ();
		// Seven 1.1 s gun holds at 16 stars each: six give 96, and the seventh stops the label at
		// 100/100.
		for (int i = 0; i < 7; i++) {
			DropOnPuppy (GameItemId.Park_WaterGun, false);
			Run (1.1f);
			UICamera.Release (null);
			CollectStars ();
		}
		Assert.Equal ("100/100", StarLabel);
		// Fireworks come within 5 s of a full meter and the gift within 3 s more; tapping the gift
		// leads to the map, logs Park_Completed and adds one gift.
		Assert.True (RunUntil (() => GameObject.Find ("Park Firework(Clone)") != null, 5f), "fireworks");
		Assert.True (RunUntil (() => GameObject.Find ("Park Gift(Clone)") != null, 3f), "the gift");
		Assert.True (PuppyAnim.IsPlaying ("Race_Idle"), "the puppy cheers");
		Run (1.5f);
		Tap (GameButtonId.Feed_Gift);
		RunUntilSceneReady (GameSceneId.Map);

		Assert.True (Logged ("[Analytics] Park_Completed {Completed: Completed}"));
		Assert.Equal (1, GameData.SharedData.GiftCount);
		AssertNoErrors ();
	}

	[Fact]
	public void ALockedToyOffersAVideoThatUnlocksIt ()
	{
		// Making the ad ready before entry makes the locked gun offer the free video instead of
		// the plain lock.
		PSDKMgr.Instance.GetRewardedAdsService ().MakeAdReadyForTest ();
		EnterPark (false);
		GameUIDragDropItem tGun = Item (GameItemId.Park_WaterGun);
		GameFeedButtonData tData = tGun.GetComponent<GameFeedButtonData> ();
		Assert.True (tData.isLock);
		Assert.True (tData.isGetFreeState, "the toy offers a video");

		// Releasing the locked gun on the puppy shows and watches the video at once; the gun
		// unlocks and returns to its slot, and it pays nothing until it is dropped again.
		DropOnPuppy (GameItemId.Park_WaterGun);
		Assert.True (Logged ("[RewardedAds] video shown and watched"));
		Assert.True (Logged ("[Analytics] Video_Item_Available_Clicked {Park: Park_WaterGun}"));
		Assert.False (tData.isLock);
		Assert.False (tData.isGetFreeState || tData.isLcokState);
		Assert.Equal (Vector3.zero, tGun.transform.localPosition);
		Assert.Equal ("0/100", StarLabel);
		DropOnPuppy (GameItemId.Park_WaterGun, false);
		Run (1.5f);
		Assert.True (PuppyAnim.IsPlaying ("play07"), "the toy plays now");
		UICamera.Release (null);
		AssertNoErrors ();
	}

	[Fact]
	public void ALockedToyWithoutAVideoOpensTheMiniStoreThatSellsThePark ()
	{
		EnterPark (false);
		// With no ad ready the ball is in the lock state, so dropping it opens the mini store and
		// the store visit is logged only once.
		GameFeedButtonData tData = Item (GameItemId.Park_BigBall).GetComponent<GameFeedButtonData> ();
		Assert.True (tData.isLcokState);
		DropOnPuppy (GameItemId.Park_BigBall);
		Assert.True (RunUntil (() => GameObject.Find ("Mini Store Popup(Clone)") != null, 2f), "the mini store opens");
		Assert.True (Logged ("[Analytics] Video_Item_Not_Available_Clicked {Park: Park_BigBall}"));
		Assert.Single (Log, l => l.Contains ("Got_to_Store {Source: Park_Park_BigBall}"));
		Run (1f);

		// Marks the park bundle paid in NativeStoreKit, so tapping the single product completes
		// the purchase, closes the store, unlocks the ball and releases the park scene.
		NativeStoreKit.SetPaidForTest (Bundle (GameStoreProductId.SceneLimitation_Park));
		UICamera.Tap (SingleProduct);
		Assert.True (RunUntil (() => GameObject.Find ("Mini Store Popup(Clone)") == null, 3f), "the mini store closes");
		Run (0.1f);
		Assert.False (tData.isLock);
		Assert.True (GameData.SharedData.IsSceneReleasedAllowEnter (GameSceneId.Park));
		DropOnPuppy (GameItemId.Park_BigBall);
		Run (0.1f);
		Assert.True (Plays ("play05"));
		AssertNoErrors ();
	}

	#endregion

	#region Rules

	[Fact]
	public void EveryPlayPaysItsToysWholeStarBudgetButAQuickWaterGunPaysNothing ()
	{
		EnterPark ();
		// A 0.5 s hold is too short to pay, so the label stays at 0/100.
		DropOnPuppy (GameItemId.Park_WaterGun, false);
		Run (0.5f);
		UICamera.Release (null);
		CollectStars ();
		Assert.Equal ("0/100", StarLabel);

		// Two rounds of kiss (8) plus a 1.1 s gun hold (16) give 2 × 24 = 48, so taking the gun
		// mid-deal costs the kiss none of its stars.
		for (int i = 0; i < 2; i++) {
			DropOnPuppy (GameItemId.Park_Kiss);
			Assert.True (RunUntil (() => Item (GameItemId.Park_Kiss).SelfUISprite.spriteName != "", 10f));
			// Another toy is taken while the kiss's stars are still being dealt.
			DropOnPuppy (GameItemId.Park_WaterGun, false);
			Run (1.1f);
			UICamera.Release (null);
			CollectStars ();
		}
		Assert.Equal ("48/100", StarLabel);
		AssertNoErrors ();
	}

	[Fact]
	public void AnInvitationOpensTheParkOnceWithOnlyTheStockedToys ()
	{
		EnterPark (false);
		// The invitation leaves one use, and each toy is locked exactly when its consume item has
		// no stock left.
		Assert.Equal (1, GameData.SharedData.InvitationRemainingTimes);
		foreach (GameItemId tId in ParkObjects.Toys) {
			GameFeedButtonData tData = Item (tId).GetComponent<GameFeedButtonData> ();
			Assert.True (tData.isLock == (GameData.SharedData.GetConsumeRemainingCount (tData.mConsumeID) == 0), tId + " locked without stock");
		}
		// The locked bone goes back to its slot without a play; the Store_Close tap shuts the
		// store before the player leaves for the map.
		DropOnPuppy (GameItemId.Park_DropBone);
		Run (0.5f);
		Assert.False (Plays ("play01"), "a locked toy does not play");
		Assert.Equal (Vector3.zero, Item (GameItemId.Park_DropBone).transform.localPosition);
		Tap (GameButtonId.Store_Close);
		Run (1f);

		Tap (GameButtonId.Common_Map);
		RunUntilSceneReady (GameSceneId.Map);
		// Going to the map spends the invitation, so the next entry shows the lock mask and the
		// puppy ignores a head tap.
		Assert.Equal (0, GameData.SharedData.InvitationRemainingTimes);
		Run (2f);
		EnterFromMap (GameSceneId.Park);
		Assert.True (RunUntil (() => GameObject.Find ("Scene Lock Mask(Clone)") != null, 2f), "the park is locked now");
		FingerGestures.RaiseTap (Puppy (0.45f));
		Run (0.1f);
		Assert.False (Plays ("interaction01"), "the locked park takes no touch");
		Assert.True (Logged ("[Analytics] Scene_Entry {From_Map_Click: Park_locked"));
		AssertNoErrors ();
	}

	[Fact]
	public void WhileAToyPlaysThePuppyTakesNoPettingAndAFullMeterWaitsForIt ()
	{
		EnterPark ();
		Collider tShield = GameObject.Find ("ToolsShield").GetComponent<Collider> ();
		// Only six holds are collected (96/100); the seventh's stars stay on screen so they can be
		// collected while the kiss plays.
		for (int i = 0; i < 7; i++) {
			DropOnPuppy (GameItemId.Park_WaterGun, false);
			Run (1.1f);
			UICamera.Release (null);
			if (i < 6)
				CollectStars ();
		}
		Assert.Equal ("96/100", StarLabel);
		DropOnPuppy (GameItemId.Park_Kiss);
		FingerGestures.RaiseTap (Puppy (0.45f));
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Started, Puppy (), Puppy (), Vector2.zero);
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Updated, Puppy (), Puppy (0.25f), Vector2.zero);
		Run (0.1f);
		Assert.True (Plays ("play04"), "the kiss goes on");
		Assert.False (Plays ("interaction01") || Plays ("interaction03"), "no petting");
		Assert.True (tShield.enabled, "the toy bar is shielded");
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Ended, Puppy (), Puppy (0.25f), Vector2.zero);
		// Collecting the waiting stars fills the meter to 100/100 mid-kiss, yet the fireworks hold
		// off until the kiss ends and the shield drops.
		CollectStars ();
		Assert.Equal ("100/100", StarLabel);
		Assert.True (Plays ("play04"));
		Assert.Null (GameObject.Find ("Park Firework(Clone)"));

		Assert.True (RunUntil (() => !tShield.enabled, 5f), "the shield is lifted when the kiss ends");
		Assert.True (RunUntil (() => GameObject.Find ("Park Firework(Clone)") != null, 5f), "then the fireworks");
		AssertNoErrors ();
	}

	#endregion
}
