// The start: does the Unity player's part on the stand-in engine. It sets up the build's scenes in code (objects, names and
// inspector values the scripts read; art, clips and icons are blank placeholders), loads scene 0, runs frames, shows the
// screen, then reads typed commands from standard input, one a line, and runs one frame after each.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using UnityEngine;

public static class Program
{
	/// <summary>
	/// Main runs ten frames before the first screen dump, so the scene's Awake and Start calls, and
	/// any answers queued through NativeQueue for a later frame, have happened by then.
	/// </summary>
	public static void Main()
	{
		// Each scene name is paired with the method that builds its objects; "Level1" is built by
		// Race.
		Player.AddScene("Init", Init);
		Player.AddScene("Level1", Race);
		Player.AddScene("MainMenu", MainMenu);
		Player.AddScene("CarUpgrades", CarUpgrades);
		Player.Start();
		for (int i = 0; i < 10; i++)
			Player.Frame();
		Run(new[] { "screen" });
		string line;
		// The loop ends at end of input or once Player.Running goes false, as after "quit". Every
		// line, even one that fails to parse as a command, is followed by exactly one frame.
		while (Player.Running && (line = Console.ReadLine()) != null)
		{
			// RemoveEmptyEntries turns repeated spaces into single separators. A blank line gives
			// zero words, which Run ignores, but a frame still runs.
			Run(line.Split(' ', StringSplitOptions.RemoveEmptyEntries));
			Player.Frame();
		}
		// When input runs out while the player is still running, the program quits and runs one
		// last frame, the same as a typed "quit" followed by its frame.
		if (Player.Running)
		{
			Application.Quit();
			Player.Frame();
		}
	}

	/// <summary>
	/// word[0] picks the command, and word[1] is usually an object name. Commands that act on that
	/// object break to the shared check at the end, which reports a missing object; every other
	/// command returns directly.
	/// </summary>
	static void Run(string[] word)
	{
		if (word.Length == 0)
			return;
		// The lookup happens for any command with a second word, even "frames 5", though only tap,
		// velocity, move and collide use it. GameObject.Find matches active objects only, so a
		// button inside a hidden panel is not found.
		GameObject target = word.Length > 1 ? GameObject.Find(word[1]) : null;
		switch (word[0])
		{
			// "tap NAME METHOD [ARG]" sends METHOD to every component on that object. A fourth
			// word is passed as a single string argument.
			case "tap":
				if (word.Length > 3)
					target?.SendMessage(word[2], word[3]);
				else
					target?.SendMessage(word[2]);
				break;
			case "frames":
				// "frames N" runs N frames. A count of zero or less runs none.
				for (int i = int.Parse(word[1]); i > 0; i--)
					Player.Frame();
				return;
			case "key":
				// The key name must spell a KeyCode member exactly, since Enum.Parse is called
				// here without ignoring case.
				Player.ReleaseKey(Enum.Parse<KeyCode>(word[1]));
				return;
			case "pause":
			case "resume":
				// "pause" and "resume" share one call, passing true only for "pause".
				Player.Pause(word[0] == "pause");
				return;
			case "answer":
				// Any word other than "yes" counts as no. The reply goes to the oldest popup still
				// open.
				if (!AndroidPopUpBase.Answer(word[1] == "yes"))
					Console.WriteLine("No dialog is open");
				return;
			case "load":
				// A numeric argument is taken as a build index; anything else is taken as a scene
				// name.
				if (int.TryParse(word[1], out int index))
					Application.LoadLevel(index);
				else
					Application.LoadLevel(word[1]);
				return;
			case "velocity":
				// Only the X velocity is set; Y and Z become zero. The target must carry a
				// Rigidbody, as Car does in Level1.
				if (target)
					target.GetComponent<Rigidbody>().velocity = new Vector3(Number(word[2]), 0, 0);
				break;
			case "move":
				if (target)
					target.transform.position = new Vector3(Number(word[2]), Number(word[3]), Number(word[4]));
				break;
			case "collide":
				// SendMessage reaches only the components on the named object, not its children.
				// To damage the car, target CarBody or CarTop, which carry CollisionDetection,
				// rather than Car.
				target?.SendMessage("OnCollisionEnter");
				break;
			case "network":
				// Any word other than "on" makes the network unreachable. GooglePlayConnection's
				// Update then drops a connected player on its next frame.
				Application.internetReachability = word[1] == "on" ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
				return;
			case "screen":
				// Each root Transform starts one printed tree. Print walks the children itself, so
				// objects that have a parent are skipped here.
				foreach (Transform root in UnityEngine.Object.FindObjectsOfType<Transform>())
				{
					if (root.parent == null)
						Print(root, "");
				}
				return;
			case "quit":
				Application.Quit();
				return;
			default:
				Console.WriteLine("Unknown command: " + word[0]);
				return;
		}
		// A name that matched no active object leaves target null, and Unity's object-to-bool
		// conversion treats null as false.
		if (!target)
			Console.WriteLine("No active object named " + word[1]);
	}

