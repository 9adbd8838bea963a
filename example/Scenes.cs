// The host's (scene editor's) part in code: the scenes, the prefabs the game loads and the Cannon
// pool, each component wired the way its code reads it. Art and sound are blank placeholders;
// objects are named after their class or the field that holds them.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using PathologicalGames;

/// <summary>
/// Builds the scenes and prefab assets in code. Register must run before any scene is loaded,
/// because Field reads cannonPool and remoteTank, which only Register sets; with cannonPool still
/// null, the foreach in Field would throw.
/// </summary>
public static class Scenes
{
	/// <summary>
	/// Enemy types for the placeholder levels, 13 in all. Level n of a mission uses ai[(n - 1) %
	/// 13], so level 14 gets DumpTank again.
	/// </summary>
	static readonly Type[] ai = { typeof(DumpTank), typeof(LightTank), typeof(IntelliTank), typeof(HyperTank), typeof(GiantTank),
		typeof(SuperGaintTank), typeof(ParaTank), typeof(RichTank), typeof(SniperTank), typeof(Tower), typeof(HurryTower),
		typeof(LaserTower), typeof(SniperTower) };
	/// <summary>
	/// Slots 0 to 2 hold the fire, fire-end and explosion effects, and slot i + 3 holds the shell
	/// of the i-th CannonType in enum order. Every field scene adds all of them to its own
	/// SpawnPool.
	/// </summary>
	static GameObject[] cannonPool;
	/// <summary>
	/// The tank that GameNetworkListener is given in the online field.
	/// </summary>
	static GameObject remoteTank;

	public static void Register()
	{
		// Scene names map to their builders. "game" and "online_map1" share Field and differ only
		// in its online flag.
		EngineHost.RegisterScene("init", Init);
		EngineHost.RegisterScene("menu", Menu);
		EngineHost.RegisterScene("shop", Shop);
		EngineHost.RegisterScene("game", () => Field(false));
		EngineHost.RegisterScene("main", Lobby);
		EngineHost.RegisterScene("online_map1", () => Field(true));
		EngineHost.RegisterResource("Tahoma", new Font { name = "Tahoma" });
		EngineHost.RegisterResource("Prefabs/UI/HelpDesktopDialog", EngineHost.MakeAsset(() => Add<HelpDesktopDialog>("HelpDesktopDialog", null).gameObject));
		// tankList[i] is paired with MyTank.myTankType[i] by index, so myTankType needs at least
		// as many entries as tankList.
		TankDataModel[] tanks = new TankDataList().tankList;
		for (int i = 0; i < tanks.Length; i++)
		{
			// These are copied into loop-local variables so that each lambda captures its own
			// value; a lambda capturing the for variable i would see its last value.
			TankDataModel data = tanks[i];
			string type = MyTank.myTankType[i].ToString();
			// A tank type with name X gets "Prefabs/Tank/X" for the offline game and
			// "Prefabs/TankOnline/XOnline" for the online one.
			EngineHost.RegisterResource("Prefabs/Tank/" + type, EngineHost.MakeAsset(() => PlayerTank(typeof(MyTank), data, null).gameObject));
			EngineHost.RegisterResource("Prefabs/TankOnline/" + type + "Online", EngineHost.MakeAsset(() => PlayerTank(typeof(OnlineMyTank), data, null).gameObject));
		}
		// One level asset is made per enemy type, so mission levels whose numbers differ by 13
		// share the same asset.
		GameObject[] levels = new GameObject[ai.Length];
		for (int i = 0; i < ai.Length; i++)
		{
			Type enemy = ai[i];
			levels[i] = EngineHost.MakeAsset(() => Level(enemy));
		}
		// Each mission but SUPPER_WAR gets levels 1 to its maxLevelInMisson entry, looked up by
		// the enum name. Level 15, for example, maps to levels[14 % 13] = levels[1], the LightTank
		// level.
		foreach (MissionType m in Enum.GetValues(typeof(MissionType)))
			if (m != MissionType.SUPPER_WAR)
				for (int n = 1; n <= Tank3D.maxLevelInMisson[m.ToString()]; n++)
					EngineHost.RegisterResource("Prefabs/aLevels/" + m + "/" + n, levels[(n - 1) % ai.Length]);
		// A tank placed at the origin with tag "tank" and layer "ItsTank", driven by
		// OnlineTankController.
		remoteTank = EngineHost.MakeAsset(() => Tank(typeof(OnlineTankController), "OnlineTank", null, Vector3.zero, "tank", "ItsTank").gameObject);
		Array cannons = Enum.GetValues(typeof(CannonType));
		// There are three effect slots plus one per enum value; the 11 CannonType values give 14
		// slots.
		cannonPool = new GameObject[cannons.Length + 3];
		cannonPool[0] = EngineHost.MakeAsset(() => Fill(Add<CannonFire>("FireEffect", null)).gameObject);
		cannonPool[1] = EngineHost.MakeAsset(() => Fill(Add<CannonFireEnd>("CannonFireEndEffect", null)).gameObject);
		cannonPool[2] = EngineHost.MakeAsset(() => Fill(Add<TankExploder>("TankExplode", null)).gameObject);
		for (int i = 0; i < cannons.Length; i++)
		{
			CannonType type = (CannonType)cannons.GetValue(i);
			cannonPool[i + 3] = EngineHost.MakeAsset(() => Shell(type));
		}
	}

