// The example host's scenes: what the Unity scenes "Menu" and "Game" would hold, built in code
// when a scene loads, with every field and listener wired as the inspector would wire them.
// Prefabs lie under an inactive "Prefabs" object, so they take no part in the scene.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

/// <summary>
/// Builds each scene in code when it loads. Both scenes build their part catalog the same way, so
/// part indexes mean the same part in the menu and in battle.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Set only by BuildMenu and cleared on every load; Program.Show uses it to tell the menu from
	/// the battle.
	/// </summary>
	public static MenuManager Menu;
	/// <summary>
	/// The inactive player mech under Prefabs, set by BuildGame. Program.Join copies it.
	/// </summary>
	public static GameObject PlayerPrefab;
	// The hold controls: pressed (true) and released (false).
	public static Dictionary<string, UnityAction<bool>> Holds = new Dictionary<string, UnityAction<bool>>();
	/// <summary>
	/// Guards the subscription, so a repeated Program.Start does not add Loaded twice and build
	/// each scene twice.
	/// </summary>
	static bool installed;

	// The parts catalog. Legs: name, cost, speed, turnSpeedLegs, turnSpeedTop.
	static readonly (string, int, float, float, float)[] Legs =
	{
		("Walker", 0, 5f, 0.01f, 0.25f), ("Strider", 40, 6f, 0.012f, 0.5f), ("Crawler", 80, 4f, 0.015f, 0.75f),
		("Hopper", 120, 7f, 0.01f, 1f), ("Titan Legs", 200, 5f, 0.02f, 1.25f), ("Spider", 280, 8f, 0.02f, 1.5f)
	};
	// Bodies: name, cost, healthMax, armorMax, bonus.
	static readonly (string, int, float, float, float)[] Bodies =
	{
		("Scout", 0, 100f, 50f, 1f), ("Guard", 40, 150f, 80f, 2f), ("Knight", 120, 200f, 100f, 3f),
		("Tank", 200, 300f, 150f, 4f), ("Fortress", 300, 400f, 200f, 5f)
	};
	// Weapons: name, cost, damage, range, ammoClipMax, fireTimer, fireRechargingTimer, soundNumber.
	static readonly (string, int, int, float, int, float, float, int)[] Weapons =
	{
		("Machine Gun", 0, 10, 60f, 20, 0.2f, 2f, 0), ("Cannon", 40, 30, 70f, 5, 0.8f, 3f, 1),
		("Laser", 80, 15, 80f, 10, 0.3f, 2.6f, 2), ("Rocket", 120, 40, 90f, 4, 1f, 4f, 1),
		("Shotgun", 80, 25, 50f, 6, 0.5f, 2.5f, 1), ("Plasma", 160, 35, 70f, 8, 0.4f, 3f, 2),
		("Minigun", 120, 8, 60f, 50, 0.1f, 3f, 0), ("Railgun", 200, 60, 100f, 3, 1.5f, 5f, 2),
		("None", 0, 0, 0f, 1, 1f, 1f, 0)
	};

	public static void Install()
	{
		if (!installed)
		{
			SceneManager.sceneLoaded += Loaded;
			installed = true;
		}
	}

	/// <summary>
	/// Menu and Holds are reset before building, so nothing from the previous scene survives. Any
	/// scene name other than "Menu" builds the battle scene.
	/// </summary>
	static void Loaded(Scene scene, LoadSceneMode mode)
	{
		Menu = null;
		Holds.Clear();
		if (scene.name == "Menu")
		{
			BuildMenu();
		}
		else
		{
			BuildGame();
		}
	}

	/// <summary>
	/// The coordinates are local, so they are relative to the parent when one is given; the
	/// rotation is reset to identity.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject g = new GameObject(name);
		if (parent != null)
		{
			g.transform.parent = parent.transform;
		}
		g.transform.localPosition = new Vector3(x, y, z);
		g.transform.localRotation = Quaternion.identity;
		return g;
	}

	/// <summary>
	/// SetActive comes before AddComponent. With active false, the component is added to an
	/// inactive object and, as in Unity, does not wake until that object is activated.
	/// </summary>
	static T Add<T>(string name, GameObject parent, bool active = true) where T : Component, new()
	{
		GameObject g = Make(name, parent);
		g.SetActive(active);
		return g.AddComponent<T>();
	}

	static Text MakeText(string name, GameObject parent, string text = "", bool active = true)
	{
		Text t = Add<Text>(name, parent, active);
		t.text = text;
		return t;
	}

	/// <summary>
	/// Image and Button sit on one object, and the Image is returned so callers can set sprites. A
	/// null click adds no listener; the level button and the turn buttons get their behaviour
	/// elsewhere.
	/// </summary>
	static Image MakeButton(string name, GameObject parent, UnityAction click, string sprite = null)
	{
		Image image = Add<Image>(name, parent);
		image.sprite = sprite == null ? null : new Sprite(sprite);
		Button button = image.gameObject.AddComponent<Button>();
		if (click != null)
		{
			button.onClick.AddListener(click);
		}
		return image;
	}

	/// <summary>
	/// One prefab per table row, in table order, so index i of each out array is row i. Bots and
	/// the shop refer to parts by these indexes.
	/// </summary>
	static void Catalog(GameObject prefabs, out GameObject[] legs, out GameObject[] bodies, out GameObject[] weapons)
	{
		legs = new GameObject[Legs.Length];
		for (int i = 0; i < legs.Length; i++)
		{
			legs[i] = Make(Legs[i].Item1, prefabs);
			legs[i].AddComponent<Animator>();
			MechLeg leg = legs[i].AddComponent<MechLeg>();
			(leg.nameLeg, leg.cost, leg.speed, leg.turnSpeedLegs, leg.turnSpeedTop) = Legs[i];
			leg.sprite = new Sprite(leg.nameLeg);
			// The body of any leg mounts 3 units above the leg's origin.
			legs[i].AddComponent<TransformBody>().trBody = Make("BodyPlace", legs[i], 0f, 3f, 0f).transform;
		}
		bodies = new GameObject[Bodies.Length];
		for (int i = 0; i < bodies.Length; i++)
		{
			bodies[i] = Make(Bodies[i].Item1, prefabs);
			MechBody body = bodies[i].AddComponent<MechBody>();
			(body.bodyName, body.cost, body.healthMax, body.armorMax, body.bonus) = Bodies[i];
			body.sprite = new Sprite(body.bodyName);
			TransformWeapons mounts = bodies[i].AddComponent<TransformWeapons>();
			// Weapon mounts: left and right 1.5 to each side and 0.5 up, top 1.5 up.
			mounts.trWeaponL = Make("WeaponL", bodies[i], -1.5f, 0.5f, 0f).transform;
			mounts.trWeaponR = Make("WeaponR", bodies[i], 1.5f, 0.5f, 0f).transform;
			mounts.trWeaponT = Make("WeaponT", bodies[i], 0f, 1.5f, 0f).transform;
		}
		weapons = new GameObject[Weapons.Length];
		for (int i = 0; i < weapons.Length; i++)
		{
			weapons[i] = Make(Weapons[i].Item1, prefabs);
			MechWeapon w = weapons[i].AddComponent<MechWeapon>();
			(w.weaponName, w.cost, w.damage, w.range, w.ammoClipMax, w.fireTimer, w.fireRechargingTimer, w.soundNumber) = Weapons[i];
			w.sprite = new Sprite(w.weaponName);
			w.weaponMesh = Make("Mesh", weapons[i]);
			w.fireMesh = Make("Fire", weapons[i], 0f, 0f, 1.5f);
			// The muzzle flash starts hidden. It and the bullet spawn point sit 1.5 units forward
			// of the weapon.
			w.fireMesh.SetActive(false);
			w.bulletPlace = Make("BulletPlace", weapons[i], 0f, 0f, 1.5f).transform;
			// Only weapons with damage get a bullet, so "None" (damage 0) keeps bullet null.
			if (w.damage > 0)
			{
				// The bullet prefab is placed under the inactive Prefabs object rather than under
				// its weapon.
				Bullet bullet = Add<Bullet>("Bullet " + w.weaponName, prefabs);
				bullet.gameObject.tag = "Bullet";
				bullet.damage = w.damage;
				bullet.speed = 120f;
				// Lifetime is range divided by speed, so a bullet travels exactly its range:
				// Machine Gun 60 / 120 = 0.5 s at 120 units per second, which is 60 units.
				bullet.lifetime = w.range / bullet.speed;
				SphereCollider c = bullet.gameObject.AddComponent<SphereCollider>();
				c.isTrigger = true;
				w.bullet = bullet.gameObject;
			}
		}
	}

	static void BuildMenu()
	{
		GameObject prefabs = Make("Prefabs", null);
		prefabs.SetActive(false);
		GameObject camera = Make("Main Camera", null);
		camera.AddComponent<Camera>();
		Add<GBNHZshow>("GBNHZshow", null);
		GameObject managerObject = Make("MenuManager", null);
		// MenuManager is added while its object is inactive, and the object is activated only at
		// the end, so the manager wakes after every field and listener below is set.
		managerObject.SetActive(false);
		MenuManager m = managerObject.AddComponent<MenuManager>();
		Menu = m;
		m.CameraMain = camera.GetComponent<Camera>();
		m.CameraAudioListener = camera.AddComponent<AudioListener>();
		// The manager's part arrays receive the catalog directly.
		Catalog(prefabs, out m.mechLegs, out m.mechBodies, out m.mechWeapons);
		m.mechPlace = Make("MechPlace", null).transform;

		GameObject canvas = Make("Canvas", null);
		m.PopupMainMenu = Make("PopupMainMenu", canvas);
		m.PopupLevels = Make("PopupLevels", canvas);
		m.PopupOptions = Make("PopupOptions", canvas);
		// The options popup and both loading texts start hidden.
		m.PopupOptions.SetActive(false);
		m.TextLoading = MakeText("TextLoading", canvas, "Loading...", false).gameObject;
		m.TextLoadingLevel = MakeText("TextLoadingLevel", canvas, "Loading level...", false).gameObject;
		GameObject main = m.PopupMainMenu;
		MakeButton("btnStart", main, m.btnStart);
		MakeButton("btnQuit", main, m.btnQuit);
		MakeButton("btnSite", main, () => m.OpenGameURL("https://example.com/mech-arena"));
		m.SoundEnabled = new Sprite("sound on");
		m.SoundDisabled = new Sprite("sound off");
		m.ImageSoundButton = MakeButton("btnSound", main, m.btnSoundOnOff, "sound on");
		MakeButton("btnMode0", main, () => m.SetMode(0));
		MakeButton("btnMode1", main, () => m.SetMode(1));
		m.inputField = Add<InputField>("inputName", main);
		// The two listeners run in the order added: CheckName, then SaveName.
		m.inputField.onEndEdit.AddListener(text => m.CheckName());
		m.inputField.onEndEdit.AddListener(text => m.SaveName());

		m.PanelLevels = Make("PanelLevels", m.PopupLevels);
		// LevelButton is added after MakeButton has added the Button, which its Awake needs.
		// menuManager is read only on click, so setting it afterwards is enough.
		LevelButton level = MakeButton("btnLevel1", m.PanelLevels, null, "level").gameObject.AddComponent<LevelButton>();
		level.menuManager = m;
		level.TextLevelNumber = MakeText("TextLevelNumber", level.gameObject, "1");
		level.Stars = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			level.Stars[i] = Add<Image>("Star" + (i + 1), level.gameObject).gameObject;
		}
		level.Lock = Add<Image>("Lock", level.gameObject).gameObject;
		// This single button is kept as m.LevelButton. By its own comment, clones made by
		// Instantiate get their click listener too.
		m.LevelButton = level.gameObject;
		MakeButton("btnBack", m.PopupLevels, () => m.LoadLevel("Menu"));
		// The levels popup is hidden only after all of its children are built.
		m.PopupLevels.SetActive(false);

		GameObject shop = Make("Shop", main);
		m.imgCurrentBody = Add<Image>("imgCurrentBody", shop);
		m.imgCurrentLeg = Add<Image>("imgCurrentLeg", shop);
		m.imgCurrentWeapons = new Image[3];
		m.buttonsShopBodyImage = new Image[Bodies.Length];
		m.gosLockBody = new GameObject[Bodies.Length];
		m.buttonsShopLegsImage = new Image[Legs.Length];
		m.gosLockLeg = new GameObject[Legs.Length];
		m.buttonsShopWeaponsImage = new Image[Weapons.Length];
		for (int i = 0; i < Bodies.Length; i++)
		{
			// The copy n gives each lambda its own index, so btnBody2 calls ButtonBuyBody(2) and
			// then refreshes the leg buttons.
			int n = i;
			m.buttonsShopBodyImage[i] = MakeButton("btnBody" + i, shop, () => { m.ButtonBuyBody(n); m.UpdateLegsButtonsByBody(); });
			// Lock images start hidden, one per part button.
			m.gosLockBody[i] = Add<Image>("lockBody" + i, m.buttonsShopBodyImage[i].gameObject, false).gameObject;
		}
		for (int i = 0; i < Legs.Length; i++)
		{
			int n = i;
			m.buttonsShopLegsImage[i] = MakeButton("btnLeg" + i, shop, () => { m.ButtonBuyLeg(n); m.UpdateBodyButtonsByLegs(); });
			m.gosLockLeg[i] = Add<Image>("lockLeg" + i, m.buttonsShopLegsImage[i].gameObject, false).gameObject;
		}
		m.gosButtonsBody = m.buttonsShopBodyImage;
		m.gosButtonsLegs = m.buttonsShopLegsImage;
		for (int i = 0; i < 3; i++)
		{
			// Slots are numbered from 1, so btnSlot1 calls SetWeaponSlot(1).
			int n = i + 1;
			m.imgCurrentWeapons[i] = Add<Image>("imgCurrentWeapon" + n, shop);
			MakeButton("btnSlot" + n, shop, () => m.SetWeaponSlot(n));
		}
		for (int i = 0; i < Weapons.Length; i++)
		{
			int n = i;
			// Weapon buttons cover all nine rows, "None" included.
			m.buttonsShopWeaponsImage[i] = MakeButton("btnWeapon" + i, shop, () => m.ButtonBuyWeapon(n));
		}
		m.spriteGreen = new Sprite("green");
		m.spriteRed = new Sprite("red");
		m.imgButtonBuyBody = MakeButton("btnBuyBody", shop, m.ButtonOnlyBuyBody);
		m.imgButtonBuyLeg = MakeButton("btnBuyLeg", shop, m.ButtonOnlyBuyLeg);
		m.imgButtonBuyWeapon = MakeButton("btnBuyWeapon", shop, m.ButtonOnlyBuyWeapon);
		m.textBodyName = MakeText("textBodyName", shop);
		m.textBodyHealth = MakeText("textBodyHealth", shop);
		m.textBodyArmor = MakeText("textBodyArmor", shop);
		m.textBodyCost = MakeText("textBodyCost", shop);
		m.textLegName = MakeText("textLegName", shop);
		m.textLegSpeed = MakeText("textLegSpeed", shop);
		m.textLegRotationSpeed = MakeText("textLegRotationSpeed", shop);
		m.textLegCost = MakeText("textLegCost", shop);
		m.textWeaponName = MakeText("textWeaponName", shop);
		m.textWeaponDamage = MakeText("textWeaponDamage", shop);
		m.textWeaponRange = MakeText("textWeaponRange", shop);
		m.textWeaponSpeed = MakeText("textWeaponSpeed", shop);
		m.textWeaponRechSpeed = MakeText("textWeaponRechSpeed", shop);
		m.textWeaponCost = MakeText("textWeaponCost", shop);
		managerObject.SetActive(true);
	}

	/// <summary>
	/// Main is added while its object is inactive and activated last, so its Awake and Start run
	/// after everything is wired. Start then spawns the player and bots from the prefabs made here.
	/// </summary>
	static void BuildGame()
	{
		GameObject prefabs = Make("Prefabs", null);
		prefabs.SetActive(false);
		GameObject[] legs, bodies, weapons;
		Catalog(prefabs, out legs, out bodies, out weapons);
		SmoothFollow camera = Add<SmoothFollow>("Main Camera", null);
		camera.gameObject.AddComponent<Camera>();
		camera.gameObject.AddComponent<AudioListener>();
		Add<GBNHZshow>("GBNHZshow", null);
		Joystick left = Add<Joystick>("MobileJoystickLeft", null);
		Joystick right = Add<Joystick>("MobileJoystickRight", null);
		// The right joystick reports on Horizontal2 and Vertical2; the left keeps the default
		// Horizontal and Vertical. The "axis" command sets the same names.
		right.horizontalAxisName = "Horizontal2";
		right.verticalAxisName = "Vertical2";

		GameObject mainObject = Make("Main", null);
		mainObject.SetActive(false);
		Main main = mainObject.AddComponent<Main>();
		main.smoothFollow = camera;
		main.simpleSwipe = Add<SimpleSwipe>("SimpleSwipe", null);
		main.spawns = new Transform[4];
		main.bases = new GameObject[4];
		for (int i = 0; i < 4; i++)
		{
			// x = i / 2 * 40 and z = (i + 1) / 2 % 2 * 40 in integer division give the corners
			// (0,0), (0,40), (40,40), (40,0) in turn. Each base shares its spawn's point.
			main.spawns[i] = Make("Spawn" + i, null, i / 2 * 40f, 0f, (i + 1) / 2 % 2 * 40f).transform;
			main.bases[i] = Make("Base" + i, null, i / 2 * 40f, 0f, (i + 1) / 2 % 2 * 40f);
		}
		// Three sources, matching soundNumber 0 to 2 in the weapons table.
		main.soundsWeapon = new AudioSource[3];
		for (int i = 0; i < 3; i++)
		{
			main.soundsWeapon[i] = Add<AudioSource>("SoundWeapon" + i, null);
		}

		GameObject hud = Make("Canvas", null);
		// The status bar and bonus XP texts start hidden.
		main.textStatusBar = MakeText("textStatusBar", hud, "", false);
		main.textBonusXP = MakeText("textBonusXP", hud, "", false);
		main.goTextBonusXP = main.textBonusXP.gameObject;
		main.textID = MakeText("textID", hud);
		main.txtHealth = MakeText("txtHealth", hud);
		main.txtArmor = MakeText("txtArmor", hud);
		GameObject popupLose = Make("PopupLose", hud);
		main.txtXpOnCurrentBattle = MakeText("txtXpOnCurrentBattle", popupLose);
		main.txtScoresOnCurrentBattle = MakeText("txtScoresOnCurrentBattle", popupLose);
		main.txtKills = MakeText("txtKills", popupLose);
		popupLose.SetActive(false);
		// GameManager is added inactive, PopupLose is wired, and then it is activated.
		main.gm = Add<GameManager>("GameManager", null, false);
		main.gm.PopupLose = popupLose;
		main.gm.gameObject.SetActive(true);

		PlayerController player = MakeMech("Player", prefabs, legs, bodies, weapons);
		player.isMain = true;
		player.isHardRotation = true;
		player.imageIndicatorHealth = Add<Image>("HealthBar", player.gameObject);
		player.imageIndicatorArmor = Add<Image>("ArmorBar", player.gameObject);
		// Main.Instance.plc is read at click time, because the player's mech exists only after
		// Main spawns it and plc is set by FindAllPlayers.
		MakeButton("btnFire", hud, () => Main.Instance.plc.FireFromAllWeapons());
		for (int i = 0; i < 3; i++)
		{
			int n = i;
			PlayerController.Weapon w = player.weapons[i];
			// These HUD pieces sit under the player prefab, so each spawned copy carries its own.
			// The three Weapon entries come from MakeMech.
			w.imageWeaponIcon = Add<Image>("Gun" + i + "Icon", player.gameObject);
			w.imageIndicatorWeaponAmmoCurrent = Add<Image>("Gun" + i + "Ammo", player.gameObject);
			w.imageIndicatorWeaponRechargeStatus = Add<Image>("Gun" + i + "Recharge", player.gameObject);
			w.textIndicatorWeaponClip = MakeText("Gun" + i + "Clip", player.gameObject);
			w.imageButton = MakeButton("btnGun" + i, hud, () => Main.Instance.plc.ActiveDeactiveWeapon(n));
		}
		// The turn buttons have no click listener; press and release commands drive them through
		// Holds. Holding left calls SetTurnH(-90), and releasing calls SetTurnH(0).
		MakeButton("btnTurnLeft", hud, null);
		MakeButton("btnTurnRight", hud, null);
		Holds["btnTurnLeft"] = held => Main.Instance.plc.SetTurnH(held ? -90f : 0f);
		Holds["btnTurnRight"] = held => Main.Instance.plc.SetTurnH(held ? 90f : 0f);
		// Join and Main's own spawn both copy this one prefab.
		PlayerPrefab = player.gameObject;
		main.playerPrefab = player.gameObject;

		// Bots: name, leg, body, weapons left, right and top.
		(string, int, int, int, int, int)[] bots = { ("Rex", 1, 0, 8, 0, 8), ("Vex", 2, 0, 8, 2, 8), ("Zed", 0, 1, 8, 0, 8) };
		main.botPrefabs = new GameObject[bots.Length];
		for (int i = 0; i < bots.Length; i++)
		{
			PlayerController bot = MakeMech(bots[i].Item1, prefabs, legs, bodies, weapons);
			// Fields are filled from the bot row in order, and the numbers are catalog indexes:
			// Rex gets leg 1 (Strider), body 0 (Scout), and weapons 8, 0, 8 (None, Machine Gun,
			// None).
			bot.isBot = true;
			(bot.mechName, bot.m_CurrentLeg, bot.m_CurrentBody, bot.m_CurrentWeapon0, bot.m_CurrentWeapon1, bot.m_CurrentWeapon2) = bots[i];
			main.botPrefabs[i] = bot.gameObject;
		}
		mainObject.SetActive(true);
	}

	// A mech prefab, inactive so that its Awake waits for Main's spawn.
	static PlayerController MakeMech(string name, GameObject prefabs, GameObject[] legs, GameObject[] bodies, GameObject[] weapons)
	{
		// The "Player" tag lets Main.FindAllPlayers find every spawned mech.
		PlayerController p = Add<PlayerController>(name, prefabs, false);
		GameObject g = p.gameObject;
		g.tag = "Player";
		p.photonView = g.AddComponent<PhotonView>();
		g.AddComponent<PhotonTransformView>();
		g.AddComponent<MechLerp>();
		g.AddComponent<NavMeshAgent>();
		g.AddComponent<SphereCollider>().radius = 3f;
		p.mechLegs = legs;
		p.mechBodies = bodies;
		p.mechWeapons = weapons;
		p.mechPlace = Make("MechPlace", g).transform;
		p.flame = Make("Flame", g);
		p.fx = Make("Fx", g);
		p.textMesh = Add<TextMesh>("NameTag", g);
		p.textMeshBack = Add<TextMesh>("NameTagBack", g);
		// Three weapon slots, all starting active.
		p.weapons = new PlayerController.Weapon[3];
		for (int i = 0; i < 3; i++)
		{
			p.weapons[i] = new PlayerController.Weapon();
			p.weapons[i].isActive = true;
		}
		return p;
	}
}
