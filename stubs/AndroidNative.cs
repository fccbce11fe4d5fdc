// Stand-in for the Android native plug-in (events, Google Play sign-in and leaderboards, billing, popups, notifications, sharing):
// no device behind it; requests print, answers come on a later frame. The store lists no product and owns nothing. The
// leaderboard server's scores are kept in Leaderboard.txt beside the saved data.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnionAssets.FLE;

namespace UnionAssets.FLE
{
	public delegate void EventHandlerFunction();
	public delegate void DataEventHandlerFunction(CEvent e);

	public class CEvent
	{
		public object data;

		public CEvent(object data)
		{
			this.data = data;
		}
	}

	public class EventDispatcher : MonoBehaviour
	{
		readonly List<KeyValuePair<string, Delegate>> listeners = new List<KeyValuePair<string, Delegate>>();

		public void addEventListener(string eventName, EventHandlerFunction handler)
		{
			listeners.Add(new KeyValuePair<string, Delegate>(eventName, handler));
		}

		public void addEventListener(string eventName, DataEventHandlerFunction handler)
		{
			listeners.Add(new KeyValuePair<string, Delegate>(eventName, handler));
		}

		public void removeEventListener(string eventName, EventHandlerFunction handler)
		{
			Remove(eventName, handler);
		}

		public void removeEventListener(string eventName, DataEventHandlerFunction handler)
		{
			Remove(eventName, handler);
		}

		void Remove(string eventName, Delegate handler)
		{
			int i = listeners.FindIndex(l => l.Key == eventName && l.Value.Equals(handler));
			if (i >= 0)
				listeners.RemoveAt(i);
		}

		public void dispatch(string eventName, object data = null)
		{
			CEvent e = new CEvent(data);
			// A copy: handlers remove themselves while being called.
			foreach (KeyValuePair<string, Delegate> l in listeners.ToArray())
			{
				if (l.Key != eventName)
					continue;
				if (l.Value is EventHandlerFunction)
					((EventHandlerFunction)l.Value)();
				else
					((DataEventHandlerFunction)l.Value)(e);
			}
		}
	}
}

// Runs answers on a later frame: what is queued during a frame runs in the Update of a following frame.
internal class NativeQueue : MonoBehaviour
{
	static NativeQueue _instance;
	List<Action> queued = new List<Action>();
	List<Action> due = new List<Action>();

	public static void Later(Action answer)
	{
		Kept(ref _instance).queued.Add(answer);
	}

	// A plug-in object made on first use, on its own object kept across scenes.
	public static T Kept<T>(ref T instance) where T : MonoBehaviour
	{
		if (instance == null)
		{
			instance = new GameObject(typeof(T).Name).AddComponent<T>();
			DontDestroyOnLoad(instance.gameObject);
		}
		return instance;
	}

	void Update()
	{
		List<Action> now = due;
		due = queued;
		queued = new List<Action>();
		foreach (Action answer in now)
			answer();
	}
}

public enum GPConnectionState
{
	STATE_DISCONNECTED,
	STATE_CONNECTED
}

public class GooglePlayConnection : EventDispatcher
{
	static GooglePlayConnection _instance;
	public static GPConnectionState state = GPConnectionState.STATE_DISCONNECTED;

	public static GooglePlayConnection instance
	{
		get { return NativeQueue.Kept(ref _instance); }
	}

	public void connect()
	{
		if (Application.internetReachability == NetworkReachability.NotReachable)
		{
			Debug.Log("Google Play: connect failed, no network");
			return;
		}
		Debug.Log("Google Play: connect");
		NativeQueue.Later(() =>
		{
			state = GPConnectionState.STATE_CONNECTED;
			Debug.Log("Google Play: player connected");
			dispatch("player_connected");
		});
	}

	void Update()
	{
		if (state == GPConnectionState.STATE_CONNECTED && Application.internetReachability == NetworkReachability.NotReachable)
		{
			state = GPConnectionState.STATE_DISCONNECTED;
			Debug.Log("Google Play: player disconnected");
			dispatch("player_disconnected");
		}
	}
}

public enum GPBoardTimeSpan
{
	ALL_TIME
}

public enum GPCollectionType
{
	GLOBAL
}

public class GooglePlayResult
{
	public bool isSuccess;
}

public class GPScore
{
	public long score;
}

public class GPLeaderBoard
{
	public GPScore playerScore;

	// Only the player's best score is known, the same for every span and collection.
	public GPScore GetCurrentPlayerScore(GPBoardTimeSpan span, GPCollectionType collection)
	{
		return playerScore;
	}
}