	// ---- building blocks ----

	static GameObject Obj(string name, Transform parent, bool active = true)
	{
		// SetParent with false keeps the new object's default local position, rotation and scale
		// relative to the parent.
		GameObject g = new GameObject(name);
		if (parent != null)
			g.transform.SetParent(parent, false);
		// Deactivation happens after parenting. Unity does not run Awake on an inactive object
		// until it is first activated, so hidden dialogs start up only when shown.
		if (!active)
			g.SetActive(false);
		return g;
	}

	static T Add<T>(string name, Transform parent, bool active = true) where T : Component
	{
		return Obj(name, parent, active).AddComponent<T>();
	}

	/// <summary>
	/// The Localization component carries the key; Show leaves Localization types out of its list
	/// of pressable objects.
	/// </summary>
	static Text Label(string name, Transform parent, string key)
	{
		Text text = Add<Text>(name, parent);
		text.gameObject.AddComponent<Localization>().key = key;
		return text;
	}

	static BoxCollider Box(string name, Transform parent, Vector3 pos, Vector3 size, string tag, string layer)
	{
		BoxCollider box = Add<BoxCollider>(name, parent);
		box.transform.localPosition = pos;
		box.size = size;
		box.tag = tag;
		// With a null layer the object keeps the default layer.
		if (layer != null)
			box.gameObject.layer = LayerMask.NameToLayer(layer);
		return box;
	}

