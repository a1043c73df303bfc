// The "InfiniteRun" scene, built in code: the race controller (StageMaster) and what it links, the player car,
// traffic and police pools, the helicopter, the HUD, the pause menu and the in-race tutorial tips.
// The stand-in's wiring fills the remaining single links (one object of a type, or a child named after the field).
using UnityEngine;
using static Prefabs;
using static Scenes;

public static class RaceScene
{
	// The techs by number, as the tech rings and the HUD line name them.
	internal static readonly string[] TechNames = { "TURBO", "SHOCKWAVE", "ROCKET", "SHIELD", "MAIN GUN", "BACK GUN", "REPAIR" };

	public static void Build()
	{
		// ---- world ----
		GameObject stage = new GameObject("StageMaster");
		StageMaster master = stage.AddComponent<StageMaster>();
		master.autoDetermineMultiplayerMode = true;
		// The road: cars thrown by a wreck land on it ("road_new" is the name CollisionListener looks for).
		BoxCollider road = Child(null, "road_new").AddComponent<BoxCollider>();
		road.size = new Vector3(400, 1, 400000);
		road.center = new Vector3(0, -0.5f, 0);
		GameObject camera = Child(null, "_Main Camera", 0, 8, -13.17f);
		camera.AddComponent<Camera>();
		camera.AddComponent<AudioListener>();
		camera.AddComponent<CarCamera>();
		master.MainCam = camera.transform;
		master.checkerMark = Child(null, "checkerMark").transform;

		GameObject track = new GameObject("Track");
		master.trackManager = track.AddComponent<TrackSwaper>();
		master.trackManager.buildingBlocks = new Transform[4];
		for (int i = 0; i < 4; i++)
			master.trackManager.buildingBlocks[i] = Add<Cityblock>(track, "CityBlock" + i).transform;

		// Marks across the road: passing one calls in the helicopter at the heat levels set (once every tip was seen).
		master.policeMark = Mark("policeMark", 1200, 1);
		master.heliMark = Mark("heliMark", 1700, 2);

		GameObject fxRoot = new GameObject("FX");
		F3DFXController fx = fxRoot.AddComponent<F3DFXController>();
		fx.soloGunShot = fx.vulcanShot = (GameObject)Resources.Load(Shot);
		F3DPool pool = fxRoot.AddComponent<F3DPool>();
		pool.audioPoolItems = new AudioClip[64];
		for (int i = 0; i < pool.audioPoolItems.Length; i++)
			pool.audioPoolItems[i] = Clip("pool" + i);

		GameObject bgm = new GameObject("BGM");
		AudioSource music = bgm.AddComponent<AudioSource>();
		music.clip = Clip("bgm");
		music.loop = true;
		music.volume = 0.6f;
		music.Play();
		bgm.AddComponent<BGMPlayer>();
		PlayerSoundManager sound = Add<PlayerSoundManager>(bgm, "miscSound");
		sound.turboSound = Clip("turbo"); sound.followSound = Clip("follow"); sound.nitroSound = Clip("nitro");
		sound.repairSound = Clip("repair"); sound.rimScrapingSound = Clip("rimScraping"); sound.engineSound = Clip("engine");
		sound.spikeSound = Clip("spike"); sound.chargeWeapnSound = Clip("chargeWeapon"); sound.mapExplosionSound = Clip("mapExplosion");
		sound.NucSound = Clip("nuc"); sound.NucInterrupt = Clip("nucInterrupt"); sound.Invincible = Clip("invincible");
		master.sfxManager = sound;

		NucBomb nuke = new GameObject("NucBomb").AddComponent<NucBomb>();
		nuke.explosionEffect = (GameObject)Resources.Load(Blast);
		master.ItemManager = new GameObject("MapItemManager").AddComponent<MapItemManager>();
		master.ItemManager.itemPrefabs = new GameObject[0];
		master.ItemManager.nucBomb = nuke;

		GameObject photon = new GameObject("PhotonMain");
		photon.AddComponent<PhotonView>().viewID = 1; // scene views: the same distinct id in every process
		PhotonMain photonMain = photon.AddComponent<PhotonMain>();
		photonMain.nucBomb = nuke;
		photonMain.isGenerateNPC = true;
		photon.SetActive(false);
		master.photonMain = photon;
		master.infinityManager = new GameObject("InfinityManager").AddComponent<InfinityOnlineManager>();
		master.infinityManager.gameObject.SetActive(false);

		// The helicopter starts active (its Start hides it until StageMaster.turnOnHeli).
		GameObject heli = Child(null, "Helicopter", 0, 12, -20);
		master.heli = heli.AddComponent<Helicopter>();
		master.heli.explosionPrefab = (GameObject)Resources.Load(Blast);
		BoxCollider heliBox = heli.AddComponent<BoxCollider>();
		heliBox.size = new Vector3(3, 2, 8);
		DamageManager heliDamage = heli.AddComponent<DamageManager>();
		heliDamage.isHeli = true;
		heliDamage.HitSound = new AudioClip[0];

		// Traffic pool (CarGenerator takes npcParent's children at Awake) and three police cars.
		CarGenerator generator = new GameObject("CarGenerator").AddComponent<CarGenerator>();
		GameObject npc = Child(generator.gameObject, "npcParent");
		generator.npcParent = npc.transform;
		for (int i = 0; i < 16; i++)
			Traffic(npc, "Car" + i, false, false);
		GameObject police = new GameObject("PolicePool");
		generator.listPoliceCar = new PoliceCarV2[3];
		for (int i = 0; i < 3; i++)
			generator.listPoliceCar[i] = Traffic(police, "PoliceCar" + i, true, false).GetComponent<PoliceCarV2>();
		generator.list_cars = new[] { (GameObject)Resources.Load(TrafficCar) };
		generator.list_roadblockSet = new GameObject[0];
		// Seconds between spawns by speed/10: 1.2 s when slow, 0.45 s from speed 80 up.
		generator.spawnRateCurve = new AnimationCurve(new Keyframe(0, 1.2f), new Keyframe(8, 0.45f));
		generator.carSpeedCurve = Ease();

		// The single-player car starts inactive: StageMaster.Start turns it on when not connected to Photon.
		GameObject car = PlayerCarTree("PlayerCar", false, fx);
		car.SetActive(false);
		master.playerCarSingle = car;
		master.mPlayerTransform = car.transform;

		// ---- HUD ----
		GameObject ui = new GameObject("UI Root");
		CarHP hp = Add<CarHP>(ui, "CarHP");
		hp.content = Add<UISprite>(hp.gameObject, "HPBar");
		GameObject revive = Child(ui, "RevivePanel");
		RevivePanel revivePanel = revive.AddComponent<RevivePanel>();
		revivePanel.labelMessage = Label(revive, "ReviveMessage");
		Button(revive, "ReviveButton", "REVIVE", revivePanel, "onReviveBtn");
		Button(revive, "DeclineButton", "NO THANKS", revivePanel, "onDeclineBtn");
		hp.revivePan = revivePanel;

		CountdownTimer timer = Add<CountdownTimer>(ui, "CountdownTimer");
		timer.labelTime = Label(timer.gameObject, "TimeLeft");
		timer.labelBonus = Label(timer.gameObject, "TimeBonus");
		timer.revivePan = revivePanel;
		Countdown countdown = Add<Countdown>(ui, "Countdown");
		countdown.label = countdown.gameObject.AddComponent<UILabel>();
		TimeCounter clock = Add<TimeCounter>(ui, "TimeCounter");
		clock.mTimeLabel = Label(clock.gameObject, "RaceTime");
		HudReadout readout = Add<HudReadout>(ui, "CarPosition");
		readout.label = readout.gameObject.AddComponent<UILabel>();
		readout.traffic = Label(ui, "Traffic");
		readout.techs = Label(ui, "Techs");

		Nitrogen_scr nitro = Add<Nitrogen_scr>(ui, "NitroBar");
		nitro.bar = nitro.gameObject.AddComponent<UISprite>();
		ChargeWeapon charge = Add<ChargeWeapon>(ui, "ChargeWeapon");
		charge.fill = charge.gameObject.AddComponent<UISprite>();
		HeatDisplay heat = Add<HeatDisplay>(ui, "HeatDisplay");
		heat.fill = heat.gameObject.AddComponent<UISprite>();
		heat.tScale = Tween<TweenScale>(heat.gameObject, 0.3f);
		heat.tScale.from = Vector3.one * 1.5f;
		heat.label = Label(heat.gameObject, "HeatLevel");
		ComboDisplay combo = Add<ComboDisplay>(ui, "Combo");
		combo.label = combo.gameObject.AddComponent<UILabel>();
		HealthWarning warning = Add<HealthWarning>(ui, "HealthWarning");
		warning.widget = warning.gameObject.AddComponent<UISprite>();
		warning.twennAlpha = Tween<TweenAlpha>(warning.gameObject, 0.5f);
		warning.twennAlpha.from = 0;
		warning.twennAlpha.style = UITweener.Style.PingPong;

		InputV3 input = new GameObject("_InputSensor").AddComponent<InputV3>();
		input.cam = camera.GetComponent<Camera>();
		input.nitro = nitro;
		input.chargeWeapon = charge;
		input.tech1 = MakeTechButton(ui, "TechButton1", 0);
		input.tech2 = MakeTechButton(ui, "TechButton2", 1);
		input.tech3 = MakeTechButton(ui, "TechButton3", 2);
		input.tech3.gameObject.AddComponent<ThirdTechButton>(); // car 12's third slot only
		input.repair = MakeTechButton(ui, "RepairButton", 3);

		TrackMeter meter = Add<TrackMeter>(ui, "TrackMeter");
		meter.itemManager = master.ItemManager;
		TrackMeter_Multiplayer meterOnline = meter.gameObject.AddComponent<TrackMeter_Multiplayer>();
		meterOnline.enabled = false;
		meterOnline.itemManager = master.ItemManager;
		meterOnline.opponentMiniCars = new Transform[4];
		for (int i = 0; i < 4; i++) {
			GameObject mini = Add<UISprite>(meter.gameObject, "opponentMiniCar" + i).gameObject;
			Child(mini, "spike"); Child(mini, "shield"); Child(mini, "boost");
			meterOnline.opponentMiniCars[i] = mini.transform;
		}
		GameObject playerMini = Add<UISprite>(meter.gameObject, "playerMiniCar").gameObject;
		playerMini.AddComponent<MiniCarSprite>();
		meterOnline.playerMiniCar = playerMini.transform;
		Add<RivalReadout>(ui, "Rivals").label = Label(ui, "RivalCars");

		// Banners: each plays its tweens forward, then back out (CheckPointText.onFinish), then hides.
		master.CheckpointTag = Banner(ui, "CheckpointTag", "CHECKPOINT");
		master.FinishTag = Banner(ui, "FinishTag", "");
		// An online race's ranking so far (PhotonMain.ranking), shown with the finish banner.
		MultiPlayerRanking ranking = Add<MultiPlayerRanking>(master.FinishTag.gameObject, "Ranking");
		ranking.list_displayName = new UILabel[5];
		for (int i = 0; i < 5; i++)
			ranking.list_displayName[i] = Label(Label(ranking.gameObject, "RankPlace" + i, (i + 1) + ".").gameObject, "RankName" + i);
		master.WreckTag = Banner(ui, "WreckTag", "");
		master.PlayerWreck = Banner(ui, "PlayerWreck", "");
		master.KillPlayer = Banner(ui, "KillPlayer", "");
		master.gCounter = Counter(ui, "GoalCounter", "Goals");
		master.cCounter = Counter(ui, "CarWreckCounter", "CarsWrecked");

		// Pause menu (StageMaster turns it on with Escape).
		GameObject pause = Child(ui, "PauseMenu");
		pause.AddComponent<UIPanel>();
		PauseMenuButton menu = pause.AddComponent<PauseMenuButton>();
		Tween<TweenAlpha>(pause, 0.3f).from = 0;
		menu.playPauseMenu = pause.AddComponent<UIPlayTween>();
		menu.highlight = Add<UISprite>(pause, "Highlight");
		menu.highlightTweenpos = Tween<TweenPosition>(menu.highlight.gameObject, 0.2f);
		menu.highlightPlayTween = menu.highlight.gameObject.AddComponent<UIPlayTween>();
		Label(pause, "PauseTitle", "PAUSED");
		Button(pause, "ResumeButton", "RESUME", menu, "onResumeBtn");
		Button(pause, "QuitButton", "QUIT", menu, "onQuitBtn");
		pause.SetActive(false);
		master.pauseMenu = menu;

		// In-race tips: one set per checkpoint (the first at the start); a slide fades in over 4 s and goes, the next follows 6 s later.
		TutorialManager tutorial = new GameObject("TutorialManager").AddComponent<TutorialManager>();
		tutorial.isInRace = true;
		tutorial.itemManager = master.ItemManager;
		tutorial.equipTip = tutorial.tuneTip = tutorial.garageTip = tutorial.ingameTip = tutorial.MISC = new GameObject[0];
		tutorial.listOfCurrentMission = new TweenAlpha[0];
		// The keys the player mapped (KeyMapper's order: left, right, charge, nitro, repair, tech 1-3).
		if (KeyMapper.MappedKeys == null)
			KeyMapper.setupDefaultKeys();
		string K(int i) => KeyMapper.MappedKeys[i].ToString().ToUpperInvariant();
		tutorial.ingameTipList0 = new[] { Tip(ui, tutorial, "PRESS " + K(0) + " OR " + K(1) + " TO CHANGE LANES"),
			Tip(ui, tutorial, K(3) + ": NITRO   " + K(2) + ": CHARGE   " + K(5) + " " + K(6) + " " + K(7) + ": TECH   " + K(4) + ": REPAIR") };
		tutorial.ingameTipList1 = new[] { Tip(ui, tutorial, "POLICE ARE COMING: RAM THEM FROM BEHIND", "callInPolice") };
		tutorial.ingameTipList2 = new[] { Tip(ui, tutorial, "A HELICOPTER IS COMING: ROCKETS AND SHOCKWAVES BRING IT DOWN") };
		tutorial.ingameTipList3 = new[] { Tip(ui, tutorial, "PICK UP ITEMS ON THE ROAD: BOOST, REPAIR KIT, BOMB, DIAMOND") };
		tutorial.ingameTipList4 = new[] { Tip(ui, tutorial, "EVERY CHECKPOINT ADDS TIME AND HP") };
	}