	static float Number(string text)
	{
		// The invariant culture makes "12.5" parse the same on any system locale.
		return float.Parse(text, CultureInfo.InvariantCulture);
	}

	// One line an active object: its name, a label's text, a widget or button that is off or can't be pressed, a texture that is set.
	static void Print(Transform t, string indent)
	{
		// Stopping here also skips every child, so a hidden panel's whole subtree disappears from
		// the dump.
		if (!t.gameObject.activeSelf)
			return;
		string line = indent + t.name;
		UILabel label = t.GetComponent<UILabel>();
		if (label)
			line += " \"" + label.text + "\"";
		UIWidget widget = t.GetComponent<UIWidget>();
		UIButtonColor button = t.GetComponent<UIButtonColor>();
		Collider collider = t.GetComponent<Collider>();
		// "(off)" is added if any one of these holds: a disabled widget, a button that is disabled
		// or in its Disabled state, or a disabled collider.
		if ((widget && !widget.enabled) || (button && (!button.enabled || button.state == UIButtonColor.State.Disabled)) || (collider && !collider.enabled))
			line += " (off)";
		UITexture texture = t.GetComponent<UITexture>();
		// "[icon]" appears only once a texture is assigned, such as a cross-promotion icon after
		// it has been filled in.
		if (texture && texture.mainTexture)
			line += " [icon]";
		Console.WriteLine(line);
		for (int i = 0; i < t.childCount; i++)
			Print(t.GetChild(i), indent + "  ");
	}

	static void Init()
	{
		// AudioManager calls DontDestroyOnLoad in its Awake, so it and its music outlive scene 0.
		new GameObject("AudioManager").AddComponent<AudioManager>().music = Clip("music");
		new GameObject("AppEventHandler").AddComponent<AppEventHandler>();
	}

