/*
 * Shows one consumable category's remaining count and a lock or free badge. Start caches the item
 * data, then updateStatus refreshes the badge and count. ReduceOne and AddOne change the stored
 * count unless the limit for that category is released. UpdateLockFlag shows the free badge when a
 * rewarded ad is ready and the lock badge otherwise, and logs an impression when a badge newly
 * appears.
 */
using UnityEngine;
using TallenorCommon.PetOrganization;
using TallenorCommon.GlobalCommon;

public class GameFeedButtonData : MonoBehaviour
{

	public UILabel mLabelNum;
	public UISprite mSpriteGetFree;
	public UISprite mSpriteLock;
	public GameConsumeCategory mConsumeID;

	private GameData mData;
	private ConsumeItemData mItemData;
	private bool mLock;
	
	void Start()
	{
		mData = GameData.SharedData;
		mItemData = mData.getConsumeItemData(mConsumeID);
		
		updateStatus ();
	}
	
	public void updateStatus()
	{
		// 查询Remaining Count，设置按钮状态
		UpdateLockFlag();

		// The count label is only refreshed for items whose show type includes a count.
		if (mItemData.ShowType == ConsumeShowType.HasShowCount) 
		{
			setNum(mData.GetConsumeRemainingCount(mConsumeID));
		}
	}
	
	// 使用计数，并更新按钮显示状态
	public void ReduceOne()
	{
		if (mData.ConsumeCountLimitationIsReleased(mConsumeID)) {
			return;
		}
		int remainingCount = mData.AddConsumeRemainingCount(mConsumeID, -1);
		setNum(remainingCount);

		// Decrementing can only lock the button when the count reaches exactly zero, so the lock
		// check is skipped otherwise.
		if (remainingCount == 0) {
			UpdateLockFlag();
		}

	}

	public void AddOne()
	{
		if (mData.ConsumeCountLimitationIsReleased(mConsumeID)) {
			return;
		}
		setNum(mData.AddConsumeRemainingCount(mConsumeID, 1));
		UpdateLockFlag();
	}

	public void TempReleas()
	{
		mData.AddTempReleaseConsume (mConsumeID);
		UpdateLockFlag ();
	}

	public bool isLock {
		get { return mLock;}
	}

	public bool IsGetFree {
		get { 
			return TallenorAdRewardController.SharedController.IsRvAdsReady();
		}
	}

	public void setNum(int num)
	{
		if(mLabelNum == null)
		{
			return;
		}

		// For example, 150 shows "99+" and 42 shows "42".
		if(num > 99)
		{
			mLabelNum.text = "99+";
		}
		else
		{
			mLabelNum.text = num.ToString();
		}
	}
	public void setLockActive(bool active)
	{
		mSpriteLock.gameObject.SetActive(active);
	}

	public void setFreeActive(bool active)
	{
		mSpriteGetFree.gameObject.SetActive (active);
	}



	public void UpdateLockFlag()
	{
		// Locked means no remaining count; a temporary release added by TempReleas is read through
		// the same GameData query.
		mLock = !GameData.SharedData.ConsumeHasRemainingCount (mConsumeID);

		if (mLock) {
			if(IsGetFree)
			{
				mSpriteLock.gameObject.SetActive (false);
				//显示 free
				if(!mSpriteGetFree.gameObject.activeSelf)
				{
					// The impression is only logged when the badge goes from hidden to visible, so
					// repeated calls do not log it again.
					mSpriteGetFree.gameObject.SetActive (true);
					GameMainController.ActivitiesNumberCount("Video_Item_Available_Impression", GameMainController.SharedController.CurSceneName, this.name);
				}
			}
			else
			{
				mSpriteGetFree.gameObject.SetActive (false);
				//显示lock
				if(!mSpriteLock.gameObject.activeSelf)
				{
					mSpriteLock.gameObject.SetActive (true);
					GameMainController.ActivitiesNumberCount("Video_Item_Not_Available_Impression", GameMainController.SharedController.CurSceneName, this.name);
				}
			}
		} else {
			mSpriteLock.gameObject.SetActive (false);
			mSpriteGetFree.gameObject.SetActive (false);
		}
	}
	
	
	/// <summary>
	/// Reports what the sprites show, whereas isLock reports the count-based flag.
	/// </summary>
	public bool isLcokState
	{
		get{ return mSpriteLock.isActiveAndEnabled;}
	}

	public bool isGetFreeState
	{
		get{ return mSpriteGetFree.isActiveAndEnabled;}
	}
}
