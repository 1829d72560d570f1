using UnityEngine;

/// <summary>
/// The clinic as the engine hands it out: its scene prefab with the UI (tool bar with the eight tools, the sick spots
/// on the puppy, the plate, the bug popup, the X-ray and magnifier parts, the cure list, the particles), the level
/// (the finish particle), the puppy doll, the star, gift and firework prefabs, the splice games (bone pieces and their
/// places) and the puppy's body item (its "character_body_001" gives the skin tint). UI coordinates are world units;
/// nothing with a collider sits near the origin, where the main camera looks at the puppy.
/// </summary>
public static class ClinicObjects
{
	#region Layout

	/// <summary>The tools: the upper group (at rest) first, then the lower group (shown when the bar slides up).</summary>
	public static readonly GameItemId[] Tools = {
		GameItemId.Clinic_Syringes, GameItemId.Clinic_Heartbeat, GameItemId.Clinic_Medication, GameItemId.Clinic_Magnifier,
		GameItemId.Clinic_Thermometer, GameItemId.Clinic_Clips, GameItemId.Clinic_DrugSpray, GameItemId.Clinic_XrayMachine
	};

	/// <summary>The sick spots, by name, with their check type; a free place each.</summary>
	static readonly string[] sSpotNames = {
		"Thermometer Spot", "Syringe Spot", "Heart Spot", "Medicine Spot", "Thorn 1", "Thorn 2", "Thorn 3", "Scar 1", "Scar 2", "Scar 3",
		"Sprite_Magcheck_0", "Sprite_Magcheck_1", "Sprite_Magcheck_2", "Sprite_BreakBone_0", "Sprite_BreakBone_1", "Sprite_BreakBone_2"
	};

	static readonly PlayCheckItemType[] sSpotTypes = {
		PlayCheckItemType.Clinic_ThermometerCheck, PlayCheckItemType.Clinic_SyringesCheck, PlayCheckItemType.Clinic_HeartBeatCheck,
		PlayCheckItemType.Clinic_MedicineCheck, PlayCheckItemType.Clinic_ThornCheck, PlayCheckItemType.Clinic_ThornCheck,
		PlayCheckItemType.Clinic_ThornCheck, PlayCheckItemType.Clinic_ScarCheck, PlayCheckItemType.Clinic_ScarCheck,
		PlayCheckItemType.Clinic_ScarCheck, PlayCheckItemType.Clinic_MagnifierCheck, PlayCheckItemType.Clinic_MagnifierCheck,
		PlayCheckItemType.Clinic_MagnifierCheck, PlayCheckItemType.Clinic_SpliceCheck, PlayCheckItemType.Clinic_SpliceCheck,
		PlayCheckItemType.Clinic_SpliceCheck
	};

	public static Vector3 SpotPosition (int pIndex)
	{
		return new Vector3 ((pIndex % 8 < 4 ? -440 : 80) + (pIndex % 4) * 120, -150 + (pIndex / 8) * 120, 0);
	}

	#endregion

