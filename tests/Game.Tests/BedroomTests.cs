/*
 * Drives the bedroom scene with simulated touches and checks what each item does to the puppy, the
 * props, the music and the star bar. Each test registers the bedroom objects, with any items named
 * as locked, then starts the game and enters the room from the map. It then drags item icons from
 * their UI slots onto named collision objects in the level and advances time with Run. It checks
 * spawned prop clones, puppy animations, the last sound, the music clip, the slot's completion
 * marker and the star label. The Jobs tests cover each item's sequence and the locked paths,
 * through a rewarded video or the mini store. The Rules tests cover stars paid once, completing
 * the room, unlocking by purchase, and one sequence running at a time.
 */
using TabTale.Plugins.PSDK;
using UnityEngine;
using Xunit;

public class BedroomTests : GameTest
{
	#region Helpers

	/// <summary>
	/// Registration comes before StartGame so the scene loads with the passed items already locked.
	/// With no arguments, every item starts open.
	/// </summary>
	void EnterBedroom (params GameItemId[] pLocked)
	{
		BedroomObjects.Register (pLocked);
		StartGame ();
		EnterFromMap (GameSceneId.Bedroom);
	}

	/// <summary>
	/// Item icons are NGUI widgets, so their screen point comes from the camera that renders the UI
	/// layer, not from the scene camera.
	/// </summary>
	static Vector2 UIScreenPos (GameObject pObject)
	{
		return NGUITools.FindCameraForLayer (LayerMask.NameToLayer ("UI")).WorldToScreenPoint (pObject.transform.position);
	}

	/// <summary>
	/// GameObject.Find only sees active objects by name, so a missing or inactive target makes this
	/// throw rather than return a point.
	/// </summary>
	static Vector2 SceneScreenPos (string pObject)
	{
		return Main.SceneMainCamera.WorldToScreenPoint (GameObject.Find (pObject).transform.position);
	}

	/// <summary>Presses the item in its slot, drags it over the level object pSpot and lets go.</summary>
	static void DragOnto (GameItemId pId, string pSpot)
	{
		// The press starts on the icon's own screen point so the hit lands on it. The single drag
		// step then jumps straight to the target's screen point before the release.
		GameObject tItem = Item (pId).gameObject;
		UICamera.Press (tItem, UIScreenPos (tItem));
		UICamera.Drag (SceneScreenPos (pSpot));
		UICamera.Release (null);
	}

	/// <summary>A press and release on the item without moving it.</summary>
	static void Touch (GameItemId pId)
	{
		GameObject tItem = Item (pId).gameObject;
		UICamera.Press (tItem, UIScreenPos (tItem));
		UICamera.Release (null);
	}

	static bool Done (GameItemId pId)
	{
		// The completion marker is a sibling named "CompleteParent" under the slot. activeSelf
		// reads its own flag, whatever the state of its parents.
		return Item (pId).transform.parent.Find ("CompleteParent").gameObject.activeSelf;
	}

	static bool Locked (GameItemId pId)
	{
		return Item (pId).GetComponent<GameFeedButtonData> ().isLock;
	}

	static GameObject Prop (int pIndex)
	{
		// Unity names instances "(Clone)" after their prefab, so this is null whenever prop pIndex
		// is not spawned. The tests use that to tell when a sequence has ended.
		return GameObject.Find (BedroomObjects.Props [pIndex] + "(Clone)");
	}

	/// <summary>The background music.</summary>
	static string Music {
		get { return Main.GetComponent<AudioSource> ().clip.name; }
	}

	/// <summary>The stars paid out reach the bar (they collect themselves 8 s after landing) and it reads pValue.</summary>
	static void AssertStars (string pValue)
	{
		// Polls for up to 25 s, which covers the 8 s self-collect delay plus the flight. On
		// failure the message shows the label actually read.
		Assert.True (RunUntil (() => StarLabel == pValue, 25f), StarLabel + " instead of " + pValue);
	}

	#endregion

	#region Jobs

