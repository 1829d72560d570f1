using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using TallenorCommon.GlobalCommon;

/// <summary>
/// The painting's objects as the engine hands them out: the PaintGame scene prefab, the level "PaintGame" that the
/// paint kit runs (its GameManager and home button, two paint tools, the character dialog, the white highlight,
/// the anchor the saved photo shrinks to) and the screenshot capture with its preview popup; and the dress colour
/// bar with a dressed item. Built from the game's own components; no art.
/// </summary>
public static class PaintObjects
{
	/// <summary>Paint tools: Paint_Red stays locked, Paint_Blue never locks. Characters: Puppy is free, Cat locked.</summary>
	public static void RegisterPaintGame ()
	{
		MapObjects.Asset (GameMainController.SceneResourcePrefix + GameSceneId.PaintGame).AddComponent<GamePaintGameSceneManager> ();
		GameObject tLevel = MapObjects.Asset ("PaintGame Level");
		tLevel.AddComponent<GameManager> ();
		MapObjects.Child (tLevel, "HomeButton").AddComponent<PaintHomeButton> ();
		MapObjects.Child (tLevel, "DisappearTopRight").transform.localPosition = new Vector3 (480f, 340f, 0f);
		MapObjects.Child (MapObjects.Child (tLevel, "HeighLight"), "White_HighLight").AddComponent<Animator> ().gameObject.AddComponent<WhiteArea> ();
		foreach (string tName in new string[] { "Paint_Red", "Paint_Blue" }) {
			GameObject tTool = MapObjects.Child (tLevel, tName);
			foreach (string tPart in new string[] { "freeget", "select", "bady", "Lock" })
				MapObjects.Child (tTool, tPart);
			ToolContent tContent = tTool.AddComponent<ToolContent> ();
			tContent.selfName = tContent.rvName = tName;
			tContent.isNeverLock = tName == "Paint_Blue";
		}

		CharactersCanvas.allCharacterIcons = new string[] { "Puppy", "Cat" };
		CharactersCanvas.lockedCharacters = new System.Collections.Generic.List<string> { "Cat" };
		SelectCharacterDialog tDialog = MapObjects.Child (tLevel, "Characters").AddComponent<SelectCharacterDialog> ();
		tDialog.grayBg = MapObjects.Child (tDialog.gameObject, "GrayBg");
		tDialog.scaleUIParent = MapObjects.Child (tDialog.gameObject, "Panel");
		GameObject tGrid = MapObjects.Child (tDialog.scaleUIParent, "Grid");
		tGrid.AddComponent<GridLayoutGroup> ();
		foreach (string tIcon in CharactersCanvas.allCharacterIcons) {
			GameObject tItem = MapObjects.Child (MapObjects.Child (tGrid, "Slot " + tIcon), tIcon);
			tItem.AddComponent<Image> ();
			SelectCharacterItemButton tButton = tItem.AddComponent<SelectCharacterItemButton> ();
			tButton.getfreeUI = MapObjects.Child (tItem, "GetFree");
			tButton.lockUI = MapObjects.Child (tItem, "Lock");
			tButton.selectEffectObj = MapObjects.Child (tItem, "Select");
			tButton.targetEvents = new UnityEngine.Events.UnityEvent ();
		}
		EngineHost.RegisterLevel ("PaintGame", () => {
			GameObject tLoaded = (GameObject)Object.Instantiate (tLevel);
			// The prefab's wiring: choosing a character closes the dialog.
			SelectCharacterDialog tLoadedDialog = tLoaded.GetComponentInChildren<SelectCharacterDialog> ();
			foreach (SelectCharacterItemButton tItem in tLoaded.GetComponentsInChildren<SelectCharacterItemButton> ())
				tItem.targetEvents.AddListener (tLoadedDialog.Hide);
		});
		RegisterScreenshotCapture ();
	}

	/// <summary>Resources "common_screenshot_capture" and its preview popup: the photo, the thirds grid, Save and Close.</summary>
	static void RegisterScreenshotCapture ()
	{
		GameObject tPopup = MapObjects.Asset ("Photo Preview Popup");
		tPopup.AddComponent<UIPanel> ();
		tPopup.AddComponent<TallenorUITransitionPlayer> ();
		MapObjects.Child (tPopup, "Photo").AddComponent<UITexture> ().gameObject.AddComponent<GameUIPopupPhotoContent> ();
		GamePhotoGrid tGrid = MapObjects.Child (tPopup, "Grid").AddComponent<GamePhotoGrid> ();
		foreach (FieldInfo tField in typeof(GamePhotoGrid).GetFields ())
			tField.SetValue (tGrid, MapObjects.Child (tGrid.gameObject, tField.Name).AddComponent<UISprite> ());
		MapObjects.Button (tPopup, GameButtonId.Photo_Save);
		MapObjects.Button (tPopup, GameButtonId.Common_Close);
		MapObjects.Asset ("common_screenshot_capture").AddComponent<GameScreenshotCapture> ().previewPopupObjectPrefab = tPopup;
	}

	/// <summary>
	/// The colour bar of the dress-up scene (tagged "UIPanel_Color", with its Animation and the five swatches, each
	/// with its highlight as child 0) and two dress items put on the character, untinted ("_Discolor" alpha 0).
	/// </summary>
	public static GameObject DressColorBar ()
	{
		foreach (string tItem in new string[] { "Dress_Hat", "Dress_Scarf" }) {
			GameObject tPrefab = MapObjects.Asset (tItem);
			MapObjects.Child (tPrefab, "Mesh").AddComponent<SkinnedMeshRenderer> ().sharedMaterial.SetColor ("_Discolor", new Color (1f, 1f, 1f, 0f));
		}
		TallenorCommon.DressOrganization.TallenorDressController.SharedController.PrepareDesignStyleItems (new string[] { "Dress_Hat", "Dress_Scarf" });
		TallenorCommon.DressOrganization.TallenorDressController.SharedController.UpdateStyleItems (false);

		GameObject tBar = new GameObject ("Panel - DressColorBar");
		tBar.tag = "UIPanel_Color";
		tBar.transform.parent = Main.ScreenRootTrans;
		tBar.AddComponent<Animation> ();
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Dress_Color_Green, GameButtonId.Dress_Color_Blue,
			GameButtonId.Dress_Color_Yellow, GameButtonId.Dress_Color_Red, GameButtonId.Dress_Color_Default })
			MapObjects.Child (MapObjects.Button (tBar, tId).gameObject, "Selected").SetActive (false);
		return tBar;
	}

	static GameMainController Main {
		get { return GameMainController.SharedController; }
	}
}
