// Stand-in for the Android runtime-permission plugin (AndroidPermissionsWrapper): a plain stand-in, not rebuilt.
// There is no device: a permission is granted once it has been requested, as if the user tapped "Allow"; a test's own
// call (AnswerLaterForTest, then AllowForTest) may have the user tap it later.
using System;
using System.Collections.Generic;
using UnityEngine;

public class AndroidPermissionsWrapper
{
	private static AndroidPermissionsWrapper sInstance;

	private readonly HashSet<string> mGranted = new HashSet<string> ();
	private bool mAnswerLater;
	private string[] mAsked;

	public static AndroidPermissionsWrapper Instance {
		get {
			if (sInstance == null)
				sInstance = new AndroidPermissionsWrapper ();
			return sInstance;
		}
	}

	/// <summary>Raised after RequestPermissions with the permissions asked for and whether each was granted.</summary>
	public event Action<string[], bool[]> OnRequestPermissionsResultEvent;

	/// <summary>True once the permission has been granted.</summary>
	public bool CheckSelfPermission (string permission)
	{
		return permission != null && mGranted.Contains (permission);
	}

	/// <summary>The user is taken to allow: every permission is granted and the result event is raised at once.</summary>
	public void RequestPermissions (string[] permissions)
	{
		if (mAnswerLater) {
			mAnswerLater = false;
			mAsked = permissions;
			return;
		}
		string[] tPermissions = permissions ?? new string[0];
		bool[] tGranted = new bool[tPermissions.Length];
		for (int i = 0; i < tPermissions.Length; i++) {
			if (tPermissions [i] != null)
				mGranted.Add (tPermissions [i]);
			tGranted [i] = tPermissions [i] != null;
		}
		Debug.Log ("[AndroidPermissions] granted: " + string.Join (", ", tPermissions));
		Action<string[], bool[]> tHandler = OnRequestPermissionsResultEvent;
		if (tHandler != null)
			tHandler (tPermissions, tGranted);
	}

	/// <summary>For tests only: nothing is granted yet, and the next request's prompt stays open until AllowForTest.</summary>
	public static void AnswerLaterForTest ()
	{
		sInstance = new AndroidPermissionsWrapper ();
		sInstance.mAnswerLater = true;
	}

	/// <summary>For tests only: the user taps "Allow" in the prompt that AnswerLaterForTest kept open.</summary>
	public static void AllowForTest ()
	{
		Instance.RequestPermissions (Instance.mAsked);
	}
}
