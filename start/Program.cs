// The start: does the engine's part. It runs the frame loop of the engine stand-in for a bounded time and
// exits 0. GameMainController, the class the engine starts, is added here once it exists.
using System;
using UnityEngine;

public static class Program
{
	public static int Main (string[] args)
	{
		Debug.Log ("Start: running frames");
		EngineHost.Run (2f, 1f / 30f);
		Debug.Log ("Start: " + Time.frameCount + " frames run, " + Time.time.ToString ("F1") + " s of game time");
		return 0;
	}
}
