using UnityEngine;

/// <summary>
/// Holds the park's 3D toys and the camera rigs of the catch shots. Each toy the toolbar can play is found by its
/// item id (toyItemIds[i] goes with toyObjs[i]; else the child named after the id). The toys wait out of sight
/// (the park moves them 10 units down) and are moved in while they play. The balloon is made new for every play
/// from balloonPrefab, under the balloon toy, and removed after it.
/// </summary>
[AddComponentMenu("Game/Park/Toys Parent Controller")]
public class GameToysParentController : MonoBehaviour
{
	#region Inspector

	public GameItemId[] toyItemIds;
	public GameObject[] toyObjs;

	/// <summary>
	/// The tennis ball's four stages (thrown, caught or missed, brought back...).
	/// </summary>
	public GameObject[] targetTenissObjs;

	/// <summary>
	/// The flying plate's four stages.
	/// </summary>
	public GameObject[] targetFlyPlateObjs;

	public GameObject cameraTenissPath;
	public GameObject cameraTenissFocus;
	public GameObject cameraFlyPlatePath;
	public GameObject cameraFlyPlateFocus;

	/// <summary>
	/// One balloon (with its tappable GameParkToyItemType); made under the Park_Balloon toy.
	/// </summary>
	public GameObject balloonPrefab;

	#endregion

	private GameObject mBornedBalloon;

	#region Toys

	/// <summary>
	/// The toy object of a toolbar item; null when the park has none for it.
	/// </summary>
	public GameObject GetTargetToyObj(GameItemId pItemId)
	{
		if (toyItemIds != null && toyObjs != null)
		{
			for (int i = 0; i < toyItemIds.Length && i < toyObjs.Length; i++)
			{
				if (toyItemIds[i] == pItemId)
				{
					return toyObjs[i];
				}
			}
		}
		Transform tChild = transform.Find(pItemId.ToString());
		return tChild != null ? tChild.gameObject : null;
	}

	/// <summary>
	/// Makes a fresh balloon under the balloon toy (replacing one left over).
	/// </summary>
	public void CreatNewBalloon()
	{
		DestroyBornedBalloon();
		if (balloonPrefab == null)
		{
			Debug.LogWarning("GameToysParentController: no balloon prefab, no balloon is made.");
			return;
		}
		GameObject tBalloonToy = GetTargetToyObj(GameItemId.Park_Balloon);
		Transform tParent = tBalloonToy != null ? tBalloonToy.transform : transform;
		mBornedBalloon = (GameObject)Instantiate(balloonPrefab);
		mBornedBalloon.transform.SetParent(tParent, false);
		mBornedBalloon.transform.localPosition = balloonPrefab.transform.localPosition;
		mBornedBalloon.transform.localRotation = balloonPrefab.transform.localRotation;
		mBornedBalloon.transform.localScale = balloonPrefab.transform.localScale;
	}

	/// <summary>
	/// Removes the balloon made for the last play.
	/// </summary>
	public void DestroyBornedBalloon()
	{
		if (mBornedBalloon != null)
		{
			Destroy(mBornedBalloon);
			mBornedBalloon = null;
		}
	}

	#endregion
}
