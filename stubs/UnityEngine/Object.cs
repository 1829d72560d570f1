// Stand-in for the Unity engine (UnityEngine): Object, the base of every engine object, with
// Instantiate (copies the object tree with its components), Destroy, Find and the attributes src/ uses.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		#region Identity

		private static int sNextInstanceId = 1;
		private readonly int mInstanceId = sNextInstanceId++;
		private string mName = string.Empty;
		internal bool mDestroyed;

		public virtual string name {
			get { return mName; }
			set { mName = value ?? string.Empty; }
		}

		public int GetInstanceID ()
		{
			return mInstanceId;
		}

		public override string ToString ()
		{
			return name + " (" + GetType ().FullName + ")";
		}

		#endregion

		#region Null semantics (a destroyed object equals null, as in Unity)

		private static bool IsNull (Object pObject)
		{
			return ReferenceEquals (pObject, null) || pObject.mDestroyed;
		}

		public static implicit operator bool (Object pObject)
		{
			return !IsNull (pObject);
		}

		public static bool operator == (Object a, Object b)
		{
			bool tANull = IsNull (a), tBNull = IsNull (b);
			if (tANull || tBNull)
				return tANull && tBNull;
			return ReferenceEquals (a, b);
		}

		public static bool operator != (Object a, Object b)
		{
			return !(a == b);
		}

		public override bool Equals (object pOther)
		{
			if (pOther is Object)
				return this == (Object)pOther;
			return pOther == null && mDestroyed;
		}

		public override int GetHashCode ()
		{
			return mInstanceId;
		}

		#endregion

		#region Destroy

		public static void Destroy (Object obj)
		{
			Destroy (obj, 0f);
		}

		public static void Destroy (Object obj, float t)
		{
			if (IsNull (obj))
				return;
			EngineHost.ScheduleDestroy (obj, t);
		}

		public static void DestroyImmediate (Object obj)
		{
			if (IsNull (obj))
				return;
			EngineHost.DestroyNow (obj);
		}

		public static void DontDestroyOnLoad (Object target)
		{
			GameObject tGo = target as GameObject;
			if (tGo == null && target is Component)
				tGo = ((Component)target).gameObject;
			if (tGo != null)
				tGo.transform.root.gameObject.mDontDestroyOnLoad = true;
		}

		#endregion

		#region Find

		public static Object FindObjectOfType (Type type)
		{
			foreach (Object tObject in EngineHost.EnumerateSceneObjects (type))
				return tObject;
			return null;
		}

		public static T FindObjectOfType<T> () where T : Object
		{
			return (T)FindObjectOfType (typeof(T));
		}

		public static Object[] FindObjectsOfType (Type type)
		{
			return new List<Object> (EngineHost.EnumerateSceneObjects (type)).ToArray ();
		}

		public static T[] FindObjectsOfType<T> () where T : Object
		{
			List<T> tList = new List<T> ();
			foreach (Object tObject in EngineHost.EnumerateSceneObjects (typeof(T)))
				tList.Add ((T)tObject);
			return tList.ToArray ();
		}

		#endregion

		#region Instantiate

		public static Object Instantiate (Object original)
		{
			if (IsNull (original))
				throw new ArgumentException ("The Object you want to instantiate is null.");
			GameObject tSourceGo = original as GameObject;
			if (tSourceGo == null && original is Component)
				tSourceGo = ((Component)original).gameObject;
			if (tSourceGo == null) {
				Object tCopy = (Object)original.MemberwiseClone ();
				tCopy.mDestroyed = false;
				tCopy.name = original.name + "(Clone)";
				return tCopy;
			}

			Dictionary<Object, Object> tMap = new Dictionary<Object, Object> ();
			GameObject tCloneGo = CloneTree (tSourceGo, null, tMap);
			tCloneGo.name = tSourceGo.name + "(Clone)";
			foreach (KeyValuePair<Object, Object> tPair in new List<KeyValuePair<Object, Object>> (tMap))
				if (tPair.Key is MonoBehaviour)
					CopySerializedFields (tPair.Key, tPair.Value, tPair.Key.GetType (), tMap);
				else if (tPair.Key is Component && !(tPair.Key is Transform))
					RemapEngineComponent ((Component)tPair.Value, tMap);
			EngineHost.WakeTree (tCloneGo);
			return tMap [original];
		}

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			Object tClone = Instantiate (original);
			Transform tTrans = tClone is GameObject ? ((GameObject)tClone).transform : ((Component)tClone).transform;
			tTrans.position = position;
			tTrans.rotation = rotation;
			return tClone;
		}

		public static T Instantiate<T> (T original) where T : Object
		{
			return (T)Instantiate ((Object)original);
		}

		private static GameObject CloneTree (GameObject pSource, Transform pParent, Dictionary<Object, Object> pMap)
		{
			GameObject tClone = new GameObject (pSource.name, true);
			tClone.tag = pSource.tag;
			tClone.layer = pSource.layer;
			tClone.mActiveSelf = pSource.mActiveSelf;
			pMap [pSource] = tClone;
			pMap [pSource.transform] = tClone.transform;
			if (pParent != null)
				tClone.transform.AttachTo (pParent);
			tClone.transform.localPosition = pSource.transform.localPosition;
			tClone.transform.localRotation = pSource.transform.localRotation;
			tClone.transform.localScale = pSource.transform.localScale;
			foreach (Component tComponent in pSource.mComponents) {
				if (tComponent is Transform)
					continue;
				Component tCopy;
				if (tComponent is MonoBehaviour) {
					tCopy = (Component)Activator.CreateInstance (tComponent.GetType (), true);
					((Behaviour)tCopy).mEnabled = ((Behaviour)tComponent).mEnabled;
				} else {
					tCopy = tComponent.CloneEngineComponent ();
				}
				tClone.Attach (tCopy);
				pMap [tComponent] = tCopy;
			}
			foreach (Transform tChild in pSource.transform.mChildren)
				CloneTree (tChild.gameObject, tClone.transform, pMap);
			return tClone;
		}

		private static void RemapEngineComponent (Component pCopy, Dictionary<Object, Object> pMap)
		{
			for (Type tType = pCopy.GetType (); tType != typeof(Component); tType = tType.BaseType)
				foreach (FieldInfo tField in tType.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (typeof(Object).IsAssignableFrom (tField.FieldType)) {
						Object tValue = (Object)tField.GetValue (pCopy);
						Object tMapped;
						if (!ReferenceEquals (tValue, null) && pMap.TryGetValue (tValue, out tMapped))
							tField.SetValue (pCopy, tMapped);
					}
		}

		/// <summary>Copies what Unity serializes: public or [SerializeField] fields of serializable types.</summary>
		private static void CopySerializedFields (object pSource, object pTarget, Type pType, Dictionary<Object, Object> pMap)
		{
			for (Type tType = pType; tType != null && tType != typeof(MonoBehaviour) && tType != typeof(object); tType = tType.BaseType)
				foreach (FieldInfo tField in tType.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (!IsSerializedField (tField))
						continue;
					tField.SetValue (pTarget, CopySerializedValue (tField.GetValue (pSource), pMap, 0));
				}
		}

		private static bool IsSerializedField (FieldInfo pField)
		{
			if (pField.IsInitOnly || pField.IsLiteral || pField.IsNotSerialized)
				return false;
			if (!pField.IsPublic && pField.GetCustomAttribute<SerializeField> () == null)
				return false;
			return IsSerializableType (pField.FieldType);
		}

		private static bool IsSerializableType (Type pType)
		{
			if (pType.IsPrimitive || pType.IsEnum || pType == typeof(string) || typeof(Object).IsAssignableFrom (pType))
				return true;
			if (pType.IsArray)
				return pType.GetArrayRank () == 1 && IsSerializableType (pType.GetElementType ());
			if (pType.IsGenericType && pType.GetGenericTypeDefinition () == typeof(List<>))
				return IsSerializableType (pType.GetGenericArguments () [0]);
			if (pType.IsValueType)
				return pType.Namespace == "UnityEngine" || pType.IsSerializable;
			return pType.IsClass && !pType.IsAbstract && pType.IsSerializable && !typeof(Delegate).IsAssignableFrom (pType);
		}

		private static object CopySerializedValue (object pValue, Dictionary<Object, Object> pMap, int pDepth)
		{
			if (pValue == null)
				return null;
			Object tUnityObject = pValue as Object;
			if (!ReferenceEquals (tUnityObject, null)) {
				Object tMapped;
				return pMap.TryGetValue (tUnityObject, out tMapped) ? tMapped : tUnityObject;
			}
			Type tType = pValue.GetType ();
			if (tType.IsValueType || pValue is string)
				return pValue;
			if (pDepth > 7)
				return null;
			if (pValue is Array) {
				Array tSource = (Array)pValue;
				Array tCopy = Array.CreateInstance (tType.GetElementType (), tSource.Length);
				for (int i = 0; i < tSource.Length; i++)
					tCopy.SetValue (CopySerializedValue (tSource.GetValue (i), pMap, pDepth + 1), i);
				return tCopy;
			}
			if (pValue is IList && tType.IsGenericType) {
				IList tCopy = (IList)Activator.CreateInstance (tType);
				foreach (object tItem in (IList)pValue)
					tCopy.Add (CopySerializedValue (tItem, pMap, pDepth + 1));
				return tCopy;
			}
			object tInstance = Activator.CreateInstance (tType, true);
			for (Type tLevel = tType; tLevel != null && tLevel != typeof(object); tLevel = tLevel.BaseType)
				foreach (FieldInfo tField in tLevel.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (IsSerializedField (tField))
						tField.SetValue (tInstance, CopySerializedValue (tField.GetValue (pValue), pMap, pDepth + 1));
			return tInstance;
		}

		#endregion
	}

	#region Attributes

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName)
		{
		}
	}

	[AttributeUsage (AttributeTargets.Class)]
	public sealed class DisallowMultipleComponent : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type[] mTypes;

		public RequireComponent (Type requiredComponent)
		{
			mTypes = new Type[] { requiredComponent };
		}

		public RequireComponent (Type requiredComponent, Type requiredComponent2)
		{
			mTypes = new Type[] { requiredComponent, requiredComponent2 };
		}
	}

	#endregion
}