	// A trigger across the road that calls HeliMark from the given heat level up.
	static GameObject Mark(string name, float z, int fromLevel)
	{
		GameObject mark = Child(null, name, 0, 0, z);
		mark.layer = 2; // Ignore Raycast: the car's rays look past it
		HeliMark heliMark = mark.AddComponent<HeliMark>();
		heliMark.lv1 = fromLevel <= 1; heliMark.lv2 = fromLevel <= 2; heliMark.lv3 = true;
		heliMark.lv4 = heliMark.lv5 = heliMark.lv6 = true;
		BoxCollider box = mark.AddComponent<BoxCollider>();
		box.size = new Vector3(30, 6, 2);
		box.isTrigger = true;
		return mark;
	}

	static void Button(GameObject parent, string name, string text, MonoBehaviour target, string method)
	{
		UILabel label = Label(parent, name, text);
		On(label.gameObject.AddComponent<UIButton>().onClick, target, method);
	}

	// One tech slot (3 = repair): a ring (fillerBg, fillBar, fill_extra), a filler pivot with its play tween, one icon per tech.
	static TechButton MakeTechButton(GameObject ui, string name, int slot)
	{
		TechButton button = Add<TechButton>(ui, name);
		button.techSlot = slot;
		button.fillerBg = Add<UISprite>(button.gameObject, "fillerBg");
		button.fillBar = Add<UISprite>(button.gameObject, "fillBar");
		button.fill_extra = Add<UISprite>(button.gameObject, "fill_extra");
		button.pTween = Add<UIPlayTween>(Child(button.gameObject, "fillerPivot"), "filler");
		button.list_icon = new GameObject[TechNames.Length];
		for (int i = 0; i < TechNames.Length; i++)
			button.list_icon[i] = Label(button.gameObject, name + "Icon", TechNames[i]).gameObject;
		return button;
	}

