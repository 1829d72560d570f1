// Stand-in for the NGUI-style UI toolkit (third-party): tweens - the tweener base (a 0..1 factor that runs
// over duration while the component is enabled, once, looped or ping-pong), alpha, rotation and scale
// tweens, and the tween player that starts a group of them. Written for this project from its callers.
using System;
using UnityEngine;

#region UITweener

public abstract class UITweener : MonoBehaviour
{
	public enum Style
	{
		Once,
		Loop,
		PingPong
	}

	public Style style = Style.Once;
	public float duration = 1f;
	public float delay;
	public int tweenGroup;
	public bool ignoreTimeScale = true;

	/// <summary>Called when a Once tween reaches its end (after it has disabled itself).</summary>
	public event Action onFinishedAction;

	[SerializeField] private float mFactor;
	private float mDirection = 1f;
	private bool mRunStarted;
	private float mDelayLeft;

	/// <summary>Where the tween is, 0 (from) to 1 (to).</summary>
	public float tweenFactor {
		get { return mFactor; }
		set { mFactor = Mathf.Clamp01 (value); }
	}

	#region Playing

	/// <summary>Runs the tween towards to (forward) or from (reverse) from where it is.</summary>
	public void Play (bool forward)
	{
		mDirection = forward ? 1f : -1f;
		if (!enabled) {
			mRunStarted = false;
			enabled = true;
		}
		OnUpdate (mFactor, false);
	}

	public void PlayForward ()
	{
		Play (true);
	}

	public void PlayReverse ()
	{
		Play (false);
	}

	/// <summary>Back to the start of the current direction (from when forward, to when reverse); the delay runs again.</summary>
	public void ResetToBeginning ()
	{
		mRunStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		OnUpdate (mFactor, false);
	}

	#endregion

	#region Frame

	private void Update ()
	{
		float tDelta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mRunStarted) {
			mRunStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f) {
			mDelayLeft -= tDelta;
			if (mDelayLeft > 0f)
				return;
			tDelta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += (duration > 0f ? tDelta / duration : 1f) * mDirection;
		if (style == Style.Loop) {
			if (mFactor > 1f || mFactor < 0f)
				mFactor -= Mathf.Floor (mFactor);
		} else if (style == Style.PingPong) {
			if (mFactor > 1f) {
				mFactor = Mathf.Clamp01 (2f - mFactor);
				mDirection = -mDirection;
			} else if (mFactor < 0f) {
				mFactor = Mathf.Clamp01 (-mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && (duration <= 0f || (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))) {
			mFactor = duration <= 0f ? (mDirection > 0f ? 1f : 0f) : Mathf.Clamp01 (mFactor);
			OnUpdate (mFactor, true);
			enabled = false;
			Action tFinished = onFinishedAction;
			if (tFinished != null)
				tFinished ();
		} else {
			OnUpdate (mFactor, false);
		}
	}

	/// <summary>Applies the tween at factor (0..1).</summary>
	protected abstract void OnUpdate (float factor, bool isFinished);

	#endregion
}

#endregion

#region Tweens

/// <summary>Fades the UIRect (widget or panel) on its GameObject.</summary>
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		UIRect tRect = GetComponent<UIRect> ();
		if (tRect != null)
			tRect.alpha = Mathf.Lerp (from, to, factor);
	}
}

/// <summary>Turns the transform between two sets of local Euler angles.</summary>
public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		transform.localRotation = Quaternion.Euler (Vector3.Lerp (from, to, factor));
	}
}

/// <summary>Scales the transform between two local scales.</summary>
public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		transform.localScale = Vector3.Lerp (from, to, factor);
	}
}

#endregion

#region UIPlayTween

/// <summary>Plays the tweens of one group on a target (itself when none), optionally with its children's.</summary>
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup;
	public bool includeChildren;
	public bool resetOnPlay;

	public void Play (bool forward)
	{
		GameObject tTarget = tweenTarget == null ? gameObject : tweenTarget;
		if (!tTarget.activeInHierarchy)
			return;
		UITweener[] tTweens = includeChildren ? tTarget.GetComponentsInChildren<UITweener> () : tTarget.GetComponents<UITweener> ();
		foreach (UITweener tTween in tTweens) {
			if (tTween.tweenGroup != tweenGroup)
				continue;
			tTween.Play (forward);
			if (resetOnPlay)
				tTween.ResetToBeginning ();
		}
	}
}

#endregion