	static void Race()
	{
		GameObject car = new GameObject("Car");
		// The Rigidbody must be added before CarController, whose Awake reads it with
		// GetComponent; in Unity, Awake runs during AddComponent.
		car.AddComponent<Rigidbody>();
		car.AddComponent<CarController>();
		car.AddComponent<HealthController>().initLifePoints = 10;
		car.AddComponent<AnimatorController>();
		CarCollider(car, "CarBody", CollisionDetection.Colliders.Body);
		CarCollider(car, "CarTop", CollisionDetection.Colliders.Top);
		new GameObject("LevelController").AddComponent<LevelController>();
		SoundController sound = new GameObject("SoundController").AddComponent<SoundController>();
		sound.hitCar = Clip("hit");
		sound.explodeCar = Clip("explosion");
		GUIController gui = new GameObject("GUIController").AddComponent<GUIController>();
		// With no layout, every empty GameObject field of GUIController becomes a child object
		// named after the field, such as scoreMenuRoot.
		Fill(gui);
		// UpdateBadge reads a UILabel from this object, so one is added here.
		gui.MoreGamesBadgeLabel.AddComponent<UILabel>();
		new GameObject("ScreenFadeInOut").AddComponent<ScreenFadeInOut>();
		new GameObject("Background").AddComponent<BackScroller>();
		GameObject module = new GameObject("BackModule");
		module.AddComponent<BackModule>();
		// BackLine runs along X from 0 to 40 and is parented to the module.
		Shape("BackLine", module.transform, 0, 40);
		GameObject vehicle = new GameObject("BackVehicle");
		vehicle.transform.position = new Vector3(-100, 0, 0);
		// The vehicle is placed at x -100, where VehiclePathA starts; that path ends at -90, which
		// is where VehiclePathB begins, and VehiclePathB runs on to 20.
		vehicle.AddComponent<MegaPathFollow>().target = Shape("VehiclePathA", null, -100, -90);
		vehicle.AddComponent<BackVehicleController>().shape = Shape("VehiclePathB", null, -90, 20);
		GameObject light = new GameObject("Light");
		light.AddComponent<Light>();
		light.AddComponent<ShadowsDeactivatorByDevice>();
	}