	static CheckPointText Banner(GameObject ui, string name, string text)
	{
		GameObject root = Child(ui, name);
		CheckPointText banner = root.AddComponent<CheckPointText>();
		banner.sound = root.AddComponent<AudioSource>();
		banner.sound.clip = Clip(name);
		UISprite bg = Add<UISprite>(root, name + "BG");
		banner.alphaBG = Tween<TweenAlpha>(bg.gameObject, 0.3f);
		banner.alphaBG.from = 0;
		banner.widthBG = Tween<TweenWidth>(bg.gameObject, 0.3f);
		banner.widthBG.from = 0;
		banner.widthBG.to = 800;
		banner.labelMain = Label(root, name + "Text", text);
		banner.alphaLabel = Tween<TweenAlpha>(banner.labelMain.gameObject, 1.5f);
		banner.alphaLabel.from = 0;
		banner.labelBonus = Label(root, name + "Bonus");
		banner.playTween = root.AddComponent<UIPlayTween>();
		banner.playTween.includeChildren = true;
		On(banner.playTween.onFinished, root.AddComponent<HideAfterReverse>(), "onPlayFinished");
		On(banner.playTween.onFinished, banner, "onFinish");
		root.SetActive(false);
		return banner;
	}

	// GoalCounter reads its first child: the count label with its pop tweens.
	static GoalCounter Counter(GameObject ui, string name, string labelName)
	{
		GoalCounter counter = Add<GoalCounter>(ui, name);
		UILabel label = Label(counter.gameObject, labelName);
		Tween<TweenAlpha>(label.gameObject, 0.5f);
		Tween<TweenScale>(label.gameObject, 0.3f).from = Vector3.one * 1.5f;
		return counter;
	}

