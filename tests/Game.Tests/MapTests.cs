/*
 * Tests the map scene. Each test starts a game and acts on buildings, gestures, popups and buttons
 * while time runs on. It then checks the map panel's position and scale, the current scene, stored
 * preferences and the logged analytics. MapPanel and Map read the live panel and scene manager at
 * the moment of the call. ReturnFromKitchen leaves the map and comes back to it, so the invitation
 * shows at once. Tests that need the kitchen, the park or the tip dialog register them before
 * StartGame.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The map's jobs: its buildings and zoom, pan and pinch, the entry sequence, the invitation, the tip dialog, back, the "new" flags and the music.</summary>
public class MapTests : GameTest
{
	static Transform MapPanel {
		get { return GameObject.Find ("Map Panel").transform; }
	}

	static GameMapSceneManager Map {
		// The cast throws when the current scene is not the map, so use this only while the map is
		// playing.
		get { return (GameMapSceneManager)Main.mCurrSceneManager; }
	}

	static bool IsNew (GameButtonId pId)
	{
		// A place counts as new while the NewFlag child under its button is active.
		return Button (pId).transform.Find ("NewFlag").gameObject.activeSelf;
	}

	/// <summary>Goes to the kitchen and back, so that the map is entered from a room (the invitation then shows at once).</summary>
	void ReturnFromKitchen ()
	{
		EnterFromMap (GameSceneId.Feed);
		Tap (GameButtonId.Common_Map);
		RunUntilSceneReady (GameSceneId.Map);
	}

	[Fact]
	public void ABuildingZoomsTheMapOntoItAndSwitchesToItsScene ()
	{
		StoresObjects.RegisterPark ();
		StartGame ();
		Run (0.5f);
		// The park button is moved to a known spot so the zoom target can be worked out.
		Button (GameButtonId.Map_Park).transform.localPosition = new Vector3 (300f, 200f, 0f);

		Tap (GameButtonId.Map_Park);
		Run (0.8f);
		// 0.8 seconds in, the zoom is under way. The scale is between 1 and 2 and the screen mask
		// is catching taps, so the clinic tap below must be dropped.
		Assert.InRange (MapPanel.localScale.x, 1.1f, 1.9f);
		Assert.True (Main.MainScreenMask.ColliderEnabled, "the mask takes the taps while the map zooms");
		Tap (GameButtonId.Map_Clinic);
		// Centred on the button at scale 2, pushed in where the background's edge would show: (300, 192) * -2.
		Assert.True (RunUntil (() => Vector3.Distance (MapPanel.localPosition, new Vector3 (-600f, -384f, 0f)) < 0.1f && Mathf.Abs (MapPanel.localScale.x - 2f) < 0.001f, 1f));
		RunUntilSceneReady (GameSceneId.Park);

		Assert.True (Logged ("[Analytics] Map_Scene_Clicks {Scene_Name: Park_unlocked}"), "the daily ticket lets the player in");
		Assert.False (Logged ("Clinic_locked"), "a building tapped while the map zooms is ignored");
		AssertNoErrors ();
	}

	[Fact]
	public void DressAndPhotoHaveNoSceneHereSoTheMapStays ()
	{
		StartGame ();

		Tap (GameButtonId.Map_Dressup);
		Run (2f);
		Tap (GameButtonId.Map_Photo);
		Run (2f);

		foreach (string tLine in new string[] { "Map_Scene_Clicks {Scene_Name: Dress_Up_locked}", "there is no scene Dress here; staying in Map",
			"Map_Scene_Clicks {Scene_Name: Photo_locked}", "there is no scene Photo here; staying in Map" })
			Assert.True (Logged (tLine), tLine);
		// Neither tap leaves the map. Each logs its click as locked along with the note that the
		// scene is missing.
		Assert.Equal (GameSceneId.Map, Main.CurSceneId);
		Assert.True (Map.IsPlaying);
		AssertNoErrors ();
	}

	[Fact]
	public void TheNewFlagsShowUntilTheirPlaceIsVisited ()
	{
		// The flags start on for home, painting and dress up.
		SceneObjects.RegisterKitchen ();
		StartGame ();
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Map_Home, GameButtonId.Map_PaintGame, GameButtonId.Map_Dressup })
			Assert.True (IsNew (tId), tId + " is new");

		Tap (GameButtonId.Map_Dressup);
		Run (2f);
		ReturnFromKitchen ();

		// Tapping dress up cleared its flag although no scene opened, and the kitchen visit
		// cleared home's; painting stays new.
		Assert.False (IsNew (GameButtonId.Map_Home));
		Assert.False (IsNew (GameButtonId.Map_Dressup));
		Assert.True (IsNew (GameButtonId.Map_PaintGame));
		// Reading with a default of 1 shows the kitchen's flag was stored as 0, not just never
		// written.
		Assert.Equal (0, PlayerPrefs.GetInt ("NewFlag_Map_Feed", 1));
		AssertNoErrors ();
	}

	[Fact]
	public void DragPansAndPinchZoomsTheMapWithinItsEdges ()
	{
		StartGame ();
		Vector2 tFrom = new Vector2 (500f, 400f);

		FingerGestures.RaiseDrag (ContinuousGesturePhase.Started, tFrom, tFrom, Vector2.zero);
		// The first update moves the panel by its 100-pixel delta.
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Updated, tFrom, tFrom + new Vector2 (100f, 0f), new Vector2 (100f, 0f));
		Assert.True (Vector3.Distance (new Vector3 (100f, 0f, 0f), MapPanel.localPosition) < 0.01f);
		// The second update asks for 900 by 300 in all. x stops at 342 / 2 = 171 and y at 0.
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Updated, tFrom, tFrom + new Vector2 (900f, 300f), new Vector2 (800f, 300f));
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Ended, tFrom, tFrom + new Vector2 (900f, 300f), Vector2.zero);
		// The 1366 x 768 map on a 1024 x 768 screen: x up to (1366 - 1024) / 2, no room in y.
		Assert.True (Vector3.Distance (new Vector3 (171f, 0f, 0f), MapPanel.localPosition) < 0.01f);

		FingerGestures.RaisePinch (ContinuousGesturePhase.Started, 0f);
		// A pinch of 100 brings the scale to 1.2. A pinch of -400 goes far past the start, and the
		// scale is then held at 1.
		FingerGestures.RaisePinch (ContinuousGesturePhase.Updated, 100f);
		Assert.Equal (1.2f, MapPanel.localScale.x, 3);
		FingerGestures.RaisePinch (ContinuousGesturePhase.Updated, -400f);
		FingerGestures.RaisePinch (ContinuousGesturePhase.Ended, 0f);
		Assert.Equal (1f, MapPanel.localScale.x, 3);

		// Using each gesture once marks its prompt as used.
		Assert.Equal (1, PlayerPrefs.GetInt ("GesturePromptUsed_Map_Drag"));
		Assert.Equal (1, PlayerPrefs.GetInt ("GesturePromptUsed_Map_Pinch"));
		AssertNoErrors ();
	}

	[Fact]
	public void TheFirstLaunchLetsThePlayerPickAPuppyThenOffersTheInvitation ()
	{
		// StartGame(true) runs a first launch, which opens the puppy choice.
		StartGame (true);
		Run (0.5f);
		Assert.NotNull (GameObject.Find ("Popup Select Face(Clone)"));

		Tap (GameButtonId.Map_Select_Puppy2);
		Run (1f);
		Assert.Null (GameObject.Find ("Popup Select Face(Clone)"));
		Assert.Equal (GamePuppyId.PuppyId_Puppy2, GameData.SharedData.CurSelectPuppy);
		Assert.Equal ("common_btn_puppy2", Button (GameButtonId.Common_SelectPuppy).GetComponent<UISprite> ().spriteName);
		Assert.False (GameData.SharedData.IsFirstOpenGame);
		// A first launch shows no rate popup.
		Assert.Null (GameObject.Find ("common_retaus(Clone)"));
		// The invitation is still absent about 29.5 seconds after the start and is present two
		// seconds later.
		Run (28f);
		Assert.Null (GameObject.Find ("Race Invitation Popup(Clone)"));
		Run (2f);
		Assert.NotNull (GameObject.Find ("Race Invitation Popup(Clone)"));
		AssertNoErrors ();
	}

	[Fact]
	public void TheThirdSessionAsksToRateTheGameOnce ()
	{
		// A stored session number of 2 makes this launch the third. That shows the rate popup and
		// stops it from showing again.
		PlayerPrefs.SetInt ("GameData_SessionNumber", 2);
		StartGame ();
		Run (0.5f);
		Assert.NotNull (GameObject.Find ("common_retaus(Clone)"));
		Assert.True (Main.mHaveShowedRateUs);
		Assert.False (GameData.SharedData.CanShowRetausPopup);

		EngineHost.PressKey (KeyCode.Escape);
		Run (1f);
		Assert.Null (GameObject.Find ("common_retaus(Clone)"));
		Assert.False (Main.MainScreenMask.ColliderEnabled);

		// After Restart the session is the fourth, and no popup comes.
		Restart ();
		StartGame ();
		Run (0.5f);
		Assert.Equal (4, GameData.SharedData.SessionNumber);
		Assert.Null (GameObject.Find ("common_retaus(Clone)"));
		AssertNoErrors ();
	}

	[Fact]
	public void AfterARaceTheMapOffersARoomThroughTheTip ()
	{
		SceneObjects.RegisterKitchen ();
		SceneObjects.RegisterTipDialog ();
		StartGame ();
		EnterFromMap (GameSceneId.Feed);
		// Setting the race flag makes the return to the map act as it does after a race, so the
		// invitation appears.
		Main.IsEnterRace = true;
		Tap (GameButtonId.Common_Map);
		RunUntilSceneReady (GameSceneId.Map);
		Assert.True (RunUntil (() => GameObject.Find ("Race Invitation Popup(Clone)") != null));
		Run (0.5f);

		// Declining the invitation opens a tip for one of three rooms and clears the race flag.
		// The tip text and the analytics name vary together.
		Tap (GameButtonId.Race_Pause_Close);
		Assert.True (RunUntil (() => Main.IsTipShow));
		Assert.Matches ("txt_tip_go(Spa|Bedroom|Clinic)", GameObject.Find ("Tip").GetComponent<UILabel> ().text);
		Assert.True (Logged ("[Analytics] Animation_Scene {PopUp_Clicks: Later}"));
		// The log is joined into one string so that a single pattern can search every line.
		Assert.Matches ("Popup_RaceEnd_to_(Shower|BedRoom|Doctor) {Clicks: Popup_Opened}", string.Join ("\n", Log));
		Assert.False (Main.IsEnterRace);
		UICamera.Tap (GameObject.Find ("Close"));
		Run (0.5f);
		Assert.False (Main.IsTipShow);
		Assert.Null (GameObject.Find ("common_tip_dialog(Clone)"));
		Assert.Matches ("Popup_RaceEnd_to_(Shower|BedRoom|Doctor) {Clicks: Close}", string.Join ("\n", Log));
		AssertNoErrors ();
	}

	[Fact]
	public void TheDailyInvitationTakesThePlayerToThePark ()
	{
		SceneObjects.RegisterKitchen ();
		StoresObjects.RegisterPark ();
		StartGame ();
		ReturnFromKitchen ();
		Assert.True (RunUntil (() => GameObject.Find ("Race Invitation Popup(Clone)") != null));
		Run (0.5f);
		Vector3 tPanelPosition = MapPanel.localPosition;
		Vector2 tFrom = new Vector2 (500f, 400f);
		// While the invitation is open, a drag leaves the panel where it was.
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Started, tFrom, tFrom, Vector2.zero);
		FingerGestures.RaiseDrag (ContinuousGesturePhase.Updated, tFrom, tFrom + new Vector2 (100f, 0f), new Vector2 (100f, 0f));
		Assert.Equal (tPanelPosition, MapPanel.localPosition);

		Tap (GameButtonId.Race_Pause_Continue);
		RunUntilSceneReady (GameSceneId.Park);
		Assert.True (Logged ("[Analytics] Animation_Scene {PopUp_Clicks: Go_Now}"));
		Assert.True (Logged ("[Analytics] Scene_Entry {From_Map_Click: Park_unlocked"));
		EngineHost.PressKey (KeyCode.Escape);
		RunUntilSceneReady (GameSceneId.Map);

		// The daily entry is spent: no invitations remain and the park is closed again. The label
		// shows a time with two digits each for hours, minutes and seconds.
		Assert.Equal (0, GameData.SharedData.InvitationRemainingTimes);
		Assert.False (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Park));
		Run (1.5f);
		Assert.Matches (new Regex (@"^\d\d:\d\d:\d\d$"), GameObject.Find ("Label_Invitation_Time").GetComponent<UILabel> ().text);
		AssertNoErrors ();
	}

	[Fact]
	public void BackClosesTheTipAndTheHomePopupAndOtherwiseTheMapStays ()
	{
		SceneObjects.RegisterTipDialog ();
		StartGame ();
		// Below a full food bar the race button opens the tip. Back closes it and logs Close.
		Tap (GameButtonId.Map_Race);
		Run (0.5f);
		EngineHost.PressKey (KeyCode.Escape);
		Run (0.5f);
		Assert.False (Main.IsTipShow);
		Assert.True (Logged ("[Analytics] Popup_RaceClick_to_Feeding {Clicks: Close}"));
		Tap (GameButtonId.Map_Home);
		Run (1f);
		Assert.NotNull (GameObject.Find ("Home Popup(Clone)"));

		EngineHost.PressKey (KeyCode.Escape);
		Run (1.5f);
		Assert.Null (GameObject.Find ("Home Popup(Clone)"));
		// With nothing open, Back from the map has no scene to go to. It logs that and keeps the
		// map playing.
		EngineHost.PressKey (KeyCode.Escape);
		Run (0.5f);

		Assert.True (Logged ("there is no scene Main here; staying in Map"));
		Assert.True (Map.IsPlaying);
		AssertNoErrors ();
	}

	[Fact]
	public void TheMusicButtonTurnsTheMusicOffAndOn ()
	{
		StartGame ();
		// The music plays on the main object's audio source. Each tap flips it and logs Sound_Off
		// or Sound_On.
		AudioSource tMusic = Main.GetComponent<AudioSource> ();
		Assert.True (tMusic.isPlaying);

		Tap (GameButtonId.Common_Music);
		Assert.False (Main.MusicIsOn);
		Assert.False (tMusic.isPlaying);
		Assert.True (Logged ("[Analytics] Map {Clicks: Sound_Off}"));
		Tap (GameButtonId.Common_Music);
		Assert.True (Main.MusicIsOn);
		Assert.True (tMusic.isPlaying);
		Assert.True (Logged ("[Analytics] Map {Clicks: Sound_On}"));
		AssertNoErrors ();
	}

	[Fact]
	public void BelowAFullFoodBarTheRaceTipLeadsToTheKitchen ()
	{
		SceneObjects.RegisterKitchen ();
		SceneObjects.RegisterTipDialog ();
		StartGame ();

		Tap (GameButtonId.Map_Race);
		Run (0.5f);
		Assert.True (Main.IsTipShow);
		Assert.Equal ("txt_tip_goFeed", GameObject.Find ("Tip").GetComponent<UILabel> ().text);
		// The tip shows the puppy currently chosen, by the sprite name stored for its button.
		Assert.Equal (GameData.SharedData.SelectPuppyButtonNames [GameData.SharedData.CurSelectPuppy], GameObject.Find ("Puppy").GetComponent<UISprite> ().spriteName);
		UICamera.Tap (GameObject.Find ("Go"));
		RunUntilSceneReady (GameSceneId.Feed);

		Assert.True (Logged ("[Analytics] Map_Scene_Clicks {Scene_Name: Race_unlocked}"));
		Assert.True (Logged ("[Analytics] Popup_RaceClick_to_Feeding {Clicks: Popup_Opened}"));
		Assert.True (Logged ("[Analytics] Popup_RaceClick_to_Feeding {Clicks: Go}"));
		Assert.Null (GameObject.Find ("common_tip_dialog(Clone)"));
		AssertNoErrors ();
	}
}
