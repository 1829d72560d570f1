using System;
using UnityEngine;

namespace TallenorCommon.GlobalCommon
{
	/// <summary>
	/// Plays the show and hide transition of a UI: Appear fades the alpha of the UIRect on its GameObject (a
	/// panel or widget, if it has one) up to 1 and Disappear down to 0, over transitionTime seconds of real
	/// time (so it also runs while Time.timeScale is 0), then raises onUIAppeared or onUIDisappeared. The
	/// transform is not touched. A call during a transition turns it round from the alpha reached; Appear on
	/// a UI that is fully shown starts from hidden.
	/// </summary>
	public class TallenorUITransitionPlayer : MonoBehaviour
	{
		#region Fields

		public float transitionTime = 0.3f;

		public event Action<TallenorUITransitionPlayer> onUIAppeared;
		public event Action<TallenorUITransitionPlayer> onUIDisappeared;

		private enum TransitionState
		{
			None,
			Appearing,
			Disappearing
		}

		private TransitionState mState = TransitionState.None;
		private UIRect mRect;
		private float mProgress;

		#endregion

		#region Transitions

		public void Appear ()
		{
			Play (TransitionState.Appearing);
		}

		public void Disappear ()
		{
			Play (TransitionState.Disappearing);
		}

		private void Play (TransitionState pState)
		{
			if (mRect == null)
				mRect = GetComponent<UIRect> ();
			// Progress 0..1 runs from hidden to shown; it starts from the alpha the UI has now.
			if (mRect != null)
				mProgress = Mathf.Clamp01 (mRect.alpha);
			else if (mState == TransitionState.None)
				mProgress = pState == TransitionState.Appearing ? 0f : 1f;
			// A UI that is fully shown and still shows its appearing from hidden.
			if (pState == TransitionState.Appearing && mProgress >= 1f && mState == TransitionState.None)
				mProgress = 0f;
			mState = pState;
			ApplyProgress ();
		}

		void Update ()
		{
			if (mState == TransitionState.None)
				return;
			float tStep = transitionTime > 0f ? Time.unscaledDeltaTime / transitionTime : 1f;
			mProgress = Mathf.Clamp01 (mProgress + (mState == TransitionState.Appearing ? tStep : -tStep));
			ApplyProgress ();

			bool tAppeared = mState == TransitionState.Appearing && mProgress >= 1f;
			bool tDisappeared = mState == TransitionState.Disappearing && mProgress <= 0f;
			if (!tAppeared && !tDisappeared)
				return;
			mState = TransitionState.None;
			Action<TallenorUITransitionPlayer> tHandler = tAppeared ? onUIAppeared : onUIDisappeared;
			if (tHandler != null)
				tHandler (this);
		}

		private void ApplyProgress ()
		{
			if (mRect != null)
				mRect.alpha = mProgress;
		}

		#endregion
	}
}
