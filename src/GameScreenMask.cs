using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The full-screen mask in front of the scene (GameMainController.MainScreenMask): while its collider is on it
/// catches taps (a tap on it raises onMaskClicked), and its colour fades to dim or clear the screen.
/// </summary>
public class GameScreenMask : MonoBehaviour
{
	#region Fields

	private BoxCollider mCollider;
	private UIWidget mWidget;

	public event Action onMaskClicked;

	#endregion

	void Awake ()
	{
		mCollider = GetComponent<BoxCollider> ();
		mWidget = GetComponent<UIWidget> ();
	}

	public bool ColliderEnabled {
		get { return mCollider.enabled; }
		set { mCollider.enabled = value; }
	}

	public Color MaskColor {
		get { return mWidget.color; }
	}

	/// <summary>Fades the mask's colour to pColor over pDuration seconds.</summary>
	public void FadeTo (Color pColor, float pDuration)
	{
		StopCoroutine ("Fade");
		StartCoroutine ("Fade", new object[] { pColor, pDuration });
	}

	IEnumerator Fade (object[] pArgs)
	{
		Color tFrom = mWidget.color, tTo = (Color)pArgs [0];
		float tDuration = (float)pArgs [1];
		for (float tTime = 0f; tTime < tDuration; tTime += Time.deltaTime) {
			mWidget.color = Color.Lerp (tFrom, tTo, tTime / tDuration);
			yield return null;
		}
		mWidget.color = tTo;
	}

	void OnClick ()
	{
		if (onMaskClicked != null)
			onMaskClicked ();
	}
}
