using System;
using UnityEngine;

/// <summary>
/// The race as the engine hands it out: the scene's prefab with its manager, the prefabs it adds (the AI puppy,
/// the pause popup, the 3-2-1-GO countdown, the win effects), its UI (tips, thumbnails, order, bone count, pause
/// button, the finish popup) and its level (the curved track, the start and end cameras, the sky, and the
/// obstacles and bridges a test lays out). Built from the game's own components.
/// </summary>
public static class RaceObjects
{
	public const string Level = "Race";

	/// <summary>Registers the race; pTrack lays out the level's obstacles each time the level loads.</summary>
	public static GameRaceSceneManager Register (Action pTrack)
	{
		GameObject tUi = MapObjects.Asset ("Race UI");
		foreach (string tName in new string[] { "TopTip - Obj", "BottomTip - Obj", "LeftTip - Obj", "RightTip - Obj", "UI - Texture - Mask",
			"Anchor (Center)", "Anchor (Top)", "UI - Sprite - Puppy - Thumbnail", "UI - Sprite - AI1 - Thumbnail", "UI - Sprite - AI2 - Thumbnail" })
			MapObjects.Child (tUi, tName);
		MapObjects.Child (tUi, "UI - Sprite - Puppy - Order").AddComponent<UISprite> ();
		GameObject tBones = MapObjects.Child (tUi, "Bones");
		tBones.tag = "Race_Play_BoneNum";
		tBones.AddComponent<UILabel> ();
		MapObjects.Button (tUi, GameButtonId.Race_Pause);
		GameObject tFinish = MapObjects.Child (tUi, "Popup - Obj - RaceFinish");
		GameUIRaceFinishePopup tPopup = tFinish.AddComponent<GameUIRaceFinishePopup> ();
		tPopup.winTitleObj = MapObjects.Child (tFinish, "Win");
		tPopup.loseTitleObj = MapObjects.Child (tFinish, "Lose");
		tPopup.giftNumLabel = MapObjects.Child (tFinish, "Gifts").AddComponent<UILabel> ();
		tPopup.resetVideoFlagObj = MapObjects.Child (tFinish, "Video");
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Race_Finish_OK, GameButtonId.Race_Finish_Close, GameButtonId.Race_Finish_Reset, GameButtonId.Map_PaintGame })
			MapObjects.Button (tFinish, tId);

		GameRaceSceneManager tRace = MapObjects.Asset (GameMainController.SceneResourcePrefix + GameSceneId.Race).AddComponent<GameRaceSceneManager> ();
		tRace.uiRootObjectPrefab = tUi;
		tRace.RaceLevelName = Level;
		tRace.mPuppyPrefab = MapObjects.Asset ("Race Puppy");
		tRace.mPuppyPrefab.AddComponent<Animation> ();
		tRace.mPopupRacePausePrefab = MapObjects.Asset ("Race Pause Popup");
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Race_Pause_Continue, GameButtonId.Race_Pause_Close, GameButtonId.Race_Pause_Map })
			MapObjects.Button (tRace.mPopupRacePausePrefab, tId);
		tRace.mPopupRaceReadyGOPrefab = MapObjects.Asset ("Race Ready GO");
		tRace.mPopupRaceReadyGOPrefab.AddComponent<UIPlayTween> ();
		tRace.mPopupRaceReadyGOPrefab.AddComponent<GameUIRaceReadyGO> ().mNumberSprObj = MapObjects.Child (tRace.mPopupRaceReadyGOPrefab, "Number").AddComponent<UISprite> ();
		tRace.mFireWorkPrefab = MapObjects.Asset ("Race Firework");
		tRace.mCongratulationPrefab = MapObjects.Asset ("Race Congratulation");
		EngineHost.RegisterLevel (Level, () => {
			new GameObject ("Speedway") { tag = "Race_SpeedWay" }.AddComponent<RaceCurvedTool> ();
			foreach (string tCamera in new string[] { "Race_CameraStart", "Race_CameraEnd" }) {
				GameObject tGo = new GameObject (tCamera) { tag = tCamera };
				tGo.AddComponent<Animation> ();
				MapObjects.Child (tGo, "Pos").tag = tCamera + "_Pos";
				MapObjects.Child (tGo, "Focus").tag = tCamera + "_Focus";
			}
			new GameObject ("Sky") { tag = "Race_Sky" };
			pTrack ();
		});
		return tRace;
	}

	/// <summary>An obstacle: a trigger box 0.3 high and pWidth wide on the ground at x, z.</summary>
	public static GameRaceObstacle Obstacle (GameRaceObstacleId pId, float pZ, float pX = 0f, float pWidth = 0.5f)
	{
		GameObject tGo = new GameObject (pId.ToString ());
		tGo.transform.position = new Vector3 (pX, 0f, pZ);
		BoxCollider tBox = tGo.AddComponent<BoxCollider> ();
		tBox.isTrigger = true;
		tBox.center = new Vector3 (0f, 0.15f, 0f);
		tBox.size = new Vector3 (pWidth, 0.3f, 0.2f);
		GameRaceObstacle tObstacle = tGo.AddComponent<GameRaceObstacle> ();
		tObstacle.obstacleId = pId;
		return tObstacle;
	}

	/// <summary>A bridge ("race_bridge_001" high, "race_bridge_002" low) on the layer "Obstacle": one lane wide, from z on.</summary>
	public static void Bridge (string pName, float pX, float pZ, float pLength, float pHeight)
	{
		GameObject tGo = new GameObject (pName);
		tGo.layer = LayerMask.NameToLayer ("Obstacle");
		tGo.transform.position = new Vector3 (pX, pHeight / 2f, pZ + pLength / 2f);
		tGo.AddComponent<BoxCollider> ().size = new Vector3 (0.7f, pHeight, pLength);
	}
}