	[Fact]
	public void TheBlanketTucksThePuppyInAndItWakesAgain ()
	{
		// Timeline: at 2 s prop 0 is out and the puppy sleeps. By 8 s the prop is gone, the puppy
		// idles, the slot is done and the icon is back to scale one. The blanket's budget is 18
		// stars.
		EnterBedroom ();

		DragOnto (GameItemId.Bedroom_Blankets, "Collision_Puppy_Obj");
		Run (2f);

		Assert.NotNull (Prop (0));
		Assert.True (PuppyAnim.IsPlaying ("sleep"));
		Run (6f);
		Assert.Null (Prop (0));
		Assert.True (PuppyAnim.IsPlaying ("Bedroom_LieBy") || PuppyAnim.IsPlaying ("lie"), "back in the idle loop");
		Assert.True (Done (GameItemId.Bedroom_Blankets));
		Assert.Equal (Vector3.one, Item (GameItemId.Bedroom_Blankets).transform.localScale);
		AssertStars ("18/100");
		AssertNoErrors ();
	}

	[Fact]
	public void TheTeddyIsCuddledThenThePuppySleepsAndWakes ()
	{
		EnterBedroom ();

		DragOnto (GameItemId.Bedroom_Cubs, "Collision_Puppy_Obj");
		// Checked right after the drop, before any time runs, so the click sound plays on the drop
		// itself.
		Assert.Equal ("Bedroom_Bear_Click", LastSound.name);
		Run (2f);

		Assert.NotNull (Prop (1));
		Assert.True (PuppyAnim.IsPlaying ("sleep"));
		Run (6f);
		Assert.Null (Prop (1));
		Assert.True (Done (GameItemId.Bedroom_Cubs));
		AssertStars ("25/100");
		AssertNoErrors ();
	}

	[Fact]
	public void TheBottleIsGivenAtItsOwnPoseAndTheIconComesBack ()
	{
		EnterBedroom ();
		// Resources.Load returns the prefab asset itself. Moving it before the drop and then
		// finding the same position on the clone shows the bottle spawns at the prefab's pose, not
		// at the drop point.
		GameObject tBottle = (GameObject)Resources.Load (BedroomObjects.Props [2]);
		tBottle.transform.position = new Vector3 (0.1f, 0.3f, 0.2f);

		DragOnto (GameItemId.Bedroom_TableIamp, "Collision_Puppy_Obj");

		Assert.Equal ("Bedroom_TableIamp_Click", LastSound.name);
		Assert.Equal (new Vector3 (0.1f, 0.3f, 0.2f), Prop (2).transform.position);
		// While the bottle is out its icon is hidden by scale zero. After 1 s the prop is gone and
		// the scale is one again.
		Assert.Equal (Vector3.zero, Item (GameItemId.Bedroom_TableIamp).transform.localScale);
		Run (1f);
		Assert.Null (Prop (2));
		Assert.True (Done (GameItemId.Bedroom_TableIamp));
		Assert.Equal (Vector3.one, Item (GameItemId.Bedroom_TableIamp).transform.localScale);
		AssertStars ("25/100");
		AssertNoErrors ();
	}

	[Fact]
	public void TheRadioOnItsSpotPlaysALullabyWhileThePuppySleeps ()
	{
		EnterBedroom ();
		// The music goes from the room track to the radio track while prop 3 plays, then back once
		// it is gone.
		Assert.Equal ("BgMusic_Bedroom", Music);

		DragOnto (GameItemId.Bedroom_Radio, "Collision_Radio_Obj");
		Run (2f);

		Assert.NotNull (Prop (3));
		Assert.Equal ("BgMusic_Bedroom_Radio", Music);
		Assert.True (PuppyAnim.IsPlaying ("sleep"));
		Run (6f);
		Assert.Null (Prop (3));
		Assert.Equal ("BgMusic_Bedroom", Music);
		Assert.True (Done (GameItemId.Bedroom_Radio));
		AssertStars ("16/100");
		AssertNoErrors ();
	}

