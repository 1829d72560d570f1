using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TabTale.Plugins.PSDK;

/// <summary>
/// The game's door to the publisher SDK: analytics events (counted events, with or without parameters, and
/// timed events) and rewarded videos. PlayRewardVideo is a coroutine body the caller runs with StartCoroutine.
/// RefreshRvEvent is raised by the game wherever the rewarded-video state may have changed, and when the SDK tells
/// that a video has become ready.
/// </summary>
public class TallenorAdRewardController
{
	#region Singleton

	private static TallenorAdRewardController sSharedController;

	public static TallenorAdRewardController SharedController {
		get {
			if (sSharedController == null)
				sSharedController = new TallenorAdRewardController ();
			return sSharedController;
		}
	}

	private TallenorAdRewardController ()
	{
		PSDKMgr.Instance.GetRewardedAdsService ().onRewardedAdIsReady += delegate {
			if (RefreshRvEvent != null)
				RefreshRvEvent ();
		};
	}

	#endregion

	#region Fields

	/// <summary>Listeners that redraw what depends on a rewarded video being ready.</summary>
	public Action RefreshRvEvent;

	#endregion

	#region Analytics

	/// <summary>One event with its parameters.</summary>
	public void ActivitiesNumberCount (string eventName, Dictionary<string, object> parameters)
	{
		PSDKMgr.Instance.GetAnalyticsService ().LogEvent (eventName, parameters ?? new Dictionary<string, object> (), false);
	}

	/// <summary>One event without parameters.</summary>
	public void ActivitiesNumberCountNotWithPara (string eventName)
	{
		PSDKMgr.Instance.GetAnalyticsService ().LogEvent (eventName, new Dictionary<string, object> (), false);
	}

	/// <summary>Starts the timed event eventName; EndActivitiesTimeCountNotWithPara ends it.</summary>
	public void ActivitiesTimeCountNotWithPara (string eventName)
	{
		PSDKMgr.Instance.GetAnalyticsService ().LogEvent (eventName, new Dictionary<string, object> (), true);
	}

	public void EndActivitiesTimeCountNotWithPara (string eventName)
	{
		PSDKMgr.Instance.GetAnalyticsService ().EndLogEvent (eventName, new Dictionary<string, object> ());
	}

	#endregion

	#region Rewarded videos

	public bool IsRvAdsReady ()
	{
		return PSDKMgr.Instance.GetRewardedAdsService ().IsAdReady ();
	}

	/// <summary>
	/// Shows a rewarded video and, once it has closed, calls callback with true when it was watched to the
	/// end (the reward is earned); with no video ready, or when it cannot be shown, callback(false) at once.
	/// </summary>
	public IEnumerator PlayRewardVideo (Action<bool> callback)
	{
		PsdkRewardedAds tAds = PSDKMgr.Instance.GetRewardedAdsService ();
		bool tRewarded = false;
		if (tAds.IsAdReady ()) {
			bool tClosed = false;
			Action<bool> tOnClosed = delegate(bool pWatched) {
				tClosed = true;
				tRewarded = pWatched;
			};
			tAds.onRewardedAdClosed += tOnClosed;
			bool tShown = tAds.ShowAd ();
			while (tShown && !tClosed)
				yield return null;
			tAds.onRewardedAdClosed -= tOnClosed;
		} else {
			Debug.Log ("TallenorAdRewardController: no rewarded video is ready.");
		}
		if (callback != null)
			callback (tRewarded);
	}

	#endregion
}
