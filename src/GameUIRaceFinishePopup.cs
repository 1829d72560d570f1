using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// The race result popup ("Popup - Obj - RaceFinish"). setFinishPopup shows the win or lose title, then counts
/// the bones up and a gift for every unitBoneNum bones, asking the scene for the counting sounds through
/// onPlayAudio. The scene reads the result back: mGifeNum gifts to add on OK/Close, mIsAddGiftNum (there are
/// gifts waiting, so Back does not close the popup and lose them) and mIsCanReset (a rewarded video is ready
/// for the replay).
/// </summary>
[AddComponentMenu("Game/Race/Race Finish Popup")]
public class GameUIRaceFinishePopup : MonoBehaviour
{
	#region Inspector

	public UILabel boneNumLabel;
	public UILabel giftNumLabel;
	public UILabel unitBoneNumLabel;
	public GameObject winTitleObj;
	public GameObject loseTitleObj;

	/// <summary>
	/// The video badge on the replay button, shown when a video is ready.
	/// </summary>
	public GameObject resetVideoFlagObj;

	/// <summary>
	/// Waits for the popup's scale-in before counting.
	/// </summary>
	public float countDelay = 1f;

	/// <summary>
	/// How long the bone count takes (one bone a frame at least).
	/// </summary>
	public float countDuration = 1.5f;

	#endregion

	#region Result

	/// <summary>
	/// The gifts this race earned.
	/// </summary>
	public int mGifeNum;

	/// <summary>
	/// Gifts were earned and wait for OK/Close to be added.
	/// </summary>
	public bool mIsAddGiftNum;

	/// <summary>
	/// A rewarded video is ready, so the replay can be offered (read as it is when Replay is tapped).
	/// </summary>
	public bool mIsCanReset
	{
		get { return TallenorAdRewardController.SharedController != null && TallenorAdRewardController.SharedController.IsRvAdsReady(); }
	}

	#endregion

	/// <summary>
	/// A counting sound to play: the clip type and whether it plays as a one-shot.
	/// </summary>
	public event Action<GameAudioClipType, bool> onPlayAudio;

	private Coroutine mCountRoutine;

	#region Popup

	/// <summary>
	/// Shows the result: first place or not, bones per gift, bones collected, gifts earned.
	/// </summary>
	public void setFinishPopup(bool pIsWin, int pUnitBoneNum, int pBoneNum, int pAddGiftNum)
	{
		mGifeNum = Mathf.Max(0, pAddGiftNum);
		mIsAddGiftNum = mGifeNum > 0;

		if (winTitleObj != null)
		{
			winTitleObj.SetActive(pIsWin);
		}
		if (loseTitleObj != null)
		{
			loseTitleObj.SetActive(!pIsWin);
		}
		RefreshResetVideoFlag();
		SetLabel(unitBoneNumLabel, pUnitBoneNum);
		SetLabel(boneNumLabel, 0);
		SetLabel(giftNumLabel, 0);

		if (mCountRoutine != null)
		{
			StopCoroutine(mCountRoutine);
			mCountRoutine = null;
		}
		if (gameObject.activeInHierarchy)
		{
			mCountRoutine = StartCoroutine(CountResult(pUnitBoneNum, Mathf.Max(0, pBoneNum)));
		}
		else
		{
			SetLabel(boneNumLabel, pBoneNum);
			SetLabel(giftNumLabel, mGifeNum);
		}
	}

	/// <summary>
	/// Counts the bones up over countDuration (at least one more each frame, with a counting sound), and a gift
	/// each time a whole unit of bones is reached (with a gift sound), up to the gifts earned.
	/// </summary>
	private IEnumerator CountResult(int pUnitBoneNum, int pBoneNum)
	{
		yield return new WaitForSeconds(countDelay);
		float tElapsed = 0f;
		int tBoneShown = 0;
		int tGiftShown = 0;
		while (tBoneShown < pBoneNum)
		{
			yield return null;
			tElapsed += Time.deltaTime;
			int tNext = pBoneNum;
			if (countDuration > 0f)
			{
				tNext = Mathf.Min(pBoneNum, Mathf.Max(tBoneShown + 1, Mathf.FloorToInt(tElapsed / countDuration * pBoneNum)));
			}
			tBoneShown = tNext;
			SetLabel(boneNumLabel, tBoneShown);
			PlayAudio(GameAudioClipType.Race_SocreAddingAudio);
			int tGiftReached = pUnitBoneNum > 0 ? Mathf.Min(mGifeNum, tBoneShown / pUnitBoneNum) : 0;
			if (tGiftReached > tGiftShown)
			{
				tGiftShown = tGiftReached;
				SetLabel(giftNumLabel, tGiftShown);
				PlayAudio(GameAudioClipType.Race_GetGiftAudio);
			}
		}
		SetLabel(giftNumLabel, mGifeNum);
		mCountRoutine = null;
	}

	private void OnEnable()
	{
		TallenorAdRewardController.SharedController.RefreshRvEvent += RefreshResetVideoFlag;
	}

	private void OnDisable()
	{
		TallenorAdRewardController.SharedController.RefreshRvEvent -= RefreshResetVideoFlag;
	}

	/// <summary>
	/// The video badge follows whether a video is ready, when the popup opens and on each RefreshRvEvent.
	/// </summary>
	private void RefreshResetVideoFlag()
	{
		if (resetVideoFlagObj != null)
		{
			resetVideoFlagObj.SetActive(mIsCanReset);
		}
	}

	private void PlayAudio(GameAudioClipType pType)
	{
		Action<GameAudioClipType, bool> tHandler = onPlayAudio;
		if (tHandler != null)
		{
			tHandler(pType, true);
		}
	}

	private static void SetLabel(UILabel pLabel, int pValue)
	{
		if (pLabel != null)
		{
			pLabel.text = pValue.ToString();
		}
	}

	#endregion
}
