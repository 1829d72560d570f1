using System.Collections.Generic;
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>
	/// On a character: from time to time (every minIdleInterval to maxIdleInterval seconds, while nothing else
	/// plays on its Animation) it plays one of idleAnimDatas, picked at random, with its sound when music is on;
	/// with no idle datas it plays the Animation's default clip. Disabling the component stops the idle
	/// animations coming; StopAnimation stops the one playing.
	/// </summary>
	public class TallenorRoleIdleAnimationPlayer : MonoBehaviour
	{
		#region Fields

		public List<TallenorRoleIdleAnimData> idleAnimDatas = new List<TallenorRoleIdleAnimData> ();
		public float minIdleInterval = 4f;
		public float maxIdleInterval = 8f;

		private Animation mAnimation;
		private AudioSource mAudioSource;
		private string mPlayingAnimName;
		private float mNextPlayTime;

		#endregion

		#region Life

		void Awake ()
		{
			mAnimation = GetComponent<Animation> ();
		}

		void OnEnable ()
		{
			ScheduleNext ();
		}

		void Update ()
		{
			if (Time.time < mNextPlayTime || mAnimation == null)
				return;
			// An animation (the last idle one or a scene's) is playing: wait for it to end.
			if (mAnimation.isPlaying)
				return;
			PlayAnimation ();
		}

		private void ScheduleNext ()
		{
			mNextPlayTime = Time.time + Random.Range (minIdleInterval, Mathf.Max (minIdleInterval, maxIdleInterval));
		}

		#endregion

		#region Playing

		/// <summary>Plays an idle animation now (and schedules the next).</summary>
		public void PlayAnimation ()
		{
			ScheduleNext ();
			if (mAnimation == null)
				return;
			TallenorRoleIdleAnimData tData = null;
			if (idleAnimDatas != null && idleAnimDatas.Count > 0)
				tData = idleAnimDatas [Random.Range (0, idleAnimDatas.Count)];
			string tAnimName = tData != null ? tData.AnimName : (mAnimation.clip != null ? mAnimation.clip.name : null);
			if (string.IsNullOrEmpty (tAnimName))
				return;
			mPlayingAnimName = tAnimName;
			mAnimation.CrossFade (tAnimName, 0.2f);
			PlayAudio (tData != null ? tData.AudioData : null);
		}

		/// <summary>Stops the idle animation playing (and its sound); the next comes after an interval.</summary>
		public void StopAnimation ()
		{
			if (mAnimation != null && mPlayingAnimName != null)
				mAnimation.Stop (mPlayingAnimName);
			mPlayingAnimName = null;
			if (mAudioSource != null)
				mAudioSource.Stop ();
			ScheduleNext ();
		}

		private void PlayAudio (TallenorRoleIdleAnimAudioData pAudioData)
		{
			if (pAudioData == null || string.IsNullOrEmpty (pAudioData.AudioResourceName) || !TallenorGlobalDefs.Settings_MusicIsOn)
				return;
			AudioClip tClip = Resources.Load<AudioClip> (pAudioData.AudioResourceName);
			if (tClip == null)
				return;
			if (mAudioSource == null) {
				mAudioSource = GetComponent<AudioSource> ();
				if (mAudioSource == null) {
					mAudioSource = gameObject.AddComponent<AudioSource> ();
					mAudioSource.playOnAwake = false;
				}
			}
			mAudioSource.clip = tClip;
			mAudioSource.loop = pAudioData.AudioIsLoop;
			mAudioSource.Play ();
		}

		#endregion
	}
}