	[Fact]
	public void TheClockOnItsSpotRingsAfterTheSleepAndWakesThePuppy ()
	{
		EnterBedroom ();

		DragOnto (GameItemId.Bedroom_Clock, "Collision_Clock_Obj");
		// At 5 s the puppy still sleeps and the clock has not rung. The ring sound comes within
		// the next second, and by 8.5 s the prop is gone and the puppy is awake.
		Run (5f);

		Assert.NotNull (Prop (4));
		Assert.True (PuppyAnim.IsPlaying ("sleep"));
		Assert.NotEqual ("Bedroom_Clock_Sound", LastSound.name);
		Run (1f);
		Assert.Equal ("Bedroom_Clock_Sound", LastSound.name);
		Run (2.5f);
		Assert.Null (Prop (4));
		Assert.False (PuppyAnim.IsPlaying ("sleep"));
		Assert.True (Done (GameItemId.Bedroom_Clock));
		AssertStars ("16/100");
		AssertNoErrors ();
	}

	[Fact]
	public void TheIdleBubblesTapShakesAnItemAndTheHomeButtonOpensTheHomePopup ()
	{
		EnterBedroom ();
		TapTheIdleHint ();
		OpenAndCloseTheHomePopup (GameButtonId.Map_Bedroom);
		AssertNoErrors ();
	}

	[Fact]
	public void ThePressOnTheLampTogglesTheLight ()
	{
		EnterBedroom ();
		GameObject tLamp = GameObject.FindWithTag ("Bedroom_TableIamp");
		// The dark mask is found beside the status object, under its parent. The first press turns
		// the lamp off and shows the mask, the second turns it back on and hides it.
		GameObject tMask = GameObject.FindWithTag ("Scene_StatusObj").transform.parent.Find ("UI - Texture - Mask").gameObject;
		Assert.False (tMask.activeSelf);

		FingerGestures.RaiseFingerDown (SceneScreenPos ("Table Lamp"));

		Assert.True (tMask.activeSelf);
		Assert.False (tLamp.GetComponent<BedroomIampLight> ().IsLight);
		Assert.Equal ("lamp_off", tLamp.GetComponent<MeshRenderer> ().material.mainTexture.name);
		Assert.False (tLamp.transform.Find ("Halo").gameObject.activeSelf);
		FingerGestures.RaiseFingerDown (SceneScreenPos ("Table Lamp"));
		Assert.False (tMask.activeSelf);
		Assert.True (tLamp.GetComponent<BedroomIampLight> ().IsLight);
		Assert.Equal ("lamp_on", tLamp.GetComponent<MeshRenderer> ().material.mainTexture.name);
		AssertNoErrors ();
	}

	[Fact]
	public void ALockedItemOffersAReadyVideoThatUnlocksIt ()
	{
		// The ad is made ready before entry because the impression is logged when the room opens,
		// as "available" here and "not available" in the next test.
		PSDKMgr.Instance.GetRewardedAdsService ().MakeAdReadyForTest ();
		EnterBedroom (GameItemId.Bedroom_Radio);
		Assert.True (Locked (GameItemId.Bedroom_Radio));
		Assert.True (Logged ("[Analytics] Video_Item_Available_Impression {Bedroom: Bedroom_Radio}"));

		Touch (GameItemId.Bedroom_Radio);

		Assert.True (Logged ("[Analytics] Video_Item_Available_Clicked {Bedroom: Bedroom_Radio}"));
		Assert.True (Logged ("[RewardedAds] video shown and watched"));
		Assert.False (Locked (GameItemId.Bedroom_Radio));
		// Unlocking gives the slot a particle effect. The unlocked radio then plays its sequence
		// like an open item.
		Assert.NotNull (Item (GameItemId.Bedroom_Radio).GetComponentInChildren<ParticleSystem> ());
		DragOnto (GameItemId.Bedroom_Radio, "Collision_Radio_Obj");
		Run (1f);
		Assert.NotNull (Prop (3));
		AssertNoErrors ();
	}

