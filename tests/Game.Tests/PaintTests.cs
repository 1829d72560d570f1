/*
 * Tests the painting scene, the puppy choice on the map and the dress colour bar. Each painting
 * test registers the paint objects, starts a game and enters the painting from the map. Locked
 * tools and characters open either through a rewarded video made ready beforehand or through the
 * mini store. InMiniStore waits for the store, checks its product, then closes it or pays for it.
 * TakePhoto plays the part of the kit's camera button. Shield's scale is checked at one while the
 * store is open and at zero once it has closed.
 */
using System.IO;
using UnityEngine;
using TabTale.Plugins.PSDK;
using TallenorCommon.DressOrganization;
using Xunit;

/// <summary>The painting (its level, the paint tools, the character dialog, the photo), the puppy choice and the dress colour bar.</summary>
public class PaintTests : GameTest
{
	#region Helpers

	void EnterPainting ()
	{
		PaintObjects.RegisterPaintGame ();
		StartGame ();
		EnterFromMap (GameSceneId.PaintGame);
	}

	static T Find<T> (string pName) where T : Component
	{
		// GameObject.Find returns null for a missing or inactive object, so a wrong name fails
		// here with a null reference.
		return GameObject.Find (pName).GetComponent<T> ();
	}

	static Transform Shield {
		// The shield belongs to the paint kit's GameManager, which is found anew on each read.
		get { return Object.FindObjectOfType<GameManager> ().uguiShieldTrans; }
	}

	static GameMiniStoreManager MiniStore {
		get { return Object.FindObjectOfType<GameMiniStoreManager> (); }
	}

	/// <summary>Waits for the mini store, checks the product it sells, then closes it or buys it (paid by the test).</summary>
	void InMiniStore (GameStoreProductId pProductId, bool pBuy)
	{
		// Waits until the store component exists and its popup is shown, and only then checks
		// which product it sells.
		Assert.True (RunUntil (() => MiniStore != null && Shown ("Mini Store Popup(Clone)")));
		Assert.Equal (pProductId, MiniStore.singleStoreProductId);
		Run (0.5f);
		if (pBuy) {
			// The bundle is marked as paid before the product tap, so the purchase goes through on
			// that tap.
			NativeStoreKit.SetPaidForTest (Bundle (pProductId));
			UICamera.Tap (SingleProduct);
		} else
			Tap (GameButtonId.Store_Close);
		// Finished only when the store is gone and the screen mask takes no taps, so the next step
		// acts on the scene again.
		Assert.True (RunUntil (() => MiniStore == null && !Main.MainScreenMask.ColliderEnabled));
		Run (0.1f);
	}

	/// <summary>The paint kit's camera button: the scene takes a photo of the painting, and its preview opens.</summary>
	void TakePhoto ()
	{
		// Called directly on the scene's controller with the scene camera, the way the kit's
		// camera button would.
		GamePaintGameSceneManager.SharedController.ProcessScreenShortCapture (Main.SceneMainCamera);
		Assert.True (RunUntil (() => Shown ("Photo Preview Popup(Clone)")));
		Run (0.5f);
	}

	static TallenorDressIconCategoryItemData DressItem (string pName)
	{
		// Only the item name is filled in, which is enough for these tests to tell the hat from
		// the scarf.
		return new TallenorDressIconCategoryItemData { itemInfo = new TallenorDressItemInfo { name = pName } };
	}

	static Color Tint (string pItem)
	{
		// Reads the _Discolor colour from the material of the renderer linked to the dressed item.
		// An item with no colour set returns (1, 1, 1, 0).
		return TallenorDressController.SharedController.mDressedSytleItemLinkedRenderers [pItem].material.GetColor ("_Discolor");
	}

	#endregion

	#region Painting