	static TweenAlpha Tip(GameObject ui, TutorialManager tutorial, string text, string then = null)
	{
		UILabel label = Label(ui, "Tip", text);
		TweenAlpha fade = Tween<TweenAlpha>(label.gameObject, 4f);
		fade.from = 0;
		// Race time: a tip waits while the game is paused (its end would set the time scale back to 1).
		fade.ignoreTimeScale = false;
		On(fade.onFinished, tutorial, "onIngameTipFinished");
		if (then != null)
			On(fade.onFinished, tutorial, then);
		label.gameObject.AddComponent<IngameTipNode>().cooldownTime = 6;
		label.gameObject.SetActive(false);
		return fade;
	}
}

// NGUI's UIPlayTween disableWhenFinished (DisableOnReverse), which the stand-in leaves out: hides its object once
// the UIPlayTween beside it has finished playing in reverse.
public class HideAfterReverse : MonoBehaviour
{
	void onPlayFinished()
	{
		if (GetComponent<UIPlayTween>().playDirection == AnimationOrTween.Direction.Reverse)
			gameObject.SetActive(false);
	}
}

// HUD lines for the console: the player car (place, speed, HP, and nitro, turbo, shield, charge or wreck), the traffic,
// police and helicopter around it with the wrecks so far, and the techs carried (what the tech rings show).
public class HudReadout : MonoBehaviour
{
	public UILabel label, traffic, techs;

