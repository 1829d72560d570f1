/*
 * Tests the bathroom scene by driving its tools the way a finger would and checking the state the
 * scene manager, the puppy's materials and the check list show afterwards. EnterBathroom registers
 * the bathroom objects, starts the game, optionally buys the scene and enters it from the map.
 * Hold, Use and Wash press a tool through UICamera, drag it, step the engine frame by frame and
 * release it. Wash runs the tools in the order the scene's rules need, so each later test can
 * reach a tool's precondition with a single call. The Rules tests cover the washing order, the
 * star payout and the paywall.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The bathroom (GameBathroomSceneManager), bought through the store stand-in and entered from the map's home
/// popup: each tool dragged over the puppy through the UI toolkit's camera, the bubbles, the check list, the taps,
/// the ending, and the rules they rest on (the washing order, each tool's star budget, the paywall).
/// </summary>
public class BathroomTests : GameTest
{
	#region Helpers

	/// <summary>
	/// The cast holds only after EnterBathroom has reached the bathroom; with another scene manager
	/// current it throws InvalidCastException.
	/// </summary>
	static GameBathroomSceneManager Bathroom {
		get { return (GameBathroomSceneManager)Main.mCurrSceneManager; }
	}

	/// <summary>
	/// Registration comes before StartGame; pBuyFirst false leaves the scene locked for the paywall
	/// test.
	/// </summary>
	void EnterBathroom (bool pBuyFirst = true)
	{
		BathroomObjects.Register ();
		StartGame ();
		if (pBuyFirst)
			Buy (GameStoreProductId.SceneLimitation_Bath);
		EnterFromMap (GameSceneId.Bathroom);
		Run (0.5f);
	}

	/// <summary>
	/// Looked up by name on every read, so it follows the body if it moves.
	/// </summary>
	static Vector2 Body {
		get { return OnScreen (GameObject.Find ("character_body_001").transform); }
	}

	/// <summary>The sponge's bubbles (hidden or not) on the screen.</summary>
	static Vector2[] Bubbles (Vector2 pOffset = default(Vector2))
	{
		// ConvertAll keeps the order of BubbleObjects, so Bubbles()[i] and BubbleObjects()[i] are
		// the same bubble; the offset is added in screen space.
		return Array.ConvertAll (BubbleObjects (), b => OnScreen (b) + pOffset);
	}

	/// <summary>The shower sprays down-left: held this far up-right of a point, its water falls on it.</summary>
	static readonly Vector2 ShowerOffset = new Vector2 (135f, 150f);

	static Transform[] BubbleObjects ()
	{
		// The true argument also returns inactive bubbles, which the tests need in order to assert
		// that bubbles were closed or washed off.
		return Array.ConvertAll (GameObject.Find ("Bubbles").GetComponentsInChildren<BathroomBubbleAnimationPlay> (true), b => b.transform);
	}

	/// <summary>Presses the tool and drags it to the point (the finger stays down).</summary>
	static GameUIDragDropItem Hold (GameItemId pId, Vector2 pPoint)
	{
		GameUIDragDropItem tTool = Item (pId);
		// The press lands on the tool's own screen position so it picks the tool up before the
		// drag.
		UICamera.Press (tTool.gameObject, OnScreen (tTool.transform));
		UICamera.Drag (pPoint);
		return tTool;
	}

	/// <summary>Drags the tool to each point in turn and holds it there (with a pixel's jiggle) for the time, then lets go.</summary>
	static void Use (GameItemId pId, float pSeconds, params Vector2[] pPoints)
	{
		GameUIDragDropItem tTool = Item (pId);
		UICamera.Press (tTool.gameObject, OnScreen (tTool.transform));
		foreach (Vector2 tPoint in pPoints)
			for (int i = 0; i * Frame < pSeconds; i++) {
				// i % 2 alternates the x offset between 0 and 1 pixel, so every frame reports a
				// drag move even while the point stays the same.
				UICamera.Drag (tPoint + new Vector2 (i % 2, 0f));
				EngineHost.Step (Frame);
			}
		// The release comes only after the last point, so all the points form one drag.
		UICamera.Release (null);
	}

	/// <summary>Each tool as the player finishes it.</summary>
	static void Wash (params GameItemId[] pTools)
	{
		foreach (GameItemId tTool in pTools) {
			switch (tTool) {
			case GameItemId.Bathroom_Brush:
				// Each leaf gets its own press, drag and release of 0.2 s.
				foreach (GameBathroomColliderData tLeaf in UnityEngine.Object.FindObjectsOfType<GameBathroomColliderData> ())
					if (tLeaf.selfBathroomColliderType == BathroomColliderType.LeafType)
						Use (tTool, 0.2f, OnScreen (tLeaf.transform));
				break;
			case GameItemId.Bathroom_Sponge:
				// Opens every bubble, waits a second for them to grow, then rubs the body; the
				// sponge counts only once all its bubbles are open.
				Use (tTool, 0.1f, Bubbles ());
				Run (1f);
				Use (tTool, 0.5f, Body);
				break;
			case GameItemId.Bathroom_Showers:
				// The water is aimed at the bubbles first to wash them off, then at the body for
				// 3.5 s to rinse it.
				Use (tTool, 0.3f, Bubbles (ShowerOffset));
				Run (1.2f);
				Use (tTool, 3.5f, Body + ShowerOffset);
				break;
			default:
				// The towel and the perfume are each rubbed on the body for 2.5 s.
				Use (tTool, 2.5f, Body);
				break;
			}
			// The half second lets the finished tool settle before the next tool is picked up.
			Run (0.5f);
		}
	}

	/// <summary>The alpha of a layer of the puppy's body: 0 the stain, 1 the water.</summary>
	static float Alpha (int pLayer)
	{
		return GameObject.Find ("character_body_001").GetComponent<SkinnedMeshRenderer> ().materials [pLayer].color.a;
	}

	/// <summary>Waits for the last star of a tool to land, taps every star and waits for their flight to the bar.</summary>
	static void CollectStars ()
	{
		Run (2f);
		foreach (GameUIStatusValueButton tStar in UnityEngine.Object.FindObjectsOfType<GameUIStatusValueButton> ())
			UICamera.Tap (tStar.mStatusValueSpr);
		Run (1f);
	}

	static AudioClip Sound (GameAudioClipType pType)
	{
		// The clip is 44100 samples at 44100 Hz, mono, so one second long; it is registered under
		// the path the scene loads, so LastSound can be compared with Assert.Same.
		return EngineHost.RegisterResource ("Audio/" + pType, AudioClip.Create (pType.ToString (), 44100, 1, 44100, false));
	}

	/// <summary>The tool went back to its slot, its slot shows it done and the check list ticks it off.</summary>
	static void AssertToolFinished (GameItemId pId, int pFinishedCount)
	{
		GameUIDragDropItem tTool = Item (pId);
		Assert.True (tTool.IsCompleted, pId + " is completed");
		// A local position of zero means the tool sits back in its slot.
		Assert.Equal (Vector3.zero, tTool.transform.localPosition);
		Assert.True (tTool.transform.parent.Find ("CompleteParent").gameObject.activeSelf, pId + "'s slot shows it done");
		GameUIBathroomCheckListData tList = UnityEngine.Object.FindObjectOfType<GameUIBathroomCheckListData> ();
		// The tick is found by the tool's index in BathroomObjects.Tools, so the check list's
		// order must match that array.
		Assert.True (tList.cureStepFinishedObjs [Array.IndexOf (BathroomObjects.Tools, pId)].activeSelf, pId + " is ticked off");
		// The bar fills in fifths, e.g. 3 tools give 0.6, compared to 3 decimals.
		Assert.Equal (pFinishedCount / 5f, tList.cureProgressBar.value, 3);
		Assert.Equal (pFinishedCount, Bathroom.showerAllToolCompleteNum);
	}

	#endregion

	#region Jobs

	[Fact]
	public void TheBrushKnocksTheFourLeavesOffThePuppy ()
	{
		EnterBathroom ();
		// The leaf is fetched before the wash so the later null check sees it destroyed.
		GameObject tLeaf = GameObject.Find ("LeafHead");

		Wash (GameItemId.Bathroom_Brush);
		Run (1f);

		Assert.Equal (4, Bathroom.leafMessionCompleteNum);
		Assert.True (Bathroom.BrushCompleteStatus);
		Assert.True (tLeaf == null && GameObject.Find ("tipLeafHead") == null, "a knocked leaf falls away with its tip mark");
		Assert.Null (GameObject.Find ("LeafRibcage"));
		AssertToolFinished (GameItemId.Bathroom_Brush, 1);
		AssertNoErrors ();
	}

	[Fact]
	public void TheSpongeSoapsThePuppyOnceItsBubblesAreAllOpen ()
	{
		EnterBathroom ();
		// The stain layer starts fully opaque.
		Assert.Equal (1f, Alpha (0));

		Use (GameItemId.Bathroom_Sponge, 0.1f, Bubbles ());
		Run (1f);
		Assert.All (BubbleObjects (), b => Assert.True (b.gameObject.activeSelf && b.localScale.x > 0.7f, "the sponge opened " + b.name));
		Use (GameItemId.Bathroom_Sponge, 0.5f, Body);

		Assert.True (Bathroom.SpongeCompleteStatus);
		// The sponge is done while the stain is still partly visible; only the rinse clears it to
		// 0.
		Assert.InRange (Alpha (0), 0.5f, 0.85f);
		Assert.Equal (Vector3.down * 100f, GameObject.Find ("Shampoo(Clone)").transform.position);
		Run (0.5f);
		AssertToolFinished (GameItemId.Bathroom_Sponge, 1);
		AssertNoErrors ();
	}

	[Fact]
	public void TheShowerWashesTheBubblesOffAndRinsesTheSoapedPuppy ()
	{
		EnterBathroom ();
		Wash (GameItemId.Bathroom_Sponge);
		// The shower needs a soaped puppy, which this check confirms before rinsing.
		Assert.True (Alpha (0) > 0.5f, "the sponge was done before the stain was half gone");
		ParticleSystem tWater = GameObject.Find ("Particle_water_003").GetComponent<ParticleSystem> ();

		// Hold keeps the finger down so the pressed sprite and the running water can be checked
		// before the release.
		GameUIDragDropItem tShower = Hold (GameItemId.Bathroom_Showers, Bubbles (ShowerOffset) [0]);
		Assert.Equal ("puppy_bath_btn_shower_s", tShower.GetComponent<UISprite> ().spriteName);
		Assert.True (tWater.isPlaying, "the water runs while the shower is held");
		UICamera.Release (null);
		Assert.Equal ("puppy_bath_btn_shower", tShower.GetComponent<UISprite> ().spriteName);
		Assert.False (tWater.isPlaying);
		Use (GameItemId.Bathroom_Showers, 0.3f, Bubbles (ShowerOffset));
		Run (1.2f);
		Assert.All (BubbleObjects (), b => Assert.False (b.gameObject.activeSelf, "the shower washed " + b.name + " off"));
		Use (GameItemId.Bathroom_Showers, 3.5f, Body + ShowerOffset);

		Assert.True (Bathroom.ShowersCompleteStatus);
		Assert.Equal (0f, Alpha (0));
		Assert.Equal (1f, Alpha (1), 3);
		Run (0.5f);
		// The count is 2 because the sponge is already finished.
		AssertToolFinished (GameItemId.Bathroom_Showers, 2);
		AssertNoErrors ();
	}

	[Fact]
	public void TheTowelDriesTheRinsedPuppy ()
	{
		EnterBathroom ();
		Wash (GameItemId.Bathroom_Sponge, GameItemId.Bathroom_Showers);

		Use (GameItemId.Bathroom_Tower, 2.5f, Body);

		Assert.True (Bathroom.TowelCompleteStatus);
		Assert.Equal (0f, Alpha (1));
		Run (0.5f);
		AssertToolFinished (GameItemId.Bathroom_Tower, 3);
		AssertNoErrors ();
	}

	[Fact]
	public void ThePerfumeSpraysThePuppyWhateverWasDoneBefore ()
	{
		EnterBathroom ();
		ParticleSystem tSpray = Item (GameItemId.Bathroom_Perfume).GetComponentInChildren<ParticleSystem> ();

		Hold (GameItemId.Bathroom_Perfume, Body);
		Assert.True (tSpray.isPlaying, "the perfume sprays over the puppy");
		UICamera.Release (null);
		Assert.False (tSpray.isPlaying);
		// Only the perfume is used, and it still counts as the first finished tool.
		Use (GameItemId.Bathroom_Perfume, 2.5f, Body);

		Assert.True (Bathroom.PerfumeCompleteStatus);
		Run (0.5f);
		AssertToolFinished (GameItemId.Bathroom_Perfume, 1);
		AssertNoErrors ();
	}

	[Fact]
	public void FiveToolsAndAFullBarEndTheBathWithAGiftAndTakeThePuppyToTheMap ()
	{
		EnterBathroom ();

		// BathroomObjects.Tools is washed in its own order, which must follow sponge, shower,
		// towel.
		Wash (BathroomObjects.Tools);
		Assert.Equal (5, Bathroom.showerAllToolCompleteNum);
		// Five finished tools are not enough; the ending waits for the stars to fill the bar.
		Assert.False (Logged ("Bathroom_Completed"), "the ending waits for the full bar");
		CollectStars ();
		Assert.Equal ("100/100", StarLabel);
		Assert.True (Logged ("[Analytics] Bathroom_Completed {Completed: Completed}"));
		Run (0.5f);
		Transform tCenter = GameObject.Find ("Center").transform;
		Assert.NotNull (tCenter.Find ("FireWork(Clone)"));
		// The gift arrives only after a further 4.5 s, not when the fireworks start.
		Assert.Equal (0, GameData.SharedData.GiftCount);
		Run (4.5f);
		Assert.Equal (1, GameData.SharedData.GiftCount);
		Assert.NotNull (UnityEngine.Object.FindObjectOfType<GameGiftEffect> ());

		RunUntilSceneReady (GameSceneId.Map, 15f);
		Assert.Null (GameObject.Find ("puppy"));
		Assert.Null (UnityEngine.Object.FindObjectOfType<BathroomBubbleEmitController> ());
		AssertNoErrors ();
	}

	[Fact]
	public void TappingAFloatingBubblePopsItAndTappingThePuppyMakesItReact ()
	{
		// The clips are registered before entering so the scene loads these exact objects.
		AudioClip tPop = Sound (GameAudioClipType.Shower_TapBubbleAudio), tReact = Sound (GameAudioClipType.Park_TapHeadAudio);
		EnterBathroom ();
		Assert.Same (Main.SceneMainCamera.transform.parent, UnityEngine.Object.FindObjectOfType<BathroomBubbleEmitController> ().transform.parent);
		GameObjectLookAtMainCamera tBubble = UnityEngine.Object.FindObjectOfType<GameObjectLookAtMainCamera> ();

		FingerGestures.RaiseTap (OnScreen (tBubble.transform));
		Assert.False (tBubble.gameObject.activeSelf, "the bubble popped");
		Assert.True (GameObject.Find ("Bubble Burst(Clone)").GetComponent<ParticleSystem> ().isPlaying);
		Assert.Same (tPop, LastSound);
		FingerGestures.RaiseTap (Body);

		Assert.Same (tReact, LastSound);
		Assert.True (GameObject.Find ("puppy").GetComponent<Animation> ().IsPlaying ("Standby"), "the puppy went back to its idle");
		AssertNoErrors ();
	}

	[Fact]
	public void TheHomeButtonOpensTheHomePopupWhichClosesOnTheBathroom ()
	{
		EnterBathroom ();
		OpenAndCloseTheHomePopup (GameButtonId.Map_Bathroom);
		AssertNoErrors ();
	}

	[Fact]
	public void TheCheckListOpensAndClosesAndTheBackKeyClosesItBeforeLeaving ()
	{
		EnterBathroom ();
		GameUIBathroomCheckListData tList = UnityEngine.Object.FindObjectOfType<GameUIBathroomCheckListData> ();
		Assert.False (tList.cureListObj.activeSelf);

		Tap (GameButtonId.Bathroom_checklist_Open);
		Run (0.5f);
		Assert.True (tList.IsCheckListShow && tList.cureListObj.activeSelf);
		Tap (GameButtonId.Bathroom_checklist_Close);
		Run (0.5f);
		Assert.False (tList.IsCheckListShow || tList.cureListObj.activeSelf);

		Tap (GameButtonId.Bathroom_checklist_Open);
		Run (0.5f);
		// The first Escape only closes the list and the scene stays; the second one leaves for the
		// map.
		EngineHost.PressKey (KeyCode.Escape);
		Run (0.5f);
		Assert.False (tList.IsCheckListShow, "the back key closed the list");
		Assert.Equal (GameSceneId.Bathroom, Main.CurSceneId);
		EngineHost.PressKey (KeyCode.Escape);
		RunUntilSceneReady (GameSceneId.Map);
		AssertNoErrors ();
	}

	#endregion

	#region Rules

	[Fact]
	public void TheWashGoesSpongeThenShowerThenTowelAndTheSpongeNeedsEveryBubbleOpen ()
	{
		EnterBathroom ();

		// The shower wets the puppy out of order but adds no progress; the towel then dries it,
		// again with no progress.
		Use (GameItemId.Bathroom_Showers, 1f, Body + ShowerOffset);
		Assert.True (Alpha (1) > 0f, "the shower wets the puppy before the sponge");
		Assert.Equal (0f, Bathroom.ShowersProgressValue);
		Use (GameItemId.Bathroom_Tower, 1f, Body);
		Assert.Equal (0f, Alpha (1));
		Assert.Equal (0f, Bathroom.TowelProgressValue);
		Use (GameItemId.Bathroom_Sponge, 0.1f, Bubbles ());
		// After 11 s every bubble has closed itself, so only the reopened first bubble is open for
		// the next rub.
		Run (11f);
		Assert.All (BubbleObjects (), b => Assert.False (b.gameObject.activeSelf, b.name + " closed itself 10 s after it opened"));
		Use (GameItemId.Bathroom_Sponge, 0.1f, Bubbles () [0]);
		Run (1f);
		Use (GameItemId.Bathroom_Sponge, 2.5f, Body);
		Assert.Equal (1f, Bathroom.SpongeProgressValue);
		// Full sponge progress with closed bubbles only halves the stain and leaves the sponge
		// unfinished.
		Assert.Equal (0.5f, Alpha (0), 3);
		Assert.False (Bathroom.SpongeCompleteStatus, "two bubbles were closed");

		// A proper wash afterwards still completes all three, so the failed attempts block
		// nothing.
		Wash (GameItemId.Bathroom_Sponge, GameItemId.Bathroom_Showers, GameItemId.Bathroom_Tower);
		Assert.True (Bathroom.SpongeCompleteStatus && Bathroom.ShowersCompleteStatus && Bathroom.TowelCompleteStatus);
		Assert.Equal (3, Bathroom.showerAllToolCompleteNum);
		AssertNoErrors ();
	}

	[Fact]
	public void AFinishedToolPaysItsWholeStarBudgetInStarsOfFourToSeven ()
	{
		EnterBathroom ();
		Assert.Equal ("0/100", StarLabel);

		Wash (GameItemId.Bathroom_Brush);
		Run (1.5f);
		List<int> tValues = UnityEngine.Object.FindObjectsOfType<GameUIStatusValueButton> ().Select (s => s.mStatusValue).OrderBy (v => v).ToList ();
		Assert.Equal (16, tValues.Sum ());
		// The sorted list skips its smallest value, which may be a remainder; e.g. 2, 7, 7 sums to
		// 16 and passes.
		Assert.All (tValues.Skip (1), v => Assert.InRange (v, 4, 7));
		CollectStars ();

		Assert.Equal ("16/100", StarLabel);
		Assert.Equal (0.16f, GameObject.FindWithTag ("Scene_StatusObj").GetComponent<UISlider> ().value, 3);
		Assert.Equal (0, Bathroom.BrushValue);
		// The brush's budget is spent, and the rest of the 100 stars, 84, is left to the other
		// four tools.
		Assert.Equal (84, Bathroom.SpongValue + Bathroom.ShowersValue + Bathroom.TowerVaule + Bathroom.PerfumeValue);
		AssertNoErrors ();
	}

	[Fact]
	public void ALockedBathroomTakesNoToolUntilItIsBoughtInTheMiniStoreOfItsLockMask ()
	{
		// The mini store and the lock mask are registered before entering unbought, so the locked
		// scene can show them.
		SceneObjects.RegisterMiniStore ();
		SceneObjects.RegisterLockMask ();
		EnterBathroom (false);
		Run (1f);
		Assert.True (Logged ("Scene_Entry {From_Map_Click: Bathroom_locked"));

		// While locked, rubbing the perfume adds no progress.
		Use (GameItemId.Bathroom_Perfume, 2.5f, Body);
		Assert.Equal (0f, Bathroom.PerfumeProgressValue);
		UICamera.Tap (SingleProduct);
		Run (1f);
		// Tapping the product before the store reports it paid leaves the scene locked.
		Assert.Equal (0f, Bathroom.PerfumeProgressValue);
		Assert.False (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Bathroom), "the store answered unpaid");

		// The product is marked paid, then the same tap unlocks the scene and the perfume works.
		NativeStoreKit.SetPaidForTest (Bundle (GameStoreProductId.SceneLimitation_Bath));
		UICamera.Tap (SingleProduct);
		Run (1f);
		Assert.True (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Bathroom));
		Assert.True (Logged ("[Analytics] Bathroom_duration_unlocked start"));
		Use (GameItemId.Bathroom_Perfume, 2.5f, Body);
		Assert.True (Bathroom.PerfumeCompleteStatus);
		AssertNoErrors ();
	}

	#endregion
}
