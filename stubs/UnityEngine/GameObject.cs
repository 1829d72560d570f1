// Stand-in for the Unity engine (UnityEngine): GameObject, its components, activation and lookup.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		#region Fields

		internal readonly List<Component> mComponents = new List<Component> ();
		internal bool mActiveSelf = true;
		internal bool mIsAsset;
		internal bool mDontDestroyOnLoad;
		private readonly Transform mTransform;
		private string mTag = "Untagged";

		#endregion

		#region Construction

		public GameObject () : this ("New Game Object")
		{
		}

		public GameObject (string name) : this (name, false)
		{
		}

		internal GameObject (string pName, bool pQuiet)
		{
			name = pName;
			mTransform = new Transform ();
			Attach (mTransform);
			EngineHost.RegisterGameObject (this);
		}

		internal void Attach (Component pComponent)
		{
			pComponent.mGameObject = this;
			mComponents.Add (pComponent);
		}

		#endregion

		#region Properties

		public Transform transform {
			get { return mTransform; }
		}

		public GameObject gameObject {
			get { return this; }
		}

		public string tag {
			get { return mTag; }
			// Any string is stored here; Unity reports an error for a tag that is not defined in
			// the project.
			set { mTag = value; }
		}

		/// <summary>
		/// Any int is kept here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public bool activeSelf {
			get { return mActiveSelf; }
		}

		public bool activeInHierarchy {
			get {
				for (Transform tTrans = mTransform; tTrans != null; tTrans = tTrans.mParent)
					if (!tTrans.gameObject.mActiveSelf)
						return false;
				return !mDestroyed;
			}
		}

		/// <summary>Live in the scene: not an asset (a prefab the host registered), not destroyed.</summary>
		internal bool IsSceneObject {
			get { return !mIsAsset && !mDestroyed; }
		}

		public bool CompareTag (string pTag)
		{
			// A plain string compare in this stub; Unity reports an error when the tag is not
			// defined.
			return mTag == pTag;
		}

		#endregion

		#region Activation

		public void SetActive (bool value)
		{
			if (mActiveSelf == value)
				return;
			List<GameObject> tTree = new List<GameObject> ();
			CollectTree (tTree);
			bool[] tWasActive = new bool[tTree.Count];
			for (int i = 0; i < tTree.Count; i++)
				tWasActive [i] = tTree [i].activeInHierarchy;
			mActiveSelf = value;
			for (int i = 0; i < tTree.Count; i++) {
				GameObject tGo = tTree [i];
				bool tNowActive = tGo.activeInHierarchy;
				if (tNowActive == tWasActive [i] || !tGo.IsSceneObject)
					continue;
				if (tNowActive)
					EngineHost.ActivateComponents (tGo);
				else
					EngineHost.DeactivateComponents (tGo);
			}
		}

		internal void CollectTree (List<GameObject> pList)
		{
			pList.Add (this);
			foreach (Transform tChild in mTransform.mChildren)
				tChild.gameObject.CollectTree (pList);
		}

		#endregion

		#region Components

		public T AddComponent<T> () where T : Component
		{
			return (T)AddComponent (typeof(T));
		}

		public Component AddComponent (Type componentType)
		{
			foreach (RequireComponent tRequire in componentType.GetCustomAttributes (typeof(RequireComponent), true))
				foreach (Type tRequired in tRequire.mTypes)
					if (GetComponent (tRequired) == null)
						AddComponent (tRequired);
			Component tComponent = (Component)Activator.CreateInstance (componentType, true);
			Attach (tComponent);
			if (IsSceneObject && activeInHierarchy)
				EngineHost.WakeComponent (tComponent);
			return tComponent;
		}

		public T GetComponent<T> ()
		{
			foreach (Component tComponent in mComponents)
				if (tComponent is T && !tComponent.mDestroyed)
					return (T)(object)tComponent;
			return default(T);
		}

		public Component GetComponent (Type type)
		{
			foreach (Component tComponent in mComponents)
				if (type.IsInstanceOfType (tComponent) && !tComponent.mDestroyed)
					return tComponent;
			return null;
		}

		public T[] GetComponents<T> ()
		{
			List<T> tList = new List<T> ();
			foreach (Component tComponent in mComponents)
				if (tComponent is T && !tComponent.mDestroyed)
					tList.Add ((T)(object)tComponent);
			return tList.ToArray ();
		}

		public T GetComponentInChildren<T> ()
		{
			return GetComponentInChildren<T> (false);
		}

		public T GetComponentInChildren<T> (bool includeInactive)
		{
			T[] tAll = GetComponentsInChildren<T> (includeInactive);
			return tAll.Length > 0 ? tAll [0] : default(T);
		}

		public T[] GetComponentsInChildren<T> ()
		{
			return GetComponentsInChildren<T> (false);
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			List<T> tList = new List<T> ();
			CollectComponentsInChildren (tList, includeInactive);
			return tList.ToArray ();
		}

		private void CollectComponentsInChildren<T> (List<T> pList, bool pIncludeInactive)
		{
			if (!pIncludeInactive && !activeInHierarchy)
				return;
			foreach (Component tComponent in mComponents)
				if (tComponent is T && !tComponent.mDestroyed)
					pList.Add ((T)(object)tComponent);
			foreach (Transform tChild in mTransform.mChildren)
				tChild.gameObject.CollectComponentsInChildren (pList, pIncludeInactive);
		}

		public T GetComponentInParent<T> ()
		{
			for (Transform tTrans = mTransform; tTrans != null; tTrans = tTrans.mParent)
				if (tTrans.gameObject.activeInHierarchy) {
					T tFound = tTrans.gameObject.GetComponent<T> ();
					if (tFound != null)
						return tFound;
				}
			return default(T);
		}

		#endregion

		#region Messages

		public void SendMessage (string methodName)
		{
			SendMessage (methodName, null, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, object value)
		{
			SendMessage (methodName, value, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			bool tReceived = false;
			foreach (Component tComponent in new List<Component> (mComponents))
				if (tComponent is MonoBehaviour && !tComponent.mDestroyed)
					tReceived |= EngineHost.SendMessageTo ((MonoBehaviour)tComponent, methodName, value);
			if (!tReceived && options == SendMessageOptions.RequireReceiver)
				Debug.LogError ("SendMessage " + methodName + " has no receiver!");
		}

		#endregion

		#region Find

		public static GameObject Find (string name)
		{
			foreach (GameObject tGo in EngineHost.SceneGameObjects ())
				if (tGo.activeInHierarchy && MatchesPath (tGo, name))
					return tGo;
			return null;
		}

		private static bool MatchesPath (GameObject pGo, string pPath)
		{
			bool tRooted = pPath.StartsWith ("/");
			string[] tParts = pPath.Trim ('/').Split ('/');
			Transform tTrans = pGo.transform;
			for (int i = tParts.Length - 1; i >= 0; i--) {
				if (tTrans == null || tTrans.gameObject.name != tParts [i])
					return false;
				tTrans = tTrans.mParent;
			}
			return !tRooted || tTrans == null;
		}

		public static GameObject FindWithTag (string tag)
		{
			return FindGameObjectWithTag (tag);
		}

		public static GameObject FindGameObjectWithTag (string tag)
		{
			// A tag that is not defined simply finds nothing here, unlike Unity, which throws.
			foreach (GameObject tGo in EngineHost.SceneGameObjects ())
				if (tGo.activeInHierarchy && tGo.mTag == tag)
					return tGo;
			return null;
		}

		public static GameObject[] FindGameObjectsWithTag (string tag)
		{
			List<GameObject> tList = new List<GameObject> ();
			foreach (GameObject tGo in EngineHost.SceneGameObjects ())
				if (tGo.activeInHierarchy && tGo.mTag == tag)
					tList.Add (tGo);
			return tList.ToArray ();
		}

		#endregion
	}

	public enum SendMessageOptions
	{
		RequireReceiver,
		DontRequireReceiver
	}
}
