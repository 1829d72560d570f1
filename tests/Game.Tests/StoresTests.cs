/*
 * Drives the store flows through taps, key presses and simulated time. It covers the locked-scene
 * paywall with its mask and mini store, the full store opened from the map, the store scene with
 * its preview, the mini store reached from locked food or puppies, the rewarded-video unlock, and
 * the rules that tie products to contents and scenes. Setup helpers register the objects a flow
 * needs and then call StartGame. Purchases log as unpaid until NativeStoreKit.SetPaidForTest marks
 * the bundle paid. Saved results are checked through ReloadedData, which drops the cached GameData
 * so that it is read again.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using TabTale.Plugins.PSDK;
using TallenorCommon.GlobalCommon;
using UnityEngine;
using Xunit;
using Id = GameStoreProductId;
using Object = UnityEngine.Object;

/// <summary>The paywall, the full store, the mini store, the store scene, the purchase step and the video unlock.</summary>
public class StoresTests : GameTest
{
	#region Helpers

	/// <summary>
	/// Finds the store button whose product data carries pId's bundle id, skipping buttons with no
	/// data bound. It throws instead of returning null, so a missing product fails at the lookup
	/// with its id in the message.
	/// </summary>
	static GameUIStoreProductSpriteButton Product (Id pId)
	{
		foreach (GameUIStoreProductSpriteButton tButton in Object.FindObjectsOfType<GameUIStoreProductSpriteButton> ())
			if (tButton.StoreProductData != null && tButton.StoreProductData.BundleId == Bundle (pId))
				return tButton;
		throw new Exception ("No product " + pId);
	}

	/// <summary>
	/// Searches only under the named popup, so a button with the same id elsewhere in the scene is
	/// not hit. GameObject.Find matches only active objects, so the popup must be showing.
	/// </summary>
	static void TapIn (string pPopup, GameButtonId pId)
	{
		foreach (GameUISpriteIDButton tButton in GameObject.Find (pPopup).GetComponentsInChildren<GameUISpriteIDButton> ())
			if (tButton.buttonId == pId) {
				UICamera.Tap (tButton.gameObject);
				return;
			}
		throw new Exception ("No " + pId + " in " + pPopup);
	}

	/// <summary>
	/// Looked up by name on every access rather than cached, so it always refers to the object in
	/// the current scene.
	/// </summary>
	static GameObject Cake {
		get { return GameObject.Find ("Cake"); }
	}

	/// <summary>
	/// The bundle id of the mini store's one product, used to check which product a locked scene or
	/// item chose.
	/// </summary>
	static string SingleProductBundle {
		get { return SingleProduct.GetComponent<GameUIStoreProductSpriteButton> ().StoreProductData.BundleId; }
	}

	/// <summary>
	/// Transform.Find also finds inactive children, unlike GameObject.Find, so a hidden button is
	/// found and reported as inactive instead of throwing.
	/// </summary>
	static bool ActiveIn (string pPopup, string pChild)
	{
		return GameObject.Find (pPopup).transform.Find (pChild).gameObject.activeSelf;
	}

	/// <summary>The saved data read again from its file, as the next start of the game reads it.</summary>
	static GameData ReloadedData ()
	{
		EngineHost.PersistentDataPath = EngineHost.PersistentDataPath;
		// Clears the private static cache by reflection, so the next SharedData access builds a
		// new instance from the saved file. If the field is renamed, GetField returns null and
		// SetValue throws.
		typeof(GameData).GetField ("sSharedData", BindingFlags.Static | BindingFlags.NonPublic).SetValue (null, null);
		return GameData.SharedData;
	}

	/// <summary>The park after today's invitation was used: locked, its mini store opens by itself.</summary>
	void EnterLockedPark ()
	{
		// The scene objects are registered before StartGame. DailyRaceTicketSaveDate marks today's
		// invitation as used, which leaves the park locked.
		StoresObjects.RegisterPark ();
		SceneObjects.RegisterMiniStore ();
		SceneObjects.RegisterLockMask ();
		StoresObjects.RegisterStore ();
		GameData.SharedData.DailyRaceTicketSaveDate ();
		StartGame ();
		EnterFromMap (GameSceneId.Park);
		// The extra time lets the mini store open by itself, and every caller asserts on it or
		// taps it right away.
		Run (1.5f);
	}

	/// <summary>The kitchen with its cake used up (a new player has none).</summary>
	void EnterKitchenWithLockedCake ()
	{
		SceneObjects.RegisterKitchen ();
		SceneObjects.RegisterMiniStore ();
		StoresObjects.RegisterStore ();
		// Gives the kitchen a room home popup, which the mini store's home button is expected to
		// open.
		StoresObjects.SetRoomHomePopup (GameSceneId.Feed);
		StoresObjects.AddKitchenFood (GameConsumeCategory.Cake);
		StartGame ();
		EnterFromMap (GameSceneId.Feed);
		Run (0.5f);
	}

	void OpenMapStore ()
	{
		StoresObjects.RegisterStore ();
		StartGame ();
		Tap (GameButtonId.Map_Store);
		Run (1f);
	}

	/// <summary>
	/// Holds the popup store and the store scene to one layout: unlock-all alone in the middle
	/// grid, three products in each of the upper and lower grids, and remove-ads under its fixed
	/// object name.
	/// </summary>
	static void AssertStoreLayout (string pStore)
	{
		Transform tStore = GameObject.Find (pStore).transform;
		Assert.Equal (new int[] { 1, 3, 3 }, new int[] { tStore.Find ("Grid - SmallMiddle").childCount, tStore.Find ("Grid - SmallUp").childCount, tStore.Find ("Grid - SmallDown").childCount });
		Assert.Equal ("Grid - SmallMiddle", Product (Id.Unlock_All).transform.parent.name);
		Assert.Equal ("Grid - SmallUp", Product (Id.SceneLimitation_Park).transform.parent.name);
		Assert.Equal ("001 StoreProduct - com.puppycare.removeads", Product (Id.RemoveAds).name);
		// Of the four buttons, only Common_Back and Store_Restore are expected active; Common_Map
		// and Store_GodMode must be hidden.
		foreach (string tButton in new string[] { "Common_Back", "Common_Map", "Store_GodMode", "Store_Restore" })
			Assert.Equal (tButton == "Common_Back" || tButton == "Store_Restore", ActiveIn (pStore, tButton));
	}

	#endregion

	#region Paywall

	[Fact]
	public void ALockedSceneShowsItsMaskAndTheMiniStoreOfItsProductWhichTheMasksUnlockButtonOpensAgain ()
	{
		EnterLockedPark ();
		Assert.True (Logged ("[Analytics] Scene_Entry {From_Map_Click: Park_locked"));
		Assert.True (Shown ("Mini Store Popup(Clone)"));
		Assert.Equal (Bundle (Id.SceneLimitation_Park), SingleProductBundle);
		// While the lock is up, the park's own music button must take no tap, so MusicIsOn stays
		// true.
		Tap (GameButtonId.Common_Music);
		Assert.True (Main.MusicIsOn, "the locked park's own buttons take no tap");

		// Nothing is marked paid yet, so this purchase fails and the store stays open.
		UICamera.Tap (SingleProduct);
		Run (0.5f);
		Assert.True (Logged ("[NativeStoreKit] Purchase com.puppycare.scenelimitation_park: unpaid"));
		Assert.True (Shown ("Mini Store Popup(Clone)"), "a failed purchase keeps the mini store open");
		TapIn ("Mini Store Popup(Clone)", GameButtonId.Store_Close);
		Run (1f);
		Assert.True (Shown ("Scene Lock Mask(Clone)"));
		Assert.False (ActiveIn ("Scene Lock Mask(Clone)", "Map_Home"));
		// The mask's countdown label must read as two-digit hours, minutes and seconds.
		Assert.Matches (@"^\d\d:\d\d:\d\d$", GameObject.Find ("Time").GetComponent<UILabel> ().text);
		Assert.False (GameData.SharedData.IsSceneAllowEnter (GameSceneId.Park));
		TapIn ("Scene Lock Mask(Clone)", GameButtonId.SceneLock_UnLock);
		Run (1f);
		Assert.True (Shown ("Mini Store Popup(Clone)") && !Shown ("Scene Lock Mask(Clone)"), "the mask's unlock button opens the mini store");
		TapIn ("Mini Store Popup(Clone)", GameButtonId.Store_Close);
		Run (1f);

		TapIn ("Scene Lock Mask(Clone)", GameButtonId.Common_Map);
		RunUntilSceneReady (GameSceneId.Map);
		Assert.False (Main.ScreenPopupIsShowing);
		AssertNoErrors ();
	}

	[Fact]
	public void BackOnALockedSceneClosesTheMiniStoreThenLeavesForTheMap ()
	{
		EnterLockedPark ();
		// The first Escape closes only the mini store that opened by itself; the mask stays.
		EngineHost.PressKey (KeyCode.Escape);
		Run (1f);
		Assert.False (Shown ("Mini Store Popup(Clone)"));
		Assert.True (Shown ("Scene Lock Mask(Clone)"));
		TapIn ("Scene Lock Mask(Clone)", GameButtonId.SceneLock_LeftTime);
		Run (1f);
		Assert.True (Shown ("Mini Store Popup(Clone)"), "the countdown opens the mini store again");
		// Product info is requested once, even though the mini store has opened twice.
		Assert.Single (Log.FindAll (l => l.Contains ("RequestProductInfos")));

		// The second Escape closes the reopened mini store, and the third leaves the locked scene
		// for the map.
		EngineHost.PressKey (KeyCode.Escape);
		Run (1f);
		EngineHost.PressKey (KeyCode.Escape);
		RunUntilSceneReady (GameSceneId.Map);
		AssertNoErrors ();
	}

	[Fact]
	public void BuyingTheSceneInItsMiniStoreUnlocksItForGood ()
	{
		EnterLockedPark ();
		// The bundle is marked paid before the tap, so this one purchase succeeds.
		NativeStoreKit.SetPaidForTest (Bundle (Id.SceneLimitation_Park));
		UICamera.Tap (SingleProduct);
		Run (1.5f);

		Assert.False (Shown ("Mini Store Popup(Clone)"));
		Assert.Null (Object.FindObjectOfType<GameSceneLockMask> ());
		Assert.True (Logged ("[Analytics] Park_duration_locked end"));
		Assert.True (Logged ("[Analytics] Park_duration_unlocked start"));
		Tap (GameButtonId.Common_Music);
		Assert.False (Main.MusicIsOn, "the park takes its buttons");
		// InvitationRemainingTimes is still 0 after the reload, so the saved unlock comes from the
		// purchase and not from an invitation.
		GameData tData = ReloadedData ();
		Assert.True (tData.IsSceneAllowEnter (GameSceneId.Park));
		Assert.Equal (0, tData.InvitationRemainingTimes);
		AssertNoErrors ();
	}

	[Fact]
	public void TheMiniStoresShopOpensTheFullStoreAndTheMaskReturnsAfterIt ()
	{
		EnterLockedPark ();
		TapIn ("Mini Store Popup(Clone)", GameButtonId.Store_Shop);
		Run (1f);
		Assert.True (Shown ("Store Popup(Clone)"));
		Assert.True (Logged ("[Analytics] Got_to_Store {Source: Park_Mini_Store_Got_to_Store}"));

		EngineHost.PressKey (KeyCode.Escape);
		Run (1.5f);
		Assert.False (Shown ("Store Popup(Clone)"));
		Assert.True (Shown ("Scene Lock Mask(Clone)"), "the mask takes the popup slot the store left");
		Assert.False (Shown ("Mini Store Popup(Clone)"));
		Assert.True (Main.ScreenPopupIsShowing);
		AssertNoErrors ();
	}

	[Fact]
	public void WithoutAStoreNoStoreOpensAndTheSceneStaysLocked ()
	{
		// Set before the park is entered, so neither the automatic mini store nor the map's store
		// button can open.
		NativeStoreKit.SetSupportedForTest (false);
		EnterLockedPark ();
		Assert.False (Shown ("Mini Store Popup(Clone)"));
		Assert.True (Shown ("Scene Lock Mask(Clone)"));
		TapIn ("Scene Lock Mask(Clone)", GameButtonId.Common_Map);
		RunUntilSceneReady (GameSceneId.Map);
		Run (1.5f);
		Tap (GameButtonId.Map_Store);
		Run (1f);

		Assert.False (Shown ("Store Popup(Clone)"));
		// The screen mask's collider stays off, so the refused store does not leave the map
		// blocked.
		Assert.False (Main.MainScreenMask.ColliderEnabled);
		// One not-supported prompt for each refused open here: the park's automatic mini store and
		// the map's store button.
		Assert.Equal (2, Log.FindAll (l => l.Contains ("txt_prompt_info_store_not_supported")).Count);
		AssertNoErrors ();
	}

	#endregion

	#region Full store

	[Fact]
	public void TheMapsStoreButtonOpensTheFullStoreWithEveryProductAndItsPrice ()
	{
		// Only remove-ads is given a price, so it is the only label expected to show one;
		// unlock-all's label stays empty.
		NativeStoreKit.SetPriceForTest ("com.puppycare.removeads", "0.99", "$");
		OpenMapStore ();
		Assert.True (Logged ("[Analytics] Got_to_Store {Source: Map_Map_Store}"));
		AssertStoreLayout ("Store Popup(Clone)");
		Assert.Equal ("$0.99", Product (Id.RemoveAds).priceLabel.text);
		Assert.Equal ("", Product (Id.Unlock_All).priceLabel.text);

		TapIn ("Store Popup(Clone)", GameButtonId.Common_Close);
		Run (1f);
		Assert.False (Shown ("Store Popup(Clone)"));
		Assert.True (Logged ("[Analytics] Map_Main_Store {Clicks: Close}"));
		Assert.False (Main.ScreenPopupIsShowing);
		// Closing the store must turn the screen mask off, and the Map_Home tap below confirms
		// that the map takes taps again.
		Assert.False (Main.MainScreenMask.ColliderEnabled);
		Tap (GameButtonId.Map_Home);
		Run (0.5f);
		Assert.True (Shown ("Home Popup(Clone)"), "the map takes taps again");
		AssertNoErrors ();
	}

	[Fact]
	public void UnpaidEveryPurchaseFailsAndOnlyAPaidProductIsRestored ()
	{
		OpenMapStore ();
		// Every product id, unlock-all included, is tapped unpaid in turn. Each tap must log both
		// a failed purchase and the store click for its bundle.
		foreach (Id tId in Enum.GetValues (typeof(Id))) {
			UICamera.Tap (Product (tId).gameObject);
			Run (0.2f);
			Assert.True (Logged ("[NativeStoreKit] Purchase " + Bundle (tId) + ": unpaid"));
			Assert.True (Logged ("[Analytics] Map_Main_Store {Clicks: " + Bundle (tId) + "}"));
		}
		TapIn ("Store Popup(Clone)", GameButtonId.Store_Restore);
		Run (0.2f);

		Assert.True (Logged ("[NativeStoreKit] Restore: nothing"));
		Assert.True (Logged ("[Analytics] Map_Main_Store {Clicks: Restore}"));
		// Remove-ads is marked paid only after the first restore, so that restore finds nothing
		// and the second one returns it.
		NativeStoreKit.SetPaidForTest (Bundle (Id.RemoveAds));
		TapIn ("Store Popup(Clone)", GameButtonId.Store_Restore);
		Run (0.2f);

		Assert.Equal ("txt_store_product_unlocked", Product (Id.RemoveAds).priceLabel.text);
		GameData tData = ReloadedData ();
		Assert.True (tData.AdsIsRemoved);
		// After the reload, only remove-ads may report its contents obtained; every other product
		// stays unobtained.
		foreach (TallenorStoreProductItemData tProduct in tData.StoreProductDatas)
			Assert.Equal (tProduct.BundleId == Bundle (Id.RemoveAds), tProduct.IsContentsObtained);
		AssertNoErrors ();
	}

	[Fact]
	public void BoughtUnlockAllGivesEveryContentAndItIsSaved ()
	{
		OpenMapStore ();
		NativeStoreKit.SetPaidForTest (Bundle (Id.Unlock_All));
		UICamera.Tap (Product (Id.Unlock_All).gameObject);
		Run (0.2f);
		// Unlock-all also marks the other products as unlocked, shown here by the puppies' label.
		Assert.Equal ("txt_store_product_unlocked", Product (Id.Unlock_Puppies).priceLabel.text);
		UICamera.Tap (Product (Id.RemoveAds).gameObject);
		Run (0.2f);
		// Tapping an already covered product only shows the unlocked prompt and starts no
		// purchase.
		Assert.True (Logged ("txt_prompt_info_store_unlocked"));
		Assert.False (Logged ("Purchase com.puppycare.removeads"));

		Assert.True (ReloadedData ().IsAllContentsObtained (), "every product's contents are in unlock-all");
		AssertNoErrors ();
	}

	[Fact]
	public void TheStoreScenePreviewsAProductBeforeBuyingAndGoesBack ()
	{
		StoresObjects.RegisterStoreScene ();
		StartGame ();
		((GameMapSceneManager)Main.mCurrSceneManager).EnterGameSceneWithAnimation (GameSceneId.Store);
		RunUntilSceneReady (GameSceneId.Store);
		AssertStoreLayout ("Store Scene UI(Clone)");

		UICamera.Tap (Product (Id.SceneLimitation_Park).gameObject);
		Run (0.5f);
		Assert.Equal ("txt_store_product_scenelimitation_park", GameObject.Find ("Title").GetComponent<UILabel> ().text);
		EngineHost.PressKey (KeyCode.Escape);
		Run (0.5f);
		Assert.False (Shown ("Store Preview Popup(Clone)"));
		UICamera.Tap (Product (Id.SceneLimitation_Park).gameObject);
		Run (0.5f);
		TapIn ("Store Preview Popup(Clone)", GameButtonId.Store_Preview_Buy);
		Run (0.2f);
		// Buy was tapped once, so exactly one unpaid purchase may be logged.
		Assert.Single (Log.FindAll (l => l.Contains ("[NativeStoreKit] Purchase com.puppycare.scenelimitation_park: unpaid")));
		// A tap on the screen mask behind the preview closes it.
		UICamera.Tap (Main.MainScreenMask.gameObject);
		Run (0.5f);
		Assert.False (Shown ("Store Preview Popup(Clone)"));

		TapIn ("Store Scene UI(Clone)", GameButtonId.Common_Back);
		RunUntilSceneReady (GameSceneId.Map);
		AssertNoErrors ();
	}

	#endregion

	#region Mini store and rewarded video

	[Fact]
	public void WithoutAVideoALockedFoodOpensTheMiniStoreOfTheFoods ()
	{
		EnterKitchenWithLockedCake ();
		Assert.True (Cake.transform.Find ("Lock").gameObject.activeSelf);
		Assert.Null (Object.FindObjectOfType<GameSceneLockMask> ());
		// The cake is tapped twice, and the check below allows only one mini store, so a repeat
		// tap must not open a second one.
		UICamera.Tap (Cake);
		Run (0.5f);
		UICamera.Tap (Cake);
		Run (1f);

		Assert.True (Logged ("[Analytics] Video_Item_Not_Available_Clicked {Kitchen: Cake}"));
		Assert.Single (Object.FindObjectsOfType<GameMiniStoreManager> ());
		// With no video ready, the cake leads to the food-and-dresses product.
		Assert.Equal (Bundle (Id.SceneLimitation_Food_Dresses), SingleProductBundle);
		TapIn ("Mini Store Popup(Clone)", GameButtonId.Store_Close);
		Run (1f);
		Assert.False (Shown ("Mini Store Popup(Clone)"));
		Assert.False (Main.ScreenPopupIsShowing);
		UICamera.Tap (Cake);
		Run (1f);
		// The mini store's home button opens the kitchen's room home popup, not the map.
		TapIn ("Mini Store Popup(Clone)", GameButtonId.Map_Home);
		Run (1f);
		Assert.True (Shown ("Room Home Popup(Clone)"));
		Assert.True (Logged ("[Analytics] Kitchen_Mini_Store {Clicks: Got_to_Home}"));
		AssertNoErrors ();
	}

	[Fact]
	public void TheMiniStoreLeadsToTheFullStoreAndToTheMap ()
	{
		EnterKitchenWithLockedCake ();
		UICamera.Tap (Cake);
		Run (1f);
		TapIn ("Mini Store Popup(Clone)", GameButtonId.Store_Shop);
		Run (1f);
		Assert.True (Shown ("Store Popup(Clone)"));
		Assert.True (Logged ("[Analytics] Got_to_Store {Source: Kitchen_Mini_Store_Got_to_Store}"));
		TapIn ("Store Popup(Clone)", GameButtonId.Common_Close);
		Run (1f);
		// The kitchen itself is free, so closing the full store must not bring up a lock mask.
		Assert.Null (Object.FindObjectOfType<GameSceneLockMask> ());

		UICamera.Tap (Cake);
		Run (1f);
		TapIn ("Mini Store Popup(Clone)", GameButtonId.Common_Map);
		RunUntilSceneReady (GameSceneId.Map);
		Assert.True (Logged ("[Analytics] Kitchen_Mini_Store {Clicks: Got_to_Map}"));
		AssertNoErrors ();
	}

	[Fact]
	public void BuyingTheFoodsInTheMiniStoreUnlocksTheLockedFood ()
	{
		EnterKitchenWithLockedCake ();
		UICamera.Tap (Cake);
		Run (1f);
		UICamera.Tap (SingleProduct);
		EngineHost.PressKey (KeyCode.Escape); // back while the purchase is under way
		Run (0.5f);
		Assert.True (Shown ("Mini Store Popup(Clone)"), "back does not close the store mid-purchase");
		// The second attempt is paid; Escape right after it must not stop the purchase from
		// granting the food.
		NativeStoreKit.SetPaidForTest (Bundle (Id.SceneLimitation_Food_Dresses));
		UICamera.Tap (SingleProduct);
		EngineHost.PressKey (KeyCode.Escape);
		Run (1f);

		Assert.False (Shown ("Mini Store Popup(Clone)"));
		Assert.False (Cake.GetComponent<GameFeedButtonData> ().isLock);
		Assert.False (Cake.transform.Find ("Lock").gameObject.activeSelf);
		// The food-and-dresses product also opens the dress scene, and the reload shows that this
		// was saved.
		Assert.True (ReloadedData ().IsSceneAllowEnter (GameSceneId.Dress));
		AssertNoErrors ();
	}

	[Fact]
	public void AWatchedVideoUnlocksTheFoodWithItsEffect ()
	{
		// The ad is made ready before the kitchen starts, so the cake shows its Free mark instead
		// of the lock.
		PSDKMgr.Instance.GetRewardedAdsService ().MakeAdReadyForTest ();
		EnterKitchenWithLockedCake ();
		Assert.True (Cake.transform.Find ("Free").gameObject.activeSelf);
		UICamera.Tap (Cake);
		Run (0.5f);

		Assert.True (Logged ("[Analytics] Video_Item_Available_Clicked {Kitchen: Cake}"));
		Assert.True (Logged ("[RewardedAds] video shown and watched"));
		// The watched video grants one cake.
		Assert.Equal (1, GameData.SharedData.GetConsumeRemainingCount (GameConsumeCategory.Cake));
		Assert.False (Cake.GetComponent<GameFeedButtonData> ().isLock);
		Assert.True (Cake.GetComponentInChildren<ParticleSystem> ().isPlaying);
		// After two seconds the unlock effect is removed from the cake.
		Run (2f);
		Assert.Null (Cake.GetComponentInChildren<ParticleSystem> ());
		Assert.False (Shown ("Mini Store Popup(Clone)"));
		AssertNoErrors ();
	}

	[Fact]
	public void ALockedPuppyOpensThePuppiesMiniStoreAndBuyingUnlocksThem ()
	{
		SceneObjects.RegisterMiniStore ();
		StartGame ();
		Tap (GameButtonId.Common_SelectPuppy);
		Run (1f);
		Tap (GameButtonId.Map_Select_Puppy3);
		// RunUntil's result is asserted, so the test fails here if the mini store never shows.
		Assert.True (RunUntil (() => Shown ("Mini Store Popup(Clone)")));
		Run (0.5f);
		// On the map, the mini store hides its own map button.
		Assert.False (ActiveIn ("Mini Store Popup(Clone)", "Common_Map"));
		NativeStoreKit.SetPaidForTest (Bundle (Id.Unlock_Puppies));
		UICamera.Tap (SingleProduct);
		Run (1f);

		Assert.False (Shown ("Mini Store Popup(Clone)"));
		// Matched by prefix, since the logged puppy value is not pinned.
		Assert.True (Logged ("[Analytics] Puppy_Locked_Clicked {Puppy: "));
		Assert.True (ReloadedData ().isPuppyObtained (GamePuppyId.PuppyId_Puppy3));
		AssertNoErrors ();
	}

	#endregion

	#region Rules

	[Fact]
	public void EachProductGivesItsOwnContentsOnlyOnceThePurchaseIsPaid ()
	{
		StartGame ();
		// Maps each single product to a check on GameData that is true only once that product's
		// contents are granted.
		Dictionary<Id, Func<GameData, bool>> tContents = new Dictionary<Id, Func<GameData, bool>> {
			{ Id.RemoveAds, d => d.AdsIsRemoved },
			{ Id.SceneLimitation_Bath, d => d.IsSceneReleasedAllowEnter (GameSceneId.Bathroom) },
			{ Id.SceneLimitation_Clinic, d => d.IsSceneReleasedAllowEnter (GameSceneId.Clinic) },
			{ Id.SceneLimitation_Photo, d => d.IsSceneReleasedAllowEnter (GameSceneId.Photo) },
			{ Id.SceneLimitation_Food_Dresses, d => d.IsSceneReleasedAllowEnter (GameSceneId.Dress) && d.ConsumeAllCountsLimitationIsReleased () },
			{ Id.SceneLimitation_Park, d => d.IsSceneReleasedAllowEnter (GameSceneId.Park) && d.ConsumeParkToyLimitationIsReleased () && d.InvitationTimesLimitationIsReleased },
			{ Id.Unlock_Puppies, d => d.isPuppyObtained () },
		};
		// Adds a product holding a dress model pack to the store list at run time, to check that
		// this content type is granted too.
		GameData.SharedData.StoreProductDatas.Add (new TallenorStoreProductItemData ("com.puppycare.", "dresspack", "", null, "",
			new TallenorStoreProductItemContentBaseData[] { new GameStoreProductItemContentDressModelPackData ("Pack1") }));
		foreach (Id tId in tContents.Keys) {
			// Unity runs a started coroutine up to its first yield at once, so the check just
			// after sees the purchase's result without any Run.
			Main.StartCoroutine (GamePluginManager.ShareManager.StoreKitPurchaseProduct (Bundle (tId)));
			// The unpaid attempt must grant nothing before the same product is paid.
			Assert.False (tContents [tId] (GameData.SharedData), tId + " unpaid");
			NativeStoreKit.SetPaidForTest (Bundle (tId));
			Main.StartCoroutine (GamePluginManager.ShareManager.StoreKitPurchaseProduct (Bundle (tId)));
			Assert.True (tContents [tId] (GameData.SharedData), tId + " paid");
		}
		NativeStoreKit.SetPaidForTest ("com.puppycare.dresspack");
		Main.StartCoroutine (GamePluginManager.ShareManager.StoreKitPurchaseProduct ("com.puppycare.dresspack"));

		GameData tData = ReloadedData ();
		foreach (Func<GameData, bool> tContent in tContents.Values)
			Assert.True (tContent (tData));
		Assert.False (TallenorCommon.DressOrganization.TallenorDressAssetManager.SharedManager.DressModelPackIsLocked ("Pack1"));
		// Every content of unlock-all must already be covered by the single products bought above.
		Assert.True (tData.IsTargetProductContentsObtained (Id.Unlock_All), "every content of unlock-all is in the single products");
		AssertNoErrors ();
	}

	[Fact]
	public void PaidScenesAreLockedUntilBoughtAndTheParkAlsoOpensWithAnInvitation ()
	{
		GameData tData = GameData.SharedData;
		// Free scenes can be entered on a new save; the paid scenes in the next list cannot.
		foreach (GameSceneId tScene in new GameSceneId[] { GameSceneId.Map, GameSceneId.Feed, GameSceneId.Bedroom, GameSceneId.Race, GameSceneId.PaintGame, GameSceneId.Store })
			Assert.True (tData.IsSceneAllowEnter (tScene), tScene.ToString ());
		foreach (GameSceneId tScene in new GameSceneId[] { GameSceneId.Bathroom, GameSceneId.Clinic, GameSceneId.Park, GameSceneId.Photo, GameSceneId.Dress })
			Assert.False (tData.IsSceneAllowEnter (tScene), tScene.ToString ());
		// Adding 2 leaves a count of 1. The park can then be entered by invitation but is still
		// not released, as it would be by a purchase.
		tData.InvitationAddRemainingTimes (2);
		Assert.Equal (1, tData.InvitationRemainingTimes);
		Assert.True (tData.IsSceneAllowEnter (GameSceneId.Park));
		Assert.False (tData.IsSceneReleasedAllowEnter (GameSceneId.Park));

		GameMiniStoreManager tStore = new GameObject ().AddComponent<GameMiniStoreManager> ();
		GameSceneId[] tScenes = { GameSceneId.Bathroom, GameSceneId.Clinic, GameSceneId.Park, GameSceneId.Photo, GameSceneId.Dress, GameSceneId.Feed };
		// Runs parallel to tScenes, index by index; Feed maps to the same food-and-dresses product
		// as Dress.
		Id[] tProducts = { Id.SceneLimitation_Bath, Id.SceneLimitation_Clinic, Id.SceneLimitation_Park, Id.SceneLimitation_Photo, Id.SceneLimitation_Food_Dresses, Id.SceneLimitation_Food_Dresses };
		for (int i = 0; i < tScenes.Length; i++) {
			tStore.SetSingleStoreProductId (tScenes [i]);
			Assert.Equal (tProducts [i], tStore.singleStoreProductId);
		}
		// At least one of the scenes above must be answered with the invalid-scene log, while
		// every mapping in the loop still matched.
		Assert.True (Logged ("[SceneLock - MiniStore] Invalid Scene Id."));
	}

	#endregion
}
