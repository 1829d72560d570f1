using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>
	/// A shadow on the ground: while NeedUpdate, each frame after the moves it goes under followingRootTrans
	/// (its x and z), keeping its own height. With no followingRootTrans it stays where its parent puts it.
	/// </summary>
	public class TallenorSceneObjectShadow : MonoBehaviour
	{
		#region Fields

		public Transform followingRootTrans;

		private bool mNeedUpdate = true;

		#endregion

		public bool NeedUpdate {
			get { return mNeedUpdate; }
			set { mNeedUpdate = value; }
		}

		void LateUpdate ()
		{
			if (!mNeedUpdate || followingRootTrans == null)
				return;
			Vector3 tFollowed = followingRootTrans.position;
			transform.position = new Vector3 (tFollowed.x, transform.position.y, tFollowed.z);
		}
	}
}