	// Gives every still-null field of an engine type a placeholder: a child named after the field
	// holding that component (a dialog or screen object starts hidden), an Animator on the object
	// itself, a blank sprite or sound; array fields get their empty slots filled the same way.
	static T Fill<T>(T c) where T : Component
	{
		// The walk goes from the concrete type up through its bases and stops before
		// MonoBehaviour, so MonoBehaviour's own fields are never touched. DeclaredOnly makes each
		// field be seen once, on the type that declares it.
		for (Type t = c.GetType(); t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly))
			{
				object v = f.GetValue(c);
				// Only null slots of an existing one-dimensional array are filled, each named
				// after the field plus its index, for example PriceText0 to PriceText4. A null
				// array field stays null, since Blank returns null for array types, so callers
				// create such arrays before calling Fill.
				if (v is Array a && a.Rank == 1)
				{
					for (int i = 0; i < a.Length; i++)
						if (a.GetValue(i) == null)
							a.SetValue(Blank(f.FieldType.GetElementType(), f.Name + i, c), i);
				}
				else if (v == null || (v is UnityEngine.Object o && o == null))
				{
					object b = Blank(f.FieldType, f.Name, c);
					// Blank returns null for types it cannot make, and then the field is left
					// unchanged.
					if (b != null)
						f.SetValue(c, b);
				}
			}
		return c;
	}

	/// <summary>
	/// Sprites and clips are bare named objects, and an Animator goes on the owner itself. Only
	/// non-abstract components from the assembly that defines GameObject are built as children. The
	/// game's own components return null, so the scene builders wire them explicitly.
	/// </summary>
	static object Blank(Type type, string name, Component owner)
	{
		if (type == typeof(Sprite))
			return new Sprite { name = name };
		if (type == typeof(AudioClip))
			return new AudioClip { name = name, length = 0.5f };
		if (type == typeof(Animator))
			return owner.gameObject.AddComponent<Animator>();
		// A GameObject whose name contains "Dialog" or ends with "Screen" starts hidden, so it
		// waits to be opened.
		if (type == typeof(GameObject))
			return Obj(name, owner.transform, !name.Contains("Dialog") && !name.EndsWith("Screen"));
		if (!typeof(Component).IsAssignableFrom(type) || type.Assembly != typeof(GameObject).Assembly || type.IsAbstract)
			return null;
		GameObject g = Obj(name, owner.transform);
		// Every GameObject already has a Transform and AddComponent cannot add another, so the
		// child's own Transform is returned.
		if (type == typeof(Transform))
			return g.transform;
		Component c = g.AddComponent(type);
		// An AudioSource also gets a blank half-second clip, so a later Play has a clip to use.
		if (c is AudioSource s)
			s.clip = new AudioClip { name = name, length = 0.5f };
		return c;
	}

	// ---- dialogs shared by the scenes ----

	static TankMsgDialog Msg(string name, Transform parent)
	{
		return Fill(Add<TankMsgDialog>(name, parent, false));
	}

	static PauseDialog Options(Transform parent)
	{
		// The title is set before Fill, so Fill does not replace it with a plain child.
		PauseDialog d = Add<PauseDialog>("optionDialog", parent, false);
		d.title = Label("title", d.transform, "options");
		Fill(d);
		// The two joystick toggles exist only after Fill. Giving them one ToggleGroup keeps just
		// one of them on at a time.
		d.leftJoystick.group = d.rightJoystick.group = d.gameObject.AddComponent<ToggleGroup>();
		return d;
	}

	static PurchaseScreen Overlay(string name, Transform parent)
	{
		PurchaseScreen s = Add<PurchaseScreen>(name, parent, false);
		// The LoadingEffect is built and filled by hand, because Fill would leave a field of a
		// game type null.
		s.msgEffect = Fill(Add<LoadingEffect>("msgEffect", s.transform));
		return Fill(s);
	}

	static PurchaseGoldDialog BuyGold(Transform parent)
	{
		PurchaseGoldDialog d = Add<PurchaseGoldDialog>("buyGoldDialog", parent, false);
		// The purchase overlay sits inside the dialog, and adDescription is a Text object rather
		// than the empty object Fill would make.
		d.purchaseScreen = Overlay("purchaseScreen", d.transform);
		d.adDescription = Add<Text>("adDescription", d.transform).gameObject;
		// Five empty slots, which Fill turns into the Text children PriceText0 to PriceText4.
		d.PriceText = new Text[5];
		return Fill(d);
	}

	static EnterNameDialog EnterName(Transform parent)
	{
		return Fill(Add<EnterNameDialog>("enterNameDialog", parent, false));
	}

	// ---- scenes ----

	static void Init()
	{
		// These bare managers sit at the scene root and get no Fill.
		Add<GameIniter>("GameIniter", null);
		Add<SceneManager>("SceneManager", null);
		Add<VersionManager>("VersionManager", null);
		Add<TankNetworkManager>("TankNetworkManager", null);
	}

	static void Menu()
	{
		// Every menu dialog is a child of the HUD object. Fill(hud) runs last, so it only fills
		// the fields not set above.
		HUDMenuController hud = Add<HUDMenuController>("HUDMenuController", null);
		Transform ui = hud.transform;
		Fill(Add<BGMenuMusic>("BGMenuMusic", ui));
		hud.msgDialog = Msg("msgDialog", ui);
		hud.homeButtonField = Obj("homeButtonField", ui);
		Transform home = hud.homeButtonField.transform;
		Text play = Label("play", home, "play");
		// The focus effect is a child of the "play" label and points back at that label.
		Add<TextFocusEffect>("TextFocusEffect", play.transform).text = play;
		Label("multiplayer", home, "multiplayer");
		Add<FBButtonOnOff>("FBButtonOnOff", home);
		Add<ShowVersion>("ShowVersion", home).version = Add<Text>("version", home);
		// This image is later given to the language dialog as flagWillBeChanged.
		Image flagButton = Add<Image>("LanguageButton", home);
		flagButton.gameObject.AddComponent<LanguageButton>();

		SelectMissionDialog missions = Add<SelectMissionDialog>("selectMissionDialog", ui, false);
		missions.container = Add<RectTransform>("container", missions.transform);
		missions.container.offsetMax = new Vector2(1616, 0);
		// Each mission but SUPPER_WAR gets an item named after its enum value, with a Button so
		// that it can be pressed.
		foreach (MissionType m in Enum.GetValues(typeof(MissionType)))
			if (m != MissionType.SUPPER_WAR)
			{
				MissionItem item = Add<MissionItem>(m.ToString(), missions.container);
				item.missionType = m;
				item.gameObject.AddComponent<Button>();
				Fill(item);
			}
		hud.selectMissionDialog = Fill(missions);

		SelectLevelDialog levels = Add<SelectLevelDialog>("selectLevelDialog", ui, false);
		levels.title = Label("title", levels.transform, "greatwar");
		levels.baseMission = Add<BaseMission>("BaseMission", levels.transform);
		levels.baseMission.parent = levels;
		// The level row prototype starts hidden under BaseMission; its unlocked part holds the
		// medal image and the level name.
		LevelItem proto = Add<LevelItem>("LevelItem", levels.baseMission.transform, false);
		proto.selectLevelDialog = levels;
		proto.button = proto.gameObject.AddComponent<Button>();
		proto.unlockedObj = Obj("unlocked", proto.transform);
		proto.medal = Add<Image>("medal", proto.unlockedObj.transform);
		proto.levelName = Add<Text>("levelName", proto.unlockedObj.transform);
		// Four empty sprite slots, which Fill names medals0 to medals3.
		proto.medals = new Sprite[4];
		levels.baseMission.levelPrototype = Fill(proto);
		Fill(levels.baseMission);
		hud.selectLevelDialog = Fill(levels);

		YourTankDialog weapons = Add<YourTankDialog>("shopDialog", ui, false);
		// The dialog is named "shopDialog". Its cards sit under a BattleList object, which Show
		// reports as a pager.
		Transform cards = Add<BattleList>("cards", weapons.transform).transform;
		// Each card stores the mission and level that unlock it; DoubleCannonItem, for example,
		// unlocks at GREAT_WAR level 3.
		Card<ReflectX2Item>(cards, MissionType.GREAT_WAR, 1);
		Card<DoubleCannonItem>(cards, MissionType.GREAT_WAR, 3);
		Card<MultipleCannonItem>(cards, MissionType.GREAT_WAR, 6);
		Card<SniperCannonItem>(cards, MissionType.GREAT_WAR, 10);
		Card<HeavenFlyCannonItem>(cards, MissionType.WORLD_WAR, 1);
		Card<TrapCannonItem>(cards, MissionType.MODERN_WAR, 1);
		Card<LaserCannonItem>(cards, MissionType.COLD_WAR, 1);
		// EnergyShieldItem gets a locked side but no unlock data; the next two items get neither.
		Card(Add<EnergyShieldItem>("EnergyShieldItem", cards));
		Fill(Add<ExtraHealthItem>("ExtraHealthItem", cards));
		Fill(Add<IncreasingSpeedItem>("IncreasingSpeedItem", cards));
		Add<InventoryDialog>("InventoryDialog", weapons.transform);
		hud.shopDialog = Fill(weapons);

		hud.optionDialog = Options(ui);
		hud.buyGoldDialog = BuyGold(ui);
		hud.enterNameDialog = EnterName(ui);
		LanguageDialog language = Add<LanguageDialog>("languageDialog", ui, false);
		// flag[0] is English and flag[1] is Vietnamese, and they share one ToggleGroup so that
		// only one can be on.
		language.flag = new LanguageSelection[] { Flag(Language.ENGLISH, language.transform), Flag(Language.VIETNAM, language.transform) };
		language.flag[0].toggle.group = language.flag[1].toggle.group = language.gameObject.AddComponent<ToggleGroup>();
		language.flagWillBeChanged = flagButton;
		hud.languageDialog = language;
		hud.rateDialog = Add<RateDialog>("rateDialog", ui, false);
		// The rate message pattern is filled with the single value "5".
		LocalizationPattern rate = Add<Text>("message", hud.rateDialog.transform).gameObject.AddComponent<LocalizationPattern>();
		rate.key = "rate_message";
		rate.values = new[] { "5" };
		hud.infoDialog = Add<InfoDialog>("infoDialog", ui, false).gameObject;
		Fill(hud);
	}

	static void Card<T>(Transform parent, MissionType mission, int level) where T : BaseShopItem
	{
		// The card object is named after its class.
		T card = Add<T>(typeof(T).Name, parent);
		card.unlockAtMission = mission;
		card.unlockAtLevel = level;
		Card(card);
	}

	// the "required" text shows on the locked side of a weapon card
	static void Card(BaseShopItem card)
	{
		// The locked side starts hidden, and the requiredText label sits inside it.
		card.locked = Obj("locked", card.transform, false);
		card.requiredText = Add<Text>("requiredText", card.locked.transform);
		Fill(card);
	}

	static LanguageSelection Flag(Language lang, Transform parent)
	{
		LanguageSelection s = Add<LanguageSelection>(lang.ToString(), parent);
		s.lang = lang;
		s.toggle = s.gameObject.AddComponent<Toggle>();
		s.flag = Add<Image>("flag", s.transform);
		s.flag.sprite = new Sprite { name = lang.ToString() };
		return s;
	}

	static void Shop()
	{
		// The shop HUD has only the message, options and buy-gold dialogs.
		HUDMenuController hud = Add<HUDMenuController>("HUDMenuController", null);
		Transform ui = hud.transform;
		hud.msgDialog = Msg("msgDialog", ui);
		hud.optionDialog = Options(ui);
		hud.buyGoldDialog = BuyGold(ui);
		Fill(hud);

		ShopController shop = Add<ShopController>("ShopController", ui);
		shop.tankList = new TankDataList();
		// There is one model and one cannon sprite per myTankType entry; sprite i is named after
		// tankList[i].cannon, so tankList needs at least as many entries as myTankType.
		shop.tankModels = new GameObject[MyTank.myTankType.Length];
		shop.cannonImg = new Sprite[shop.tankModels.Length];
		for (int i = 0; i < shop.tankModels.Length; i++)
		{
			shop.tankModels[i] = Add<RotateModel>(MyTank.myTankType[i].ToString(), shop.transform).gameObject;
			shop.cannonImg[i] = new Sprite { name = shop.tankList.tankList[i].cannon.ToString() };
		}
		// A single purchase overlay serves both the shop and its purchase button.
		shop.purchaseScreen = Overlay("purchaseScreen", ui);
		ModelProperties model = Add<ModelProperties>("model", shop.transform);
		model.heart = SliderIndex("heart", model.transform);
		model.speed = SliderIndex("speed", model.transform);
		model.damage = SliderIndex("damage", model.transform);
		model.purchaseButton = Add<ModelPurchaseButton>("purchaseButton", model.transform);
		model.purchaseButton.gameObject.AddComponent<Button>();
		model.purchaseButton.gameObject.AddComponent<RectTransform>();
		model.purchaseButton.purchaseScreen = shop.purchaseScreen;
		// The assignment inside the call makes byGold and puts goldValue under it in one step; the
		// next line does the same for byDollar and dollarValue.
		model.purchaseButton.goldValue = Add<Text>("goldValue", (model.purchaseButton.byGold = Obj("byGold", model.purchaseButton.transform)).transform);
		model.purchaseButton.dollarValue = Add<Text>("dollarValue", (model.purchaseButton.byDollar = Obj("byDollar", model.purchaseButton.transform)).transform);
		Fill(model.purchaseButton);
		shop.model = Fill(model);
		Fill(shop);
	}

	static ModelSliderIndex SliderIndex(string name, Transform parent)
	{
		ModelSliderIndex s = Add<ModelSliderIndex>(name, parent);
		s.slider = s.gameObject.AddComponent<Slider>();
		return s;
	}

	static void Lobby()
	{
		HUDRoom hud = Add<HUDRoom>("HUDRoom", null);
		Transform ui = hud.transform;
		Fill(Add<BGMenuMusic>("BGMenuMusic", ui));
		// The lobby reuses the message dialog type as its tankDialog.
		hud.tankDialog = Msg("tankDialog", ui);
		hud.backButton = Add<Image>("backButton", ui).gameObject;
		hud.optionDialog = Options(ui);
		hud.buyGoldDialog = BuyGold(ui);
		hud.enterNameDialog = EnterName(ui);
		hud.passwordDialog = Fill(Add<RoomPasswordDialog>("passwordDialog", ui, false));
		// The room list starts hidden and holds the quick play button and a hidden row prototype.
		hud.roomList = Obj("roomList", ui, false);
		Add<Button>("quickPlayButton", hud.roomList.transform);
		RoomRowView row = Add<RoomRowView>("RoomRowView", hud.roomList.transform, false);
		row.gameObject.AddComponent<Button>();
		Fill(row);
		hud.inRoom = Add<InRoom>("inRoom", ui, false);
		hud.inRoom.control = Add<InRoomControl>("control", hud.inRoom.transform);
		Add<Button>("createButton", hud.inRoom.control.transform);
		GBSlider players = Add<GBSlider>("GBSlider", hud.inRoom.control.transform);
		players.slider = players.gameObject.AddComponent<Slider>();
		Fill(players);
		// The server dialog starts shown, unlike the other dialogs, and shares the room list
		// object with the HUD.
		SelectServerDialog servers = Add<SelectServerDialog>("selectServerDialog", ui);
		servers.roomListObj = hud.roomList;
		servers.content = Obj("content", servers.transform);
		servers.prototype = Fill(Add<SelectServerRowView>("SelectServerRowView", servers.content.transform, false));
		hud.selectServerDialog = Fill(servers);
		Fill(hud);
	}

	// The offline game (a level loaded by HUDController) or the online match (a plain map).
	static void Field(bool online)
	{
		// Each field scene gets a fresh SpawnPool holding every prefab in cannonPool.
		Add<InitPhysic>("InitPhysic", null);
		SpawnPool pool = Add<SpawnPool>("SpawnPool", null);
		foreach (GameObject p in cannonPool)
			pool.AddPrefab(p.transform);
		SmoothFollowCam cam = Add<SmoothFollowCam>("MainCamera", null);
		cam.tag = "MainCamera";
		cam.gameObject.AddComponent<Camera>();
		cam.auListener = cam.gameObject.AddComponent<AudioListener>();
		SmoothFollowCamExplode explodeCam = Add<SmoothFollowCamExplode>("ExplodeCamera", null);
		foreach (Transform t in new[] { cam.transform, explodeCam.transform })
		{
			// Both cameras hang 70 units up and tilt 60 degrees down. Their edges of -50 and 50
			// match the 100 by 100 ground centred on the origin.
			t.position = new Vector3(0, 70, 0);
			t.eulerAngles = new Vector3(60, 0, 0);
		}
		cam.edgeLeft = explodeCam.edgeLeft = cam.edgeBottom = explodeCam.edgeBottom = -50;
		cam.edgeRight = explodeCam.edgeRight = cam.edgeTop = explodeCam.edgeTop = 50;
		Fill(Add<BGGameMusic>("BGGameMusic", null));
		JoystickController joy = Add<JoystickController>("JoystickController", null);
		joy.joystick = Add<EasyJoystick>("joystick", joy.transform);

		if (online)
		{
			// The online map is just ground and walls; other players' tanks come from
			// GameNetworkListener's prefab.
			Ground(Obj("Map", null).transform);
			Add<GameNetworkListener>("GameNetworkListener", null).tankPrefab = remoteTank;
		}
		else
			Fill(Add<TerrainController>("TerrainController", null));
		// the player's tank starts before the HUD's countdown does
		PlayerTank(online ? typeof(OnlineMyTank) : typeof(MyTank), new TankDataList().tankList[0], null);

		HUDController hud = Add<HUDController>("HUDController", null);
		Transform h = hud.transform;
		// The pause dialog is stored as a GameObject, so the HUD gets only the object of the
		// PauseDialog.
		hud.optionDialog = Options(h).gameObject;
		hud.pauseButtonLeft = Obj("pauseButtonLeft", h);
		hud.pauseButtonRight = Obj("pauseButtonRight", h);
		// The countdown starts hidden and holds both pause buttons.
		GameCountDown count = Add<GameCountDown>("countDown", h, false);
		count.pauseButton1 = hud.pauseButtonLeft;
		count.pauseButton2 = hud.pauseButtonRight;
		hud.countDown = Fill(count).gameObject;
		hud.selectItemDialog = Obj("selectItemDialog", h, false);
		// The item list knows its dialog and the countdown; its SelectItem prototype starts
		// hidden.
		SelectItemList items = Add<SelectItemList>("SelectItemList", hud.selectItemDialog.transform);
		items.dialog = hud.selectItemDialog;
		items.countDown = count;
		items.prototypeItem = Fill(Add<SelectItem>("SelectItem", items.transform, false));
		items.inventory = Obj("inventory", hud.selectItemDialog.transform).transform;
		Fill(items);
		SaveLifeDialog save = Add<SaveLifeDialog>("saveLifeDialog", h, false);
		// The save-life dialog carries its own buy-gold dialog.
		save.purchaseGold = BuyGold(h).gameObject;
		hud.saveLifeDialog = Fill(save).gameObject;
		hud.winDialog = Fill(Add<WinDialog>("winDialog", h, false)).gameObject;
		// The lost dialog is a second WinDialog with isLost set.
		WinDialog lost = Add<WinDialog>("lostDialog", h, false);
		lost.isLost = true;
		hud.lostDialog = Fill(lost).gameObject;
		Fill(hud);
		// heart and shieldSlot are children that Fill creates, so these two lines must come after
		// Fill(hud), or they would hit null fields.
		hud.heart.text = "0";
		hud.shieldSlot.gameObject.SetActive(false);
		// The chat, message, reborn and destroy texts exist only in the online match.
		if (online)
		{
			Fill(Add<ChatFeature>("ChatFeature", h));
			Fill(Add<GameMsgText>("GameMsgText", h));
			RebornEffectText reborn = Add<RebornEffectText>("RebornEffectText", h);
			reborn.text = Label("text", reborn.transform, "reborn");
			Fill(reborn);
			Fill(Add<DestroyMsgEffectText>("DestroyMsgEffectText", h));
		}
	}

	// ---- the field: ground, walls, tanks, shells ----

	static void Ground(Transform parent)
	{
		// The ground is a 100 by 100 plane whose top face is at y -0.1. The walls are 2 thick and
		// centred at ±51, so their inner faces lie at ±50, and the 104-long walls along x close
		// the corners.
		Box("Plane", parent, new Vector3(0, -1, 0), new Vector3(100, 1.8f, 100), "Plane", "Plane");
		Box("Wall", parent, new Vector3(0, 5, 51), new Vector3(104, 12, 2), "Wall", null);
		Box("Wall", parent, new Vector3(0, 5, -51), new Vector3(104, 12, 2), "Wall", null);
		Box("Wall", parent, new Vector3(51, 5, 0), new Vector3(2, 12, 100), "Wall", null);
		Box("Wall", parent, new Vector3(-51, 5, 0), new Vector3(2, 12, 100), "Wall", null);
	}

	// A placeholder level: ground, four walls, a wood box, a ColorWall and one enemy ahead of the player.
	static GameObject Level(Type enemy)
	{
		// The wood box stands at x 20 and the ColorWall at x -20. The enemy is at z 30, facing the
		// player, who starts at z -30.
		Transform level = Obj("Level", null).transform;
		Ground(level);
		BoxCollider box = Box("WoodBox", level, new Vector3(20, 3, 0), new Vector3(6, 10, 6), "Box", null);
		// Fill creates the box's particle child, and it is then hidden.
		Fill(box.gameObject.AddComponent<WoodBox>()).particle.SetActive(false);
		Box("ColorWall", level, new Vector3(-20, 5, 0), new Vector3(6, 10, 6), "ColorWall", null);
		BaseTank tank = Tank(enemy, enemy.Name, level, new Vector3(0, 0, 30), "tank", "ItsTank");
		// Towers get 2 hearts and 300 score. LaserTower fires the laser, SniperTower the follow
		// shell, and any other tower the default shell.
		if (tank is Tower tower)
		{
			tower.heartAmount = 2;
			tower.score = 300;
			tower.towerCannon = enemy == typeof(LaserTower) ? CannonType.Laser_Cannon : enemy == typeof(SniperTower) ? CannonType.Follow_Cannon : CannonType.Default_Cannon;
		}
		return level.gameObject;
	}

	static BaseTank Tank(Type type, string name, Transform parent, Vector3 pos, string tag, string layer)
	{
		GameObject g = Obj(name, parent);
		g.tag = tag;
		g.layer = LayerMask.NameToLayer(layer);
		g.transform.localPosition = pos;
		// The character body is 3 in radius and 10 high, centred 3 units up.
		CharacterController body = g.AddComponent<CharacterController>();
		body.radius = 3;
		body.height = 10;
		body.center = new Vector3(0, 3, 0);
		BaseTank tank = (BaseTank)g.AddComponent(type);
		tank.bodyPart = Obj("bodyPart", g.transform);
		tank.cannonPart = Obj("cannonPart", g.transform);
		tank.muzzlePart = Obj("muzzlePart", tank.cannonPart.transform);
		tank.muzzlePart.transform.localPosition = new Vector3(0, 4.62f, 5);
		// The fire light is the muzzle object itself, which sits 4.62 up and 5 forward under the
		// cannon.
		tank.fireLight = tank.muzzlePart;
		tank.cannonTrailColor = Color.red;
		return tank;
	}

	static MyTank PlayerTank(Type type, TankDataModel data, Transform parent)
	{
		// The player's tank always has the name, tag and layer "MyTank" and starts at z -30; its
		// energy shield starts hidden.
		MyTank tank = (MyTank)Tank(type, "MyTank", parent, new Vector3(0, 0, -30), "MyTank", "MyTank");
		tank.tankDataModel = data;
		tank.shield = Fill(Add<EnergyShield>("shield", tank.transform, false));
		return tank;
	}

	static GameObject Shell(CannonType type)
	{
		string name = type.ToString();
		GameObject g = Obj(name, null);
		// the laser hits by its ray alone
		if (type != CannonType.Laser_Cannon)
		{
			g.AddComponent<Rigidbody>();
			// Only the Fly and Trap shells have a trigger collider; the others collide solidly.
			g.AddComponent<BoxCollider>().isTrigger = type == CannonType.Fly_Cannon || type == CannonType.Trap_Cannon;
		}
		g.AddComponent<MeshRenderer>();
		// Both Reflect levels use ReflectCannon. Every other type is looked up by its enum name
		// without underscores, so Default_Cannon becomes DefaultCannon, in the assembly that
		// defines BaseCannon.
		BaseCannon shell = (BaseCannon)g.AddComponent(name.StartsWith("Reflect") ? typeof(ReflectCannon) : typeof(BaseCannon).Assembly.GetType(name.Replace("_", "")));
		shell.cannonType = type;
		shell.trail = Add<TrailRenderer>("Trail", g.transform);
		Fill(shell);
		return g;
	}
}