	[Fact]
	public void ThePaintingRunsFromTheMapCountsItsMinuteAndTheKitsHomeButtonLeavesForTheMap ()
	{
		EnterPainting ();

		Assert.Equal ("PaintGame", Application.loadedLevelName);
		// The painting moves the camera to z = -100, and the map puts it back at 0.
		Assert.Equal (-100f, Main.SceneMainCamera.transform.localPosition.z);
		Assert.True (Logged ("[Analytics] Map_Paint_Entry"));
		Assert.True (Logged ("[Analytics] Scene_Entry {From_Map_Click: Paint_unlocked"));
		Animator tHighlight = Find<Animator> ("White_HighLight");
		// WhiteArea turns the highlight's Running flag on and off.
		WhiteArea.Show ();
		Assert.True (tHighlight.GetBool ("Running"));
		WhiteArea.Hide ();
		Assert.False (tHighlight.GetBool ("Running"));
		// Completion is logged once the painting has run a minute: not after 59 seconds, but
		// within the next 3.
		Run (59f);
		Assert.False (Logged ("PaintGame_Completed"));
		Assert.True (RunUntil (() => Logged ("[Analytics] PaintGame_Completed {Completed: Completed}"), 3f));

		EngineHost.PointerClick (GameObject.Find ("HomeButton"));
		RunUntilSceneReady (GameSceneId.Map);
		Assert.Equal (0f, Main.SceneMainCamera.transform.localPosition.z);
		Assert.Equal ("Empty", Application.loadedLevelName);
		AssertNoErrors ();
	}

	[Fact]
	public void APhotoOfThePaintingIsPreviewedAndSavedToTheAlbum ()
	{
		EnterPainting ();

		TakePhoto ();
		// The photo is written to the screenshot path before the preview opens, and the preview
		// frame is sized 1024 by 768.
		Assert.True (File.Exists (Main.ScreenshotPath));
		Assert.NotNull (Find<UITexture> ("Photo").mainTexture);
		Assert.Equal (1024, Find<UISprite> ("mShadowTop").width);
		Assert.Equal (768, Find<UISprite> ("mLineLeft").height);
		Assert.True (Main.ScreenPopupIsShowing && Main.MainScreenMask.ColliderEnabled);
		bool tSaved = false;
		// The capture component reports whether the save worked, and the handler keeps that
		// result.
		Object.FindObjectOfType<GameScreenshotCapture> ().onScreenshotProcessFinished += s => tSaved = s;
		AndroidPermissionsWrapper.AnswerLaterForTest (); // no storage permission yet: Save asks for it
		// The first Save asks for the permission, which stays unanswered. The second tap while the
		// preview shrinks must not save a second time.
		Tap (GameButtonId.Photo_Save);
		Run (0.1f);
		Tap (GameButtonId.Photo_Save); // again while the preview shrinks
		Assert.True (RunUntil (() => !Shown ("Photo Preview Popup(Clone)")));
		Run (0.5f);
		// The save goes through only once the permission is granted, after the preview has already
		// closed. The file lands in the album folder under persistentDataPath.
		AndroidPermissionsWrapper.AllowForTest (); // the player allows once the preview has gone
		Run (0.1f);
		Assert.True (tSaved);
		Assert.True (File.Exists (Path.Combine (Application.persistentDataPath, "PhotoAlbum", "screenshot.png")));
		Assert.True (Logged ("[NativePhotoAlbum] SaveImage " + Main.ScreenshotPath + ": saved"));
		Assert.False (Main.ScreenPopupIsShowing || Main.MainScreenMask.ColliderEnabled);

		// A second photo closed without saving adds no SaveImage line, so the log still holds
		// exactly one.
		TakePhoto ();
		Tap (GameButtonId.Common_Close);
		Assert.True (RunUntil (() => !Shown ("Photo Preview Popup(Clone)")));
		Assert.Single (Log.FindAll (l => l.StartsWith ("[NativePhotoAlbum] SaveImage")));
		Assert.False (Main.ScreenPopupIsShowing || Main.MainScreenMask.ColliderEnabled);
		Assert.Equal (GameSceneId.PaintGame, Main.CurSceneId);
		AssertNoErrors ();
	}

