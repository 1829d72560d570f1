using System;
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>A sound that goes with a character animation: an AudioClip in Resources, looping or not.</summary>
	[Serializable]
	public class TallenorRoleIdleAnimAudioData
	{
		[SerializeField]
		private string mAudioResourceName;
		[SerializeField]
		private bool mAudioIsLoop;

		public TallenorRoleIdleAnimAudioData (string audioResourceName, bool audioIsLoop)
		{
			mAudioResourceName = audioResourceName;
			mAudioIsLoop = audioIsLoop;
		}

		/// <summary>For the engine's copy of serialized data.</summary>
		private TallenorRoleIdleAnimAudioData ()
		{
		}

		public string AudioResourceName {
			get { return mAudioResourceName; }
		}

		public bool AudioIsLoop {
			get { return mAudioIsLoop; }
		}
	}
}
