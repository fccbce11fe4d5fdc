// Stand-in for the Heyzap ad mediation and the Chartboost more-apps page: nothing is shown; each ad shows at once and
// is closed on a later frame (an incentivized ad is watched to the end); more apps fail on a later frame when offline.
using UnityEngine;

namespace Heyzap
{
	public delegate void AdDisplayListener(string state, string tag);

	public static class HeyzapAds
	{
		public const int FLAG_NO_OPTIONS = 0;
		public const int FLAG_DISABLE_AUTOMATIC_FETCHING = 1;

		public delegate void NetworkCallbackListener(string network, string callback);

		public static class NetworkCallback
		{
			public const string CHARTBOOST_MOREAPPS_CLICK_FAILED = "moreapps_click_failed";
			public const string CHARTBOOST_MOREAPPS_FETCH_FAILED = "moreapps_fetch_failed";
		}

		internal static NetworkCallbackListener networkListener;

		public static void start(string publisherId, int flags)
		{
			Debug.Log("Ads: start " + publisherId + " flags " + flags);
		}

		public static void SetNetworkCallbackListener(NetworkCallbackListener listener)
		{
			networkListener = listener;
		}

		public static void showMediationTestSuite()
		{
			Debug.Log("Ads: mediation test suite");
		}
	}

	internal class HZAd
	{
		readonly string kind;
		readonly bool incentivized;
		internal AdDisplayListener listener;

		internal HZAd(string kind, bool incentivized)
		{
			this.kind = kind;
			this.incentivized = incentivized;
		}

		void Tell(string state, string tag)
		{
			Debug.Log("Ad " + state + ": " + kind + " " + tag);
			if (listener != null)
				listener(state, tag);
		}

		internal void Show(string tag)
		{
			Tell("show", tag);
			NativeQueue.Later(() =>
			{
				if (incentivized)
					Tell("incentivized_result_complete", tag);
				Tell("hide", tag);
			});
		}

		internal void Fetch(string tag)
		{
			Debug.Log("Ad fetch: " + kind + " " + tag);
		}
	}

	public static class HZInterstitialAd
	{
		static readonly HZAd ad = new HZAd("interstitial", false);
		public static void show(string tag) { ad.Show(tag); }
		public static void fetch(string tag) { ad.Fetch(tag); }
		public static bool isAvailable(string tag) { return true; }
		public static void setDisplayListener(AdDisplayListener listener) { ad.listener = listener; }
	}

	public static class HZVideoAd
	{
		static readonly HZAd ad = new HZAd("video", false);
		public static void show(string tag) { ad.Show(tag); }
		public static void fetch(string tag) { ad.Fetch(tag); }
		public static bool isAvailable(string tag) { return true; }
		public static void setDisplayListener(AdDisplayListener listener) { ad.listener = listener; }
	}

	public static class HZIncentivizedAd
	{
		static readonly HZAd ad = new HZAd("incentivized", true);
		public static void show(string tag) { ad.Show(tag); }
		public static void fetch(string tag) { ad.Fetch(tag); }
		public static bool isAvailable(string tag) { return true; }
		public static void setDisplayListener(AdDisplayListener listener) { ad.listener = listener; }
	}
}

namespace ChartboostSDK
{
	using Heyzap;

	public class CBLocation
	{
		public static readonly CBLocation Default = new CBLocation("Default");
		readonly string name;

		CBLocation(string name)
		{
			this.name = name;
		}

		public override string ToString()
		{
			return name;
		}
	}

	public static class Chartboost
	{
		public static void showMoreApps(CBLocation location)
		{
			if (Application.internetReachability != NetworkReachability.NotReachable)
			{
				Debug.Log("More apps: shown at " + location);
				return;
			}
			Debug.Log("More apps: requested at " + location);
			NativeQueue.Later(() =>
			{
				Debug.Log("More apps: fetch failed, no network");
				if (HeyzapAds.networkListener != null)
					HeyzapAds.networkListener("chartboost", HeyzapAds.NetworkCallback.CHARTBOOST_MOREAPPS_FETCH_FAILED);
			});
		}
	}
}
