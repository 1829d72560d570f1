// What the map looks up when it is entered, registered the way the engine hands it out: the map scene's
// prefab with its UI on the UI layer (background, the map panel with its transition player and buttons, the invitation
// panel), the home popup, the puppy selection popup, and the Resources prefabs the map instantiates (the race invitation and
// its ticket, the rate-us popup). No art: sprites are names only.
using UnityEngine;
using TallenorCommon.GlobalCommon;

public static class MapObjects
{
	public static void Register ()
	{
		GameObject tUi = Asset ("Map UI");
		GameObject tPanel = Child (tUi, "Map Panel");
		tPanel.AddComponent<UIPanel> ();
		tPanel.AddComponent<TallenorUITransitionPlayer> ();
		UITexture tBackground = Child (tPanel, "BackGround").AddComponent<UITexture> ();
		tBackground.width = 1366;
		tBackground.height = 768;
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Map_Home, GameButtonId.Map_PaintGame, GameButtonId.Map_Dressup })
			Child (Button (tPanel, tId).gameObject.AddComponent<GameNewFlagButton> ().gameObject, "NewFlag");
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Map_Clinic, GameButtonId.Map_Park, GameButtonId.Map_Race,
			GameButtonId.Map_Photo, GameButtonId.Map_Store, GameButtonId.Common_Music, GameButtonId.Common_ForParent })
			Button (tPanel, tId);
		GameUISelectFaceButton tSelectPuppy = Button<GameUISelectFaceButton> (tPanel, GameButtonId.Common_SelectPuppy);
		tSelectPuppy.PopupSelectFace = SelectPuppyPopup ();
		Child (tUi, "TextureInvitation");
		Child (tUi, "Panel - Sprite Buttons");
		foreach (Transform tChild in tUi.GetComponentsInChildren<Transform> (true))
			tChild.gameObject.layer = LayerMask.NameToLayer ("UI");

		GameMapSceneManager tMap = Asset (GameMainController.SceneResourcePrefix + GameSceneId.Map).AddComponent<GameMapSceneManager> ();
		tMap.uiRootObjectPrefab = tUi;
		tMap.mHomePopupPrefabName = Asset ("Home Popup");
		Child (tMap.mHomePopupPrefabName, "Popup - Sprite - Bathroom").AddComponent<UISprite> ();
		Child (tMap.mHomePopupPrefabName, "bathroom_lock");
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Map_Feed, GameButtonId.Map_Bedroom, GameButtonId.Map_Bathroom, GameButtonId.Common_Popup_Close })
			Button (tMap.mHomePopupPrefabName, tId);

		GameObject tTicket = Asset ("InvatationPrefab");
		Child (Child (tTicket, "Label_Invitation_Time").AddComponent<UILabel> ().gameObject, "Sprite");
		GameObject tInvitationPopup = Asset ("Race Invitation Popup");
		tInvitationPopup.AddComponent<TallenorUITransitionPlayer> ();
		Button (tInvitationPopup, GameButtonId.Race_Pause_Continue);
		Button (tInvitationPopup, GameButtonId.Race_Pause_Close);
		Asset ("common_race_invitation").AddComponent<GameInvitationController> ().mPopupObjectPrefabs = tInvitationPopup;

		GameRetaus tRetaus = Asset ("common_retaus").AddComponent<GameRetaus> ();
		tRetaus.rateButtonObj = Child (tRetaus.gameObject, "Rate");
		tRetaus.laterButtonObj = Child (tRetaus.gameObject, "Later");
		tRetaus.closeButtonObj = Child (tRetaus.gameObject, "Close");
	}

	/// <summary>The popup with a button for each puppy, as GameUISelectFaceButton opens it.</summary>
	static GameObject SelectPuppyPopup ()
	{
		GameObject tPopup = Asset ("Popup Select Face");
		foreach (GamePuppyId tPuppy in GameData.SharedData.PuppyButtonIds.Keys) {
			GameUISelectPuppySpriteButton tEntry = Button (tPopup, GameData.SharedData.PuppyButtonIds [tPuppy]).gameObject.AddComponent<GameUISelectPuppySpriteButton> ();
			tEntry.mPuppyId = tPuppy;
			tEntry.mPuppyBG = Child (tEntry.gameObject, "BG").AddComponent<UISprite> ();
			tEntry.mPuppyNameBG = Child (tEntry.gameObject, "Name BG").AddComponent<UISprite> ();
			tEntry.mLockGameObject = Child (tEntry.gameObject, "Lock");
		}
		Button (tPopup, GameButtonId.Map_Select_Close);
		return tPopup;
	}

	/// <summary>A prefab: registered, so it stays out of the scene and only its copies live.</summary>
	public static GameObject Asset (string pPath)
	{
		return EngineHost.RegisterResource (pPath, new GameObject (pPath));
	}

	public static GameObject Child (GameObject pParent, string pName)
	{
		GameObject tChild = new GameObject (pName);
		tChild.transform.parent = pParent.transform;
		return tChild;
	}

	public static GameUISpriteIDButton Button (GameObject pParent, GameButtonId pId)
	{
		return Button<GameUISpriteIDButton> (pParent, pId);
	}

	public static T Button<T> (GameObject pParent, GameButtonId pId) where T : GameUISpriteIDButton
	{
		GameObject tButton = Child (pParent, pId.ToString ());
		tButton.AddComponent<UISprite> ().spriteName = pId.ToString ();
		tButton.AddComponent<BoxCollider> ();
		T tIdButton = tButton.AddComponent<T> ();
		tIdButton.buttonId = pId;
		return tIdButton;
	}
}