	[Fact]
	public void BackClosesTheCharactersDialogThenThePhotoPreviewAndBackAgainLeavesForTheMap ()
	{
		EnterPainting ();
		SelectCharacterDialog tDialog = Object.FindObjectOfType<SelectCharacterDialog> ();
		// Back first closes the character dialog, shrinking it to zero scale, while the painting
		// keeps playing.
		tDialog.Show (); // the paint kit's characters button
		Run (0.5f);
		EngineHost.PressKey (KeyCode.Escape);
		Run (0.5f);
		Assert.False (tDialog.visible);
		Assert.Equal (Vector3.zero, tDialog.scaleUIParent.transform.localScale);
		Assert.True (Main.CurSceneId == GameSceneId.PaintGame && Main.mCurrSceneManager.IsPlaying);

		TakePhoto ();

		// The second Back closes the photo preview and clears the popup flag and the mask. Only a
		// third Back leaves for the map.
		EngineHost.PressKey (KeyCode.Escape);
		Assert.True (RunUntil (() => !Shown ("Photo Preview Popup(Clone)")));
		Run (0.5f);
		Assert.Equal (GameSceneId.PaintGame, Main.CurSceneId);
		Assert.True (Main.mCurrSceneManager.IsPlaying);
		Assert.False (Main.ScreenPopupIsShowing || Main.MainScreenMask.ColliderEnabled);

		EngineHost.PressKey (KeyCode.Escape);
		RunUntilSceneReady (GameSceneId.Map);
		AssertNoErrors ();
	}

	[Fact]
	public void ALockedPaintToolIsUnlockedByAVideoAndThenReachesThePaintKit ()
	{
		// An ad made ready before entering makes the locked red tool offer a free video, and that
		// offer is logged as an impression.
		PSDKMgr.Instance.GetRewardedAdsService ().MakeAdReadyForTest ();
		EnterPainting ();
		ToolContent tRed = Find<ToolContent> ("Paint_Red");
		ToolContent tBlue = Find<ToolContent> ("Paint_Blue");
		Assert.True (tRed.getFreeImage.activeSelf && !tRed.LockImage.activeSelf);
		Assert.True (Logged ("[Analytics] Rewarded_Videos {Video_Item_Available_Impression: Paint_Red}"));

		// The first click plays the video, unlocks the tool and records it as a video reward,
		// without raising the shield.
		tRed.OnItemClick (); // what the tool's uGUI button calls
		Run (0.1f);
		Assert.True (Logged ("[Analytics] Video_Item_Available_Clicked {PaintGame: Paint_Red}"));
		Assert.True (tRed.mIsUnlocked && GameData.SharedData.HasRvRewardItem ("Paint_Red"));
		Assert.False (tRed.getFreeImage.activeSelf || tRed.LockImage.activeSelf);
		Assert.Equal (Vector3.zero, Shield.localScale);

		// Once unlocked, a click selects the tool. Selecting another tool moves both the selection
		// and its highlight.
		tRed.OnItemClick ();
		Assert.Same (tRed, GameManager.uiEvents.SelectedToolContent);
		Assert.True (tRed.selectImage.activeSelf);
		tBlue.OnItemClick ();
		Assert.Same (tBlue, GameManager.uiEvents.SelectedToolContent);
		Assert.False (tRed.selectImage.activeSelf);
		AssertNoErrors ();
	}