	public static void Register ()
	{
		GameObject tUi = SceneObjects.MapRoomUI ("Clinic UI");
		SceneObjects.Place (MapObjects.Button (tUi, GameButtonId.Main_Start).gameObject, 480, 340).AddComponent<Animation> ();
		SceneObjects.Place (MapObjects.Button (tUi, GameButtonId.Map_PaintGame).gameObject, 400, 340);
		SceneObjects.Place (MapObjects.Button (tUi, GameButtonId.Common_Effect).gameObject, 480, -200);
		SceneObjects.Place (MapObjects.Button (tUi, GameButtonId.Common_Scene_Down).gameObject, 480, -280);

		GameObject tBar = MapObjects.Child (tUi, "UI - Obj - Foods");
		for (int i = 0; i < Tools.Length; i++)
			Tool (SceneObjects.Place (MapObjects.Child (tBar, "Slot " + i), -420 + (i % 4) * 120, i < 4 ? -300 : -1068), Tools [i]);
		BoxCollider tShield = SceneObjects.Place (MapObjects.Child (tUi, "ToolsShield"), 0, 0, 50).AddComponent<BoxCollider> ();
		tShield.size = new Vector3 (1024, 768, 1);
		GameObject tPlate = Spot (tUi, "Sprite_Plate", PlayCheckItemType.Clinic_PlateCheck, new Vector3 (-150, 190, 0));
		tPlate.AddComponent<UISprite> ().atlas = MapObjects.Child (tUi, "Clinic Atlas").AddComponent<UIAtlas> ();
		GameObject tSpots = MapObjects.Child (tUi, "Puppy Spots");
		for (int i = 0; i < sSpotNames.Length; i++)
			Spot (tSpots, sSpotNames [i], sSpotTypes [i], SpotPosition (i)).GetComponent<GameClinicSickItemData> ().targetSpriteIndex = i - 3;

		foreach (string tName in new string[] { "SmallCompleteParticles", "BigCompleteParticles", "SpliceBoneParticle" })
			for (int i = 0; i < 2; i++)
				MapObjects.Child (MapObjects.Child (tUi, tName), "Particle " + i).AddComponent<ParticleSystem> ();
		MapObjects.Child (tUi, "Panel_Bones").AddComponent<UIPanel> ();
		MapObjects.Child (MapObjects.Child (tUi, "XRayMachineParent"), "Sprite_ light").AddComponent<UISprite> ();
		MapObjects.Child (tUi, "Magnifier_Parent");
		MapObjects.Child (tUi, "CameraMagnifier");
		MapObjects.Child (tUi, "Sprite_findBug").AddComponent<UISprite> ();
		GameObject tBugs = MapObjects.Child (tUi, "magnigier_Bugs_parent");
		for (int i = 0; i < 5; i++) {
			GameObject tBug = SceneObjects.Place (MapObjects.Child (tBugs, "Bug " + i), -200 + i * 100, 300);
			tBug.AddComponent<BoxCollider> ().size = new Vector3 (60, 60, 1);
			tBug.AddComponent<GameClinicBugItem> ();
		}
		MapObjects.Child (MapObjects.Child (tUi, "Texture_Skin"), "Skin").AddComponent<UITexture> ();
		CureList (tUi);
		MapObjects.Child (tUi, "Panel_Center_gift");
		MapObjects.Child (tUi, "Anchor (Center)");
		MapObjects.Child (tUi, "Stars").tag = "Scene_Feed_StatusValueObjs";
		SceneObjects.SetLayer (tUi.transform, LayerMask.NameToLayer ("UI"));

		GameClinicSceneManager tClinic = SceneObjects.Room<GameClinicSceneManager> (GameSceneId.Clinic, tUi, "Clinic", () => new GameObject ("FinishedParticle").AddComponent<ParticleSystem> ());
		tClinic.StatusItemObjName = SceneObjects.Star ("Clinic");
		tClinic.mPuppyDollPrefab = MapObjects.Asset ("Clinic Puppy Doll");
		tClinic.mPuppyDollPrefab.AddComponent<Animation> ();
		tClinic.mFireWorkPrefab = MapObjects.Asset ("Clinic Firework");
		tClinic.mGetGiftPrefab = SceneObjects.Gift ("Clinic", GameButtonId.Feed_Gift);
		tClinic.BubblePromptPrefab = SceneObjects.Prompt ("Clinic");
		for (int i = 0; i < 3; i++)
			SpliceGame (MapObjects.Asset ("SpliceBonesParent_" + i));

		// The puppy's body item, with the body mesh whose texture's centre pixel tints the skin.
		Texture2D tSkin = new Texture2D (2, 2);
		tSkin.SetPixels (0, 0, 2, 2, new Color[] { Color.red, Color.red, Color.red, Color.red });
		MapObjects.Child (MapObjects.Asset ("Puppy1_Body"), "character_body_001").AddComponent<SkinnedMeshRenderer> ().material.mainTexture = tSkin;
	}

	#region Parts

