using System;
using System.Reflection;
using UnityEngine;

/// <summary>
/// The kitchen as a player meets it, on top of SceneObjects.RegisterKitchen: the eight food buttons on their two pages
/// (each with its count, lock and free sprites, new flag, shake tween and unlock controller), the food props, the star,
/// the idle bubble, the home popup, the gift, the fireworks and the tip dialog; the level puts the bowl and the
/// puppy apart in front of the camera. The UI lies on the UI layer, its buttons in a row along the top.
/// </summary>
public static class KitchenObjects
{
	public static readonly GameItemId[] Foods = { GameItemId.Feed_DogFood, GameItemId.Feed_Milk, GameItemId.Feed_Egg, GameItemId.Feed_Beef,
		GameItemId.Feed_Sausage, GameItemId.Feed_Cake, GameItemId.Feed_IceCream, GameItemId.Feed_Popsicle };

	public static readonly Vector3 BowlPosition = new Vector3 (-0.8f, 0f, 0.3f);

	public static GameFeedSceneManager Register ()
	{
		SceneObjects.RegisterKitchen ();
		GameFeedSceneManager tKitchen = ((GameObject)Resources.Load (GameMainController.SceneResourcePrefix + GameSceneId.Feed)).GetComponent<GameFeedSceneManager> ();
		GameObject tUi = tKitchen.uiRootObjectPrefab;
		tUi.transform.Find (GameButtonId.Feed_Gift.ToString ()).name = "UI - Sprite Button - Gift";
		foreach (GameButtonId tId in new GameButtonId[] { GameButtonId.Common_Effect, GameButtonId.Common_Scene_Down, GameButtonId.Map_PaintGame })
			MapObjects.Button (tUi, tId);
		GameUISpriteIDButton[] tButtons = tUi.GetComponentsInChildren<GameUISpriteIDButton> ();
		for (int i = 0; i < tButtons.Length; i++)
			tButtons [i].transform.localPosition = new Vector3 (-600f + 80f * i, 340f);
		tUi.GetComponentInChildren<UISlider> ().value = 0f;
		MapObjects.Child (tUi, "Stars").tag = "Scene_Feed_StatusValueObjs";
		MapObjects.Child (tUi, "Anchor (Center)");
		GameTipController tTip = tUi.GetComponentInChildren<GameTipController> ();
		tTip.Tip = tTip.gameObject;
		tTip.arrowTip = MapObjects.Child (tTip.gameObject, "Arrow");
		tTip.fingerObj = MapObjects.Child (tTip.gameObject, "Finger");
		Transform tFoods = tUi.transform.Find ("UI - Obj - Foods");
		for (int i = 0; i < Foods.Length; i++)
			AddFood (tKitchen, tFoods.gameObject, Foods [i], i);
		SceneObjects.SetLayer (tUi.transform, LayerMask.NameToLayer ("UI"));

		tKitchen.StatusItemObjName = SceneObjects.Star ("Kitchen");
		tKitchen.BubblePromptPrefab = SceneObjects.Prompt ("Kitchen");
		tKitchen.mHomePopupPrefabName = SceneObjects.HomePopup ("Popup - Obj - SelectScene");
		MapObjects.Child (tKitchen.mHomePopupPrefabName.transform.Find ("Map_Feed").gameObject.AddComponent<GameNewFlagButton> ().gameObject, "NewFlag");
		// Its whole face is a button (Common_Close: Feed_Gift is the kitchen's own button, which opens the next gift).
		tKitchen.mGetGiftPrefab = SceneObjects.Gift ("Kitchen", GameButtonId.Common_Close);
		tKitchen.mFireWorkPrefab = MapObjects.Asset ("Fire Work");
		SceneObjects.RegisterTipDialog ();

		EngineHost.RegisterLevel ("Kitchen", () => {
			GameObject tBowl = new GameObject ("feed_bowl_001");
			tBowl.transform.position = BowlPosition;
			tBowl.AddComponent<BoxCollider> ().size = new Vector3 (0.3f, 0.2f, 0.3f);
			new GameObject ("FinishedParticle").AddComponent<ParticleSystem> ();
			GameObject tLight = new GameObject ("LightEffect");
			MapObjects.Child (tLight, "Light").SetActive (false);
		});
		return tKitchen;
	}

	/// <summary>A food button "UI - Sprite Button (Id) - Feed - X" on its page, and its container and food props.</summary>
	static void AddFood (GameFeedSceneManager pKitchen, GameObject pFoods, GameItemId pId, int pIndex)
	{
		string tFood = pId.ToString ().Substring ("Feed_".Length);
		GameObject tButton = MapObjects.Child (pFoods, "UI - Sprite Button (Id) - Feed - " + tFood);
		tButton.transform.localPosition = new Vector3 (-450f + 120f * pIndex, -300f);
		tButton.AddComponent<UISprite> ().spriteName = "puppy_feed_btn_" + tFood.ToLower ();
		tButton.AddComponent<GameUIDragDropItem> ().mItemId = pId;
		tButton.AddComponent<TweenRotation> ().enabled = false;
		GameFeedButtonData tData = tButton.AddComponent<GameFeedButtonData> ();
		tData.mConsumeID = Category (pId);
		tData.mLabelNum = MapObjects.Child (tButton, "Count").AddComponent<UILabel> ();
		tData.mSpriteLock = MapObjects.Child (tButton, "Lock").AddComponent<UISprite> ();
		tData.mSpriteGetFree = MapObjects.Child (tButton, "Free").AddComponent<UISprite> ();
		tData.mSpriteLock.gameObject.SetActive (false);
		tData.mSpriteGetFree.gameObject.SetActive (false);
		tButton.AddComponent<GameUnlockItemController> ();
		tButton.AddComponent<GameNewFlagButton> ();
		MapObjects.Child (tButton, "NewFlag");
		foreach (string tPart in new string[] { "Container", "Item" }) {
			GameObject tProp = MapObjects.Asset (tFood + " " + tPart);
			tProp.AddComponent<Animation> ();
			typeof(GameFeedSceneManager).GetField ("mFeed" + tFood + tPart + "Obj", BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase).SetValue (pKitchen, tProp);
		}
	}

	public static GameConsumeCategory Category (GameItemId pId)
	{
		return (GameConsumeCategory)Enum.Parse (typeof(GameConsumeCategory), pId.ToString ().Substring ("Feed_".Length), true);
	}
}