	[Fact]
	public void ACharacterIsChosenInTheDialogAndALockedOneIsUnlockedByAVideo ()
	{
		PSDKMgr.Instance.GetRewardedAdsService ().MakeAdReadyForTest ();
		EnterPainting ();
		SelectCharacterDialog tDialog = Object.FindObjectOfType<SelectCharacterDialog> ();
		SelectCharacterItemButton tPuppy = Find<SelectCharacterItemButton> ("Puppy");
		SelectCharacterItemButton tCat = Find<SelectCharacterItemButton> ("Cat");
		GameManager tKit = Object.FindObjectOfType<GameManager> ();
		// The dialog starts hidden at zero scale. The puppy is free and the cat offers a video.
		Assert.Equal (Vector3.zero, tDialog.scaleUIParent.transform.localScale);
		Assert.False (tPuppy.lockUI.activeSelf || tPuppy.getfreeUI.activeSelf);
		Assert.True (tCat.getfreeUI.activeSelf && !tCat.lockUI.activeSelf);

		tDialog.Show (); // the paint kit's characters button
		Run (0.5f);
		Assert.True (tDialog.visible);
		Assert.Equal (Vector3.one, tDialog.scaleUIParent.transform.localScale);
		// The first click on the cat only unlocks it through the video, so the chosen character is
		// still index 0.
		EngineHost.PointerClick (tCat.gameObject);
		Run (0.1f);
		Assert.Equal (0, tKit.characterIndex);
		Assert.True (tCat.isUnLocked && GameData.SharedData.HasRvRewardItem ("Cat"));
		Assert.False (tCat.getfreeUI.activeSelf || tCat.lockUI.activeSelf);
		Assert.True (Logged ("[Analytics] Video_Item_Available_Clicked {PaintGame: Cat}"));

		// A click on an unlocked character chooses it and closes the dialog. The puppy at index 0
		// can then be chosen again.
		EngineHost.PointerClick (tCat.gameObject);
		Assert.Equal (1, tKit.characterIndex);
		Run (0.5f);
		Assert.False (tDialog.visible);
		Assert.Equal (Vector3.zero, tDialog.scaleUIParent.transform.localScale);
		EngineHost.PointerClick (tPuppy.gameObject);
		Assert.Equal (0, tKit.characterIndex);
		AssertNoErrors ();
	}

	[Fact]
	public void WithoutAVideoALockedToolOrCharacterOpensTheMiniStoreWhoseContentPackUnlocksThemAll ()
	{
		// No ad is made ready, so the red tool and the cat show plain locks and a click on either
		// leads to the store.
		SceneObjects.RegisterMiniStore ();
		EnterPainting ();
		ToolContent tRed = Find<ToolContent> ("Paint_Red");
		SelectCharacterItemButton tCat = Find<SelectCharacterItemButton> ("Cat");
		Assert.True (tRed.LockImage.activeSelf && tCat.lockUI.activeSelf);

		tRed.OnItemClick ();
		Assert.True (Logged ("[Analytics] Got_to_Store {Source: PaintGame_Paint_Red}"));
		Run (0.1f);
		Assert.Equal (Vector3.one, Shield.localScale);
		// Closing the store unbought lowers the shield and leaves both items locked.
		InMiniStore (GameStoreProductId.SceneLimitation_Food_Dresses, false);
		Assert.Equal (Vector3.zero, Shield.localScale);
		Assert.False (tRed.mIsUnlocked || tCat.isUnLocked);
		Assert.True (tRed.LockImage.activeSelf);

		EngineHost.PointerClick (tCat.gameObject);
		Assert.True (Logged ("[Analytics] Got_to_Store {Source: PaintGame_Cat}"));
		// Buying through the cat unlocks the red tool too, since one product covers both. No video
		// reward is recorded for the tool.
		InMiniStore (GameStoreProductId.SceneLimitation_Food_Dresses, true);
		Assert.True (tRed.mIsUnlocked && tCat.isUnLocked);
		Assert.False (tRed.LockImage.activeSelf || tCat.lockUI.activeSelf);
		Assert.False (GameData.SharedData.HasRvRewardItem ("Paint_Red"));
		AssertNoErrors ();
	}

	#endregion

	#region Puppy choice

