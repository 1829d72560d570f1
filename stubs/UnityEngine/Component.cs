// Stand-in for the Unity engine (UnityEngine): Component, Behaviour and MonoBehaviour with
// coroutines and Invoke, run by EngineHost's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject {
			get { return mGameObject; }
		}

		public Transform transform {
			get { return mGameObject == null ? null : mGameObject.transform; }
		}

		public override string name {
			get { return mGameObject == null ? base.name : mGameObject.name; }
			set {
				if (mGameObject != null)
					mGameObject.name = value;
				else
					base.name = value;
			}
		}

		public string tag {
			get { return mGameObject.tag; }
			set { mGameObject.tag = value; }
		}

		public bool CompareTag (string pTag)
		{
			return mGameObject.CompareTag (pTag);
		}

		public T GetComponent<T> ()
		{
			return mGameObject.GetComponent<T> ();
		}

		public Component GetComponent (Type type)
		{
			return mGameObject.GetComponent (type);
		}

		public T[] GetComponents<T> ()
		{
			return mGameObject.GetComponents<T> ();
		}

		public T GetComponentInChildren<T> ()
		{
			return mGameObject.GetComponentInChildren<T> ();
		}

		public T GetComponentInChildren<T> (bool includeInactive)
		{
			return mGameObject.GetComponentInChildren<T> (includeInactive);
		}

		public T[] GetComponentsInChildren<T> ()
		{
			return mGameObject.GetComponentsInChildren<T> ();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive)
		{
			return mGameObject.GetComponentsInChildren<T> (includeInactive);
		}

		public T GetComponentInParent<T> ()
		{
			return mGameObject.GetComponentInParent<T> ();
		}

		public void SendMessage (string methodName)
		{
			mGameObject.SendMessage (methodName);
		}

		public void SendMessage (string methodName, object value)
		{
			mGameObject.SendMessage (methodName, value);
		}

		public void SendMessage (string methodName, object value, SendMessageOptions options)
		{
			mGameObject.SendMessage (methodName, value, options);
		}

		/// <summary>The copy Instantiate makes of a built-in component; those with inner state override it.</summary>
		internal virtual Component CloneEngineComponent ()
		{
			Component tCopy = (Component)MemberwiseClone ();
			tCopy.mGameObject = null;
			return tCopy;
		}
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;

		public bool enabled {
			get { return mEnabled; }
			set {
				if (mEnabled == value)
					return;
				mEnabled = value;
				EngineHost.OnBehaviourEnabledChanged (this);
			}
		}

		public bool isActiveAndEnabled {
			get { return mEnabled && gameObject != null && gameObject.activeInHierarchy; }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		#region Engine state

		internal bool mAwoken;
		internal bool mStarted;
		internal readonly List<Coroutine> mCoroutines = new List<Coroutine> ();

		#endregion

		#region Coroutines

		public Coroutine StartCoroutine (IEnumerator routine)
		{
			return StartCoroutineNamed (routine, null);
		}

		public Coroutine StartCoroutine (string methodName)
		{
			return StartCoroutine (methodName, null);
		}

		public Coroutine StartCoroutine (string methodName, object value)
		{
			MethodInfo tMethod = EngineHost.FindMessage (GetType (), methodName, value == null ? 0 : 1);
			if (tMethod == null || !typeof(IEnumerator).IsAssignableFrom (tMethod.ReturnType)) {
				Debug.LogError ("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			IEnumerator tRoutine = (IEnumerator)tMethod.Invoke (this, value == null ? null : new object[] { value });
			return StartCoroutineNamed (tRoutine, methodName);
		}

		private Coroutine StartCoroutineNamed (IEnumerator pRoutine, string pMethodName)
		{
			// A null routine gives null here; Unity throws a NullReferenceException for it.
			if (pRoutine == null)
				return null;
			if (!gameObject.activeInHierarchy) {
				Debug.LogError ("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine tCoroutine = new Coroutine (this, pRoutine, pMethodName);
			mCoroutines.Add (tCoroutine);
			EngineHost.StartCoroutine (tCoroutine);
			return tCoroutine;
		}

		public void StopCoroutine (string methodName)
		{
			foreach (Coroutine tCoroutine in mCoroutines.ToArray ())
				if (tCoroutine.mMethodName == methodName)
					tCoroutine.Stop ();
		}

		public void StopCoroutine (IEnumerator routine)
		{
			foreach (Coroutine tCoroutine in mCoroutines.ToArray ())
				if (tCoroutine.mRoot == routine)
					tCoroutine.Stop ();
		}

		public void StopCoroutine (Coroutine routine)
		{
			if (routine != null)
				routine.Stop ();
		}

		public void StopAllCoroutines ()
		{
			foreach (Coroutine tCoroutine in mCoroutines.ToArray ())
				tCoroutine.Stop ();
		}

		#endregion

		#region Invoke

		public void Invoke (string methodName, float time)
		{
			EngineHost.ScheduleInvoke (this, methodName, time, -1f);
		}

		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			EngineHost.ScheduleInvoke (this, methodName, time, repeatRate);
		}

		public void CancelInvoke ()
		{
			EngineHost.CancelInvoke (this, null);
		}

		public void CancelInvoke (string methodName)
		{
			EngineHost.CancelInvoke (this, methodName);
		}

		public bool IsInvoking (string methodName)
		{
			return EngineHost.IsInvoking (this, methodName);
		}

		#endregion

		public static void print (object message)
		{
			Debug.Log (message);
		}
	}

	#region Yield instructions

	public class YieldInstruction
	{
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;

		public WaitForSeconds (float seconds)
		{
			mSeconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>A running coroutine: a stack of enumerators (a nested IEnumerator runs on top) and what it waits for.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour mOwner;
		internal readonly IEnumerator mRoot;
		internal readonly string mMethodName;
		internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator> ();
		internal bool mDone;
		internal int mWaitFrame;
		internal float mWaitUntilTime;
		internal bool mWaitEndOfFrame;
		internal Coroutine mWaitFor;

		internal Coroutine (MonoBehaviour pOwner, IEnumerator pRoutine, string pMethodName)
		{
			mOwner = pOwner;
			mRoot = pRoutine;
			mMethodName = pMethodName;
			mStack.Push (pRoutine);
		}

		internal void Stop ()
		{
			if (mDone)
				return;
			mDone = true;
			mOwner.mCoroutines.Remove (this);
		}
	}

	#endregion
}
