using UnityEngine;

/// <summary>
/// The glow of the bedroom's table lamp: the light objects (halo, light cone) show while the lamp is on. The
/// bedroom tells it the lamp's state whenever the lamp is switched.
/// </summary>
[AddComponentMenu("Game/Bedroom/Table Lamp Light")]
public class BedroomIampLight : MonoBehaviour
{
	#region Inspector

	public GameObject[] lightObjs;

	#endregion

	private bool mIsLight;

	#region Light

	public bool IsLight
	{
		get { return mIsLight; }
		set
		{
			mIsLight = value;
			UpdateLightObjs();
		}
	}

	private void UpdateLightObjs()
	{
		if (lightObjs == null)
		{
			return;
		}
		foreach (GameObject tLight in lightObjs)
		{
			if (tLight != null && tLight.activeSelf != mIsLight)
			{
				tLight.SetActive(mIsLight);
			}
		}
	}

	#endregion
}