	[Fact]
	public void ALockedItemWithoutAVideoOpensTheMiniStore ()
	{
		// Without a ready ad, touching a locked item opens the registered mini store offering one
		// product.
		SceneObjects.RegisterMiniStore ();
		EnterBedroom (GameItemId.Bedroom_Radio);
		Assert.True (Logged ("[Analytics] Video_Item_Not_Available_Impression {Bedroom: Bedroom_Radio}"));

		Touch (GameItemId.Bedroom_Radio);
		Run (1f);

		Assert.True (Logged ("[Analytics] Video_Item_Not_Available_Clicked {Bedroom: Bedroom_Radio}"));
		Assert.True (Logged ("[Analytics] Got_to_Store {Source: Bedroom_Bedroom_Radio}"));
		Assert.Single (Object.FindObjectsOfType<GameMiniStoreManager> ());
		Assert.Equal (GameStoreProductId.SceneLimitation_Food_Dresses, Object.FindObjectOfType<GameMiniStoreManager> ().singleStoreProductId);
		Tap (GameButtonId.Store_Close);
		Run (1f);
		Assert.Empty (Object.FindObjectsOfType<GameMiniStoreManager> ());
		// Closing the store without buying leaves the radio locked.
		Assert.True (Locked (GameItemId.Bedroom_Radio));
		AssertNoErrors ();
	}

	#endregion
	#region Rules

	[Fact]
	public void EachItemPaysItsStarBudgetOnceAndTheFiveCompleteTheRoomWhichEndsAVideosUnlock ()
	{
		// Star budgets: blanket 18 + teddy 25 + bottle 25 + radio 16 + clock 16 = 100. The radio
		// is first unlocked by video so all five can run.
		PSDKMgr.Instance.GetRewardedAdsService ().MakeAdReadyForTest ();
		EnterBedroom (GameItemId.Bedroom_Radio);
		Touch (GameItemId.Bedroom_Radio);
		Assert.False (Locked (GameItemId.Bedroom_Radio));

		DragOnto (GameItemId.Bedroom_Blankets, "Collision_Puppy_Obj");
		AssertStars ("18/100");
		// A second blanket use still plays (prop 0 spawns), but after 20 s the label still reads
		// 18, so each item pays only once.
		DragOnto (GameItemId.Bedroom_Blankets, "Collision_Puppy_Obj");
		Run (2f);
		Assert.NotNull (Prop (0));
		Run (20f);
		Assert.Equal ("18/100", StarLabel);
		DragOnto (GameItemId.Bedroom_Cubs, "Collision_Puppy_Obj");
		Run (8f);
		DragOnto (GameItemId.Bedroom_TableIamp, "Collision_Puppy_Obj");
		Run (1f);
		DragOnto (GameItemId.Bedroom_Radio, "Collision_Radio_Obj");
		Run (8f);
		DragOnto (GameItemId.Bedroom_Clock, "Collision_Clock_Obj");
		Run (8f);
		// The completion event is not logged yet when the bar fills. It appears only after one
		// more second.
		Assert.False (Logged ("[Analytics] Bedroom_Completed"));
		AssertStars ("100/100");
		Run (1f);

		Assert.True (Logged ("[Analytics] Bedroom_Completed {Completed: Completed}"));
		Assert.Equal (1, GameData.SharedData.GiftCount);
		// Checked right after the room completes, so the video's unlock is still in force at that
		// point.
		Assert.False (GameData.SharedData.ConsumeHasRemainingCount (GameConsumeCategory.Cake), "the video's unlock lasts until the room is done");
		RunUntilSceneReady (GameSceneId.Map, 20f);
		AssertNoErrors ();
	}

