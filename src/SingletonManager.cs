/*
 * A single shared store, made on first access. It holds the script references that scene objects
 * register in Awake, along with the player's saved progress. The constructor loads every saved
 * field from PlayerPrefs, using each field's initializer as its default; SaveData writes them all
 * back and flushes. The social-button flags are stored by separate static calls.
 */
using UnityEngine;

public class SingletonManager
{
	static SingletonManager instance;

	public static SingletonManager Instance
	{
		get
		{
			// The first access, usually from some script's Awake, both creates the store and loads
			// the saved data.
			if (instance == null)
			{
				instance = new SingletonManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Each reference is set by its script's Awake and is not cleared when that scene unloads.
	/// </summary>
	public MainMenuManager mainMenu;
	public UpgradeManager upgradeManager;
	public CoinPurchasesManager coinsPurchasesManager;
	public CarsPurchasesManager carPurchasesManager;
	public AudioManager audioManager;
	public GUIController guiController;
	public LevelController levelController;
	public HealthController healthController;
	public SoundController soundController;
	public CarController carController;
	public UpgradeController upgradeController;

	public int CoinsEarned;
	public int BestScore;
	public int X2Multiplier = 1;

	/// <summary>
	/// The first car starts out owned (1), and the others start unowned (0).
	/// </summary>
	public int Car00Purchased = 1;
	public int Car01Purchased;
	public int Car02Purchased;
	public int Car03Purchased;

	public int Car00TorqueOnAir, Car00Power, Car00Fuel, Car00Control;
	public int Car01TorqueOnAir, Car01Power, Car01Fuel, Car01Control;
	public int Car02TorqueOnAir, Car02Power, Car02Fuel, Car02Control;
	public int Car03TorqueOnAir, Car03Power, Car03Fuel, Car03Control;

	public int indexSelectedCar;
	public int indexSelectedLevel;
	/// <summary>
	/// Int fields like this hold 1 or 0 as a flag.
	/// </summary>
	public int IsFirstTimePlaying = 1;
	public int IsSoundEnabled = 1;

	public bool GameCenterAuth;
	public int PlayerConnectionAttemps;
	public bool ShouldShowLeaderboard;

	public bool Coins01Achieve, Coins02Achieve;
	public bool Points01Achieve, Points02Achieve, Points03Achieve;

	public int Badge;
	public bool ShowingMoreGames;
	public bool ShowingAd;
	public bool PlayerBuying;
	public bool PlayerHasPlayed;

	public long TimeCrossPromotion;
	public float CheckTimeCrossPromotion = 24;
	public string UrlIconTopCrossPromotion = "", UrlIconMidCrossPromotion = "", UrlIconBotCrossPromotion = "";
	public string NameIconTopCrossPromotion = "", NameIconMidCrossPromotion = "", NameIconBotCrossPromotion = "";

	// Sync reads every saved field (its initial value is the default) or writes it back.
	bool saving;

	SingletonManager()
	{
		// The controller is handed this object because Instance is only assigned after this
		// constructor returns.
		upgradeController = new UpgradeController(this);
		Sync(false);
	}

	public void SaveData()
	{
		// Sync writes every field, and PlayerPrefs.Save then flushes them to storage.
		Sync(true);
		PlayerPrefs.Save();
	}

	void Sync(bool save)
	{
		// One key list serves both loading and saving, so the two directions always use the same
		// keys.
		saving = save;
		Int("CoinsEarned", ref CoinsEarned);
		Int("BestScore", ref BestScore);
		Int("X2Multiplier", ref X2Multiplier);
		Int("Car00Purchased", ref Car00Purchased);
		Int("Car01Purchased", ref Car01Purchased);
		Int("Car02Purchased", ref Car02Purchased);
		Int("Car03Purchased", ref Car03Purchased);
		Int("Car00TorqueOnAir", ref Car00TorqueOnAir);
		Int("Car00Power", ref Car00Power);
		Int("Car00Fuel", ref Car00Fuel);
		Int("Car00Control", ref Car00Control);
		Int("Car01TorqueOnAir", ref Car01TorqueOnAir);
		Int("Car01Power", ref Car01Power);
		Int("Car01Fuel", ref Car01Fuel);
		Int("Car01Control", ref Car01Control);
		Int("Car02TorqueOnAir", ref Car02TorqueOnAir);
		Int("Car02Power", ref Car02Power);
		Int("Car02Fuel", ref Car02Fuel);
		Int("Car02Control", ref Car02Control);
		Int("Car03TorqueOnAir", ref Car03TorqueOnAir);
		Int("Car03Power", ref Car03Power);
		Int("Car03Fuel", ref Car03Fuel);
		Int("Car03Control", ref Car03Control);
		Int("indexSelectedCar", ref indexSelectedCar);
		Int("indexSelectedLevel", ref indexSelectedLevel);
		Int("IsFirstTimePlaying", ref IsFirstTimePlaying);
		Int("IsSoundEnabled", ref IsSoundEnabled);
		Bool("GameCenterAuth", ref GameCenterAuth);
		Int("PlayerConnectionAttemps", ref PlayerConnectionAttemps);
		Bool("Coins01Achieve", ref Coins01Achieve);
		Bool("Coins02Achieve", ref Coins02Achieve);
		Bool("Points01Achieve", ref Points01Achieve);
		Bool("Points02Achieve", ref Points02Achieve);
		Bool("Points03Achieve", ref Points03Achieve);
		Int("Badge", ref Badge);
		Bool("PlayerHasPlayed", ref PlayerHasPlayed);
		Long("TimeCrossPromotion", ref TimeCrossPromotion);
		Float("CheckTimeCrossPromotion", ref CheckTimeCrossPromotion);
		Str("UrlIconTopCrossPromotion", ref UrlIconTopCrossPromotion);
		Str("UrlIconMidCrossPromotion", ref UrlIconMidCrossPromotion);
		Str("UrlIconBotCrossPromotion", ref UrlIconBotCrossPromotion);
		Str("NameIconTopCrossPromotion", ref NameIconTopCrossPromotion);
		Str("NameIconMidCrossPromotion", ref NameIconMidCrossPromotion);
		Str("NameIconBotCrossPromotion", ref NameIconBotCrossPromotion);
	}

	void Int(string key, ref int value)
	{
		if (saving)
			PlayerPrefs.SetInt(key, value);
		else
			value = PlayerPrefs.GetInt(key, value);
	}

	void Bool(string key, ref bool value)
	{
		// Stored as the int 1 or 0. On load, any stored value other than 1 reads as false.
		int i = value ? 1 : 0;
		Int(key, ref i);
		value = i == 1;
	}

	void Float(string key, ref float value)
	{
		if (saving)
			PlayerPrefs.SetFloat(key, value);
		else
			value = PlayerPrefs.GetFloat(key, value);
	}

	void Str(string key, ref string value)
	{
		if (saving)
			PlayerPrefs.SetString(key, value);
		else
			value = PlayerPrefs.GetString(key, value);
	}

	void Long(string key, ref long value)
	{
		// Stored as a decimal string, since PlayerPrefs has no 64-bit integer type, and parsed
		// back afterwards.
		string s = value.ToString();
		Str(key, ref s);
		value = long.Parse(s);
	}

	public static bool LoadFacebookButton()
	{
		// A missing key reads as false, meaning the button has not been used.
		return PlayerPrefs.GetInt("FacebookButton", 0) == 1;
	}

	public static void SaveFacebookButton(bool used)
	{
		SaveButton("FacebookButton", used);
	}

	public static bool LoadTwitterButton()
	{
		return PlayerPrefs.GetInt("TwitterButton", 0) == 1;
	}

	public static void SaveTwitterButton(bool used)
	{
		SaveButton("TwitterButton", used);
	}

	public static bool LoadGooglePlusButton()
	{
		return PlayerPrefs.GetInt("GooglePlusButton", 0) == 1;
	}

	public static void SaveGooglePlusButton(bool used)
	{
		SaveButton("GooglePlusButton", used);
	}

	static void SaveButton(string key, bool used)
	{
		// Flushes at once, unlike the other fields, which wait for SaveData.
		PlayerPrefs.SetInt(key, used ? 1 : 0);
		PlayerPrefs.Save();
	}

	public void RefreshPanelNGUI(GameObject root)
	{
		// Does nothing when the root has no UIPanel.
		UIPanel panel = root.GetComponent<UIPanel>();
		if (panel != null)
		{
			panel.Refresh();
		}
	}
}
