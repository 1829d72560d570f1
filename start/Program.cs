// The start: does the engine's part. It registers what the map looks up on entry, adds GameMainController
// (the class the engine starts) to a new GameObject, runs frames for a bounded time (closing the puppy choice that a first launch opens) and exits 0. The log shows
// the map entered and the events it sent.
using UnityEngine;

public static class Program
{
	public static int Main (string[] args)
	{
		MapObjects.Register ();
		new GameObject ("GameMainController").AddComponent<GameMainController> ();
		EngineHost.Run (3f, 1f / 30f);
		GameObject tClose = GameObject.Find ("Map_Select_Close");
		if (tClose != null)
			UICamera.Tap (tClose);
		EngineHost.Run (40f, 1f / 30f);
		Debug.Log ("Start: " + Time.frameCount + " frames, " + Time.time.ToString ("F1") + " s; scene " + GameMainController.SharedController.CurSceneId);
		return 0;
	}
}
