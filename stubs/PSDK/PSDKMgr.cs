// Stand-in for the publisher SDK (TabTale.Plugins.PSDK: ads and analytics service): a plain stand-in, not rebuilt.
// The back key is not taken; analytics events are written as log lines; no rewarded video is ready unless a
// test's own call (PsdkRewardedAds.MakeAdReadyForTest) makes one ready, telling it as the SDK does when one loads.
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace TabTale.Plugins.PSDK
{
	public class PSDKMgr
	{
		private static PSDKMgr sInstance;

		private readonly PsdkAnalytics mAnalytics = new PsdkAnalytics ();
		private readonly PsdkRewardedAds mRewardedAds = new PsdkRewardedAds ();

		public static PSDKMgr Instance {
			get {
				if (sInstance == null)
					sInstance = new PSDKMgr ();
				return sInstance;
			}
		}

		/// <summary>The SDK takes no back key: the game handles it.</summary>
		public bool OnBackPressed ()
		{
			return false;
		}

		public PsdkAnalytics GetAnalyticsService ()
		{
			return mAnalytics;
		}

		public PsdkRewardedAds GetRewardedAdsService ()
		{
			return mRewardedAds;
		}
	}

	/// <summary>Analytics: each event is one log line, e.g. "[Analytics] Map_Scene_Clicks {Scene_Name: Park_locked}".</summary>
	public class PsdkAnalytics
	{
		public void LogEvent (string eventName, IDictionary<string, object> eventParams, bool timed)
		{
			Debug.Log ("[Analytics] " + eventName + (timed ? " start " : " ") + Describe (eventParams));
		}

		public void EndLogEvent (string eventName, IDictionary<string, object> eventParams)
		{
			Debug.Log ("[Analytics] " + eventName + " end " + Describe (eventParams));
		}

		private static string Describe (IDictionary<string, object> pParams)
		{
			StringBuilder tText = new StringBuilder ("{");
			if (pParams != null)
				foreach (KeyValuePair<string, object> tPair in pParams) {
					if (tText.Length > 1)
						tText.Append (", ");
					tText.Append (tPair.Key).Append (": ").Append (tPair.Value == null ? "null" : tPair.Value.ToString ());
				}
			return tText.Append ("}").ToString ();
		}
	}

	/// <summary>Rewarded videos: none is ready unless a test made one ready; showing a ready one uses it up.</summary>
	public class PsdkRewardedAds
	{
		private bool mAdReady;

		/// <summary>Raised when a shown video closes; true: the video was watched to the end.</summary>
		public event Action<bool> onRewardedAdClosed;

		/// <summary>Raised when a video has loaded and is ready to show.</summary>
		public event Action onRewardedAdIsReady;

		public bool IsAdReady ()
		{
			return mAdReady;
		}

		/// <summary>For tests only: a video loads (raising onRewardedAdIsReady); IsAdReady answers true until ShowAd uses it.</summary>
		public void MakeAdReadyForTest ()
		{
			mAdReady = true;
			Action tHandler = onRewardedAdIsReady;
			if (tHandler != null)
				tHandler ();
		}

		/// <summary>Shows a ready video (raising onRewardedAdClosed(true)); false, with nothing raised, if none is ready.</summary>
		public bool ShowAd ()
		{
			if (!mAdReady) {
				Debug.Log ("[RewardedAds] no video ready");
				return false;
			}
			mAdReady = false;
			Debug.Log ("[RewardedAds] video shown and watched");
			Action<bool> tHandler = onRewardedAdClosed;
			if (tHandler != null)
				tHandler (true);
			return true;
		}
	}
}
