// Stand-in for the Unity engine (UnityEngine): Transform, the object hierarchy with local and world
// position, rotation and scale.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum Space
	{
		World,
		Self
	}

	public class Transform : Component, IEnumerable
	{
		#region Hierarchy

		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform> ();
		private Vector3 mLocalPosition = Vector3.zero;
		private Quaternion mLocalRotation = Quaternion.identity;
		private Vector3 mLocalScale = Vector3.one;

		internal Transform ()
		{
		}

		public Transform parent {
			get { return mParent; }
			set { SetParent (value, true); }
		}

		public void SetParent (Transform p)
		{
			SetParent (p, true);
		}

		public void SetParent (Transform p, bool worldPositionStays)
		{
			if (p == mParent)
				return;
			Vector3 tPosition = position;
			Quaternion tRotation = rotation;
			Vector3 tScale = lossyScale;
			bool tWasActive = gameObject.activeInHierarchy;
			bool tWasAsset = gameObject.mIsAsset;
			Detach ();
			if (p != null)
				AttachTo (p);
			if (worldPositionStays) {
				position = tPosition;
				rotation = tRotation;
				Vector3 tParentScale = mParent == null ? Vector3.one : mParent.lossyScale;
				mLocalScale = new Vector3 (Divide (tScale.x, tParentScale.x), Divide (tScale.y, tParentScale.y), Divide (tScale.z, tParentScale.z));
			}
			EngineHost.OnParentChanged (gameObject, tWasActive, tWasAsset);
		}

		internal void AttachTo (Transform pParent)
		{
			mParent = pParent;
			pParent.mChildren.Add (this);
		}

		internal void Detach ()
		{
			if (mParent != null)
				mParent.mChildren.Remove (this);
			mParent = null;
		}

		public Transform root {
			get {
				Transform tTrans = this;
				while (tTrans.mParent != null)
					tTrans = tTrans.mParent;
				return tTrans;
			}
		}

		public int childCount {
			get { return mChildren.Count; }
		}

		public Transform GetChild (int index)
		{
			return mChildren [index];
		}

		/// <summary>
		/// A root gives 0 here and SetSiblingIndex leaves it in place; Unity orders root objects
		/// within their scene, so a root's index there can be above 0 and can be changed.
		/// </summary>
		public int GetSiblingIndex ()
		{
			return mParent == null ? 0 : mParent.mChildren.IndexOf (this);
		}

		public void SetSiblingIndex (int index)
		{
			if (mParent == null)
				return;
			mParent.mChildren.Remove (this);
			mParent.mChildren.Insert (Mathf.Clamp (index, 0, mParent.mChildren.Count), this);
		}

		public void SetAsLastSibling ()
		{
			SetSiblingIndex (int.MaxValue);
		}

		public bool IsChildOf (Transform p)
		{
			for (Transform tTrans = this; tTrans != null; tTrans = tTrans.mParent)
				if (tTrans == p)
					return true;
			return false;
		}

		public Transform Find (string n)
		{
			Transform tTrans = this;
			foreach (string tPart in n.Split ('/')) {
				Transform tFound = null;
				foreach (Transform tChild in tTrans.mChildren)
					if (tChild.gameObject.name == tPart) {
						tFound = tChild;
						break;
					}
				if (tFound == null)
					return null;
				tTrans = tFound;
			}
			return tTrans;
		}

		public Transform FindChild (string n)
		{
			return Find (n);
		}

		public IEnumerator GetEnumerator ()
		{
			return new List<Transform> (mChildren).GetEnumerator ();
		}

		#endregion

		#region Local pose

		public Vector3 localPosition {
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		public Quaternion localRotation {
			get { return mLocalRotation; }
			set { mLocalRotation = value; }
		}

		public Vector3 localScale {
			get { return mLocalScale; }
			set { mLocalScale = value; }
		}

		public Vector3 localEulerAngles {
			get { return mLocalRotation.eulerAngles; }
			set { mLocalRotation = Quaternion.Euler (value); }
		}

		#endregion

		#region World pose

		public Vector3 position {
			get { return mParent == null ? mLocalPosition : mParent.TransformPoint (mLocalPosition); }
			set { mLocalPosition = mParent == null ? value : mParent.InverseTransformPoint (value); }
		}

		public Quaternion rotation {
			get { return mParent == null ? mLocalRotation : mParent.rotation * mLocalRotation; }
			set { mLocalRotation = mParent == null ? value : Quaternion.Inverse (mParent.rotation) * value; }
		}

		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler (value); }
		}

		public Vector3 lossyScale {
			get { return mParent == null ? mLocalScale : Vector3.Scale (mParent.lossyScale, mLocalScale); }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.LookRotation (value); }
		}

		public Vector3 right {
			get { return rotation * Vector3.right; }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
		}

		public Vector3 TransformPoint (Vector3 position)
		{
			Vector3 tInParent = mLocalPosition + mLocalRotation * Vector3.Scale (mLocalScale, position);
			return mParent == null ? tInParent : mParent.TransformPoint (tInParent);
		}

		public Vector3 InverseTransformPoint (Vector3 position)
		{
			Vector3 tInParent = mParent == null ? position : mParent.InverseTransformPoint (position);
			Vector3 tUnscaled = Quaternion.Inverse (mLocalRotation) * (tInParent - mLocalPosition);
			return new Vector3 (Divide (tUnscaled.x, mLocalScale.x), Divide (tUnscaled.y, mLocalScale.y), Divide (tUnscaled.z, mLocalScale.z));
		}

		public Vector3 TransformDirection (Vector3 direction)
		{
			return rotation * direction;
		}

		public Vector3 InverseTransformDirection (Vector3 direction)
		{
			return Quaternion.Inverse (rotation) * direction;
		}

		private static float Divide (float a, float b)
		{
			return b == 0f ? 0f : a / b;
		}

		#endregion

		#region Moves

		public void Translate (Vector3 translation)
		{
			Translate (translation, Space.Self);
		}

		public void Translate (Vector3 translation, Space relativeTo)
		{
			position += relativeTo == Space.World ? translation : TransformDirection (translation);
		}

		public void Rotate (Vector3 eulerAngles)
		{
			Rotate (eulerAngles, Space.Self);
		}

		public void Rotate (Vector3 eulerAngles, Space relativeTo)
		{
			Quaternion tDelta = Quaternion.Euler (eulerAngles);
			if (relativeTo == Space.Self)
				mLocalRotation = mLocalRotation * tDelta;
			else
				rotation = tDelta * rotation;
		}

		public void Rotate (float xAngle, float yAngle, float zAngle)
		{
			Rotate (new Vector3 (xAngle, yAngle, zAngle), Space.Self);
		}

		public void Rotate (Vector3 axis, float angle)
		{
			mLocalRotation = mLocalRotation * Quaternion.AngleAxis (angle, axis);
		}

		public void LookAt (Transform target)
		{
			LookAt (target.position);
		}

		public void LookAt (Vector3 worldPosition)
		{
			Vector3 tDirection = worldPosition - position;
			if (tDirection.sqrMagnitude > 0f)
				rotation = Quaternion.LookRotation (tDirection, Vector3.up);
		}

		#endregion
	}
}
