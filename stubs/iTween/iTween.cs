// Stand-in for iTween (the tween library the game calls through iTween.Hash and the static MoveTo/ScaleTo/...):
// a small working tween engine written for this project from its callers. Each tween is an iTween component on
// the target GameObject that runs in the engine's frame loop (Update, scaled deltaTime unless "ignoretimescale").
// Hash keys (case-insensitive): position, path (Transform[] or Vector3[]), scale, rotation, amount, x, y, z, time,
// delay, easetype (an EaseType or its name), islocal, looptype ("none", "loop", "pingPong"), from, to,
// ignoretimescale, onupdate/onupdatetarget/onupdateparams, oncomplete/oncompletetarget/oncompleteparams.
// A new tween of the same kind (move, scale, rotate, punch; value tweens with the same onupdate receiver) on the
// same object replaces the older one when it starts; destroying the component stops its tween.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	#region Types

	public enum EaseType
	{
		linear,
		easeInQuad,
		easeOutQuad,
		easeInOutQuad,
		easeInCubic,
		easeOutCubic,
		easeInOutCubic,
		easeInQuart,
		easeOutQuart,
		easeInOutQuart,
		easeInSine,
		easeOutSine,
		easeInOutSine,
		easeInExpo,
		easeOutExpo,
		easeInOutExpo,
		easeInBack,
		easeOutBack,
		easeInOutBack,
		easeInBounce,
		easeOutBounce,
		easeInOutBounce,
		easeInElastic,
		easeOutElastic,
		easeInOutElastic,
		spring
	}

	private enum TweenKind
	{
		Move,
		Scale,
		Rotate,
		Punch,
		Value
	}

	private enum ValueKind
	{
		Float,
		Vector2,
		Vector3
	}

	private const float cDefaultTime = 1f;
	private const EaseType cDefaultEase = EaseType.easeOutExpo;
	private const float cTimeEpsilon = 0.0001f;

	#endregion

	#region Fields

	private Hashtable mArgs;
	private TweenKind mKind;
	private float mTime = cDefaultTime;
	private float mDelayLeft;
	private EaseType mEase = cDefaultEase;
	private bool mIsLocal;
	private bool mIgnoreTimeScale;
	private string mLoopType = "none";
	private bool mRunning;
	private bool mStopped;
	private bool mReverse;
	private float mElapsed;

	private Vector3 mFrom;
	private Vector3 mTo;
	private Vector3 mFinal;
	private Vector3[] mPath;
	private ValueKind mValueKind;

	#endregion

	#region Public API

	/// <summary>A Hashtable of the name/value pairs, as the tween calls take them.</summary>
	public static Hashtable Hash (params object[] args)
	{
		Hashtable tTable = new Hashtable (StringComparer.OrdinalIgnoreCase);
		if (args == null)
			return tTable;
		if (args.Length % 2 != 0) {
			Debug.LogError ("iTween Error: Hash requires an even number of arguments!");
			return tTable;
		}
		for (int i = 0; i < args.Length; i += 2)
			tTable [args [i].ToString ()] = args [i + 1];
		return tTable;
	}

	public static void MoveTo (GameObject target, Hashtable args)
	{
		Launch (target, TweenKind.Move, args);
	}

	public static void MoveTo (GameObject target, Vector3 position, float time)
	{
		Launch (target, TweenKind.Move, Hash ("position", position, "time", time));
	}

	public static void ScaleTo (GameObject target, Hashtable args)
	{
		Launch (target, TweenKind.Scale, args);
	}

	public static void ScaleTo (GameObject target, Vector3 scale, float time)
	{
		Launch (target, TweenKind.Scale, Hash ("scale", scale, "time", time));
	}

	/// <summary>The object jumps to the given scale now and tweens back to the scale it had.</summary>
	public static void ScaleFrom (GameObject target, Hashtable args)
	{
		if (target == null || args == null)
			return;
		Hashtable tArgs = Clean (args);
		Vector3 tOriginal = target.transform.localScale;
		Vector3 tFrom = ReadVector (tArgs, "scale", tOriginal, true);
		tFrom = ApplyAxes (tArgs, tFrom);
		target.transform.localScale = tFrom;
		tArgs.Remove ("x");
		tArgs.Remove ("y");
		tArgs.Remove ("z");
		tArgs ["scale"] = tOriginal;
		Launch (target, TweenKind.Scale, tArgs);
	}

	public static void RotateTo (GameObject target, Hashtable args)
	{
		Launch (target, TweenKind.Rotate, args);
	}

	/// <summary>Tweens from "from" to "to" (float, Vector2 or Vector3) and sends "onupdate" with the value each frame.</summary>
	public static void ValueTo (GameObject target, Hashtable args)
	{
		Hashtable tArgs = args == null ? null : Clean (args);
		if (tArgs == null || !tArgs.ContainsKey ("from") || !tArgs.ContainsKey ("to")) {
			Debug.LogError ("iTween Error: ValueTo() requires 'from' and 'to' values.");
			return;
		}
		Launch (target, TweenKind.Value, tArgs);
	}

	/// <summary>Shakes the object by amount (in its own axes) and brings it back to where it started.</summary>
	public static void PunchPosition (GameObject target, Vector3 amount, float time)
	{
		Launch (target, TweenKind.Punch, Hash ("amount", amount, "time", time));
	}

	#endregion

	#region Launch

	private static void Launch (GameObject pTarget, TweenKind pKind, Hashtable pArgs)
	{
		if (pTarget == null || pArgs == null)
			return;
		iTween tTween = pTarget.AddComponent<iTween> ();
		tTween.Setup (pKind, Clean (pArgs));
	}

	private static Hashtable Clean (Hashtable pArgs)
	{
		Hashtable tTable = new Hashtable (StringComparer.OrdinalIgnoreCase);
		foreach (DictionaryEntry tEntry in pArgs)
			if (tEntry.Key != null)
				tTable [tEntry.Key.ToString ()] = tEntry.Value;
		return tTable;
	}

	private void Setup (TweenKind pKind, Hashtable pArgs)
	{
		mKind = pKind;
		mArgs = pArgs;
		mTime = ReadFloat (pArgs, "time", cDefaultTime);
		mDelayLeft = ReadFloat (pArgs, "delay", 0f);
		mEase = ReadEase (pArgs);
		mIsLocal = ReadBool (pArgs, "islocal", false);
		mIgnoreTimeScale = ReadBool (pArgs, "ignoretimescale", false);
		if (pArgs.ContainsKey ("looptype") && pArgs ["looptype"] != null)
			mLoopType = pArgs ["looptype"].ToString ().ToLowerInvariant ();
	}

	#endregion

	#region Frame loop

	/// <summary>Without a delay the tween starts before the frame's updates, so an older one it replaces moves no more.</summary>
	private void Start ()
	{
		if (mArgs != null && !mStopped && mDelayLeft <= 0f)
			Begin ();
	}

	private void Update ()
	{
		if (mArgs == null || mStopped) {
			// A copy made by Instantiate, or a tween already replaced or finished.
			if (mArgs == null)
				Destroy (this);
			return;
		}
		float tDelta = mIgnoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (!mRunning) {
			mDelayLeft -= tDelta;
			if (mDelayLeft > cTimeEpsilon)
				return;
			tDelta = Mathf.Max (0f, -mDelayLeft);
			Begin ();
			if (mStopped)
				return;
		}
		mElapsed += tDelta;
		if (mTime <= 0f || mElapsed >= mTime - cTimeEpsilon)
			Finish ();
		else
			Apply (Ease (mEase, mReverse ? 1f - mElapsed / mTime : mElapsed / mTime), mElapsed / mTime);
	}

	/// <summary>The tween starts: older tweens of the same kind stop, and the start values are taken.</summary>
	private void Begin ()
	{
		mRunning = true;
		foreach (iTween tOther in GetComponents<iTween> ())
			if (tOther != this && tOther.mRunning && !tOther.mStopped && Conflicts (tOther)) {
				tOther.mStopped = true;
				Destroy (tOther);
			}
		Transform tTrans = transform;
		switch (mKind) {
		case TweenKind.Move:
			mFrom = mIsLocal ? tTrans.localPosition : tTrans.position;
			if (mArgs.ContainsKey ("path"))
				mPath = ReadPath (mFrom);
			mTo = mPath != null ? mPath [mPath.Length - 1] : ApplyAxes (mArgs, ReadVector (mArgs, "position", mFrom, mIsLocal));
			mFinal = mTo;
			break;
		case TweenKind.Scale:
			mFrom = tTrans.localScale;
			mTo = ApplyAxes (mArgs, ReadVector (mArgs, "scale", mFrom, true));
			mFinal = mTo;
			break;
		case TweenKind.Rotate:
			mFrom = mIsLocal ? tTrans.localEulerAngles : tTrans.eulerAngles;
			mFinal = ApplyAxes (mArgs, ReadRotation (mArgs, mFrom));
			// Each axis turns the short way round.
			mTo = new Vector3 (mFrom.x + Mathf.DeltaAngle (mFrom.x, mFinal.x), mFrom.y + Mathf.DeltaAngle (mFrom.y, mFinal.y),
				mFrom.z + Mathf.DeltaAngle (mFrom.z, mFinal.z));
			break;
		case TweenKind.Punch:
			mFrom = tTrans.position;
			mTo = ReadVector (mArgs, "amount", Vector3.zero, true);
			mFinal = mFrom;
			break;
		case TweenKind.Value:
			object tFromValue = mArgs ["from"];
			mValueKind = tFromValue is Vector3 ? ValueKind.Vector3 : tFromValue is Vector2 ? ValueKind.Vector2 : ValueKind.Float;
			mFrom = ToVector (tFromValue);
			mTo = ToVector (mArgs ["to"]);
			mFinal = mTo;
			break;
		}
	}

	private bool Conflicts (iTween pOther)
	{
		if (pOther.mKind != mKind)
			return false;
		if (mKind != TweenKind.Value)
			return true;
		return string.Equals (ReadString (mArgs, "onupdate"), ReadString (pOther.mArgs, "onupdate"))
			&& CallbackTarget ("onupdatetarget") == pOther.CallbackTarget ("onupdatetarget");
	}

	private void Finish ()
	{
		if (mLoopType == "loop" || mLoopType == "pingpong") {
			Apply (Ease (mEase, mReverse ? 0f : 1f), 1f);
			Callback ("oncomplete", "oncompletetarget", "oncompleteparams");
			mElapsed = 0f;
			if (mLoopType == "pingpong")
				mReverse = !mReverse;
			return;
		}
		mStopped = true;
		ApplyFinal ();
		Callback ("oncomplete", "oncompletetarget", "oncompleteparams");
		Destroy (this);
	}

	#endregion

	#region Apply

	/// <summary>Puts the tweened value at eased progress pEased (pLinear is the plain progress, for the punch).</summary>
	private void Apply (float pEased, float pLinear)
	{
		Transform tTrans = transform;
		switch (mKind) {
		case TweenKind.Move:
			SetPosition (mPath != null ? PathPoint (pEased) : LerpUnclamped (mFrom, mTo, pEased));
			break;
		case TweenKind.Scale:
			tTrans.localScale = LerpUnclamped (mFrom, mTo, pEased);
			break;
		case TweenKind.Rotate:
			if (mIsLocal)
				tTrans.localEulerAngles = LerpUnclamped (mFrom, mTo, pEased);
			else
				tTrans.eulerAngles = LerpUnclamped (mFrom, mTo, pEased);
			break;
		case TweenKind.Punch:
			tTrans.position = mFrom + tTrans.rotation * (mTo * PunchCurve (Mathf.Clamp01 (pLinear)));
			break;
		case TweenKind.Value:
			SendValue (LerpUnclamped (mFrom, mTo, pEased));
			return;
		}
		Callback ("onupdate", "onupdatetarget", "onupdateparams");
	}

	private void ApplyFinal ()
	{
		Transform tTrans = transform;
		switch (mKind) {
		case TweenKind.Move:
			SetPosition (mFinal);
			break;
		case TweenKind.Scale:
			tTrans.localScale = mFinal;
			break;
		case TweenKind.Rotate:
			if (mIsLocal)
				tTrans.localEulerAngles = mFinal;
			else
				tTrans.eulerAngles = mFinal;
			break;
		case TweenKind.Punch:
			tTrans.position = mFinal;
			break;
		case TweenKind.Value:
			SendValue (mFinal);
			return;
		}
		Callback ("onupdate", "onupdatetarget", "onupdateparams");
	}

	private void SetPosition (Vector3 pPosition)
	{
		if (mIsLocal)
			transform.localPosition = pPosition;
		else
			transform.position = pPosition;
	}

	private void SendValue (Vector3 pValue)
	{
		string tMethod = ReadString (mArgs, "onupdate");
		GameObject tTarget = CallbackTarget ("onupdatetarget");
		if (string.IsNullOrEmpty (tMethod) || tTarget == null)
			return;
		object tValue;
		if (mValueKind == ValueKind.Float)
			tValue = pValue.x;
		else if (mValueKind == ValueKind.Vector2)
			tValue = new Vector2 (pValue.x, pValue.y);
		else
			tValue = pValue;
		tTarget.SendMessage (tMethod, tValue, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>Sends the named callback (if given) with its params to its target, the tweened object by default.</summary>
	private void Callback (string pNameKey, string pTargetKey, string pParamsKey)
	{
		string tMethod = ReadString (mArgs, pNameKey);
		GameObject tTarget = CallbackTarget (pTargetKey);
		if (string.IsNullOrEmpty (tMethod) || tTarget == null)
			return;
		tTarget.SendMessage (tMethod, mArgs [pParamsKey], SendMessageOptions.DontRequireReceiver);
	}

	private GameObject CallbackTarget (string pTargetKey)
	{
		object tTarget = mArgs [pTargetKey];
		if (tTarget is GameObject)
			return (GameObject)tTarget;
		if (tTarget is Component)
			return ((Component)tTarget).gameObject;
		return gameObject;
	}

	#endregion

	#region Paths

	/// <summary>The path's points in the tween's space; it starts where the object is.</summary>
	private Vector3[] ReadPath (Vector3 pStart)
	{
		object tValue = mArgs ["path"];
		Vector3[] tNodes;
		if (tValue is Transform[]) {
			Transform[] tTransforms = (Transform[])tValue;
			tNodes = new Vector3[tTransforms.Length];
			for (int i = 0; i < tTransforms.Length; i++)
				tNodes [i] = tTransforms [i] == null ? pStart : (mIsLocal ? tTransforms [i].localPosition : tTransforms [i].position);
		} else if (tValue is Vector3[])
			tNodes = (Vector3[])((Vector3[])tValue).Clone ();
		else
			return null;
		if (tNodes.Length == 0)
			return null;
		if (tNodes [0] == pStart)
			return tNodes;
		Vector3[] tWithStart = new Vector3[tNodes.Length + 1];
		tWithStart [0] = pStart;
		Array.Copy (tNodes, 0, tWithStart, 1, tNodes.Length);
		return tWithStart;
	}

	/// <summary>A Catmull-Rom curve through the points; u runs from 0 (first point) to 1 (last point).</summary>
	private Vector3 PathPoint (float pU)
	{
		int tCount = mPath.Length;
		if (tCount == 1)
			return mPath [0];
		int tSegments = tCount - 1;
		float tScaled = pU * tSegments;
		int tIndex = Mathf.Clamp (Mathf.FloorToInt (tScaled), 0, tSegments - 1);
		float tT = tScaled - tIndex;
		Vector3 tP1 = mPath [tIndex];
		Vector3 tP2 = mPath [tIndex + 1];
		Vector3 tP0 = tIndex > 0 ? mPath [tIndex - 1] : tP1 - (tP2 - tP1);
		Vector3 tP3 = tIndex + 2 < tCount ? mPath [tIndex + 2] : tP2 + (tP2 - tP1);
		float tT2 = tT * tT, tT3 = tT2 * tT;
		return 0.5f * (2f * tP1 + (tP2 - tP0) * tT + (2f * tP0 - 5f * tP1 + 4f * tP2 - tP3) * tT2
			+ (3f * tP1 - tP0 - 3f * tP2 + tP3) * tT3);
	}

	#endregion

	#region Easing

	/// <summary>The ease curve at progress t (0..1): 0 at the start, 1 at the end; back, elastic and spring overshoot.</summary>
	private static float Ease (EaseType pEase, float t)
	{
		switch (pEase) {
		case EaseType.easeInQuad:
			return PowerIn (t, 2);
		case EaseType.easeOutQuad:
			return PowerOut (t, 2);
		case EaseType.easeInOutQuad:
			return PowerInOut (t, 2);
		case EaseType.easeInCubic:
			return PowerIn (t, 3);
		case EaseType.easeOutCubic:
			return PowerOut (t, 3);
		case EaseType.easeInOutCubic:
			return PowerInOut (t, 3);
		case EaseType.easeInQuart:
			return PowerIn (t, 4);
		case EaseType.easeOutQuart:
			return PowerOut (t, 4);
		case EaseType.easeInOutQuart:
			return PowerInOut (t, 4);
		case EaseType.easeInSine:
			return 1f - Mathf.Cos (t * Mathf.PI * 0.5f);
		case EaseType.easeOutSine:
			return Mathf.Sin (t * Mathf.PI * 0.5f);
		case EaseType.easeInOutSine:
			return 0.5f * (1f - Mathf.Cos (t * Mathf.PI));
		case EaseType.easeInExpo:
			return t <= 0f ? 0f : Mathf.Pow (2f, 10f * (t - 1f));
		case EaseType.easeOutExpo:
			return t >= 1f ? 1f : 1f - Mathf.Pow (2f, -10f * t);
		case EaseType.easeInOutExpo:
			if (t <= 0f || t >= 1f)
				return t <= 0f ? 0f : 1f;
			return t < 0.5f ? 0.5f * Mathf.Pow (2f, 20f * t - 10f) : 1f - 0.5f * Mathf.Pow (2f, -20f * t + 10f);
		case EaseType.easeInBack:
			return BackIn (t);
		case EaseType.easeOutBack:
			return 1f - BackIn (1f - t);
		case EaseType.easeInOutBack:
			return t < 0.5f ? 0.5f * BackIn (2f * t) : 1f - 0.5f * BackIn (2f - 2f * t);
		case EaseType.easeInBounce:
			return 1f - BounceOut (1f - t);
		case EaseType.easeOutBounce:
			return BounceOut (t);
		case EaseType.easeInOutBounce:
			return t < 0.5f ? 0.5f * (1f - BounceOut (1f - 2f * t)) : 0.5f + 0.5f * BounceOut (2f * t - 1f);
		case EaseType.easeInElastic:
			return 1f - ElasticOut (1f - t);
		case EaseType.easeOutElastic:
			return ElasticOut (t);
		case EaseType.easeInOutElastic:
			return t < 0.5f ? 0.5f * (1f - ElasticOut (1f - 2f * t)) : 0.5f + 0.5f * ElasticOut (2f * t - 1f);
		case EaseType.spring:
			// A damped swing: past the end by about 13% near 40%, settled at 1.
			return 1f - Mathf.Pow (1f - t, 4f) * Mathf.Cos (2.5f * Mathf.PI * t);
		default:
			return t;
		}
	}

	private static float PowerIn (float t, int pPower)
	{
		return Mathf.Pow (t, pPower);
	}

	private static float PowerOut (float t, int pPower)
	{
		return 1f - Mathf.Pow (1f - t, pPower);
	}

	private static float PowerInOut (float t, int pPower)
	{
		return t < 0.5f ? 0.5f * Mathf.Pow (2f * t, pPower) : 1f - 0.5f * Mathf.Pow (2f - 2f * t, pPower);
	}

	/// <summary>Pulls back about 10% before it goes.</summary>
	private static float BackIn (float t)
	{
		const float cOvershoot = 1.70158f;
		return t * t * ((cOvershoot + 1f) * t - cOvershoot);
	}

	/// <summary>Falls to 1 and bounces three times, each bounce lower.</summary>
	private static float BounceOut (float t)
	{
		const float cSpan = 2.75f;
		const float cGravity = 7.5625f;
		if (t < 1f / cSpan)
			return cGravity * t * t;
		if (t < 2f / cSpan) {
			t -= 1.5f / cSpan;
			return cGravity * t * t + 0.75f;
		}
		if (t < 2.5f / cSpan) {
			t -= 2.25f / cSpan;
			return cGravity * t * t + 0.9375f;
		}
		t -= 2.625f / cSpan;
		return cGravity * t * t + 0.984375f;
	}

	/// <summary>Shoots past 1 and rings down to it with a fast-decaying wobble.</summary>
	private static float ElasticOut (float t)
	{
		if (t <= 0f || t >= 1f)
			return t <= 0f ? 0f : 1f;
		const float cPeriod = 0.3f;
		return Mathf.Pow (2f, -10f * t) * Mathf.Sin ((t - cPeriod / 4f) * (2f * Mathf.PI) / cPeriod) + 1f;
	}

	/// <summary>The punch: out along the amount at once, then a shake dying away to 0 at the end.</summary>
	private static float PunchCurve (float t)
	{
		if (t >= 1f)
			return 0f;
		return Mathf.Sin (t * Mathf.PI * 6f) * (1f - t) * (1f - t);
	}

	#endregion

	#region Argument reading

	private static float ReadFloat (Hashtable pArgs, string pKey, float pDefault)
	{
		object tValue = pArgs [pKey];
		if (tValue == null)
			return pDefault;
		try {
			return Convert.ToSingle (tValue);
		} catch (Exception) {
			return pDefault;
		}
	}

	private static bool ReadBool (Hashtable pArgs, string pKey, bool pDefault)
	{
		object tValue = pArgs [pKey];
		if (tValue is bool)
			return (bool)tValue;
		bool tParsed;
		return tValue is string && bool.TryParse ((string)tValue, out tParsed) ? tParsed : pDefault;
	}

	private static string ReadString (Hashtable pArgs, string pKey)
	{
		object tValue = pArgs [pKey];
		return tValue == null ? null : tValue.ToString ();
	}

	private static EaseType ReadEase (Hashtable pArgs)
	{
		object tValue = pArgs ["easetype"];
		if (tValue is EaseType)
			return (EaseType)tValue;
		EaseType tParsed;
		if (tValue is string && Enum.TryParse ((string)tValue, true, out tParsed))
			return tParsed;
		return cDefaultEase;
	}

	/// <summary>A Vector3 value, or a Transform's position (local or world) / scale; pDefault when absent.</summary>
	private static Vector3 ReadVector (Hashtable pArgs, string pKey, Vector3 pDefault, bool pLocal)
	{
		object tValue = pArgs [pKey];
		if (tValue is Vector3)
			return (Vector3)tValue;
		if (tValue is Vector2)
			return (Vector2)tValue;
		if (tValue is Transform) {
			Transform tTrans = (Transform)tValue;
			if (pKey == "scale")
				return tTrans.localScale;
			return pLocal ? tTrans.localPosition : tTrans.position;
		}
		return pDefault;
	}

	private Vector3 ReadRotation (Hashtable pArgs, Vector3 pDefault)
	{
		object tValue = pArgs ["rotation"];
		if (tValue is Transform)
			return mIsLocal ? ((Transform)tValue).localEulerAngles : ((Transform)tValue).eulerAngles;
		return ReadVector (pArgs, "rotation", pDefault, mIsLocal);
	}

	/// <summary>"x", "y" and "z" set single axes of the target.</summary>
	private static Vector3 ApplyAxes (Hashtable pArgs, Vector3 pTarget)
	{
		if (pArgs.ContainsKey ("x"))
			pTarget.x = ReadFloat (pArgs, "x", pTarget.x);
		if (pArgs.ContainsKey ("y"))
			pTarget.y = ReadFloat (pArgs, "y", pTarget.y);
		if (pArgs.ContainsKey ("z"))
			pTarget.z = ReadFloat (pArgs, "z", pTarget.z);
		return pTarget;
	}

	private static Vector3 ToVector (object pValue)
	{
		if (pValue is Vector3)
			return (Vector3)pValue;
		if (pValue is Vector2)
			return (Vector2)pValue;
		try {
			return new Vector3 (Convert.ToSingle (pValue), 0f, 0f);
		} catch (Exception) {
			return Vector3.zero;
		}
	}

	private static Vector3 LerpUnclamped (Vector3 a, Vector3 b, float t)
	{
		return a + (b - a) * t;
	}

	#endregion
}
