using UnityEngine;

/// <summary>
/// The "new" badge on a button (a map place, a room in the home popup, a food). The badge shows until the player
/// has used what the button leads to; that is remembered in PlayerPrefs under "NewFlag_" + the key the scene
/// gives (0 = seen). A key never stored counts as new.
/// </summary>
[AddComponentMenu("Game/UI/New Flag Button")]
public class GameNewFlagButton : MonoBehaviour
{
	#region Inspector

	/// <summary>
	/// The badge object; when not set, the child named "NewFlag" is used.
	/// </summary>
	public GameObject newFlagObj;

	#endregion

	private const string cKeyPrefix = "NewFlag_";

	#region Flag

	/// <summary>
	/// Shows the badge unless the key was marked seen.
	/// </summary>
	public void InitFlag(string pKey)
	{
		bool tIsNew = PlayerPrefs.GetInt(cKeyPrefix + pKey, 1) != 0;
		SetFlagVisible(tIsNew);
	}

	/// <summary>
	/// Marks the key seen (saved at once) and hides the badge.
	/// </summary>
	public void HideNewFlag(string pKey)
	{
		PlayerPrefs.SetInt(cKeyPrefix + pKey, 0);
		PlayerPrefs.Save();
		SetFlagVisible(false);
	}

	private void SetFlagVisible(bool pVisible)
	{
		GameObject tFlag = FlagObj;
		if (tFlag != null && tFlag.activeSelf != pVisible)
		{
			tFlag.SetActive(pVisible);
		}
	}

	private GameObject FlagObj
	{
		get
		{
			if (newFlagObj == null)
			{
				Transform tChild = transform.Find("NewFlag");
				if (tChild != null)
				{
					newFlagObj = tChild.gameObject;
				}
			}
			return newFlagObj;
		}
	}

	#endregion
}
