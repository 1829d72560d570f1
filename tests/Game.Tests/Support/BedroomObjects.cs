using UnityEngine;

/// <summary>
/// The bedroom (GameBedroomSceneManager), as the engine hands it out: the scene prefab with its UI (room bar, tabs,
/// the dark mask, the tool shield, the tip, the five bedtime items each in a slot with its "CompleteParent" mark,
/// the star layer, the gift panel), the props, the star and gift prefabs, and its level (the drop spots of the
/// puppy, radio and clock, the lamp, the finish particles). An item is locked when its consumable has no count
/// left: the locked ones count Cake (none at start), the others DogFood. Each item carries its shake tween (the idle
/// hint's tap plays it), and the room its home popup.
/// </summary>
public static class BedroomObjects
{
	public static readonly GameItemId[] Items = { GameItemId.Bedroom_Blankets, GameItemId.Bedroom_Cubs, GameItemId.Bedroom_TableIamp,
		GameItemId.Bedroom_Radio, GameItemId.Bedroom_Clock };

	/// <summary>The props each item brings, by the prefab name (copies are named "&lt;name&gt;(Clone)").</summary>
	public static readonly string[] Props = { "bedroom_quilt", "bedroom_toybear", "bedroom_nipple", "bedroom_radio", "bedroom_clock" };

	public static void Register (params GameItemId[] pLocked)
	{
		GameObject tUi = SceneObjects.RoomUI ("Bedroom UI");
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Common_Scene_Feed, GameButtonId.Common_Scene_Bedroom, GameButtonId.Common_Scene_Bathroom })
			SceneObjects.SceneTab (tUi, tId);
		MapObjects.Child (tUi, "UI - Texture - Mask");
		MapObjects.Child (tUi, "Bedroom_Sprite_ToolShield");
		MapObjects.Child (tUi, "Stars").tag = "Scene_Feed_StatusValueObjs";
		MapObjects.Child (tUi, "GiftPanel");
		MapObjects.Child (tUi, "UI - Sprite Button (Id) - Home");
		GameTipController tTip = MapObjects.Child (tUi, "Tip").AddComponent<GameTipController> ();
		tTip.Tip = MapObjects.Child (tTip.gameObject, "Tip Anchor");
		tTip.targetTipObj = MapObjects.Child (tTip.Tip, "Target");
		tTip.arrowTip = MapObjects.Child (tTip.Tip, "Arrow");
		tTip.fingerObj = MapObjects.Child (tTip.Tip, "Finger");
		GameObject tUnlockEffect = MapObjects.Asset ("Unlock Effect");
		tUnlockEffect.AddComponent<ParticleSystem> ();
		for (int i = 0; i < Items.Length; i++) {
			GameObject tSlot = MapObjects.Child (tUi, "Slot " + i);
			MapObjects.Child (tSlot, "CompleteParent").SetActive (false);
			GameObject tItem = MapObjects.Child (tSlot, Items [i].ToString ());
			tItem.AddComponent<UISprite> ();
			tItem.AddComponent<BoxCollider> ();
			tItem.AddComponent<GameUIDragDropItem> ().mItemId = Items [i];
			tItem.AddComponent<TweenRotation> ().enabled = false;
			GameFeedButtonData tData = tItem.AddComponent<GameFeedButtonData> ();
			tData.mConsumeID = System.Array.IndexOf (pLocked, Items [i]) >= 0 ? GameConsumeCategory.Cake : GameConsumeCategory.DogFood;
			tData.mSpriteGetFree = Mark (tItem, "Free");
			tData.mSpriteLock = Mark (tItem, "Lock");
			tItem.AddComponent<GameUnlockItemController> ().unlockEffectObjectPrefab = tUnlockEffect;
			tSlot.transform.localPosition = new Vector3 (-400f + 200f * i, -300f, 0f);
		}

		GameBedroomSceneManager tRoom = SceneObjects.Room<GameBedroomSceneManager> (GameSceneId.Bedroom, tUi, "Bedroom", Level);
		tRoom.mBedRoomBlanketsItemObj = Prop (Props [0]);
		tRoom.mBedRoomCubsItemObj = Prop (Props [1]);
		tRoom.mBedRoomNippleItemObj = Prop (Props [2]);
		tRoom.mBedRoomRadioItemObj = Prop (Props [3]);
		tRoom.mBedRoomClockItemObj = Prop (Props [4]);
		tRoom.mLightOn = Resources.Load ("Bedroom/lamp_on", typeof(Texture)) as Texture;
		tRoom.mLightOff = Resources.Load ("Bedroom/lamp_off", typeof(Texture)) as Texture;
		tRoom.StatusItemObjName = SceneObjects.Star ("Bedroom");
		tRoom.mFireWorkPrefab = MapObjects.Asset ("Firework");
		tRoom.mGetGiftPrefab = SceneObjects.Gift ("Bedroom");
		tRoom.BubblePromptPrefab = SceneObjects.Prompt ("Bedroom");
		tRoom.mHomePopupPrefabName = SceneObjects.HomePopup ("Popup - Obj - SelectScene");
	}

	/// <summary>The level: the drop spots of the puppy, radio and clock, the lamp with its halo, the finish particles.</summary>
	static void Level ()
	{
		Spot ("Collision_Puppy_Obj", new Vector3 (0f, 0.2f, 0f));
		Spot ("Collision_Radio_Obj", new Vector3 (0.6f, 0.2f, 0f));
		Spot ("Collision_Clock_Obj", new Vector3 (-0.6f, 0.2f, 0f));
		GameObject tLamp = Spot ("Table Lamp", new Vector3 (0.6f, 0.6f, 0f));
		tLamp.tag = "Bedroom_TableIamp";
		tLamp.AddComponent<MeshRenderer> ();
		tLamp.AddComponent<BedroomIampLight> ().lightObjs = new GameObject[] { MapObjects.Child (tLamp, "Halo") };
		new GameObject ("FinishedParticle").AddComponent<ParticleSystem> ();
	}

	static UISprite Mark (GameObject pItem, string pName)
	{
		GameObject tMark = MapObjects.Child (pItem, pName);
		tMark.SetActive (false);
		return tMark.AddComponent<UISprite> ();
	}

	static GameObject Spot (string pName, Vector3 pPosition)
	{
		GameObject tSpot = new GameObject (pName);
		tSpot.transform.position = pPosition;
		tSpot.AddComponent<BoxCollider> ().size = Vector3.one * 0.3f;
		return tSpot;
	}

	static GameObject Prop (string pName)
	{
		GameObject tProp = MapObjects.Asset (pName);
		tProp.AddComponent<Animation> ();
		tProp.AddComponent<BoxCollider> ().size = Vector3.one * 0.3f;
		return tProp;
	}
}
