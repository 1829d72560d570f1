using UnityEngine;

/// <summary>
/// The park as the engine hands it out: its scene prefab with the UI (the toy bar with the eight toys, each on a
/// consumable, the tools shield, the hint, the gift panel, the stars), the level (the toys' 3D objects with the
/// catch cameras, the balloon, the finish particle), the star, gift and firework prefabs, and the puppy's pelvis.
/// UI coordinates are world units (pixels from the screen centre); nothing with a collider sits near the origin,
/// where the main camera looks at the puppy.
/// </summary>
public static class ParkObjects
{
	#region Layout

	/// <summary>The toys as the bar holds them; the consumable each counts on (the last three start with none).</summary>
	public static readonly GameItemId[] Toys = {
		GameItemId.Park_Balloon, GameItemId.Park_PaperBox, GameItemId.Park_Kiss, GameItemId.Park_TenissBall,
		GameItemId.Park_FlyPlate, GameItemId.Park_DropBone, GameItemId.Park_BigBall, GameItemId.Park_WaterGun
	};

	static readonly GameConsumeCategory[] sConsumes = {
		GameConsumeCategory.Beef, GameConsumeCategory.DogFood, GameConsumeCategory.Egg, GameConsumeCategory.Milk,
		GameConsumeCategory.Sausage, GameConsumeCategory.Cake, GameConsumeCategory.Icecream, GameConsumeCategory.Popsicle
	};

	/// <summary>Where the balloon floats beside the puppy, in front of it.</summary>
	public static readonly Vector3 BalloonPosition = new Vector3 (0.3f, 0.6f, 0.7f);

	#endregion

	public static void Register ()
	{
		GameObject tUi = SceneObjects.MapRoomUI ("Park UI");
		GameObject tBar = MapObjects.Child (tUi, "UI - Obj - Foods");
		for (int i = 0; i < Toys.Length; i++)
			Toy (SceneObjects.Place (MapObjects.Child (tBar, "Slot " + i), -420 + i * 120, -300), Toys [i], sConsumes [i]);
		SceneObjects.Place (MapObjects.Child (tUi, "ToolsShield"), 0, 0, 50).AddComponent<BoxCollider> ().size = new Vector3 (1024, 768, 1);
		MapObjects.Child (tUi, "Tip").AddComponent<GameClinicTipController> ();
		MapObjects.Child (tUi, "Panel_Gift_parent");
		MapObjects.Child (tUi, "Stars").tag = "Scene_Feed_StatusValueObjs";
		SceneObjects.SetLayer (tUi.transform, LayerMask.NameToLayer ("UI"));

		GameObject tBalloon = MapObjects.Child (MapObjects.Asset ("Park Balloon"), "Balloon");
		tBalloon.transform.localPosition = BalloonPosition;
		tBalloon.AddComponent<BoxCollider> ().size = Vector3.one * 0.2f;
		tBalloon.AddComponent<GameParkToyItemType> ().targetChildAnim = MapObjects.Child (tBalloon, "Pop").AddComponent<Animation> ();
		GameParkSceneManager tPark = SceneObjects.Room<GameParkSceneManager> (GameSceneId.Park, tUi, "Park", () => Level (tBalloon.transform.parent.gameObject));
		tPark.StatusItemObjName = SceneObjects.Star ("Park");
		tPark.mGetGiftPrefab = SceneObjects.Gift ("Park", GameButtonId.Feed_Gift);
		tPark.mFireWorkPrefab = MapObjects.Asset ("Park Firework");
		tPark.BubblePromptPrefab = SceneObjects.Prompt ("Park");
	}

	/// <summary>The bone of the puppy the park reads: its pelvis (standing above 0.15).</summary>
	public static Transform AddPuppyBones (Transform pPuppy)
	{
		return SceneObjects.Place (MapObjects.Child (MapObjects.Child (pPuppy.gameObject, "puppy"), "puppy Pelvis"), 0, 0.2f).transform;
	}

	#region Parts

	/// <summary>A toy at its slot: sprite, collider, drag item, shake tween, its consumable with the lock and free badges, the video unlock.</summary>
	static void Toy (GameObject pSlot, GameItemId pId, GameConsumeCategory pConsume)
	{
		GameObject tToy = SceneObjects.Place (MapObjects.Child (pSlot, pId.ToString ()), 0, 0);
		tToy.AddComponent<UISprite> ().spriteName = pId.ToString ();
		tToy.AddComponent<BoxCollider> ().size = new Vector3 (80, 80, 1);
		tToy.AddComponent<GameUIDragDropItem> ().mItemId = pId;
		tToy.AddComponent<TweenRotation> ().enabled = false;
		GameFeedButtonData tData = tToy.AddComponent<GameFeedButtonData> ();
		tData.mConsumeID = pConsume;
		tData.mSpriteLock = MapObjects.Child (tToy, "Lock").AddComponent<UISprite> ();
		tData.mSpriteGetFree = MapObjects.Child (tToy, "Free").AddComponent<UISprite> ();
		tData.mSpriteLock.gameObject.SetActive (false);
		tData.mSpriteGetFree.gameObject.SetActive (false);
		tToy.AddComponent<GameUnlockItemController> ();
	}

	/// <summary>The level: the toys' objects out of sight (10 below), the four stages of the tennis ball and the plate,
	/// the catch cameras, and the finish particle.</summary>
	static void Level (GameObject pBalloonPrefab)
	{
		GameToysParentController tToys = new GameObject ("Toys").AddComponent<GameToysParentController> ();
		foreach (GameItemId tId in Toys)
			SceneObjects.Place (MapObjects.Child (tToys.gameObject, tId.ToString ()), 0, -10).AddComponent<Animation> ();
		tToys.targetTenissObjs = Stages (tToys.gameObject, "Tennis");
		tToys.targetFlyPlateObjs = Stages (tToys.gameObject, "Plate");
		tToys.cameraTenissPath = SceneObjects.Place (MapObjects.Child (MapObjects.Child (tToys.gameObject, "Tennis Rig"), "Path"), 1, 0.5f, 1);
		tToys.cameraTenissFocus = MapObjects.Child (tToys.gameObject, "Tennis Focus");
		tToys.cameraFlyPlatePath = SceneObjects.Place (MapObjects.Child (MapObjects.Child (tToys.gameObject, "Plate Rig"), "Path"), -1, 0.5f, 1);
		tToys.cameraFlyPlateFocus = MapObjects.Child (tToys.gameObject, "Plate Focus");
		tToys.balloonPrefab = pBalloonPrefab;
		new GameObject ("FinishedParticle").AddComponent<ParticleSystem> ();
	}

	static GameObject[] Stages (GameObject pParent, string pName)
	{
		GameObject[] tStages = new GameObject[4];
		for (int i = 0; i < 4; i++)
			(tStages [i] = SceneObjects.Place (MapObjects.Child (pParent, pName + " " + i), 0, -10)).AddComponent<Animation> ();
		return tStages;
	}

	#endregion
}
