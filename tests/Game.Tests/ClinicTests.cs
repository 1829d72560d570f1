/*
 * Drives the clinic scene through simulated UI drags, taps and keys, and checks each of its eight
 * care tasks and the ending. Each test registers the clinic objects, starts the game, buys the
 * clinic product unless told not to, enters from the map and waits until the splice game is
 * loaded. A tool is pressed in the tool bar, first scrolled into view if it is off screen, then
 * dragged so the point it tests with sits on a named target, then released. The multi-step tasks
 * (thorns, scars, bugs, bone) chain those steps. Checks read the tool's own state, the cure list's
 * check marks and progress bar, the doll's played clips, the star label and analytics log lines.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The clinic (GameClinicSceneManager), a paid scene: bought through the store stand-in, entered from the map; its
/// eight tools dragged onto the puppy, the bug hunt's taps and the splice game's drags, the cure list, the tap on the
/// puppy and the ending.
/// </summary>
public class ClinicTests : GameTest
{
	#region Helpers

	/// <summary>Buys the clinic as the program does (the store's paid answer obtains the product), then enters it from the
	/// map and waits until the puppy doll stands and the splice game is loaded.</summary>
	private void EnterClinic (bool pBuy = true)
	{
		// Registration has to come before StartGame. The purchase, when made, comes before entry
		// so the clinic opens unlocked.
		ClinicObjects.Register ();
		StartGame ();
		if (pBuy)
			Buy (GameStoreProductId.SceneLimitation_Clinic);
		EnterFromMap (GameSceneId.Clinic);
		// Entry counts as finished only once the anchor has a child. The X-ray test later takes
		// that child to be the splice game.
		Assert.True (RunUntil (() => GameObject.Find ("Anchor (Center)").transform.childCount > 0), "the splice game is loaded");
	}

	/// <summary>The point each tool checks with, in its own space (GameClinicSceneManager.OnItemDragDorp).</summary>
	private static Vector3 Tip (GameItemId pId)
	{
		// Offsets are in the tool's local space. Tools with no case here, such as the X-ray and
		// the medicine, use zero, so their pivot itself is dragged onto the target.
		switch (pId) {
		case GameItemId.Clinic_Thermometer:
			return new Vector3 (-60, 60, 0);
		case GameItemId.Clinic_Syringes:
			return new Vector3 (-20, -20, 0);
		case GameItemId.Clinic_Heartbeat:
			return new Vector3 (0, 50, 0);
		case GameItemId.Clinic_Clips:
			return new Vector3 (-20, -50, 0);
		case GameItemId.Clinic_DrugSpray:
		case GameItemId.Clinic_Magnifier:
			return new Vector3 (-50, 50, 0);
		default:
			return Vector3.zero;
		}
	}

	private static Vector2 OnScreen (Vector3 pWorld)
	{
		return NGUITools.FindCameraForLayer (LayerMask.NameToLayer ("UI")).WorldToScreenPoint (pWorld);
	}

	/// <summary>A finger goes down on the tool and starts to drag it; first the tool bar's arrow brings the tool's group in
	/// when it is off the screen.</summary>
	private static GameUIDragDropItem Press (GameItemId pId)
	{
		GameUIDragDropItem tTool = Item (pId);
		// A tool group below the screen (y < 0) is brought in with Common_Effect, one above it
		// with Common_Scene_Down. The later bar test shows these move the bar to 768 and back to
		// 0. Half a second lets the slide finish.
		if (OnScreen (tTool.transform.position).y < 0 || OnScreen (tTool.transform.position).y > Screen.height) {
			Tap (OnScreen (tTool.transform.position).y < 0 ? GameButtonId.Common_Effect : GameButtonId.Common_Scene_Down);
			Run (0.5f);
		}
		// The point is read again after any scroll. The one-pixel move gets the drag under way at
		// the tool before DragOver moves it relative to the current touch.
		Vector2 tPos = OnScreen (tTool.transform.position);
		UICamera.Press (tTool.gameObject, tPos);
		UICamera.Drag (tPos + Vector2.one);
		return tTool;
	}

	/// <summary>The held tool is dragged so its tip lies on the target; then one frame runs.</summary>
	private static void DragOver (GameUIDragDropItem pTool, GameObject pTarget)
	{
		// TransformPoint applies the tool's rotation and scale, so this is the world vector from
		// the pivot to the tip.
		Vector3 tTipOffset = pTool.transform.TransformPoint (Tip (pTool.mItemId)) - pTool.transform.position;
		// Placing the pivot at target minus that vector puts the tip on the target. The screen
		// difference is added to the finger's position, not to the pivot's. For example, if the
		// pivot is on screen at (100,100) and the aimed pivot at (280,180), the finger moves by
		// (180,80).
		Vector2 tMove = OnScreen (pTarget.transform.position - tTipOffset) - OnScreen (pTool.transform.position);
		UICamera.Drag (UICamera.currentTouch.pos + tMove);
		// One frame runs so the scene's drag handling sees the new position before the next step.
		Run (Frame);
	}

	/// <summary>Press, drag onto the target, let go.</summary>
	private static GameUIDragDropItem UseOn (GameItemId pId, string pTarget)
	{
		GameUIDragDropItem tTool = Press (pId);
		DragOver (tTool, GameObject.Find (pTarget));
		UICamera.Release (null);
		return tTool;
	}

	private static GameHospitalCureListData CureList {
		get { return UnityEngine.Object.FindObjectOfType<GameHospitalCureListData> (); }
	}

	private static bool Checked (GameItemId pId)
	{
		// The check marks are indexed by the tool's position in ClinicObjects.Tools. A tool not in
		// that array gives index -1 and throws.
		return CureList.cureStepFinishedObjs [Array.IndexOf (ClinicObjects.Tools, pId)].activeSelf;
	}

	private static GameObject ActiveOf (string pPrefix)
	{
		// Each visit shows one of three variants suffixed 0 to 2. GameObject.Find only finds
		// active objects, so the first hit is the one shown, and null means none is active.
		for (int i = 0; i < 3; i++)
			if (GameObject.Find (pPrefix + i) != null)
				return GameObject.Find (pPrefix + i);
		return null;
	}

	private static GameClinicSceneManager Clinic {
		get { return GameClinicSceneManager.ClinicSharedController; }
	}

	private static Animation Doll {
		get { return UnityEngine.Object.FindObjectOfType<GameAnimPlayerController> ().GetComponent<Animation> (); }
	}

	/// <summary>Whether the doll was made to play the clip (a played clip's state keeps the wrap mode it was played with;
	/// clips are placeholders of length 0 here).</summary>
	private static bool Played (string pClip)
	{
		// A clip's state only leaves WrapMode.Default once it has been played, so this reads
		// whether the doll played it.
		return Doll [pClip].wrapMode != WrapMode.Default;
	}

	/// <summary>The magnifier on the bug spot the visit shows, until the bug popup opens.</summary>
	private static GameObject FindBugs ()
	{
		UseOn (GameItemId.Clinic_Magnifier, ActiveOf ("Sprite_Magcheck_").name);
		Run (1.5f);
		// Null if the bug popup did not open within 1.5 s.
		return GameObject.Find ("magnigier_Bugs_parent");
	}

	/// <summary>The bugs still alive in the popup are tapped.</summary>
	private static void KillBugs (GameObject pBugs)
	{
		// Bugs whose collider is disabled are skipped. Two seconds then let the popup close.
		foreach (Transform tBug in pBugs.transform)
			if (tBug.GetComponent<Collider> ().enabled)
				UICamera.Tap (tBug.gameObject);
		Run (2f);
	}

	/// <summary>The X-ray on the broken bone, until the splice game has opened.</summary>
	private static GameClinicSpliceBoneGame FindTheBreak ()
	{
		UseOn (GameItemId.Clinic_XrayMachine, ActiveOf ("Sprite_BreakBone_").name);
		Run (1.5f);
		// The splice game found here is the one loaded at entry, not a new instance (the bone rule
		// test checks this with Assert.Same).
		return UnityEngine.Object.FindObjectOfType<GameClinicSpliceBoneGame> ();
	}

	/// <summary>A bone piece of the splice game is dragged onto a place and let go.</summary>
	private static void DropPiece (GameUIDragDropItem pPiece, Transform pPlace)
	{
		UICamera.Press (pPiece.gameObject, OnScreen (pPiece.transform.position));
		UICamera.Drag (OnScreen (pPlace.position));
		UICamera.Release (null);
		Run (Frame);
	}

	/// <summary>The splice game's pieces are set on their places.</summary>
	private static void SetTheBone (GameClinicSpliceBoneGame pGame)
	{
		// Pieces and places are matched by index. A piece dropped on another index's place is
		// covered in the Rules tests.
		for (int i = 0; i < pGame.bonePieces.Length; i++)
			DropPiece (pGame.bonePieces [i], pGame.bonePlaces [i]);
		Run (2f);
	}

	/// <summary>Each thorn is picked with the clips and dropped on the plate.</summary>
	private static void PullThorns ()
	{
		// The clips are pressed again for each thorn because releasing puts them back. The 0.4 s
		// pause after grabbing lets the plate slide to (150,190) before the drop on it.
		for (int i = 1; i <= 3; i++) {
			GameUIDragDropItem tClips = Press (GameItemId.Clinic_Clips);
			DragOver (tClips, GameObject.Find ("Thorn " + i));
			Run (0.4f);
			DragOver (tClips, GameObject.Find ("Sprite_Plate"));
			UICamera.Release (null);
			Run (0.5f);
		}
		Run (1.5f);
	}

	/// <summary>The spray is held on each scar until it fades away.</summary>
	private static void SprayScars ()
	{
		// The spray stays pressed across all three scars. Each scar gets up to 60 one-frame drags,
		// ending as soon as it is inactive, and must still be active when it is looked up.
		GameUIDragDropItem tSpray = Press (GameItemId.Clinic_DrugSpray);
		for (int i = 1; i <= 3; i++) {
			GameObject tScar = GameObject.Find ("Scar " + i);
			for (int j = 0; j < 60 && tScar.activeSelf; j++)
				DragOver (tSpray, tScar);
		}
		UICamera.Release (null);
		Run (1.5f);
	}

	#endregion

	#region Jobs

	[Fact]
	public void TheThermometerTakesTheTemperature ()
	{
		EnterClinic ();

		GameUIDragDropItem tThermometer = UseOn (GameItemId.Clinic_Thermometer, "Thermometer Spot");
		Run (5f);

		// After 5 s the reading lies between 0.75 and 1.
		Assert.InRange (tThermometer.SelfUISlider.value, 0.75f, 1f);
		Assert.True (tThermometer.IsCompleted);
		Assert.True (Checked (GameItemId.Clinic_Thermometer));
		// One task of eight is done, so the bar reads 1/8 = 0.125.
		Assert.Equal (1f / 8, CureList.cureProgressBar.value);
		// The spot's collider is disabled so the same task cannot be done again.
		Assert.False (GameObject.Find ("Thermometer Spot").GetComponent<Collider> ().enabled);
		Run (10f);
		// Ten more seconds let the thermometer's 8 stars fly to the bar.
		Assert.Equal ("8/100", StarLabel);
		AssertNoErrors ();
	}

	[Fact]
	public void TheSyringeGivesTheInjection ()
	{
		EnterClinic ();

		GameUIDragDropItem tSyringe = UseOn (GameItemId.Clinic_Syringes, "Syringe Spot");
		Run (4f);

		Assert.True (Played ("Clinic_pain_0"));
		Assert.Equal (0.1f, tSyringe.SelfUISlider.value, 3);
		Assert.True (tSyringe.IsCompleted);
		Assert.True (Checked (GameItemId.Clinic_Syringes));
		AssertNoErrors ();
	}

	[Fact]
	public void TheStethoscopeListensToTheHeart ()
	{
		EnterClinic ();

		GameUIDragDropItem tStethoscope = Press (GameItemId.Clinic_Heartbeat);
		// While held, the stethoscope shows no sprite and its effect child instead. After the job
		// it reverts and returns to its slot at local zero.
		Assert.Equal (string.Empty, tStethoscope.SelfUISprite.spriteName);
		Assert.True (tStethoscope.childEffectObj.activeSelf, "dragged in its working form");
		DragOver (tStethoscope, GameObject.Find ("Heart Spot"));
		UICamera.Release (null);
		Run (4f);

		Assert.Equal ("puppy_clinic_btn_stethoscope", tStethoscope.SelfUISprite.spriteName);
		Assert.False (tStethoscope.childEffectObj.activeSelf);
		Assert.Equal (Vector3.zero, tStethoscope.transform.localPosition);
		Assert.True (Checked (GameItemId.Clinic_Heartbeat));
		AssertNoErrors ();
	}

	[Fact]
	public void TheMedicineIsGiven ()
	{
		EnterClinic ();

		GameUIDragDropItem tMedicine = UseOn (GameItemId.Clinic_Medication, "Medicine Spot");
		Run (3f);

		Assert.True (Played ("Clinic_EatMedicine"));
		// A clear colour hides the medicine icon once it has been given.
		Assert.Equal (Color.clear, tMedicine.SelfUISprite.color);
		Assert.True (Checked (GameItemId.Clinic_Medication));
		AssertNoErrors ();
	}

	[Fact]
	public void TheClipsPullThreeThornsToThePlate ()
	{
		EnterClinic ();

		PullThorns ();

		Transform tPlate = GameObject.Find ("Sprite_Plate").transform;
		for (int i = 1; i <= 3; i++) {
			Transform tThorn = GameObject.Find ("Thorn " + i).transform;
			Assert.Equal (tPlate.parent, tThorn.parent);
			// Each thorn is moved under the plate's parent at (-150,190,0), which is also the
			// plate's resting place.
			Assert.Equal (new Vector3 (-150, 190, 0), tThorn.localPosition);
		}
		Assert.Equal (new Vector3 (-150, 190, 0), tPlate.localPosition);
		Assert.True (Item (GameItemId.Clinic_Clips).IsCompleted);
		Assert.True (Checked (GameItemId.Clinic_Clips));
		AssertNoErrors ();
	}

	[Fact]
	public void TheSprayHealsThreeScars ()
	{
		EnterClinic ();

		SprayScars ();

		for (int i = 1; i <= 3; i++)
			Assert.Null (GameObject.Find ("Scar " + i));
		GameUIDragDropItem tSpray = Item (GameItemId.Clinic_DrugSpray);
		Assert.False (tSpray.SelfParticleSystem.isPlaying);
		// The spray ends tilted to 325° about z with its particles stopped, checked to 3 decimals.
		Assert.Equal (325f, tSpray.transform.localEulerAngles.z, 3);
		Assert.True (Checked (GameItemId.Clinic_DrugSpray));
		AssertNoErrors ();
	}

	[Fact]
	public void TheMagnifierFindsTheBugs ()
	{
		EnterClinic ();
		GameObject tSpot = ActiveOf ("Sprite_Magcheck_");

		GameObject tBugs = FindBugs ();
		Assert.True (tBugs != null, "the bug popup opened");
		KillBugs (tBugs);

		Assert.False (tBugs.activeSelf);
		Assert.False (tSpot.activeSelf);
		Assert.Equal ("puppy_clinic_btn_magnifier", Item (GameItemId.Clinic_Magnifier).SelfUISprite.spriteName);
		Assert.True (Checked (GameItemId.Clinic_Magnifier));
		AssertNoErrors ();
	}

	[Fact]
	public void TheXRayFindsTheBrokenBoneAndTheSpliceGameSetsIt ()
	{
		EnterClinic ();
		GameObject tBone = ActiveOf ("Sprite_BreakBone_");
		// The anchor's first child is captured before the X-ray so the test can check that the
		// same object opens.
		GameObject tSpliceGame = GameObject.Find ("Anchor (Center)").transform.GetChild (0).gameObject;

		GameClinicSpliceBoneGame tGame = FindTheBreak ();
		Assert.True (tGame.gameObject == tSpliceGame && tSpliceGame.activeSelf, "the splice game opened");
		DropPiece (tGame.bonePieces [0], tGame.bonePlaces [0]);
		ParticleSystem tParticle = GameObject.Find ("SpliceBoneParticle").GetComponentInChildren<ParticleSystem> ();
		// The splice particle plays at the place the piece landed on.
		Assert.True (tParticle.isPlaying && tParticle.transform.position == tGame.bonePlaces [0].position, "the splice particle played there");
		Assert.Equal (tGame.bonePlaces [0].position, tGame.bonePieces [0].transform.position);
		SetTheBone (tGame);

		// Three pieces set, so the count is 3. The game then closes and the broken-bone sprite
		// hides.
		Assert.Equal (3, Clinic.xRayCompleteCompleteNum);
		Assert.False (tSpliceGame.activeSelf);
		Assert.False (tBone.activeSelf);
		Assert.Equal ("puppy_clinic_btn_xray", Item (GameItemId.Clinic_XrayMachine).SelfUISprite.spriteName);
		Assert.True (Checked (GameItemId.Clinic_XrayMachine));
		AssertNoErrors ();
	}

	[Fact]
	public void TheCureListOpensAndClosesAndTheArrowsSlideTheToolBar ()
	{
		EnterClinic ();

		Tap (GameButtonId.Main_Start);
		Run (0.5f);
		Assert.True (CureList.IsCheckListShow && CureList.cureListObj.activeSelf);
		Tap (GameButtonId.Common_Close);
		Run (0.5f);
		Assert.False (CureList.IsCheckListShow || CureList.cureListObj.activeSelf);

		Transform tBar = GameObject.Find ("UI - Obj - Foods").transform;
		Tap (GameButtonId.Common_Effect);
		Run (0.5f);
		// Common_Effect slides the bar to local y 768, and Common_Scene_Down slides it back to 0.
		Assert.Equal (768f, tBar.localPosition.y, 3);
		Tap (GameButtonId.Common_Scene_Down);
		Run (0.5f);
		Assert.Equal (0f, tBar.localPosition.y, 3);
		AssertNoErrors ();
	}

	[Fact]
	public void TappingThePuppyMakesItReact ()
	{
		EnterClinic ();
		GameObject tDoll = Doll.gameObject;
		// The doll is pressed at its collider's centre as seen by the scene camera. One frame
		// passes between press and release.
		Vector2 tOnScreen = Main.SceneMainCamera.WorldToScreenPoint (tDoll.GetComponent<Collider> ().bounds.center);

		UICamera.Press (tDoll, tOnScreen);
		Run (Frame);
		UICamera.Release (null);

		Assert.True (Played ("Clinic_TapPuppy"));
		AssertNoErrors ();
	}

	[Fact]
	public void AllEightTasksEndTheCureWithAGiftAndTheMap ()
	{
		EnterClinic ();
		Transform tBar = GameObject.Find ("UI - Obj - Foods").transform;

		UseOn (GameItemId.Clinic_Syringes, "Syringe Spot");
		Run (4f);
		UseOn (GameItemId.Clinic_Heartbeat, "Heart Spot");
		Run (4f);
		UseOn (GameItemId.Clinic_Medication, "Medicine Spot");
		Run (3f);
		KillBugs (FindBugs ());
		Run (0.5f);
		// The magnifier lies in the second group, so the bar is now at 768. The next tool must be
		// scrolled back in by Press.
		Assert.Equal (768f, tBar.localPosition.y, 3);
		UseOn (GameItemId.Clinic_Thermometer, "Thermometer Spot");
		Run (4f);
		PullThorns ();
		SprayScars ();
		Run (10f);
		// Seven tasks are done here. The thermometer alone paid 8 of these 80 stars, and the
		// X-ray's task brings the total to 100.
		Assert.Equal ("80/100", StarLabel);
		SetTheBone (FindTheBreak ());
		// The cure list is opened here on purpose. The gift does not come until it is closed.
		Tap (GameButtonId.Main_Start);
		Run (12f);
		Assert.Equal ("100/100", StarLabel);
		Assert.True (UnityEngine.Object.FindObjectOfType<GameGiftEffect> () == null, "the ending waits for the cure list to close");
		Tap (GameButtonId.Common_Close);
		Assert.True (RunUntil (() => UnityEngine.Object.FindObjectOfType<GameGiftEffect> () != null, 5f), "the gift came");
		Run (1f);

		Assert.Equal (1f, CureList.cureProgressBar.value);
		Assert.NotNull (GameObject.Find ("Panel_Center_gift/Clinic Firework(Clone)"));
		Assert.False (Logged ("[Analytics] Clinic_Completed"));
		// The completion event is logged only after the gift is tapped and the map is reached.
		Tap (GameButtonId.Feed_Gift);
		RunUntilSceneReady (GameSceneId.Map);
		Assert.True (Logged ("[Analytics] Clinic_Completed {Completed: Completed}"));
		Assert.Equal (1, GameData.SharedData.GiftCount);
		AssertNoErrors ();
	}

	[Fact]
	public void ThePaintButtonLeavesForThePaintGame ()
	{
		EnterClinic ();

		Tap (GameButtonId.Map_PaintGame);

		Assert.True (Logged ("[Analytics] Clinic_Click_Painting {Click: Click}"));
		// The clinic is stored as the scene to return to from painting.
		Assert.Equal (GameSceneId.Clinic, GameData.SharedData.targetSceneIdToPainting);
		Assert.True (RunUntil (() => Main.CurSceneId == GameSceneId.PaintGame));
	}

	#endregion

	#region Rules

	[Fact]
	public void TheClipsHoldOneThornAtATimeAndLettingGoPutsItBack ()
	{
		EnterClinic ();
		GameObject tPlate = GameObject.Find ("Sprite_Plate"), tThorn = GameObject.Find ("Thorn 2"), tOther = GameObject.Find ("Thorn 3");

		GameUIDragDropItem tClips = Press (GameItemId.Clinic_Clips);
		// Over the plate with nothing held, the status stays 0. Over a thorn it becomes 1, the
		// sprite changes and the thorn hides.
		DragOver (tClips, tPlate);
		Assert.Equal (0, tClips.SelfMessionStatus);
		DragOver (tClips, tThorn);
		Assert.Equal (1, tClips.SelfMessionStatus);
		Assert.Equal ("puppy_clinic_btn_clip_02", tClips.SelfUISprite.spriteName);
		Assert.False (tThorn.activeSelf);
		Run (0.4f);
		// Holding a thorn slides the plate to (150,190).
		Assert.Equal (new Vector3 (150, 190, 0), tPlate.transform.localPosition);
		DragOver (tClips, tOther);
		Assert.True (tOther.activeSelf, "a second thorn is not taken");
		// Letting go anywhere but the plate resets the status and sprite, puts the thorn back with
		// its collider on, returns the plate to (-150,190) and leaves the task unchecked.
		UICamera.Release (null);
		Run (0.4f);

		Assert.Equal (0, tClips.SelfMessionStatus);
		Assert.Equal ("puppy_clinic_btn_clip", tClips.SelfUISprite.spriteName);
		Assert.True (tThorn.activeSelf && tThorn.GetComponent<Collider> ().enabled, "the thorn is back on the puppy");
		Assert.Equal (new Vector3 (-150, 190, 0), tPlate.transform.localPosition);
		Assert.False (Checked (GameItemId.Clinic_Clips));
		AssertNoErrors ();
	}

	[Fact]
	public void BackClosesTheListThenTheBugPopupWhoseHuntGoesOnAtTheNextTryThenLeaves ()
	{
		EnterClinic ();
		GameObject tSpot = ActiveOf ("Sprite_Magcheck_");
		Tap (GameButtonId.Main_Start);
		Run (0.5f);

		// Back closes the open cure list first.
		EngineHost.PressKey (KeyCode.Escape);
		Run (0.5f);
		Assert.False (CureList.IsCheckListShow);
		GameObject tBugs = FindBugs ();
		for (int i = 0; i < 2; i++)
			UICamera.Tap (tBugs.transform.GetChild (i).gameObject);
		// Back now closes the bug popup after two kills. The spot is re-enabled and the
		// magnifier's status reset, and the next try starts with the remaining three bugs.
		EngineHost.PressKey (KeyCode.Escape);
		Run (0.5f);
		Assert.False (tBugs.activeSelf);
		Assert.True (tSpot.GetComponent<Collider> ().enabled, "the spot can be checked again");
		Assert.Equal (0, Item (GameItemId.Clinic_Magnifier).SelfMessionStatus);
		Assert.False (Checked (GameItemId.Clinic_Magnifier));
		KillBugs (FindBugs ());
		Assert.True (Checked (GameItemId.Clinic_Magnifier), "the three bugs left end the hunt");
		// With nothing open, Back leaves the clinic for the map.
		EngineHost.PressKey (KeyCode.Escape);

		RunUntilSceneReady (GameSceneId.Map);
		AssertNoErrors ();
	}

	[Fact]
	public void ABonePieceLetGoOffItsPlaceGoesBackASetOneStaysAndBackKeepsThemForTheNextTry ()
	{
		EnterClinic ();
		GameClinicSpliceBoneGame tGame = FindTheBreak ();
		GameUIDragDropItem tPiece = tGame.bonePieces [0];
		Vector3 tStart = tPiece.transform.localPosition;

		// A piece dropped on another piece's place goes back to its start, and nothing counts.
		DropPiece (tPiece, tGame.bonePlaces [1]);
		Assert.Equal (tStart, tPiece.transform.localPosition);
		Assert.Equal (0, Clinic.xRayCompleteCompleteNum);
		DropPiece (tPiece, tGame.bonePlaces [0]);
		// Once set, a piece stays on its place even when dragged toward another.
		DropPiece (tPiece, tGame.bonePlaces [1]);
		Assert.Equal (tGame.bonePlaces [0].position, tPiece.transform.position);
		DropPiece (tGame.bonePieces [1], tGame.bonePlaces [1]);
		// Back closes the splice game without checking the task, and the set pieces keep their
		// places for the next try.
		EngineHost.PressKey (KeyCode.Escape);
		Run (0.5f);
		Assert.False (tGame.gameObject.activeSelf);
		Assert.False (Checked (GameItemId.Clinic_XrayMachine));
		Assert.Same (tGame, FindTheBreak ());
		Assert.Equal (tGame.bonePlaces [1].position, tGame.bonePieces [1].transform.position);
		DropPiece (tGame.bonePieces [2], tGame.bonePlaces [2]);
		Run (2f);

		Assert.True (Checked (GameItemId.Clinic_XrayMachine), "the third piece sets the bone");
		AssertNoErrors ();
	}

	[Fact]
	public void AnUnboughtClinicIsLockedAndItsToolsDoNothing ()
	{
		// The lock mask and mini store are registered so the unbought clinic can show them.
		// EnterClinic(false) skips the purchase.
		SceneObjects.RegisterLockMask ();
		SceneObjects.RegisterMiniStore ();
		EnterClinic (false);
		Run (1f);

		GameUIDragDropItem tThermometer = UseOn (GameItemId.Clinic_Thermometer, "Thermometer Spot");
		Run (5f);

		Assert.True (Logged ("[Analytics] Scene_Entry {From_Map_Click: Clinic_locked"));
		Assert.True (Clinic.mGameSceneLockMask != null && Clinic.mGameSceneLockMask.SceneLockMaskIsProcessing, "the lock mask covers the clinic");
		// The locked clinic ignores the thermometer: its slider stays at 0 and the task stays
		// unchecked.
		Assert.Equal (0f, tThermometer.SelfUISlider.value);
		Assert.False (Checked (GameItemId.Clinic_Thermometer));
		AssertNoErrors ();
	}

	/// <summary>The clinic asks for no gesture type, so a tap gesture over the puppy does not reach its
	/// ProcessSceneTapAfterBase (whose first act is a log line) and the puppy does not react.</summary>
	[Fact]
	public void ATapGestureTheClinicDidNotAskForIsNotDispatchedToIt ()
	{
		EnterClinic ();
		GameObject tDoll = Doll.gameObject, tSelection = null;
		// Recording the selection shows the tap did hit the doll. The negative checks below then
		// mean the gesture was not passed on, not that it missed.
		FingerGestures.OnGestureEvent += g => tSelection = g.Selection;

		FingerGestures.RaiseTap (Main.SceneMainCamera.WorldToScreenPoint (tDoll.GetComponent<Collider> ().bounds.center));
		Run (1f);

		Assert.Equal (tDoll, tSelection);
		Assert.False (Logged ("aaaa"));
		Assert.False (Played ("Clinic_TapPuppy"));
		AssertNoErrors ();
	}

	#endregion
}
