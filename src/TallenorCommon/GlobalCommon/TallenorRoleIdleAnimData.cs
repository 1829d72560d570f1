using System;
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>A character animation (a clip name of its Animation), with the sound that goes with it, if any.</summary>
	[Serializable]
	public class TallenorRoleIdleAnimData
	{
		[SerializeField]
		private string mAnimName;
		[SerializeField]
		private TallenorRoleIdleAnimAudioData mAudioData;

		public TallenorRoleIdleAnimData (string animName, TallenorRoleIdleAnimAudioData audioData = null)
		{
			mAnimName = animName;
			mAudioData = audioData;
		}

		/// <summary>For the engine's copy of serialized data.</summary>
		private TallenorRoleIdleAnimData ()
		{
		}

		public string AnimName {
			get { return mAnimName; }
		}

		/// <summary>The sound played with the animation; null for none.</summary>
		public TallenorRoleIdleAnimAudioData AudioData {
			get { return mAudioData; }
		}
	}
}
