using UnityEngine;

/// <summary>
/// The clinic's cure list: a popup listing the eight tasks, a check mark on each one done and a progress bar of
/// the whole cure. The component sits on an object that stays active; the list panel under it is shown and hidden.
/// Each task's mark is found by the tool's item id (cureStepItemIds[i] goes with cureStepFinishedObjs[i]).
/// </summary>
[AddComponentMenu("Game/Clinic/Hospital Cure List Data")]
public class GameHospitalCureListData : MonoBehaviour
{
	#region Inspector

	/// <summary>
	/// The list panel that pops up.
	/// </summary>
	public GameObject cureListObj;

	public UIProgressBar cureProgressBar;

	public GameItemId[] cureStepItemIds;

	public GameObject[] cureStepFinishedObjs;

	public float showTime = 0.3f;

	#endregion

	private bool mIsCheckListShow;

	#region List

	/// <summary>
	/// The list is open (from the show request until the hide request).
	/// </summary>
	public bool IsCheckListShow
	{
		get { return mIsCheckListShow; }
	}

	private void Start()
	{
		if (!mIsCheckListShow && cureListObj != null && cureListObj != gameObject)
		{
			cureListObj.SetActive(false);
		}
	}

	/// <summary>
	/// Pops the list in (scaling up from nothing) or out (scaling down, then hidden).
	/// </summary>
	public void ShowOrHideCureList(bool pShow)
	{
		if (pShow == mIsCheckListShow)
		{
			return;
		}
		mIsCheckListShow = pShow;
		if (cureListObj == null)
		{
			return;
		}
		if (pShow)
		{
			cureListObj.SetActive(true);
			cureListObj.transform.localScale = Vector3.one * 0.01f;
			iTween.ScaleTo(cureListObj, iTween.Hash("scale", Vector3.one, "time", showTime, "easetype", iTween.EaseType.easeOutBack));
		}
		else if (cureListObj.activeInHierarchy)
		{
			iTween.ScaleTo(cureListObj, iTween.Hash("scale", Vector3.one * 0.01f, "time", showTime, "easetype", iTween.EaseType.easeInBack,
				"oncomplete", "OnCureListHidden", "oncompletetarget", gameObject));
		}
	}

	private void OnCureListHidden()
	{
		// A show asked for while the list was closing keeps it.
		if (!mIsCheckListShow && cureListObj != null && cureListObj != gameObject)
		{
			cureListObj.SetActive(false);
		}
	}

	/// <summary>
	/// The whole cure's progress, 0 to 1.
	/// </summary>
	public void SetCureProgressValue(float pValue)
	{
		if (cureProgressBar != null)
		{
			cureProgressBar.value = pValue;
		}
	}

	/// <summary>
	/// Checks off the task of the tool that finished it.
	/// </summary>
	public void ActiveCureStepFinishedObj(GameUIDragDropItem pItem)
	{
		if (pItem == null || cureStepItemIds == null || cureStepFinishedObjs == null)
		{
			return;
		}
		for (int i = 0; i < cureStepItemIds.Length && i < cureStepFinishedObjs.Length; i++)
		{
			if (cureStepItemIds[i] == pItem.mItemId && cureStepFinishedObjs[i] != null)
			{
				cureStepFinishedObjs[i].SetActive(true);
			}
		}
	}

	#endregion
}
