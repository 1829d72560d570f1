using System;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The kitchen (GameFeedSceneManager) and, tested in it, what the rooms share (GameStatusSceneManagerBase).</summary>
public class KitchenTests : GameTest
{
	#region Helpers

	void EnterKitchen ()
	{
		KitchenObjects.Register ();
		StartGame ();
		EnterFromMap (GameSceneId.Feed);
	}

	static GameUIDragDropItem Food (GameItemId pId)
	{
		return GameObject.Find ("UI - Sprite Button (Id) - Feed - " + pId.ToString ().Substring ("Feed_".Length)).GetComponent<GameUIDragDropItem> ();
	}

	static int Portions (GameItemId pId)
	{
		return GameData.SharedData.GetConsumeRemainingCount (KitchenObjects.Category (pId));
	}

	static Vector2 OnScreen (Camera pCamera, Vector3 pWorld)
	{
		return pCamera.WorldToScreenPoint (pWorld);
	}

	/// <summary>Presses the food, drags it over the table and onto the bowl, and lets go.</summary>
	static void DragOntoBowl (GameItemId pId)
	{
		GameUIDragDropItem tFood = Food (pId);
		Vector2 tStart = OnScreen (NGUITools.FindCameraForLayer (tFood.gameObject.layer), tFood.transform.position);
		Vector2 tBowl = OnScreen (Main.SceneMainCamera, KitchenObjects.BowlPosition);
		UICamera.Press (tFood.gameObject, tStart);
		UICamera.Drag ((tStart + tBowl) / 2f);
		UICamera.Drag (tBowl);
		UICamera.Release (null);
	}

	static string Bar {
		get { return GameObject.Find ("Label-StarValue").GetComponent<UILabel> ().text; }
	}

	static GameUIStatusValueButton[] Stars {
		get { return UnityEngine.Object.FindObjectsOfType<GameUIStatusValueButton> (); }
	}

	#endregion

	#region Shared room jobs

	[Fact]
	public void AStarIsCollectedByATapAndTheOthersByWaiting ()
	{
		EnterKitchen ();
		DragOntoBowl (GameItemId.Feed_DogFood);
		Run (2.5f);
		GameUIStatusValueButton tStar = Stars [0];
		int tValue = tStar.mStatusValue;
		Assert.True (Stars.Length >= 3, "a dog food's 20 stars come in 3 to 5");
		UICamera.Tap (tStar.mStatusValueSpr);
		Run (0.7f);

		Assert.Equal (tValue + "/100", Bar);
		Run (9f);
		Assert.Empty (Stars);
		Assert.Equal ("20/100", Bar);
		Assert.Equal (0.2f, GameObject.FindWithTag ("Scene_StatusObj").GetComponent<UISlider> ().value, 3);
		Assert.Equal (-320f, GameObject.FindWithTag ("Scene_StatusFG").transform.localPosition.x, 3);
		AssertNoErrors ();
	}

	#endregion
}