	void Update()
	{
		PlayerCar car = PlayerCar.instance;
		StageMaster stage = StageMaster.current;
		if (car == null || stage == null || CarGenerator.instance == null)
			return;
		float z = car.transform.position.z;
		label.text = F("x {0:0.0}  z {1:0}  {2:0} MPH  HP {3:0}", car.transform.position.x, z, car.milePerHour, CarHP.currentHp)
			+ (car.mNitro.isSpeedBoost() ? "  NITRO" : "") + (car.getTurbo() ? "  TURBO" : "") + (car.getShield() ? "  SHIELD" : "") + (car.isChargeBoosted() ? "  CHARGE" : "") + (car.isWrecked ? "  WRECKED" : "");

		int cars = 0, police = 0;
		Transform next = null, cop = null;
		foreach (Car c in CarGenerator.instance.getListActiveNpcCar()) {
			if (c.isWrecked() || c.transform.position.z <= z)
				continue;
			cars++;
			if (next == null || c.transform.position.z < next.position.z)
				next = c.transform;
		}
		foreach (PoliceCarV2 p in CarGenerator.instance.getListActivePolicecar()) {
			if (p.isWrecked())
				continue;
			police++;
			if (cop == null || Mathf.Abs(p.transform.position.z - z) < Mathf.Abs(cop.position.z - z))
				cop = p.transform;
		}
		traffic.text = F("traffic ahead {0}", cars) + (next != null ? F(" (next {0:+0} m, x {1:0})", next.position.z - z, next.position.x) : "")
			+ F("  police {0}", police) + (cop != null ? F(" ({0:+0;-0} m, x {1:0})", cop.position.z - z, cop.position.x) : "")
			+ (Helicopter.instance != null && Helicopter.instance.gameObject.activeSelf ? F("  heli {0:+0;-0} m", Helicopter.instance.transform.position.z - z) : "")
			+ F("  wrecked: cars {0} police {1} heli {2}", stage.carDestroyCount, stage.policeDestroyCount, stage.heliDestroyCount);

		string carried = "";
		foreach (int t in new[] { RaceInfo.tech[0], RaceInfo.tech[1], CarInfo.selectedCar == 12 ? RaceInfo.tech[2] : -1, 6 })
			if (t >= 0)
				carried += RaceScene.TechNames[t] + " " + RaceInfo.techCountInRace[t] + "  ";
		techs.text = carried.Trim();
	}

