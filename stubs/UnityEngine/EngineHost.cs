// Stand-in for the Unity engine (UnityEngine): the player loop. Not Unity API: EngineHost is the one entry
// the host (start/ and the tests) has beyond Unity's own: it runs frames, registers what Resources.Load and
// Application.LoadLevel hand out, and gives input (keys, mouse position, uGUI clicks, focus).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public static class EngineHost
	{
		#region State

		private static readonly List<GameObject> sGameObjects = new List<GameObject> ();
		private static readonly List<Coroutine> sCoroutines = new List<Coroutine> ();
		private static readonly List<PendingInvoke> sInvokes = new List<PendingInvoke> ();
		private static readonly List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>> ();
		private static readonly Dictionary<string, Object> sResources = new Dictionary<string, Object> ();
		private static readonly Dictionary<string, Action> sLevels = new Dictionary<string, Action> ();
		private static readonly Dictionary<string, MethodInfo> sMessageCache = new Dictionary<string, MethodInfo> ();
		private static readonly HashSet<KeyCode> sKeysDown = new HashSet<KeyCode> ();
		private static HashSet<long> sTouchingPairs = new HashSet<long> ();
		private static string sPendingLevel;
		private static bool sInEndOfFrame;
		private static string sPersistentDataPath;

		internal static int sFrame;
		internal static float sTime, sDeltaTime, sUnscaledTime, sUnscaledDeltaTime, sTimeScale = 1f;
		internal static Vector3 sMousePosition;

		private sealed class PendingInvoke
		{
			public MonoBehaviour mOwner;
			public string mMethodName;
			public float mDueTime;
			public float mRepeatRate;
		}

		#endregion

		#region Host entries

		/// <summary>Folder of PlayerPrefs and Application.persistentDataPath (default: a folder in the system's temp directory).</summary>
		public static string PersistentDataPath {
			get {
				if (sPersistentDataPath == null)
					sPersistentDataPath = Path.Combine (Path.GetTempPath (), "puppy-game-data");
				Directory.CreateDirectory (sPersistentDataPath);
				return sPersistentDataPath;
			}
			set {
				sPersistentDataPath = value;
				PlayerPrefs.Forget ();
			}
		}

		/// <summary>Ends the world: destroys every object and forgets registrations, time, input and pending work.</summary>
		public static void Reset ()
		{
			foreach (GameObject tGo in sGameObjects.ToArray ())
				if (!tGo.mDestroyed && tGo.transform.parent == null)
					DestroyNow (tGo);
			sGameObjects.Clear ();
			sCoroutines.Clear ();
			sInvokes.Clear ();
			sDestroys.Clear ();
			sResources.Clear ();
			sLevels.Clear ();
			sKeysDown.Clear ();
			sTouchingPairs.Clear ();
			sPendingLevel = null;
			sFrame = 0;
			sTime = sDeltaTime = sUnscaledTime = sUnscaledDeltaTime = 0f;
			sTimeScale = 1f;
			sMousePosition = Vector3.zero;
			Application.sLoadedLevelName = string.Empty;
			PlayerPrefs.Forget ();
		}

		/// <summary>What Resources.Load(path) gives. A GameObject registered here is an asset (a prefab): it is out of the scene.</summary>
		public static T RegisterResource<T> (string path, T asset) where T : Object
		{
			sResources [path] = asset;
			GameObject tGo = asset as GameObject;
			if (tGo == null && asset is Component)
				tGo = ((Component)(Object)asset).gameObject;
			if (tGo != null)
				MarkAsset (tGo);
			return asset;
		}

		/// <summary>What Application.LoadLevel(name) builds after it has cleared the scene.</summary>
		public static void RegisterLevel (string name, Action build)
		{
			sLevels [name] = build;
		}

		/// <summary>Key held down for the next frame (Input.GetKeyDown answers true in it).</summary>
		public static void PressKey (KeyCode key)
		{
			sKeysDown.Add (key);
		}

		public static Vector3 MousePosition {
			get { return sMousePosition; }
			set { sMousePosition = value; }
		}

		/// <summary>A uGUI click on a GameObject: OnPointerClick on its IPointerClickHandler components.</summary>
		public static void PointerClick (GameObject target)
		{
			PointerEventData tData = new PointerEventData ();
			// Only handlers on the target itself get the click, and enabled state is not checked;
			// Unity's event system skips disabled behaviours and, when the target has no handler,
			// looks up through its parents for one.
			foreach (IPointerClickHandler tHandler in target.GetComponents<IPointerClickHandler> ())
				Guard (() => tHandler.OnPointerClick (tData));
		}

		/// <summary>
		/// The application gains or loses focus (comes back from or goes to the background), on every script in the
		/// scene as on a device: OnApplicationPause(false) then OnApplicationFocus(true), or OnApplicationFocus(false)
		/// then OnApplicationPause(true).
		/// </summary>
		public static void SetApplicationFocus (bool focus)
		{
			if (focus)
				Broadcast ("OnApplicationPause", false);
			Broadcast ("OnApplicationFocus", focus);
			if (!focus)
				Broadcast ("OnApplicationPause", true);
		}

		/// <summary>One frame: time advances by deltaTime (scaled by Time.timeScale) and the player loop runs once.</summary>
		public static void Step (float deltaTime)
		{
			sFrame++;
			sUnscaledDeltaTime = deltaTime;
			sUnscaledTime += deltaTime;
			sDeltaTime = deltaTime * sTimeScale;
			sTime += sDeltaTime;

			foreach (MonoBehaviour tBehaviour in LiveBehaviours ())
				if (!tBehaviour.mStarted && tBehaviour.isActiveAndEnabled) {
					tBehaviour.mStarted = true;
					Send (tBehaviour, "Start");
				}
			foreach (MonoBehaviour tBehaviour in LiveBehaviours ())
				if (tBehaviour.mStarted && tBehaviour.isActiveAndEnabled)
					Send (tBehaviour, "Update");
			RunInvokes ();
			// Unity runs the physics step, with FixedUpdate before it, ahead of Update; here
			// FixedUpdate is never sent, and trigger messages come after Update and the pending
			// Invokes.
			RunTriggers ();
			foreach (Coroutine tCoroutine in sCoroutines.ToArray ())
				if (!tCoroutine.mDone && tCoroutine.mWaitFor == null && !tCoroutine.mWaitEndOfFrame
				    && sFrame >= tCoroutine.mWaitFrame && sTime >= tCoroutine.mWaitUntilTime)
					Advance (tCoroutine);
			foreach (MonoBehaviour tBehaviour in LiveBehaviours ())
				if (tBehaviour.mStarted && tBehaviour.isActiveAndEnabled)
					Send (tBehaviour, "LateUpdate");

			RunDestroys ();
			sInEndOfFrame = true;
			foreach (Coroutine tCoroutine in sCoroutines.ToArray ())
				if (!tCoroutine.mDone && tCoroutine.mWaitEndOfFrame && sFrame >= tCoroutine.mWaitFrame)
					Advance (tCoroutine);
			sInEndOfFrame = false;
			sCoroutines.RemoveAll (c => c.mDone);
			RunDestroys ();
			if (sPendingLevel != null)
				LoadPendingLevel ();
			sKeysDown.Clear ();
		}

		/// <summary>Frames of deltaTime until seconds of game time have run.</summary>
		public static void Run (float seconds, float deltaTime)
		{
			for (float tRun = 0f; tRun < seconds; tRun += deltaTime)
				Step (deltaTime);
		}

		/// <summary>Frames of deltaTime until the condition holds or maxSeconds have run; answers the condition.</summary>
		public static bool RunUntil (Func<bool> condition, float maxSeconds, float deltaTime)
		{
			for (float tRun = 0f; tRun < maxSeconds; tRun += deltaTime) {
				if (condition ())
					return true;
				Step (deltaTime);
			}
			return condition ();
		}

		#endregion

		#region Registry and lookup

		internal static void RegisterGameObject (GameObject pGo)
		{
			sGameObjects.Add (pGo);
		}

		internal static List<GameObject> SceneGameObjects ()
		{
			return sGameObjects.FindAll (go => go.IsSceneObject);
		}

		internal static IEnumerable<Object> EnumerateSceneObjects (Type pType)
		{
			foreach (GameObject tGo in SceneGameObjects ()) {
				if (!tGo.activeInHierarchy)
					continue;
				if (pType.IsInstanceOfType (tGo))
					yield return tGo;
				foreach (Component tComponent in tGo.mComponents.ToArray ())
					if (pType.IsInstanceOfType (tComponent) && !tComponent.mDestroyed)
						yield return tComponent;
			}
		}

		private static List<MonoBehaviour> LiveBehaviours ()
		{
			List<MonoBehaviour> tList = new List<MonoBehaviour> ();
			foreach (GameObject tGo in sGameObjects.ToArray ())
				if (tGo.IsSceneObject)
					foreach (Component tComponent in tGo.mComponents)
						if (tComponent is MonoBehaviour && !tComponent.mDestroyed)
							tList.Add ((MonoBehaviour)tComponent);
			return tList;
		}

		internal static Object LoadResource (string pPath, Type pType)
		{
			Object tAsset;
			if (sResources.TryGetValue (pPath, out tAsset) && !tAsset.mDestroyed) {
				if (pType == null || pType.IsInstanceOfType (tAsset))
					return tAsset;
				if (tAsset is GameObject && typeof(Component).IsAssignableFrom (pType))
					return ((GameObject)tAsset).GetComponent (pType);
			}
			// A missing path of an art type gives a new empty placeholder of that type, cached
			// under the path, where Unity's Resources.Load gives null.
			if (pType == null || !IsArtType (pType))
				return null;
			Object tPlaceholder = (Object)Activator.CreateInstance (pType, true);
			tPlaceholder.name = Path.GetFileName (pPath);
			sResources [pPath] = tPlaceholder;
			return tPlaceholder;
		}

		private static bool IsArtType (Type pType)
		{
			return typeof(Texture).IsAssignableFrom (pType) || pType == typeof(Material) || pType == typeof(Sprite)
				|| pType == typeof(AudioClip) || pType == typeof(AnimationClip) || pType == typeof(Mesh) || pType == typeof(TextAsset);
		}

		private static void MarkAsset (GameObject pGo)
		{
			List<GameObject> tTree = new List<GameObject> ();
			pGo.CollectTree (tTree);
			foreach (GameObject tGo in tTree)
				tGo.mIsAsset = true;
		}

		#endregion

		#region Messages

		internal static MethodInfo FindMessage (Type pType, string pName, int pArgCount)
		{
			string tKey = pType.FullName + "/" + pName + "/" + pArgCount;
			MethodInfo tFound;
			if (sMessageCache.TryGetValue (tKey, out tFound))
				return tFound;
			for (Type tType = pType; tType != null && tFound == null; tType = tType.BaseType)
				foreach (MethodInfo tMethod in tType.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (tMethod.Name == pName && tMethod.GetParameters ().Length == pArgCount) {
						tFound = tMethod;
						break;
					}
			sMessageCache [tKey] = tFound;
			return tFound;
		}

		internal static bool SendMessageTo (MonoBehaviour pTarget, string pName, object pValue)
		{
			MethodInfo tMethod = FindMessage (pTarget.GetType (), pName, 1);
			object[] tArgs = new object[] { pValue };
			if (tMethod == null) {
				tMethod = FindMessage (pTarget.GetType (), pName, 0);
				tArgs = null;
			}
			if (tMethod == null)
				return false;
			Guard (() => tMethod.Invoke (pTarget, tArgs));
			return true;
		}

		private static void Send (MonoBehaviour pTarget, string pName)
		{
			MethodInfo tMethod = FindMessage (pTarget.GetType (), pName, 0);
			if (tMethod != null)
				Guard (() => tMethod.Invoke (pTarget, null));
		}

		internal static void Broadcast (string pName, object pValue)
		{
			foreach (MonoBehaviour tBehaviour in LiveBehaviours ())
				if (tBehaviour.isActiveAndEnabled)
					SendMessageTo (tBehaviour, pName, pValue);
		}

		/// <summary>As in Unity, an exception in a script is logged and the frame goes on.</summary>
		private static void Guard (Action pAction)
		{
			try {
				pAction ();
			} catch (TargetInvocationException e) {
				Debug.LogException (e.InnerException ?? e);
			} catch (Exception e) {
				Debug.LogException (e);
			}
		}

		#endregion

		#region Lifecycle

		internal static void WakeComponent (Component pComponent)
		{
			MonoBehaviour tBehaviour = pComponent as MonoBehaviour;
			if (tBehaviour == null || tBehaviour.mDestroyed)
				return;
			if (!tBehaviour.mAwoken) {
				tBehaviour.mAwoken = true;
				Send (tBehaviour, "Awake");
			}
			if (tBehaviour.mEnabled && !tBehaviour.mDestroyed && tBehaviour.gameObject.activeInHierarchy)
				Send (tBehaviour, "OnEnable");
		}

		internal static void WakeTree (GameObject pRoot)
		{
			if (!pRoot.IsSceneObject)
				return;
			List<GameObject> tTree = new List<GameObject> ();
			pRoot.CollectTree (tTree);
			foreach (GameObject tGo in tTree)
				if (tGo.activeInHierarchy)
					ActivateComponents (tGo);
		}

		internal static void ActivateComponents (GameObject pGo)
		{
			foreach (Component tComponent in pGo.mComponents.ToArray ())
				if (pGo.activeInHierarchy)
					WakeComponent (tComponent);
		}

		internal static void DeactivateComponents (GameObject pGo)
		{
			foreach (Component tComponent in pGo.mComponents.ToArray ()) {
				MonoBehaviour tBehaviour = tComponent as MonoBehaviour;
				if (tBehaviour == null || !tBehaviour.mAwoken || tBehaviour.mDestroyed)
					continue;
				tBehaviour.StopAllCoroutines ();
				if (tBehaviour.mEnabled)
					Send (tBehaviour, "OnDisable");
			}
		}

		internal static void OnBehaviourEnabledChanged (Behaviour pBehaviour)
		{
			MonoBehaviour tBehaviour = pBehaviour as MonoBehaviour;
			if (tBehaviour == null || tBehaviour.gameObject == null || !tBehaviour.gameObject.IsSceneObject
			    || !tBehaviour.gameObject.activeInHierarchy || !tBehaviour.mAwoken)
				return;
			Send (tBehaviour, tBehaviour.mEnabled ? "OnEnable" : "OnDisable");
		}

		internal static void OnParentChanged (GameObject pGo, bool pWasActive, bool pWasAsset)
		{
			Transform tParent = pGo.transform.parent;
			if (tParent != null && tParent.gameObject.mIsAsset && !pWasAsset) {
				MarkAsset (pGo);
				return;
			}
			if (pWasAsset || !pGo.IsSceneObject || pGo.activeInHierarchy == pWasActive)
				return;
			List<GameObject> tTree = new List<GameObject> ();
			pGo.CollectTree (tTree);
			foreach (GameObject tGo in tTree)
				if (pWasActive)
					DeactivateComponents (tGo);
				else if (tGo.activeInHierarchy)
					ActivateComponents (tGo);
		}

		#endregion

		#region Destroy

		internal static void ScheduleDestroy (Object pObject, float pDelay)
		{
			sDestroys.Add (new KeyValuePair<Object, float> (pObject, sTime + pDelay));
		}

		private static void RunDestroys ()
		{
			foreach (KeyValuePair<Object, float> tPending in sDestroys.ToArray ())
				if (sTime >= tPending.Value) {
					sDestroys.Remove (tPending);
					if (!tPending.Key.mDestroyed)
						DestroyNow (tPending.Key);
				}
		}

		internal static void DestroyNow (Object pObject)
		{
			GameObject tGo = pObject as GameObject;
			if (tGo != null) {
				List<GameObject> tTree = new List<GameObject> ();
				tGo.CollectTree (tTree);
				bool tScene = tGo.IsSceneObject;
				if (tScene)
					foreach (GameObject tMember in tTree)
						if (tMember.activeInHierarchy)
							DeactivateComponents (tMember);
				foreach (GameObject tMember in tTree) {
					foreach (Component tComponent in tMember.mComponents.ToArray ())
						DestroyComponent (tComponent, tScene, false);
					tMember.mDestroyed = true;
					sGameObjects.Remove (tMember);
				}
				tGo.transform.Detach ();
				return;
			}
			Component tOwned = pObject as Component;
			if (tOwned is Transform) {
				Debug.LogError ("Destroying the transform component is not allowed.");
				return;
			}
			if (tOwned != null && tOwned.gameObject != null) {
				DestroyComponent (tOwned, tOwned.gameObject.IsSceneObject, true);
				tOwned.gameObject.mComponents.Remove (tOwned);
				return;
			}
			pObject.mDestroyed = true;
		}

		private static void DestroyComponent (Component pComponent, bool pInScene, bool pAlone)
		{
			if (pComponent.mDestroyed)
				return;
			MonoBehaviour tBehaviour = pComponent as MonoBehaviour;
			if (tBehaviour != null && pInScene && tBehaviour.mAwoken) {
				if (pAlone && tBehaviour.mEnabled && tBehaviour.gameObject.activeInHierarchy)
					Send (tBehaviour, "OnDisable");
				tBehaviour.StopAllCoroutines ();
				Send (tBehaviour, "OnDestroy");
			}
			if (tBehaviour != null)
				CancelInvoke (tBehaviour, null);
			pComponent.mDestroyed = true;
		}

		#endregion

		#region Levels

		internal static void RequestLoadLevel (string pName)
		{
			sPendingLevel = pName;
		}

		private static void LoadPendingLevel ()
		{
			string tName = sPendingLevel;
			sPendingLevel = null;
			foreach (GameObject tGo in SceneGameObjects ())
				if (!tGo.mDestroyed && tGo.transform.parent == null && !tGo.mDontDestroyOnLoad)
					DestroyNow (tGo);
			Application.sLoadedLevelName = tName;
			Action tBuild;
			if (sLevels.TryGetValue (tName, out tBuild))
				tBuild ();
			// Unity passes the build index of the loaded level to OnLevelWasLoaded; this stub
			// always passes 0.
			Broadcast ("OnLevelWasLoaded", 0);
		}

		#endregion

		#region Coroutines

		internal static void StartCoroutine (Coroutine pCoroutine)
		{
			sCoroutines.Add (pCoroutine);
			Advance (pCoroutine);
		}

		private static void Advance (Coroutine pCoroutine)
		{
			while (!pCoroutine.mDone) {
				if (pCoroutine.mOwner.mDestroyed || !pCoroutine.mOwner.gameObject.activeInHierarchy) {
					pCoroutine.Stop ();
					return;
				}
				IEnumerator tTop = pCoroutine.mStack.Peek ();
				bool tMoved = false;
				Exception tError = null;
				try {
					tMoved = tTop.MoveNext ();
				} catch (Exception e) {
					tError = e;
				}
				if (tError != null) {
					Debug.LogException (tError);
					pCoroutine.Stop ();
					return;
				}
				if (pCoroutine.mDone)
					return;
				if (!tMoved) {
					pCoroutine.mStack.Pop ();
					if (pCoroutine.mStack.Count == 0) {
						pCoroutine.Stop ();
						ResumeWaiters (pCoroutine);
						return;
					}
					continue;
				}
				object tYield = tTop.Current;
				pCoroutine.mWaitFrame = sFrame + 1;
				pCoroutine.mWaitUntilTime = 0f;
				pCoroutine.mWaitEndOfFrame = false;
				pCoroutine.mWaitFor = null;
				if (tYield is IEnumerator) {
					pCoroutine.mStack.Push ((IEnumerator)tYield);
					continue;
				}
				if (tYield is Coroutine && !((Coroutine)tYield).mDone)
					pCoroutine.mWaitFor = (Coroutine)tYield;
				else if (tYield is WaitForSeconds)
					pCoroutine.mWaitUntilTime = sTime + ((WaitForSeconds)tYield).mSeconds;
				else if (tYield is WaitForEndOfFrame) {
					pCoroutine.mWaitEndOfFrame = true;
					pCoroutine.mWaitFrame = sInEndOfFrame ? sFrame + 1 : sFrame;
				}
				return;
			}
		}

		private static void ResumeWaiters (Coroutine pFinished)
		{
			foreach (Coroutine tWaiter in sCoroutines.ToArray ())
				if (tWaiter.mWaitFor == pFinished && !tWaiter.mDone) {
					tWaiter.mWaitFor = null;
					Advance (tWaiter);
				}
		}

		#endregion

		#region Invoke

		internal static void ScheduleInvoke (MonoBehaviour pOwner, string pMethodName, float pDelay, float pRepeatRate)
		{
			sInvokes.Add (new PendingInvoke { mOwner = pOwner, mMethodName = pMethodName, mDueTime = sTime + pDelay, mRepeatRate = pRepeatRate });
		}

		internal static void CancelInvoke (MonoBehaviour pOwner, string pMethodName)
		{
			sInvokes.RemoveAll (i => i.mOwner == pOwner && (pMethodName == null || i.mMethodName == pMethodName));
		}

		internal static bool IsInvoking (MonoBehaviour pOwner, string pMethodName)
		{
			return sInvokes.Exists (i => i.mOwner == pOwner && i.mMethodName == pMethodName);
		}

		private static void RunInvokes ()
		{
			foreach (PendingInvoke tInvoke in sInvokes.ToArray ()) {
				if (sTime < tInvoke.mDueTime || !sInvokes.Contains (tInvoke))
					continue;
				if (tInvoke.mRepeatRate > 0f)
					tInvoke.mDueTime += tInvoke.mRepeatRate;
				else
					sInvokes.Remove (tInvoke);
				if (!tInvoke.mOwner.mDestroyed)
					Send (tInvoke.mOwner, tInvoke.mMethodName);
			}
		}

		#endregion

		#region Triggers

		/// <summary>
		/// OnTriggerEnter/OnTriggerExit for colliders whose world boxes start or stop overlapping, where one of the two
		/// is a trigger and one has a Rigidbody, as Unity's physics sends them.
		/// </summary>
		private static void RunTriggers ()
		{
			List<Collider> tColliders = new List<Collider> ();
			foreach (Object tObject in EnumerateSceneObjects (typeof(Collider)))
				if (((Collider)tObject).enabled)
					tColliders.Add ((Collider)tObject);
			HashSet<long> tNow = new HashSet<long> ();
			for (int i = 0; i < tColliders.Count; i++)
				for (int j = i + 1; j < tColliders.Count; j++) {
					Collider a = tColliders [i], b = tColliders [j];
					if (a.gameObject == b.gameObject || !(a.isTrigger || b.isTrigger)
					    || (a.GetComponentInParent<Rigidbody> () == null && b.GetComponentInParent<Rigidbody> () == null)
					    || !Overlap (a.bounds, b.bounds))
						continue;
					long tKey = PairKey (a, b);
					tNow.Add (tKey);
					// Only enter and exit are sent; Unity also sends OnTriggerStay on each physics
					// step while a pair keeps touching.
					if (!sTouchingPairs.Contains (tKey)) {
						a.gameObject.SendMessage ("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage ("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
					}
				}
			foreach (long tKey in sTouchingPairs)
				if (!tNow.Contains (tKey)) {
					Collider a = FindCollider (tColliders, (int)(tKey >> 32)), b = FindCollider (tColliders, (int)tKey);
					if (a != null && b != null) {
						a.gameObject.SendMessage ("OnTriggerExit", b, SendMessageOptions.DontRequireReceiver);
						b.gameObject.SendMessage ("OnTriggerExit", a, SendMessageOptions.DontRequireReceiver);
					}
				}
			sTouchingPairs = tNow;
		}

		private static long PairKey (Collider a, Collider b)
		{
			return ((long)a.GetInstanceID () << 32) | (uint)b.GetInstanceID ();
		}

		private static Collider FindCollider (List<Collider> pColliders, int pId)
		{
			return pColliders.Find (c => c.GetInstanceID () == pId);
		}

		/// <summary>
		/// Only the axis-aligned world boxes are tested, so a sphere or capsule collider counts as
		/// its box; Unity's physics tests the collider shapes themselves.
		/// </summary>
		private static bool Overlap (Bounds a, Bounds b)
		{
			return a.min.x <= b.max.x && a.max.x >= b.min.x && a.min.y <= b.max.y && a.max.y >= b.min.y
				&& a.min.z <= b.max.z && a.max.z >= b.min.z;
		}

		#endregion

		#region Input

		internal static bool IsKeyDown (KeyCode pKey)
		{
			return sKeysDown.Contains (pKey);
		}

		#endregion
	}
}
