// Stand-in for the NGUI-style UI toolkit (third-party): NGUITools (camera for a layer, parent lookup, one-shot
// sounds, child creation, activation), NGUIMath (world bounds of widgets) and RealTime (time that ignores the
// time scale). Written for this project from its callers.
using UnityEngine;

#region NGUITools

public static class NGUITools
{
	private static AudioSource sSoundSource;

	/// <summary>An enabled camera whose culling mask has the layer; one carrying a UICamera first, then the main camera.</summary>
	public static Camera FindCameraForLayer (int layer)
	{
		int tMask = 1 << layer;
		foreach (UICamera tEventCamera in Object.FindObjectsOfType<UICamera> ()) {
			Camera tCamera = tEventCamera.GetComponent<Camera> ();
			if (tCamera != null && tCamera.enabled && (tCamera.cullingMask & tMask) != 0)
				return tCamera;
		}
		Camera tMain = Camera.main;
		if (tMain != null && (tMain.cullingMask & tMask) != 0)
			return tMain;
		foreach (Camera tCamera in Camera.allCameras)
			if ((tCamera.cullingMask & tMask) != 0)
				return tCamera;
		return null;
	}

	/// <summary>The first T on go or one of its parents (active or not).</summary>
	public static T FindInParents<T> (GameObject go) where T : Component
	{
		if (go == null)
			return null;
		for (Transform tTrans = go.transform; tTrans != null; tTrans = tTrans.parent) {
			T tFound = tTrans.gameObject.GetComponent<T> ();
			if (tFound != null)
				return tFound;
		}
		return null;
	}

	/// <summary>Plays clip on the toolkit's own sound source (made once, kept across levels); null clip -> null.</summary>
	public static AudioSource PlaySound (AudioClip clip)
	{
		return PlaySound (clip, 1f);
	}

	internal static AudioSource PlaySound (AudioClip pClip, float pVolume)
	{
		if (pClip == null)
			return null;
		if (sSoundSource == null) {
			GameObject tListener = new GameObject ("NGUI Sound");
			Object.DontDestroyOnLoad (tListener);
			sSoundSource = tListener.AddComponent<AudioSource> ();
			sSoundSource.playOnAwake = false;
		}
		sSoundSource.clip = pClip;
		sSoundSource.volume = pVolume;
		sSoundSource.Play ();
		return sSoundSource;
	}

	/// <summary>A copy of prefab under parent, at local zero with no rotation and unit scale, on the parent's layer.</summary>
	public static GameObject AddChild (GameObject parent, GameObject prefab)
	{
		GameObject tChild = (GameObject)Object.Instantiate (prefab);
		if (parent != null) {
			Transform tTrans = tChild.transform;
			tTrans.SetParent (parent.transform, false);
			tTrans.localPosition = Vector3.zero;
			tTrans.localRotation = Quaternion.identity;
			tTrans.localScale = Vector3.one;
			tChild.layer = parent.layer;
		}
		return tChild;
	}

	public static void SetActive (GameObject go, bool state)
	{
		if (go != null)
			go.SetActive (state);
	}
}

#endregion

#region NGUIMath

public static class NGUIMath
{
	/// <summary>World bounds around the active widgets under trans (each width x height centred on its transform).</summary>
	public static Bounds CalculateAbsoluteWidgetBounds (Transform trans)
	{
		if (trans == null)
			return new Bounds (Vector3.zero, Vector3.zero);
		Bounds tBounds = new Bounds (trans.position, Vector3.zero);
		bool tAny = false;
		foreach (UIWidget tWidget in trans.GetComponentsInChildren<UIWidget> ()) {
			Transform tWidgetTrans = tWidget.transform;
			float tHalfWidth = tWidget.width * 0.5f, tHalfHeight = tWidget.height * 0.5f;
			for (int i = 0; i < 4; i++) {
				Vector3 tCorner = tWidgetTrans.TransformPoint (new Vector3 ((i & 1) == 0 ? -tHalfWidth : tHalfWidth, (i & 2) == 0 ? -tHalfHeight : tHalfHeight, 0f));
				if (tAny) {
					tBounds.Encapsulate (tCorner);
				} else {
					tBounds = new Bounds (tCorner, Vector3.zero);
					tAny = true;
				}
			}
		}
		return tBounds;
	}
}

#endregion

#region RealTime

public class RealTime : MonoBehaviour
{
	/// <summary>Seconds since the start, not scaled by Time.timeScale.</summary>
	public static float time {
		get { return Time.realtimeSinceStartup; }
	}
}

#endregion
