/*
 * Starts the game and checks that it lands on the playing map scene and logs the first session's
 * entry. It then walks one move from the map into the free kitchen, checking each lifecycle step
 * by what it leaves behind: the map's UI and timer, the kitchen's level, UI and entry log, the
 * previous scene id, and no lock mask.
 */
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StartTests : GameTest
{
	[Fact]
	public void TheProgramStartsAndEntersTheMap ()
	{
		StartGame ();

		Assert.IsType<GameMapSceneManager> (Main.mCurrSceneManager);
		Assert.True (Main.mCurrSceneManager.IsPlaying);
		Assert.True (Logged ("[Analytics] Scene_Entry {From_Other: map, Session_Number: 1}"));
		AssertNoErrors ();
	}

	[Fact]
	public void TheHomePopupTakesTheMapToTheFreeKitchenThroughTheSceneLifecycleWithNoLockMask ()
	{
		SceneObjects.RegisterKitchen ();
		SceneObjects.RegisterLockMask ();
		StartGame ();
		// The map's UI root is taken before leaving, so the test can check afterwards that it was
		// destroyed; Unity's overloaded == makes a destroyed object compare equal to null.
		GameObject tMapUi = GameObject.Find ("Map Panel").transform.parent.gameObject;

		EnterFromMap (GameSceneId.Feed);

		Assert.True (tMapUi == null, "the map's Clean destroyed its UI");
		Assert.True (Logged ("[Analytics] Map_duration_unlocked end"), "the map's PlayEnd ended its timer");
		Assert.Equal ("Kitchen", Application.loadedLevelName);
		Assert.True (Button (GameButtonId.Common_Scene_Feed).GetComponent<GameUISlectSceneButton> ().Select, "the kitchen's InitUI ran");
		Assert.True (Logged ("[Analytics] Scene_Entry {From_Map_Click: Kitchen_unlocked"), "the kitchen's PlayStart ran");
		Assert.Equal (GameSceneId.Map, Main.PreSceneID);
		// A second of play passes before the check, so the lock mask must stay away after the
		// transition and not only at the moment of entry.
		Run (1f);
		Assert.Null (Object.FindObjectOfType<GameSceneLockMask> ());
		AssertNoErrors ();
	}
}
