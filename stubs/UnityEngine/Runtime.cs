// Stand-in for the Unity engine (UnityEngine): Time, Input, Screen, Application, Resources, PlayerPrefs,
// Debug and LayerMask, backed by EngineHost. PlayerPrefs live in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float time {
			get { return EngineHost.sTime; }
		}

		public static float deltaTime {
			get { return EngineHost.sDeltaTime; }
		}

		public static float unscaledDeltaTime {
			get { return EngineHost.sUnscaledDeltaTime; }
		}

		public static float realtimeSinceStartup {
			get { return EngineHost.sUnscaledTime; }
		}

		public static int frameCount {
			get { return EngineHost.sFrame; }
		}

		public static float timeScale {
			get { return EngineHost.sTimeScale; }
			set { EngineHost.sTimeScale = value; }
		}
	}

	/// <summary>
	/// Numbered from zero, so the values differ from Unity's KeyCode (there Escape is 27, Space 32
	/// and A 97), and an int cast names a different key than in Unity.
	/// </summary>
	public enum KeyCode
	{
		None,
		Escape,
		Return,
		Space,
		LeftArrow,
		RightArrow,
		UpArrow,
		DownArrow,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
	}

	public static class Input
	{
		public static bool GetKeyDown (KeyCode key)
		{
			return EngineHost.IsKeyDown (key);
		}

		public static Vector3 mousePosition {
			get { return EngineHost.sMousePosition; }
		}
	}

	public static class Screen
	{
		private static int sWidth = 1024, sHeight = 768;

		public static int width {
			get { return sWidth; }
		}

		public static int height {
			get { return sHeight; }
		}

		/// <summary>
		/// Ignores fullscreen and changes width and height at once; Unity also switches the
		/// fullscreen mode.
		/// </summary>
		public static void SetResolution (int width, int height, bool fullscreen)
		{
			sWidth = width;
			sHeight = height;
		}
	}

	public enum RuntimePlatform
	{
		OSXEditor,
		OSXPlayer,
		WindowsPlayer,
		WindowsEditor,
		IPhonePlayer,
		Android,
		LinuxPlayer,
		LinuxEditor
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}

	public static class Application
	{
		internal static string sLoadedLevelName = string.Empty;

		public delegate void LogCallback (string condition, string stackTrace, LogType type);

		/// <summary>Every Debug line, as Unity hands it to a log handler.</summary>
		public static event LogCallback logMessageReceived;

		/// <summary>
		/// Fixed to LinuxPlayer on any machine; Unity reports the platform actually running.
		/// </summary>
		public static RuntimePlatform platform {
			get { return RuntimePlatform.LinuxPlayer; }
		}

		public static string persistentDataPath {
			get { return EngineHost.PersistentDataPath; }
		}

		public static string temporaryCachePath {
			get {
				string tPath = Path.Combine (Path.GetTempPath (), "puppy-game-cache");
				Directory.CreateDirectory (tPath);
				return tPath;
			}
		}

		public static string loadedLevelName {
			get { return sLoadedLevelName; }
		}

		/// <summary>Clears the scene and builds the level at the end of the frame.</summary>
		public static void LoadLevel (string name)
		{
			EngineHost.RequestLoadLevel (name);
		}

		/// <summary>No renderer here: writes a blank PNG of the screen's size.</summary>
		public static void CaptureScreenshot (string filename)
		{
			string tPath = Path.IsPathRooted (filename) ? filename : Path.Combine (persistentDataPath, filename);
			File.WriteAllBytes (tPath, new Texture2D (Screen.width, Screen.height).EncodeToPNG ());
		}

		public static void Quit ()
		{
			EngineHost.Broadcast ("OnApplicationQuit", null);
		}

		internal static void RaiseLog (string pMessage, string pStackTrace, LogType pType)
		{
			LogCallback tHandler = logMessageReceived;
			if (tHandler != null)
				tHandler (pMessage, pStackTrace, pType);
		}
	}

	public static class Debug
	{
		public static void Log (object message)
		{
			Write (message, LogType.Log, null);
		}

		public static void LogWarning (object message)
		{
			Write (message, LogType.Warning, null);
		}

		public static void LogError (object message)
		{
			Write (message, LogType.Error, null);
		}

		public static void LogException (Exception exception)
		{
			Write (exception.GetType ().Name + ": " + exception.Message, LogType.Exception, exception.StackTrace);
		}

		/// <summary>No renderer: a line drawn in the scene view is not shown.</summary>
		public static void DrawLine (Vector3 start, Vector3 end, Color color)
		{
		}

		private static void Write (object pMessage, LogType pType, string pStackTrace)
		{
			string tText = pMessage == null ? "Null" : pMessage.ToString ();
			Console.WriteLine ("[" + pType + "] " + tText + (pStackTrace == null ? "" : "\n" + pStackTrace));
			Application.RaiseLog (tText, pStackTrace ?? string.Empty, pType);
		}
	}

	public static class Resources
	{
		/// <summary>What the host registered under the path; unregistered art is a blank placeholder, anything else null.</summary>
		public static Object Load (string path)
		{
			return EngineHost.LoadResource (path, null);
		}

		public static Object Load (string path, Type systemTypeInstance)
		{
			return EngineHost.LoadResource (path, systemTypeInstance);
		}

		public static T Load<T> (string path) where T : Object
		{
			return (T)EngineHost.LoadResource (path, typeof(T));
		}

		/// <summary>
		/// Empty: nothing is freed, unlike Unity, which unloads the asset from memory.
		/// </summary>
		public static void UnloadAsset (Object assetToUnload)
		{
		}
	}

	public struct LayerMask
	{
		private static readonly List<string> sLayers = new List<string> {
			"Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", ""
		};

		/// <summary>The built-in layers, then each project layer in the order it is first asked for.</summary>
		public static int NameToLayer (string layerName)
		{
			int tIndex = sLayers.IndexOf (layerName);
			if (tIndex >= 0)
				return tIndex;
			// Unity returns -1 for a name not set up in the project; here an unknown name,
			// misspelled or not, takes the next free index while fewer than 32 exist.
			if (sLayers.Count >= 32)
				return -1;
			sLayers.Add (layerName);
			return sLayers.Count - 1;
		}

		public static string LayerToName (int layer)
		{
			return layer >= 0 && layer < sLayers.Count ? sLayers [layer] : string.Empty;
		}
	}

	public static class PlayerPrefs
	{
		private static Dictionary<string, string> sValues;

		private static string FilePath {
			get { return Path.Combine (EngineHost.PersistentDataPath, "PlayerPrefs.json"); }
		}

		private static Dictionary<string, string> Values {
			get {
				if (sValues == null)
					sValues = File.Exists (FilePath)
						? JsonSerializer.Deserialize<Dictionary<string, string>> (File.ReadAllText (FilePath))
						: new Dictionary<string, string> ();
				return sValues;
			}
		}

		internal static void Forget ()
		{
			sValues = null;
		}

		private static string Get (string pKey, char pType)
		{
			string tValue;
			return Values.TryGetValue (pKey, out tValue) && tValue.Length > 1 && tValue [0] == pType ? tValue.Substring (2) : null;
		}

		private static void Set (string pKey, char pType, string pValue)
		{
			// Writes the file on every set, as DeleteKey and DeleteAll also do; Unity keeps
			// changes in memory until Save or quit.
			Values [pKey] = pType + ":" + pValue;
			Save ();
		}

		public static int GetInt (string key)
		{
			return GetInt (key, 0);
		}

		public static int GetInt (string key, int defaultValue)
		{
			string tValue = Get (key, 'i');
			return tValue == null ? defaultValue : int.Parse (tValue, CultureInfo.InvariantCulture);
		}

		public static void SetInt (string key, int value)
		{
			Set (key, 'i', value.ToString (CultureInfo.InvariantCulture));
		}

		public static float GetFloat (string key)
		{
			return GetFloat (key, 0f);
		}

		public static float GetFloat (string key, float defaultValue)
		{
			string tValue = Get (key, 'f');
			return tValue == null ? defaultValue : float.Parse (tValue, CultureInfo.InvariantCulture);
		}

		public static void SetFloat (string key, float value)
		{
			Set (key, 'f', value.ToString ("R", CultureInfo.InvariantCulture));
		}

		public static string GetString (string key)
		{
			return GetString (key, string.Empty);
		}

		public static string GetString (string key, string defaultValue)
		{
			return Get (key, 's') ?? defaultValue;
		}

		public static void SetString (string key, string value)
		{
			Set (key, 's', value ?? string.Empty);
		}

		public static bool HasKey (string key)
		{
			return Values.ContainsKey (key);
		}

		public static void DeleteKey (string key)
		{
			if (Values.Remove (key))
				Save ();
		}

		public static void DeleteAll ()
		{
			Values.Clear ();
			Save ();
		}

		public static void Save ()
		{
			File.WriteAllText (FilePath, JsonSerializer.Serialize (Values));
		}
	}
}