public class GooglePlayManager : EventDispatcher
{
	static GooglePlayManager _instance;

	public static GooglePlayManager instance
	{
		get { return NativeQueue.Kept(ref _instance); }
	}

	// The server's best score of each leaderboard: a "leaderboard id<TAB>score" line each, kept across runs.
	static string BoardFile
	{
		get { return Path.Combine(Application.persistentDataPath, "Leaderboard.txt"); }
	}

	static Dictionary<string, long> Board()
	{
		Dictionary<string, long> best = new Dictionary<string, long>();
		if (File.Exists(BoardFile))
		{
			foreach (string line in File.ReadAllLines(BoardFile))
			{
				string[] part = line.Split('\t');
				best[part[0]] = long.Parse(part[1]);
			}
		}
		return best;
	}

	public void SubmitScoreById(string leaderboardId, long score)
	{
		Debug.Log("Leaderboard: submit " + score + " to " + leaderboardId);
		Dictionary<string, long> best = Board();
		long old;
		if (best.TryGetValue(leaderboardId, out old) && score <= old)
			return;
		best[leaderboardId] = score;
		List<string> lines = new List<string>();
		foreach (KeyValuePair<string, long> board in best)
			lines.Add(board.Key + "\t" + board.Value);
		File.WriteAllLines(BoardFile, lines);
	}

	public void LoadPlayerCenteredScores(string leaderboardId, GPBoardTimeSpan span, GPCollectionType collection, int maxResults)
	{
		Debug.Log("Leaderboard: load player score " + leaderboardId);
		NativeQueue.Later(() =>
		{
			GooglePlayResult result = new GooglePlayResult { isSuccess = GooglePlayConnection.state == GPConnectionState.STATE_CONNECTED };
			Debug.Log("Leaderboard: scores of " + leaderboardId + (result.isSuccess ? " loaded" : " failed, not signed in"));
			dispatch("score_request_received", result);
		});
	}

	public GPLeaderBoard GetLeaderBoard(string leaderboardId)
	{
		long score;
		if (!Board().TryGetValue(leaderboardId, out score))
			return null;
		return new GPLeaderBoard { playerScore = new GPScore { score = score } };
	}

	public void ShowLeaderBoardById(string leaderboardId)
	{
		// Only logs here, whereas the plug-in opens the Google Play Games leaderboard screen.
		Debug.Log("Leaderboard: show " + leaderboardId);
	}

	public void ShowLeaderBoardsUI()
	{
		Debug.Log("Leaderboard: show all");
	}

	public void UnlockAchievement(string achievementId)
	{
		// Only logs, so no achievement is recorded, unlike Google Play Games.
		Debug.Log("Achievement: unlock " + achievementId);
	}
}

public class GoogleProductTemplate
{
	public string price;
}

public class GooglePurchaseTemplate
{
	public string SKU;
}

public class BillingResult
{
	public int response;
	public GooglePurchaseTemplate purchase;

	public BillingResult(int response, string sku = null)
	{
		this.response = response;
		purchase = new GooglePurchaseTemplate { SKU = sku };
	}

	public bool isSuccess
	{
		get { return response == 0; }
	}
}

public class AndroidInventory
{
	// This store lists no product and the player owns none; nothing adds to these.
	readonly Dictionary<string, GoogleProductTemplate> products = new Dictionary<string, GoogleProductTemplate>();
	readonly List<string> owned = new List<string>();

	public GoogleProductTemplate GetProductDetails(string id)
	{
		GoogleProductTemplate product;
		products.TryGetValue(id, out product);
		return product;
	}

	public bool IsProductPurchased(string id)
	{
		return owned.Contains(id);
	}
}

public class AndroidInAppPurchaseManager : EventDispatcher
{
	static AndroidInAppPurchaseManager _instance;
	readonly List<string> productIds = new List<string>();
	public AndroidInventory inventory = new AndroidInventory();
	public bool IsConnectd;
	public bool IsInventoryLoaded;

	public static AndroidInAppPurchaseManager instance
	{
		get { return NativeQueue.Kept(ref _instance); }
	}

	void Answer(string request, string eventName, BillingResult result, Action before = null)
	{
		Debug.Log("Billing: " + request);
		NativeQueue.Later(() =>
		{
			if (before != null)
				before();
			Debug.Log("Billing: " + request + " answered " + result.response);
			dispatch(eventName, result);
		});
	}

	public void loadStore()
	{
		Answer("connect", "on_billing_setup_finished", new BillingResult(0), () => IsConnectd = true);
	}