	[Fact]
	public void AnOwnedPuppyChosenInThePopupIsDressedAndALockedOneOpensTheMiniStore ()
	{
		SceneObjects.RegisterMiniStore ();
		// The second puppy's dress parts are registered as assets before the game starts, so it
		// can be dressed when chosen.
		foreach (string tPart in GameData.SharedData.PuppyBaseDress [GamePuppyId.PuppyId_Puppy2])
			MapObjects.Asset (tPart);
		StartGame ();

		Tap (GameButtonId.Common_SelectPuppy);
		Run (0.5f);
		Assert.True (Button (GameButtonId.Map_Select_Puppy3).GetComponent<GameUISelectPuppySpriteButton> ().mLockGameObject.activeSelf);
		Assert.False (Button (GameButtonId.Map_Select_Puppy2).GetComponent<GameUISelectPuppySpriteButton> ().mLockGameObject.activeSelf);
		Tap (GameButtonId.Map_Select_Puppy2);
		Assert.True (RunUntil (() => !Shown ("Popup Select Face(Clone)")));
		Assert.True (Logged ("[Analytics] Puppy_Unlocked_Clicked {Puppy: Puppy2}"));
		Assert.Equal (GamePuppyId.PuppyId_Puppy2, GameData.SharedData.CurSelectPuppy);
		Assert.Equal ("common_btn_puppy2", Button (GameButtonId.Common_SelectPuppy).GetComponent<UISprite> ().spriteName);
		Assert.NotNull (Main.SceneCharacterTrans.Find ("Puppy2_Body"));
		Assert.False (Main.MainScreenMask.ColliderEnabled);

		Tap (GameButtonId.Common_SelectPuppy);
		Run (0.5f);
		// A locked puppy opens the store for the puppies product. Closing the store unbought also
		// closes the choice and keeps the second puppy.
		Tap (GameButtonId.Map_Select_Puppy3);
		Assert.True (Logged ("[Analytics] Puppy_Locked_Clicked {Puppy: Puppy3}"));
		InMiniStore (GameStoreProductId.Unlock_Puppies, false);
		Assert.False (Shown ("Popup Select Face(Clone)"));
		Assert.Equal (GamePuppyId.PuppyId_Puppy2, GameData.SharedData.CurSelectPuppy);
		AssertNoErrors ();
	}

	[Fact]
	public void OnTheFirstLaunchTheMapOpensThePuppyChoiceWhichBackCloses ()
	{
		StartGame (true);
		Assert.True (RunUntil (() => Shown ("Popup Select Face(Clone)")));
		// The first-launch flag is already cleared while the choice is on screen.
		Assert.False (GameData.SharedData.IsFirstOpenGame);
		Run (0.5f);

		// Back closes the choice and leaves the map with no mask.
		EngineHost.PressKey (KeyCode.Escape);
		Assert.True (RunUntil (() => !Shown ("Popup Select Face(Clone)")));
		Run (0.5f);
		Assert.Equal (GameSceneId.Map, Main.CurSceneId);
		Assert.False (Main.MainScreenMask.ColliderEnabled);
		AssertNoErrors ();
	}

	[Fact]
	public void ALockedPuppyIsChosenOnlyOnceThePuppiesProductIsPaid ()
	{
		SceneObjects.RegisterMiniStore ();
		StartGame ();
		Tap (GameButtonId.Common_SelectPuppy);
		Run (0.5f);
		Tap (GameButtonId.Map_Select_Puppy3);
		// Paying unlocks the third puppy. The next opening of the choice shows it unlocked and
		// lets it be chosen.
		InMiniStore (GameStoreProductId.Unlock_Puppies, true);

		Tap (GameButtonId.Common_SelectPuppy);
		Run (0.5f);
		Assert.False (Button (GameButtonId.Map_Select_Puppy3).GetComponent<GameUISelectPuppySpriteButton> ().mLockGameObject.activeSelf);
		Tap (GameButtonId.Map_Select_Puppy3);
		Assert.True (RunUntil (() => !Shown ("Popup Select Face(Clone)")));
		Assert.Equal (GamePuppyId.PuppyId_Puppy3, GameData.SharedData.CurSelectPuppy);
		AssertNoErrors ();
	}

