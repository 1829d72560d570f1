// Stand-in for the native photo album plugin (saves an image to the device's photos): a plain stand-in, not
// rebuilt. The image file is copied into the folder "PhotoAlbum" under Application.persistentDataPath.
using System;
using System.IO;
using UnityEngine;

public static class NativePhotoAlbum
{
	/// <summary>Answers true once the file is copied; false if it does not exist or cannot be copied.</summary>
	public static void SaveImage (string path, Action<bool> onFinished)
	{
		bool tSaved = false;
		if (!string.IsNullOrEmpty (path) && File.Exists (path)) {
			try {
				string tAlbum = Path.Combine (Application.persistentDataPath, "PhotoAlbum");
				Directory.CreateDirectory (tAlbum);
				File.Copy (path, Path.Combine (tAlbum, Path.GetFileName (path)), true);
				tSaved = true;
			} catch (Exception e) {
				Debug.LogWarning ("[NativePhotoAlbum] " + e.Message);
			}
		}
		Debug.Log ("[NativePhotoAlbum] SaveImage " + path + ": " + (tSaved ? "saved" : "not saved"));
		if (onFinished != null)
			onFinished (tSaved);
	}
}