	static string F(string format, params object[] args)
	{
		return string.Format(System.Globalization.CultureInfo.InvariantCulture, format, args);
	}
}

// A HUD line for the console in an online race: each other player's car as this client plays it back (OpponentCar),
// and in a ranked race its marker on the progress map (TrackMeter_Multiplayer, 0% start to 100% finish).
public class RivalReadout : MonoBehaviour
{
	public UILabel label;

	void Update()
	{
		System.Text.StringBuilder text = new System.Text.StringBuilder();
		System.IFormatProvider f = System.Globalization.CultureInfo.InvariantCulture;
		if (PhotonMain.instance != null)
			foreach (OpponentCar car in PhotonMain.instance.list_opponentCar)
				if (car != null)
					text.AppendFormat(f, "{0}: x {1:0.0}  z {2:0}  HP {3:0}  ", car.name, car.transform.position.x, car.transform.position.z, car.currentHp);
		TrackMeter_Multiplayer meter = TrackMeter_Multiplayer.instance;
		if (meter != null && meter.enabled)
			foreach (Transform mini in meter.opponentMiniCars)
				if (mini.gameObject.activeSelf)
					text.AppendFormat(f, "map {0:0}%  ", (mini.localPosition.y + 210) / 4.1f);
		label.text = text.ToString().Trim();
	}
}