	static void MainMenu()
	{
		GameObject menu = new GameObject("MainMenuManager");
		new GameObject("CarPurchasesManager").AddComponent<CarsPurchasesManager>().purchaseSound = Clip("purchase");
		CoinPurchasesManager coins = CoinShop(menu);
		MainMenuSoundController sounds = menu.AddComponent<MainMenuSoundController>();
		sounds.yawSound = Clip("yaw");
		sounds.engineSounds = new[] { Clip("engine0"), Clip("engine1"), Clip("engine2"), Clip("engine3") };
		MainMenuManager main = menu.AddComponent<MainMenuManager>();
		// Each "parent:children" entry nests those children under the parent.
		// "CoinsAndroid:coinsLabelAndroid" places the label under CoinsAndroid, which in turn sits
		// under topBarRoot. Fill builds each parent before its children.
		Fill(main, "mainMenuRoot:playButton playArrow carPrice leftArrow rigthArrow unlockAll unlockAllButton unlockLabel facebookButton twitterButton googlePlusButton optionsButton MoreGamesBadgeLabel MoreGamesBadgeSprite",
			"optionsMenuRoot:soundOn soundOff homeButton restoreButton", "topBarRoot:topBarButton topBar_Purchase topBar_No_Purchase CoinsAndroid CoinsiOS",
			"CoinsAndroid:coinsLabelAndroid", "CoinsiOS:coinsLabeliOS");
		main.MoreGamesBadgeLabel.AddComponent<UILabel>();
		// Print marks this button "(off)" when this collider is disabled.
		main.unlockAllButton.gameObject.AddComponent<Collider>();
		// Many creates Life0 through Life7 under mainMenuRoot; the other three upgrade rows follow
		// the same pattern.
		main.lifeUpgradeSprites = Many<Transform>("Life", 8, main.mainMenuRoot);
		main.powerUpgradeSprites = Many<Transform>("Power", 8, main.mainMenuRoot);
		main.fuelUpgradeSprites = Many<Transform>("Fuel", 8, main.mainMenuRoot);
		main.controlUpgradeSprites = Many<Transform>("Control", 8, main.mainMenuRoot);
		// shopMenuRoot appears in no layout entry, so Fill has already made it directly under
		// MainMenuManager.
		coins.coins = Packs(main.shopMenuRoot);
		new GameObject("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 5, -30);
		// TruckCamera0 through TruckCamera3 sit at the scene root and are then spaced 10 apart
		// along X: 0, 10, 20 and 30, each at y 3 and z -12.
		main.cameraPositions = Many<Transform>("TruckCamera", 4, null);
		for (int i = 0; i < 4; i++)
			main.cameraPositions[i].position = new Vector3(10 * i, 3, -12);
		CrossPromotionController cross = new GameObject("CrossPromotion").AddComponent<CrossPromotionController>();
		Fill(cross);
		foreach (UITexture icon in new[] { cross.iconCrossPromotionTop, cross.iconCrossPromotionMid, cross.iconCrossPromotionBot })
			icon.gameObject.AddComponent<UIButton>();
		// Each call returns a new array of three 192x192 textures, so the four lists share no
		// textures.
		cross.dummyIconsAlletro = Icons();
		cross.dummyIconsWellanor = Icons();
		cross.dummyIconsDradaRel = Icons();
		cross.dummyIconsJalviTra = Icons();
		new GameObject("ScreenFadeInOut").AddComponent<ScreenFadeInOut>();
	}

	static void CarUpgrades()
	{
		GameObject upgrades = new GameObject("UpgradeManager");
		CoinPurchasesManager coins = CoinShop(upgrades);
		UpgradeManager manager = upgrades.AddComponent<UpgradeManager>();
		Fill(manager, "upgradesRoot:torqueOnAirUpgradeButton powerUpgradeButton fuelUpgradeButton controlUpgradeButton torqueOnAirUpgrade_Price powerUpgrade_Price fuelUpgrade_Price controlUpgrade_Price x2_Button x2_Price x2_Go freeCoins_Purchase freeCoins_No_Purchase",
			"topBarRoot:topBarButton topBar_Purchase topBar_No_Purchase coinsLabel_Purchases coinsLabel_No_Purchases MoreGamesBadgeLabel MoreGamesBadgeSprite");
		manager.MoreGamesBadgeLabel.AddComponent<UILabel>();
		foreach (UILabel price in new[] { manager.torqueOnAirUpgrade_Price, manager.powerUpgrade_Price, manager.fuelUpgrade_Price, manager.controlUpgrade_Price })
			price.gameObject.AddComponent<UIAnchor>().relativeOffset = new Vector2(0.05f, 0);
		manager.torqueOnAirUpgradeSprites = Many<GameObject>("TorqueOnAir", 8, manager.upgradesRoot);
		manager.powerUpgradeSprites = Many<GameObject>("Power", 8, manager.upgradesRoot);
		manager.fuelUpgradeSprites = Many<GameObject>("Fuel", 8, manager.upgradesRoot);
		manager.controlUpgradeSprites = Many<GameObject>("Control", 8, manager.upgradesRoot);
		// Only four UpgradeCoin objects are made, unlike the eight sprites in each upgrade row.
		manager.upgradeCoinSprite = Many<GameObject>("UpgradeCoin", 4, manager.upgradesRoot);
		coins.coins = Packs(manager.shopMenuRoot);
		new GameObject("ScreenFadeInOut").AddComponent<ScreenFadeInOut>();
	}

	/// <summary>
	/// Used by both MainMenu and CarUpgrades. The given object becomes the coin manager's
	/// GUISceneController, and each call gets its own settings: 100 free coins and the doubler item
	/// priced 1.99 with numItems 2.
	/// </summary>
	static CoinPurchasesManager CoinShop(GameObject menu)
	{
		CoinPurchasesManager coins = new GameObject("CoinPurchasesManager").AddComponent<CoinPurchasesManager>();
		coins.GUISceneController = menu;
		coins.freeCoins = 100;
		coins.purchaseSound = Clip("purchase");
		coins.X2 = new ItemPurchase { price = 1.99f, numItems = 2 };
		return coins;
	}

	// The three coin packs, their coin counts and euro prices, with their labels in the shop panel.
	static ItemPurchase[] Packs(GameObject shop)
	{
		float[] prices = { 0.99f, 2.99f, 4.99f };
		int[] counts = { 1000, 5000, 12000 };
		ItemPurchase[] packs = new ItemPurchase[3];
		for (int i = 0; i < 3; i++)
		{
			// The label names join the pack number and the label index. Pack 1 therefore gets
			// Pack10 for its price and Pack11 for its coin count, and its item is 5000 coins at
			// 2.99.
			UILabel[] labels = Many<UILabel>("Pack" + i, 2, shop);
			packs[i] = new ItemPurchase { price = prices[i], numItems = counts[i], priceLabel = labels[0], numItemsLabel = labels[1] };
		}
		return packs;
	}

	static void CarCollider(GameObject car, string name, CollisionDetection.Colliders part)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = car.transform;
		go.AddComponent<Collider>();
		go.AddComponent<CollisionDetection>().colliderType = part;
	}