	/// <summary>A tool at its slot: sprite, collider, drag item, finish tween, hint; the gauges, the stethoscope's working
	/// form and the spray's particles where the tool has them.</summary>
	static void Tool (GameObject pSlot, GameItemId pId)
	{
		GameObject tTool = SceneObjects.Place (MapObjects.Child (pSlot, pId.ToString ()), 0, 0);
		tTool.AddComponent<UISprite> ().spriteName = pId.ToString ();
		tTool.AddComponent<BoxCollider> ().size = new Vector3 (80, 80, 1);
		GameUIDragDropItem tItem = tTool.AddComponent<GameUIDragDropItem> ();
		tItem.mItemId = pId;
		tTool.AddComponent<UIPlayTween> ();
		tTool.AddComponent<GameClinicTipController> ();
		if (pId == GameItemId.Clinic_Thermometer || pId == GameItemId.Clinic_Syringes)
			MapObjects.Child (tTool, "Gauge").AddComponent<UISlider> ().value = pId == GameItemId.Clinic_Thermometer ? 0 : 1;
		if (pId == GameItemId.Clinic_Heartbeat)
			tItem.childEffectObj = MapObjects.Child (tTool, "Working");
		if (pId == GameItemId.Clinic_DrugSpray)
			MapObjects.Child (tTool, "Spray").AddComponent<ParticleSystem> ();
	}

	/// <summary>A splice game: three bone pieces on the left, their places on the right.</summary>
	static void SpliceGame (GameObject pGame)
	{
		GameClinicSpliceBoneGame tGame = pGame.AddComponent<GameClinicSpliceBoneGame> ();
		tGame.bonePieces = new GameUIDragDropItem[3];
		tGame.bonePlaces = new Transform[3];
		for (int i = 0; i < 3; i++) {
			GameObject tPiece = SceneObjects.Place (MapObjects.Child (pGame, "Bone Piece " + i), -300, 150 - i * 150);
			tPiece.AddComponent<BoxCollider> ().size = new Vector3 (100, 100, 1);
			tGame.bonePieces [i] = tPiece.AddComponent<GameUIDragDropItem> ();
			tGame.bonePlaces [i] = SceneObjects.Place (MapObjects.Child (pGame, "Bone Place " + i), 200, 150 - i * 150).transform;
		}
		SceneObjects.SetLayer (pGame.transform, LayerMask.NameToLayer ("UI"));
	}

	/// <summary>A sick spot (or the plate): its check type, a collider, and the sprite under it.</summary>
	static GameObject Spot (GameObject pParent, string pName, PlayCheckItemType pType, Vector3 pPosition)
	{
		GameObject tSpot = MapObjects.Child (pParent, pName);
		tSpot.transform.localPosition = pPosition;
		tSpot.AddComponent<BoxCollider> ().size = new Vector3 (80, 80, 1);
		tSpot.AddComponent<GameClinicSickItemData> ().selfItemType = pType;
		MapObjects.Child (tSpot, "Sprite").AddComponent<UISprite> ();
		return tSpot;
	}

	/// <summary>The cure list: the panel with a progress bar, a check mark for each tool and the close button.</summary>
	static void CureList (GameObject pUi)
	{
		GameHospitalCureListData tList = MapObjects.Child (pUi, "Cure List").AddComponent<GameHospitalCureListData> ();
		tList.cureListObj = MapObjects.Child (tList.gameObject, "List Panel");
		tList.cureProgressBar = MapObjects.Child (tList.cureListObj, "Progress").AddComponent<UIProgressBar> ();
		tList.cureProgressBar.value = 0;
		tList.cureStepItemIds = Tools;
		tList.cureStepFinishedObjs = new GameObject[Tools.Length];
		for (int i = 0; i < Tools.Length; i++) {
			tList.cureStepFinishedObjs [i] = MapObjects.Child (tList.cureListObj, "Done " + Tools [i]);
			tList.cureStepFinishedObjs [i].SetActive (false);
		}
		SceneObjects.Place (MapObjects.Button (tList.cureListObj, GameButtonId.Common_Close).gameObject, 300, 250);
	}

	#endregion
}
