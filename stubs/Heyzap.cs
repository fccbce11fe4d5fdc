// Stand-in for the Heyzap ad mediation and the Chartboost more-apps page: nothing is shown. Offline, an ad fails and more
// apps fail on a later frame. Online, an ad shows at once and is closed on a later frame, but an incentivized ad stays open
// until the start answers it (yes: watched to the end, no: closed before); the more-apps page is closed on a later frame.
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
			public const string CHARTBOOST_MOREAPPS_DISMISS = "moreapps_dismiss";
		}

		internal static NetworkCallbackListener networkListener;

		/// <summary>
		/// Only logs; the SDK starts the mediation here.
		/// </summary>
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

		internal void Tell(string state, string tag)
		{
			Debug.Log("Ad " + state + ": " + kind + " " + tag);
			if (listener != null)
				listener(state, tag);
		}

		internal void Show(string tag)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				NativeQueue.Later(() => Tell("failed", tag));
				return;
			}
			Tell("show", tag);
			if (incentivized)
				RewardedVideo.Create(this, tag);
			else
				NativeQueue.Later(() => Tell("hide", tag));
		}

		/// <summary>
		/// Only logs; the SDK loads an ad for the tag here, while this stub needs no fetch before
		/// Show.
		/// </summary>
		internal void Fetch(string tag)
		{
			Debug.Log("Ad fetch: " + kind + " " + tag);
		}
	}

	// An incentivized ad on the screen, answered like a native dialog.
	internal class RewardedVideo : AndroidPopUpBase
	{
		HZAd ad;
		string tag;

		internal static void Create(HZAd ad, string tag)
		{
			new RewardedVideo { ad = ad, tag = tag }.Open("Video", tag, "watched to the end?", "yes / no");
		}

		protected override void OnAnswer(bool yes)
		{
			ad.Tell(yes ? "incentivized_result_complete" : "incentivized_result_incomplete", tag);
			ad.Tell("hide", tag);
		}
	}

	public static class HZInterstitialAd
	{
		static readonly HZAd ad = new HZAd("interstitial", false);
		public static void show(string tag) { ad.Show(tag); }
		public static void fetch(string tag) { ad.Fetch(tag); }
		/// <summary>
		/// True whatever the tag or the network, here and in HZVideoAd and HZIncentivizedAd; the
		/// SDK answers whether an ad has been fetched and is ready, and offline a show then fails
		/// here.
		/// </summary>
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
				NativeQueue.Later(() =>
				{
					Debug.Log("More apps: closed");
					if (HeyzapAds.networkListener != null)
						HeyzapAds.networkListener("chartboost", HeyzapAds.NetworkCallback.CHARTBOOST_MOREAPPS_DISMISS);
				});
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