	[Fact]
	public void ALockedItemIsNotUsedAndOnlyAPaidProductUnlocksItForGood ()
	{
		SceneObjects.RegisterMiniStore ();
		EnterBedroom (GameItemId.Bedroom_Radio);
		// The slot position is saved so the test can show that a locked icon snaps back instead of
		// being used.
		Vector3 tSlot = Item (GameItemId.Bedroom_Radio).transform.position;

		DragOnto (GameItemId.Bedroom_Radio, "Collision_Radio_Obj");
		Run (1f);

		Assert.Null (Prop (3));
		Assert.Equal (tSlot, Item (GameItemId.Bedroom_Radio).transform.position);
		// Dragging a locked item counts as one click that opens the store. Each log line must
		// appear exactly once.
		Assert.Single (Log.FindAll (l => l.StartsWith ("[Analytics] Video_Item_Not_Available_Clicked")));
		Assert.Single (Log.FindAll (l => l.StartsWith ("[Analytics] Got_to_Store")));
		UICamera.Tap (SingleProduct);
		Run (1f);
		// The first purchase attempt is answered unpaid, so the radio stays locked. Marking the
		// bundle as paid makes the second tap succeed, close the store and lift all count limits.
		Assert.True (Logged ("[NativeStoreKit] Purchase com.puppycare.scenelimitation_food_dresses: unpaid"));
		Assert.True (Locked (GameItemId.Bedroom_Radio));
		NativeStoreKit.SetPaidForTest (Bundle (GameStoreProductId.SceneLimitation_Food_Dresses));
		UICamera.Tap (SingleProduct);
		Run (2f);

		Assert.Empty (Object.FindObjectsOfType<GameMiniStoreManager> ());
		Assert.False (Locked (GameItemId.Bedroom_Radio));
		Assert.True (GameData.SharedData.ConsumeAllCountsLimitationIsReleased ());
		DragOnto (GameItemId.Bedroom_Radio, "Collision_Radio_Obj");
		Run (1f);
		Assert.NotNull (Prop (3));
		AssertNoErrors ();
	}

	[Fact]
	public void WhileOneItemsSequenceRunsNoOtherItemStartsButTheLampStillWorks ()
	{
		SceneObjects.RegisterMiniStore ();
		// The clock is locked so that touching it would open the store if touches were not
		// blocked.
		EnterBedroom (GameItemId.Bedroom_Clock);
		DragOnto (GameItemId.Bedroom_Blankets, "Collision_Puppy_Obj");
		Run (1f);
		Vector3 tSlot = Item (GameItemId.Bedroom_Cubs).transform.position;

		// One second into the blanket's sequence, every item drag and the clock touch are ignored,
		// but the lamp press still switches it. The lamp starts lit and ends unlit.
		DragOnto (GameItemId.Bedroom_Cubs, "Collision_Puppy_Obj");
		DragOnto (GameItemId.Bedroom_Radio, "Collision_Radio_Obj");
		DragOnto (GameItemId.Bedroom_Blankets, "Collision_Puppy_Obj");
		Touch (GameItemId.Bedroom_Clock);
		FingerGestures.RaiseFingerDown (SceneScreenPos ("Table Lamp"));
		Run (1f);

		Assert.Null (Prop (1));
		Assert.Null (Prop (3));
		// Exactly one Animation belongs to a blanket clone, so the repeated blanket drag did not
		// spawn a second one.
		Assert.Single (Object.FindObjectsOfType<Animation> (), a => a.name == BedroomObjects.Props [0] + "(Clone)");
		Assert.Equal (tSlot, Item (GameItemId.Bedroom_Cubs).transform.position);
		Assert.False (Logged ("[Analytics] Video_Item_Not_Available_Clicked"));
		Assert.Empty (Object.FindObjectsOfType<GameMiniStoreManager> ());
		Assert.False (GameObject.FindWithTag ("Bedroom_TableIamp").GetComponent<BedroomIampLight> ().IsLight);
		AssertStars ("18/100");
		Assert.False (Done (GameItemId.Bedroom_Cubs));
		// Once the blanket sequence has ended, the teddy drag that was ignored before now works.
		DragOnto (GameItemId.Bedroom_Cubs, "Collision_Puppy_Obj");
		Run (1f);
		Assert.NotNull (Prop (1));
		AssertNoErrors ();
	}

	#endregion
}