	[Fact]
	public void TappingTheChosenPuppyAgainKeepsItsDressOn ()
	{
		StartGame ();
		MapObjects.Asset ("Dress_Hat");
		// A hat is dressed on the current puppy through the dress controller before the choice
		// opens.
		TallenorDressController.SharedController.PrepareDesignStyleItems (new string[] { "Dress_Hat" });
		TallenorDressController.SharedController.UpdateStyleItems (false);
		Assert.NotNull (Main.SceneCharacterTrans.Find ("Dress_Hat"));
		Tap (GameButtonId.Common_SelectPuppy);
		Run (0.5f);

		// Choosing the puppy that is already on keeps the hat and leaves the choice open.
		Tap (GameButtonId.Map_Select_Puppy1);
		Run (1f);
		Assert.NotNull (Main.SceneCharacterTrans.Find ("Dress_Hat"));
		Assert.True (Shown ("Popup Select Face(Clone)"));
		AssertNoErrors ();
	}

	#endregion

	#region Dress colour

	[Fact]
	public void TheColourBarTintsTheSelectedDressItemRestoresItsDefaultAndRemembersEachItemsSwatch ()
	{
		StartGame ();
		PaintObjects.DressColorBar ();
		GameDressColorButton tColors = GameDressColorButton.SharedController;
		tColors.Init ();
		// What Tint returns for an item with no colour set.
		Color tUntinted = new Color (1f, 1f, 1f, 0f);
		tColors.ItemData = DressItem ("Dress_Hat");
		// While the bar is hidden, a colour tap does not tint the item.
		Tap (GameButtonId.Dress_Color_Red);
		Assert.Equal (tUntinted, Tint ("Dress_Hat"));

		tColors.ShowColorBar (true);
		Tap (GameButtonId.Dress_Color_Red);
		Assert.Equal (Color.red, Tint ("Dress_Hat"));
		Assert.True (Logged ("[Analytics] Dress_up_colors {Click: red}"));
		// Selecting the scarf, which has no colour yet, moves the pressed state to the default
		// button.
		tColors.ItemData = DressItem ("Dress_Scarf");
		Assert.True (Button (GameButtonId.Dress_Color_Default).Pressed && !Button (GameButtonId.Dress_Color_Red).Pressed);
		Tap (GameButtonId.Dress_Color_Blue);
		Assert.Equal (Color.blue, Tint ("Dress_Scarf"));
		Assert.Equal (Color.red, Tint ("Dress_Hat"));

		// Back on the hat, its red shows as pressed and active, and blue as neither, so each item
		// keeps its own swatch.
		tColors.ItemData = DressItem ("Dress_Hat");
		Assert.True (Button (GameButtonId.Dress_Color_Red).Pressed && !Button (GameButtonId.Dress_Color_Blue).Pressed);
		Assert.True (Button (GameButtonId.Dress_Color_Red).transform.GetChild (0).gameObject.activeSelf);
		Assert.False (Button (GameButtonId.Dress_Color_Blue).transform.GetChild (0).gameObject.activeSelf);
		// Default puts the hat back to the untinted colour and logs default.
		Tap (GameButtonId.Dress_Color_Default);
		Assert.Equal (tUntinted, Tint ("Dress_Hat"));
		Assert.True (Logged ("[Analytics] Dress_up_colors {Click: default}"));

		// With the bar hidden again, green reaches neither item.
		tColors.ShowColorBar (false);
		Tap (GameButtonId.Dress_Color_Green);
		Assert.Equal (tUntinted, Tint ("Dress_Hat"));
		Assert.Equal (Color.blue, Tint ("Dress_Scarf"));
		AssertNoErrors ();
	}

	#endregion
}