	/// <summary>
	/// The result is a straight two-knot spline along X at y = 0 and z = 0. A null parent leaves
	/// the line at the scene root.
	/// </summary>
	static MegaShapeLine Shape(string name, Transform parent, float fromX, float toX)
	{
		MegaShapeLine line = new GameObject(name).AddComponent<MegaShapeLine>();
		line.transform.parent = parent;
		MegaSpline spline = new MegaSpline();
		spline.knots.Add(new MegaKnot { p = new Vector3(fromX, 0, 0) });
		spline.knots.Add(new MegaKnot { p = new Vector3(toX, 0, 0) });
		line.splines.Add(spline);
		return line;
	}

	static AudioClip Clip(string name)
	{
		return new AudioClip { name = name };
	}

	static Texture2D[] Icons()
	{
		return new[] { new Texture2D(192, 192), new Texture2D(192, 192), new Texture2D(192, 192) };
	}

	// Numbered objects (name0, name1, ...) under a parent; T is GameObject or a component type.
	static T[] Many<T>(string name, int count, GameObject parent) where T : class
	{
		T[] items = new T[count];
		for (int i = 0; i < count; i++)
			items[i] = (T)Make(name + i, typeof(T), parent ? parent.transform : null);
		return items;
	}

	static object Make(string name, Type type, Transform parent)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		// Every GameObject already has a Transform, so for that type the existing one is returned
		// instead of adding a component.
		return type == typeof(GameObject) ? go : type == typeof(Transform) ? go.transform : (object)go.AddComponent(type);
	}

	// Gives each empty GameObject or component field of a script an object named after the field. A layout entry
	// "parent:child child" puts those under parent, itself a field or a plain group object; the rest go under the script.
	static void Fill(MonoBehaviour script, params string[] layout)
	{
		Dictionary<string, string> parentOf = new Dictionary<string, string>();
		foreach (string entry in layout)
		{
			string[] part = entry.Split(':');
			foreach (string child in part[1].Split(' '))
				parentOf[child] = part[0];
		}
		Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
		// Only public instance fields are visited. A single made table is shared by every call, so
		// a parent named by several children is created just once.
		foreach (FieldInfo field in script.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			Fill(script, field.Name, parentOf, made);
	}

	/// <summary>
	/// Returns the object made for the name, or null when the field is skipped. A layout name that
	/// is not a field becomes a plain GameObject group and is not stored anywhere.
	/// </summary>
	static GameObject Fill(MonoBehaviour script, string name, Dictionary<string, string> parentOf, Dictionary<string, GameObject> made)
	{
		if (made.TryGetValue(name, out GameObject done))
			return done;
		FieldInfo field = script.GetType().GetField(name);
		Type type = field == null ? typeof(GameObject) : field.FieldType;
		// Fields that are already set are kept, and so are fields whose type is neither GameObject
		// nor a component. Arrays such as lifeUpgradeSprites are skipped here and are filled
		// afterwards with Many.
		if (field != null && (field.GetValue(script) != null || (type != typeof(GameObject) && !typeof(Component).IsAssignableFrom(type))))
			return null;
		Transform parent = parentOf.TryGetValue(name, out string parentName) ? Fill(script, parentName, parentOf, made).transform : script.transform;
		object value = Make(name, type, parent);
		field?.SetValue(script, value);
		// The GameObject is recorded for component values too, so children can take its transform
		// as their parent.
		made[name] = value as GameObject ?? ((Component)value).gameObject;
		return made[name];
	}
}