	public void addProduct(string id)
	{
		productIds.Add(id);
	}

	public void retrieveProducDetails()
	{
		Answer("details of " + productIds.Count + " products", "on_retrieve_produc_finished", new BillingResult(0), () => IsInventoryLoaded = true);
	}

	public void purchase(string id)
	{
		// 4: item unavailable, the store lists no product.
		Answer("purchase " + id, "on_product_purchased", new BillingResult(4, id));
	}

	public void consume(string id)
	{
		// 8: item not owned.
		Answer("consume " + id, "on_product_consumed", new BillingResult(8, id));
	}
}

public class AN_PackageCheckResult
{
	public string packageName;
	public bool IsSucceeded;
}

public class AndroidNativeUtility
{
	public static readonly AndroidNativeUtility instance = new AndroidNativeUtility();
	public event Action<AN_PackageCheckResult> OnPackageCheckResult = r => {};

	public void CheckIsPackageInstalled(string packageName)
	{
		// Always reports "not installed" on a later frame, whereas the plug-in reports whether the
		// package is actually present on the device.
		Debug.Log("Package check: " + packageName);
		NativeQueue.Later(() =>
		{
			Debug.Log("Package check: " + packageName + " not installed");
			OnPackageCheckResult(new AN_PackageCheckResult { packageName = packageName, IsSucceeded = false });
		});
	}
}

public class AndroidNotificationManager
{
	public static readonly AndroidNotificationManager instance = new AndroidNotificationManager();
	int lastId;

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		// Only logs and returns a running id starting at 1. No notification ever appears, unlike
		// Android, which posts it after the delay.
		lastId++;
		Debug.Log("Notification " + lastId + " in " + seconds + "s: " + title + " | " + message);
		return lastId;
	}

	public void CancelAllLocalNotifications()
	{
		Debug.Log("Notifications: cancel all");
	}
}

public static class AndroidSocialGate
{
	public static void SendMail(string chooserTitle, string body, string subject, string recipients)
	{
		// Only logs, whereas on Android this opens a chooser for sending the mail; sharing below
		// likewise only logs.
		Debug.Log("Mail: to " + recipients + " | " + subject + " | " + body);
	}

	public static void StartShareIntent(string caption, string message)
	{
		Debug.Log("Share: " + caption + " | " + message);
	}
}

public class ImmersiveMode
{
	public static readonly ImmersiveMode instance = new ImmersiveMode();

	public void EnableImmersiveMode()
	{
		// Only logs, whereas on Android this hides the system bars.
		Debug.Log("Immersive mode on");
	}
}

public enum AndroidDialogResult
{
	YES,
	NO
}

// A native popup, or a rewarded video (Heyzap.cs), waits until the start answers it (Answer answers the oldest open one).
public abstract class AndroidPopUpBase
{
	static readonly List<AndroidPopUpBase> open = new List<AndroidPopUpBase>();

	protected void Open(string kind, string title, string message, string buttons)
	{
		Debug.Log(kind + ": " + title + " | " + message + " | " + buttons);
		open.Add(this);
	}

	protected abstract void OnAnswer(bool yes);

	public static bool Answer(bool yes)
	{
		if (open.Count == 0)
			return false;
		AndroidPopUpBase popup = open[0];
		open.RemoveAt(0);
		popup.OnAnswer(yes);
		return true;
	}
}

public class AndroidDialog : AndroidPopUpBase
{
	public Action<AndroidDialogResult> OnComplete = r => {};
	string yes, no;

	public static AndroidDialog Create(string title, string message, string yes, string no)
	{
		AndroidDialog dialog = new AndroidDialog { yes = yes, no = no };
		dialog.Open("Dialog", title, message, yes + " / " + no);
		return dialog;
	}

	protected override void OnAnswer(bool answer)
	{
		Debug.Log("Dialog answered: " + (answer ? yes : no));
		OnComplete(answer ? AndroidDialogResult.YES : AndroidDialogResult.NO);
	}
}

public class AndroidMessage : AndroidPopUpBase
{
	public Action OnComplete = () => {};
	string ok;

	public static AndroidMessage Create(string title, string message)
	{
		return Create(title, message, "Ok");
	}

	public static AndroidMessage Create(string title, string message, string ok)
	{
		AndroidMessage popup = new AndroidMessage { ok = ok };
		popup.Open("Message", title, message, ok);
		return popup;
	}

	protected override void OnAnswer(bool yes)
	{
		Debug.Log("Message answered: " + ok);
		OnComplete();
	}
}
