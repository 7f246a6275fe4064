// Stand-in of the Appodeal Unity plugin: the ad calls the game's scripts make; no network, an ad is loaded only when the host marks it so.
using AppodealAds.Unity.Common;
using UnityEngine;

namespace AppodealAds.Unity.Common
{
	public interface IRewardedVideoAdListener
	{
		void onRewardedVideoLoaded();
		void onRewardedVideoFailedToLoad();
		void onRewardedVideoShown();
		void onRewardedVideoFinished(int amount, string name);
		void onRewardedVideoClosed();
	}
}

namespace AppodealAds.Unity.Api
{
	public static class Appodeal
	{
		// Distinct bits of this stand-in's choosing, combined with |.
		public const int INTERSTITIAL = 1;
		public const int SKIPPABLE_VIDEO = 2;
		public const int REWARDED_VIDEO = 128;

		static int loaded, rewardAmount;
		static string rewardName = "";
		static IRewardedVideoAdListener rewardedListener;

		static string appKey;
		static int initializedTypes, confirmedTypes, cachedTypes, autoCacheTypes;
		static bool testing, logging;

		public static void SetLoaded(int adTypes, bool isLoaded, int rewardAmount = 0, string rewardName = "")
		{
			loaded = isLoaded ? loaded | adTypes : loaded & ~adTypes;
			if (isLoaded && (adTypes & REWARDED_VIDEO) != 0) { Appodeal.rewardAmount = rewardAmount; Appodeal.rewardName = rewardName; }
		}

		public static void initialize(string appKey, int adTypes) { Appodeal.appKey = appKey; initializedTypes |= adTypes; Log("initialize " + adTypes); }
		public static void setTesting(bool test) { testing = test; }
		public static void setLogging(bool logging) { Appodeal.logging = logging; }
		public static void confirm(int adTypes) { confirmedTypes |= adTypes; }
		public static void cache(int adTypes) { cachedTypes |= adTypes; Log("cache " + adTypes + ": no network, nothing loaded"); }
		public static void setAutoCache(int adTypes, bool autoCache) { autoCacheTypes = autoCache ? autoCacheTypes | adTypes : autoCacheTypes & ~adTypes; }
		public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) { rewardedListener = listener; }
		public static bool isLoaded(int adTypes) { return (loaded & adTypes) != 0; }

		/// <summary>
		/// In this stub, show only clears the lowest loaded bit it was asked for. For a rewarded
		/// video, it calls the shown, finished and closed callbacks at once, inside this call; the
		/// real plugin puts the ad on screen and reports these later as it plays.
		/// </summary>
		public static bool show(int adTypes)
		{
			int ready = loaded & adTypes;
			if (ready == 0) { Log("show " + adTypes + ": not loaded"); return false; }
			int type = ready & -ready;
			loaded &= ~type;
			Log("show " + type);
			if (type == REWARDED_VIDEO && rewardedListener != null)
			{
				rewardedListener.onRewardedVideoShown();
				rewardedListener.onRewardedVideoFinished(rewardAmount, rewardName);
				rewardedListener.onRewardedVideoClosed();
			}
			return true;
		}

		static void Log(string text) { if (logging) Debug.Log("Appodeal: " + text); }
	}
}
