// The "TitleScreen" scene, built in code: every menu of the game. Panels the scene keeps hidden start inactive.
// The scene wiring (EngineHost) links fields to the one object of their type and makes plain leaf widgets named
// after their fields; this builder sets the rest: one of several panels, arrays, row prefabs, texts, inspector
// numbers, tweens and their onFinished chains.
using System.Collections.Generic;
using UnityEngine;
using static Scenes;

/// <summary>
/// Build runs the parts in a fixed order because later parts read the static fields set by earlier
/// ones, and look up earlier objects through Find and Named. The fields are overwritten on each
/// Build, so they hold only the objects of the most recent build.
/// </summary>
public static class TitleScene
{
	/// <summary>
	/// The order sets each StateGauge's gauge index (Speed 0 … Nitro 3), and each name is spliced
	/// into TuneMenu field names by Link ("fillSpeed", "tempSpeed", "bgSpeed", "labelSpeed"). A
	/// name with no matching public field makes GetField return null, and Link throws.
	/// </summary>
	static readonly string[] Stats = { "Speed", "Engine", "Health", "Nitro" };
	/// <summary>
	/// The index of each name becomes ShopBtn.tech (Turbo 0, Repair 6), and the length sizes
	/// shop.listBtn to seven.
	/// </summary>
	static readonly string[] Techs = { "Turbo", "Shockwave", "Rocket", "Shield", "MainGun", "BackGun", "Repair" };

	// Built first, linked by the later parts.
	static GameObject root;
	/// <summary>
	/// Set by BuildTitle. BuildCarSelects reads it for singlePlayerPan, BuildInbox finds
	/// NewMessageIcon under it, and BuildDialogues hangs the quit dialogue on it.
	/// </summary>
	static PanelEnter title;
	/// <summary>
	/// Set by BuildCarSelects. BuildMultiplayer hands all three to MultiplayerPan, and
	/// BuildFinishes gives singlePane to MultiplayerFinish.
	/// </summary>
	static SinglePlayerPane singlePane, multiPane, invitePane;
	/// <summary>
	/// shop, itemGrid and inapp come from BuildShop and get their dialogues in BuildDialogues.
	/// </summary>
	static ShopMenu shop;
	static ItemGrid itemGrid;
	static InappPurchasePan inapp;
	/// <summary>
	/// The garage equip slots, one array shared by AssultTechMenu.techButtons and
	/// ShopMenu.listGarageAssultBtn.
	/// </summary>
	static AssultTechButton[] garageSlots;

	/// <summary>
	/// Managers come first because most parts look up TitleScreenHelper or MultiplayerPan. Title
	/// must come before the car selects and the inbox, garage before shop, the car selects
	/// (LoadingScreen) before the tutorial, and everything before the dialogues.
	/// </summary>
	public static void Build()
	{
		// Every part hangs under this object, except the row templates made from new root objects.
		root = new GameObject("UI Root");
		BuildManagers();
		BuildTitle();
		BuildLogin();
		BuildCarSelects();
		BuildGarage();
		BuildShop();
		BuildMissions();
		BuildLeaderboard();
		BuildInbox();
		BuildMultiplayer();
		BuildFinishes();
		BuildTutorial();
		BuildDialogues();
	}

	// ---- the parts ----

	static void BuildManagers()
	{
		GameObject managers = Obj(root, "Managers");
		Add<TitleScreenManager>(managers, "TitleScreenManager");
		Add<MultiplayerPan>(managers, "MultiplayerPan");
		Add<RushChat>(managers, "RushChat");
		Add<UISfx>(managers, "UISfx");
		Add<TrialOver>(managers, "TrialOver");
		// The helper is built with resetTitleScreen off.
		Add<TitleScreenHelper>(managers, "TitleScreenHelper").resetTitleScreen = false;

		// Two camera poses are handed to UICarModel as plain vectors: (0, 1.5, -6) tilted 10° for
		// single, and (2, 1.5, -5) tilted 10° and turned -20° for the garage. The camera object is
		// a child of the model at its origin.
		UICarModel model = Add<UICarModel>(root, "UICarModel");
		model.cam = Add<Camera>(model.gameObject, "CarModelCamera");
		model.camposSingle = new Vector3(0f, 1.5f, -6f);
		model.rotaSingle = new Vector3(10f, 0f, 0f);
		model.camposGarage = new Vector3(2f, 1.5f, -5f);
		model.rotaGarage = new Vector3(10f, -20f, 0f);

		// The wallet's two labels start with empty text.
		CpDisplay wallet = Add<CpDisplay>(root, "Wallet");
		wallet.labelCp = Label(wallet.gameObject, "CpLabel");
		wallet.labelDiamond = Label(wallet.gameObject, "DiamondLabel");
	}

	static void BuildTitle()
	{
		// The only panel built active: every other Panel call passes false.
		GameObject go = Panel(root, "TitlePanel", true);
		title = go.AddComponent<PanelEnter>();
		// An empty array rather than null, so PanelEnter gets zero particle systems.
		title.particles = new ParticleSystem[0];
		// Makes labels BtnSinglePlayer, BtnMultiplayer, … BtnSettings.
		Buttons(go, "SINGLE PLAYER", "MULTIPLAYER", "GARAGE", "SHOP", "MISSIONS", "LEADERBOARD", "INBOX", "SETTINGS");
		// BuildInbox later fetches this sprite by the name "NewMessageIcon" under the title's
		// transform. Transform.Find also finds inactive children, but a rename would make that
		// lookup return null.
		Sprite(go, "NewMessageIcon").gameObject.SetActive(false);
		// The UIPanel here is the one Panel added.
		Find<TitleScreenHelper>().title = go.GetComponent<UIPanel>();
	}

	static void BuildLogin()
	{
		// The PlayTweenPlayer asked for here is what BuildMultiplayer hands to
		// MultiplayerPan.playUserLogin.
		GameObject go = Panel(root, "LoginPanel", false, true);
		LoginMenu login = go.AddComponent<LoginMenu>();
		Label(go, "LoginTitle", "ACCOUNT");
		login.inputUsername = Add<UIInput>(go, "InputUsername");
		login.inputPassword = Add<UIInput>(go, "InputPassword");
		login.inputEmail = Add<UIInput>(go, "InputEmail");
		login.labelMessage = Label(go, "LoginMessage");
		// Labels BtnLogIn and BtnRegister.
		Buttons(go, "LOG IN", "REGISTER");
	}

	// The single-player car select (first SinglePlayerPane, so a bare `call SinglePlayerPane...` finds it), the
	// multiplayer and invite car selects, the course choice and the loading screen.
	static void BuildCarSelects()
	{
		// Built before the other two panes, so Find<SinglePlayerPane>-style lookups that take the
		// first match land on it.
		singlePane = CarSelect("SinglePlayerPanel", "Single", true);
		Find<TitleScreenHelper>().singlePlayer = singlePane.GetComponent<UIPanel>();
		title.singlePlayerPan = singlePane.gameObject;
		Find<TitleScreenManager>().playerSinglePane = singlePane;

		// The prefixes keep the slot and title names apart ("MultiTechSlot0" vs
		// "InviteTechSlot0"). The arrow, start and back labels repeat in all three panes.
		multiPane = CarSelect("MultiCarSelectPanel", "Multi", false);
		invitePane = CarSelect("InviteCarSelectPanel", "Invite", false);

		// A bare inactive object, not a Panel: it has no UIPanel, fade or UIPlayTween.
		// BuildMultiplayer finds it by name.
		GameObject course = Obj(root, "CoursePanel", false);
		course.AddComponent<CourseSelectHelper>().singlePlayerPane = singlePane;
		// Labels BtnInfiniteRun, BtnRankedPvp, BtnInfiniteOnline, BtnBack.
		Buttons(course, "INFINITE RUN", "RANKED PVP", "INFINITE ONLINE", "BACK");

		// BuildMultiplayer takes this panel's UIPlayTween, and BuildTutorial adds LobbyDisplay
		// under it by name.
		GameObject loading = Panel(root, "LoadingScreen", false, true);
		LoadingScreen ls = loading.AddComponent<LoadingScreen>();
		ls.label = Label(loading, "LoadingLabel");
		// The same label object also carries the LoadingTip component.
		ls.loadingTip = Label(loading, "LoadingTip").gameObject.AddComponent<LoadingTip>();
		// The tip fades in with the panel (displayTip starts it from alpha 0).
		Fade(ls.loadingTip.gameObject);
		// includeChildren makes the panel's UIPlayTween also play tweens on child objects, which
		// is how it reaches the tip's TweenAlpha.
		loading.GetComponent<UIPlayTween>().includeChildren = true;
		// The back button starts hidden.
		ls.backBtn = Obj(loading, "LoadingBackBtn", false);
		Label(ls.backBtn, "LoadingBack", "BACK");
		// Back leaves the room too, as the 80 s timeout does (MultiplayerPan.leaveRoomNoKick, then onBackBtn).
		List<EventDelegate> back = ls.backBtn.AddComponent<UIButton>().onClick;
		// EventDelegates run in list order, so leaving the room is added before onBackBtn.
		On(back, Find<MultiplayerPan>(), "leaveRoomNoKick");
		On(back, ls, "onBackBtn");

		// The room chat, where the players in a room wait (a scene view: the same id in every process; PhotonMain 1).
		GameObject chat = Obj(loading, "ChatPanel");
		chat.AddComponent<PhotonView>().viewID = 2;
		PhotonChat photonChat = chat.AddComponent<PhotonChat>();
		// The chat's scroll view is a bare UIScrollView, without the clipping panel Scroll builds.
		photonChat.textBox = Label(chat, "ChatText");
		photonChat.inputBox = Add<UIInput>(chat, "InputChat");
		photonChat.scrollview = Add<UIScrollView>(chat, "ChatScroll");
	}

	/// <summary>
	/// One car-select screen. It is an inactive panel with a PlayTweenPlayer, a UIWidget and a
	/// SinglePlayerPane, plus its title, buttons and three tech slots.
	/// </summary>
	static SinglePlayerPane CarSelect(string name, string prefix, bool single)
	{
		GameObject go = Panel(root, name, false, true);
		go.AddComponent<UIWidget>();
		SinglePlayerPane pane = go.AddComponent<SinglePlayerPane>();
		pane.isSinglePlayerPan = single;
		// Non-null only because Panel was asked for a PlayTweenPlayer.
		pane.tween = go.GetComponent<PlayTweenPlayer>();
		Label(go, prefix + "Title", single ? "SELECT YOUR CAR" : "MULTIPLAYER: SELECT YOUR CAR");
		// Labels BtnLeft, BtnRight, BtnStart, BtnBack.
		Buttons(go, "<", ">", "START", "BACK");
		AssultTechButton[] slots = TechSlots(go, prefix);
		// Only slot index 2 carries ThirdTechButton and is the pane's techBtn3.
		slots[2].gameObject.AddComponent<ThirdTechButton>();
		pane.techBtn3 = slots[2].gameObject;
		return pane;
	}

	// Equip slots 0, 1 and 2 (car 12's third slot).
	static AssultTechButton[] TechSlots(GameObject parent, string prefix)
	{
		// Always three slots, indexes 0 to 2, each with a name label and a count label, e.g.
		// "GarageTechSlot2Count".
		AssultTechButton[] slots = new AssultTechButton[3];
		for (int i = 0; i < 3; i++) {
			slots[i] = Add<AssultTechButton>(parent, prefix + "TechSlot" + i);
			slots[i].slot = i;
			slots[i].labelTech = Label(slots[i].gameObject, prefix + "TechSlot" + i + "Name");
			slots[i].labelCount = Label(slots[i].gameObject, prefix + "TechSlot" + i + "Count");
		}
		return slots;
	}

	// Garage: stats page, tune menu with a StateGauge per stat, upgrade/unlock prompts, TP expansion, heat, equip slots.
	static void BuildGarage()
	{
		// A panel without PlayTweenPlayer. TitleScreenHelper takes its UIPanel.
		GameObject go = Panel(root, "GaragePanel", false);
		go.AddComponent<GarageManager>();
		Find<TitleScreenHelper>().garage = go.GetComponent<UIPanel>();
		Label(go, "GarageTitle", "GARAGE");
		// Labels BtnTune, BtnTpExpansion, BtnBack.
		Buttons(go, "TUNE", "TP EXPANSION", "BACK");

		StatsPanel stats = Add<StatsPanel>(go, "StatsPanel");
		GameObject sp = stats.gameObject;
		Buttons(sp, "<", ">");
		stats.carCost = Label(sp, "CarCost");
		// The diamond price is a hidden child of the CP price label.
		Label(stats.carCost.gameObject, "CarDiamondCost").gameObject.SetActive(false);
		stats.tpLabel = Label(sp, "GarageTp");
		stats.upgradeCostLabel = Label(sp, "GarageCost");
		// An active object holding only a label; no UIButton is added here.
		stats.UpgradeBtn = Obj(sp, "UpgradeBtn");
		Label(stats.UpgradeBtn, "UpgradeBtnText", "UPGRADE");
		// btnUnlock holds the TweenAlpha that Fade returns, not the sprite. The unlock caption
		// hangs off that tween's object.
		stats.btnUnlock = Fade(Add<UISprite>(sp, "UnlockBtn").gameObject);
		Label(stats.btnUnlock.gameObject, "UnlockBtnText", "UNLOCK");
		stats.spriteLock = Sprite(sp, "LockIcon").gameObject;
		stats.spriteLock.SetActive(false);

		HeatDisplayUI heat = Add<HeatDisplayUI>(sp, "HeatDisplay");
		heat.label = Label(heat.gameObject, "HeatLevel");

		AssultTechMenu equip = Add<AssultTechMenu>(go, "EquipMenu");
		// One array is assigned to both fields, and BuildShop passes the same array to the shop.
		garageSlots = equip.techButtons = TechSlots(equip.gameObject, "Garage");
		// The listener gets slot index 2's object, the same one ThirdTechButton is on in the car
		// selects.
		equip.gameObject.AddComponent<ThirdTechListener>().thirdTech = garageSlots[2].gameObject;

		// A panel nested inside the garage panel, inactive and without a player. It is
		// StatsPanel's tunningPan.
		GameObject tuneGo = Panel(go, "TuneMenu", false);
		TuneMenu tune = tuneGo.AddComponent<TuneMenu>();
		stats.tunningPan = tuneGo;
		Label(tuneGo, "TuneTitle", "TUNE");
		Buttons(tuneGo, "UPGRADE", "BACK");
		tune.tpLabel = Label(tuneGo, "TuneTp");
		tune.upgradeCostLabel = Label(tuneGo, "TuneCost");
		// Builds one gauge per stat. For i = 0 ("Speed") this gives gauge 0, sprites FillSpeed,
		// TempSpeed and BgSpeed, and label TuneSpeed. These are also set on tune.fillSpeed,
		// tempSpeed, bgSpeed and labelSpeed.
		for (int i = 0; i < Stats.Length; i++) {
			string s = Stats[i];
			StateGauge g = Add<StateGauge>(tuneGo, "Gauge" + s);
			g.gauge = i;
			g.fill = Sprite(g.gameObject, "Fill" + s);
			g.tempFill = Sprite(g.gameObject, "Temp" + s);
			g.maxFill = Sprite(g.gameObject, "Bg" + s);
			g.contentLabel = Label(g.gameObject, "Tune" + s);
			// All four gauges write the tune menu's shared TP and cost labels.
			g.tpLabel = tune.tpLabel;
			g.cpCostLabel = tune.upgradeCostLabel;
			Link(tune, "fill" + s, g.fill);
			Link(tune, "temp" + s, g.tempFill);
			Link(tune, "bg" + s, g.maxFill);
			Link(tune, "label" + s, g.contentLabel);
		}

		// Linked to StatsPanel as its upgrade prompt. The unlock prompt below gets no link here.
		GameObject upgrade = Obj(go, "UpgradePrompt", false);
		upgrade.AddComponent<UpgradePropt>().labelCost = Label(upgrade, "UpgradeCost");
		Buttons(upgrade, "CONFIRM", "CANCEL");
		stats.upgradePromptPan = upgrade;

		GameObject unlock = Obj(go, "UnlockPrompt", false);
		unlock.AddComponent<UnlockCarPrompt>().labelCost = Label(unlock, "UnlockCost");
		Buttons(unlock, "CONFIRM", "CANCEL");

		// A nested panel without a player. BuildDialogues reaches its TpExpansionPan through Find.
		GameObject tp = Panel(go, "TpExpansionPanel", false);
		TpExpansionPan tpPan = tp.AddComponent<TpExpansionPan>();
		Label(tp, "TpTitle", "BUY TUNING POINTS");
		tpPan.label_tp = Label(tp, "TpCount");
		tpPan.label_diamondCost = Label(tp, "TpDiamondCost");
		// Labels BtnPlus, BtnMinus, BtnConfirm.
		Buttons(tp, "+", "-", "CONFIRM");
	}

	// Shop of assault techs (a +/- button per tech), and the in-app store with its item grid.
	static void BuildShop()
	{
		// A bare inactive object with no UIPanel or fade.
		GameObject go = Obj(root, "ShopPanel", false);
		shop = go.AddComponent<ShopMenu>();
		Label(go, "ShopTitle", "SHOP");
		Buttons(go, "BUY", "ITEM RADAR", "BACK");
		shop.labelCost = Label(go, "ShopTotal");
		shop.listBtn = new ShopBtn[Techs.Length];
		for (int i = 0; i < Techs.Length; i++) {
			// For i = 2 this makes "ShopRocket" with tech 2 and labels ShopRocketCart and
			// ShopRocketOwned.
			ShopBtn b = shop.listBtn[i] = Add<ShopBtn>(go, "Shop" + Techs[i]);
			b.tech = i;
			b.labelCount = Label(b.gameObject, "Shop" + Techs[i] + "Cart");
			b.labelOwned = Label(b.gameObject, "Shop" + Techs[i] + "Owned");
		}
		// Non-null only because BuildGarage ran first.
		shop.listGarageAssultBtn = garageSlots;

		// BuildDialogues wires "GET MORE?" buttons to this panel's InappPurchasePan and to its
		// PlayTweenPlayer.
		GameObject store = Panel(root, "InappPurchasePanel", false, true);
		inapp = store.AddComponent<InappPurchasePan>();
		Label(store, "StoreTitle", "STORE");
		GameObject scroll = Scroll(store, "ItemScroll", out UIScrollBar bar);
		// The grid sits under the clipping panel beside the scroll bar, so the grid's children are
		// only its rows. Rows are 120 high.
		itemGrid = Add<ItemGrid>(scroll, "ItemGrid");
		itemGrid.grid = Grid(itemGrid.gameObject, 120f);
		itemGrid.scrollview = scroll.GetComponent<UIScrollView>();
		itemGrid.bar = bar;

		// The row template starts as a new root object and goes through EngineHost.MakeAsset. Its
		// result is what ItemGrid gets as Container.
		GameObject row = new GameObject("ItemNode");
		ItemNode node = row.AddComponent<ItemNode>();
		node.dragScroll = row.AddComponent<UIDragScrollView>();
		node.label_name = Label(row, "ItemName");
		node.label_descr = Label(row, "ItemDescr");
		node.label_price = Label(row, "ItemPrice");
		node.bg = Sprite(row, "ItemBg");
		// Twelve icon sprites, all built hidden.
		node.icons = new UISprite[12];
		for (int i = 0; i < node.icons.Length; i++) {
			node.icons[i] = Sprite(row, "ItemIcon" + i);
			node.icons[i].gameObject.SetActive(false);
		}
		itemGrid.Container = EngineHost.MakeAsset(row);
	}

	// Missions: panel > scroll (UIPanel) > MissionGrid (UIGrid); rows from the GridNode prefab.
	static void BuildMissions()
	{
		// BuildMultiplayer finds this panel by name for its PlayTweenPlayer.
		GameObject go = Panel(root, "MissionPanel", false, true);
		Label(go, "MissionTitle", "MISSIONS");
		Buttons(go, "DAILY / CAREER", "BACK");
		GameObject scroll = Scroll(go, "MissionScroll", out UIScrollBar bar);
		MissionGrid missions = Add<MissionGrid>(scroll, "MissionGrid");
		// The UIGrid goes on the MissionGrid object with rows 100 high.
		Grid(missions.gameObject, 100f);
		missions.scrollview = scroll.GetComponent<UIScrollView>();
		missions.bar = bar;
		missions.dailyTag = Sprite(go, "DailyTag");
		missions.mainTag = Sprite(go, "CareerTag");
		// Parented to root, not to the mission panel, so its active state does not follow the
		// panel's.
		missions.presenBox = Sprite(root, "MissionPresentBox");
		// Row animation starts when the panel's UIPlayTween finishes, after the fade-in.
		On(go.GetComponent<UIPlayTween>().onFinished, missions, "playNodeAnimation");

		GameObject row = new GameObject("MissionNode");
		MissionContainer c = row.AddComponent<MissionContainer>();
		c.labelDescr = Label(row, "MissionDescr");
		c.labelProgress = Label(row, "MissionProgress");
		c.labelReward = Label(row, "MissionReward");
		c.fillBar = Sprite(row, "MissionFill");
		// The claim button starts hidden.
		c.claimButton = Obj(row, "ClaimBtn", false);
		Label(c.claimButton, "ClaimBtnText", "CLAIM");
		missions.GridNode = EngineHost.MakeAsset(row);
	}

	static void BuildLeaderboard()
	{
		// A panel without a player. Rows are 60 high.
		GameObject go = Panel(root, "LeaderboardPanel", false);
		go.AddComponent<LeaderBoardPan>();
		Label(go, "LeaderboardTitle", "LEADERBOARD");
		Buttons(go, "BACK");
		GameObject scroll = Scroll(go, "LeaderScroll", out UIScrollBar bar);
		LeaderGrid lg = Add<LeaderGrid>(scroll, "LeaderGrid");
		lg.grid = Grid(lg.gameObject, 60f);
		lg.scrollview = scroll.GetComponent<UIScrollView>();
		lg.bar = bar;
		lg.toggleBtnTexts = new[] { Label(go, "ShowTop100", "SHOW TOP 100").gameObject, Label(go, "ShowMyRank", "SHOW MY RANK").gameObject };
		// The tag at index i pairs with tagButtons[i] and tagLabels[i].
		string[] tags = { "CAR WRECK", "DISTANCE", "DAILY", "CAREER" };
		lg.tagButtons = new UIButton[tags.Length];
		lg.tagLabels = new UILabel[tags.Length];
		for (int i = 0; i < tags.Length; i++) {
			lg.tagButtons[i] = Add<UIButton>(go, "LeaderTag" + i);
			lg.tagButtons[i].gameObject.AddComponent<UISprite>();
			lg.tagLabels[i] = Label(lg.tagButtons[i].gameObject, "LeaderTag" + i + "Text", tags[i]);
		}

		GameObject row = new GameObject("LeaderNode");
		row.AddComponent<UIWidget>();
		LeaderNode node = row.AddComponent<LeaderNode>();
		// Index i holds Crown(i + 1), so crowns[0] is "Crown1". All three start hidden.
		node.crowns = new UISprite[3];
		for (int i = 0; i < 3; i++) {
			node.crowns[i] = Sprite(row, "Crown" + (i + 1));
			node.crowns[i].gameObject.SetActive(false);
		}
		node.label_rank = Label(row, "LeaderRank");
		// The second rank label lives in a hidden box.
		GameObject rankBox = Obj(row, "LeaderRankBox", false);
		node.label_rank2 = Label(rankBox, "LeaderRank2");
		node.label_name = Label(row, "LeaderName");
		node.label_score = Label(row, "LeaderScore");
		lg.Container = EngineHost.MakeAsset(row);
	}

	// Inbox and the players met, each a scroll with a grid of prefab rows; the reply form beside them.
	static void BuildInbox()
	{
		GameObject go = Panel(root, "InboxPanel", false, true);
		Label(go, "InboxTitle", "INBOX");
		Buttons(go, "BACK");
		GameObject scroll = Scroll(go, "InboxScroll", out UIScrollBar bar);
		InboxGrid inbox = Add<InboxGrid>(scroll, "InboxGrid");
		// Inbox rows are 150 high.
		inbox.grid = Grid(inbox.gameObject, 150f);
		inbox.scrollview = scroll.GetComponent<UIScrollView>();
		inbox.bar = bar;
		// Needs BuildTitle's NewMessageIcon. If Find returns null, GetComponent throws.
		inbox.newMSG = title.transform.Find("NewMessageIcon").GetComponent<UISprite>();
		Label(inbox.newMSG.gameObject, "NewMessageText", "NEW MESSAGE");

		GameObject row = new GameObject("InboxNode");
		InboxNode node = row.AddComponent<InboxNode>();
		node.nameTag = Label(row, "InboxSender");
		node.contentTag = Label(row, "InboxContent");
		node.dateTag = Label(row, "InboxDate");
		node.spriteNew = Sprite(row, "InboxNew");
		Label(node.spriteNew.gameObject, "InboxNewText", "NEW");
		inbox.Container = EngineHost.MakeAsset(row);

		// A second scroll in the same panel, with its own grid of 60-high rows and its own bar.
		GameObject metScroll = Scroll(go, "PlayerMetScroll", out UIScrollBar metBar);
		PlayerMetGrid met = Add<PlayerMetGrid>(metScroll, "PlayerMetGrid");
		met.grid = Grid(met.gameObject, 60f);
		met.scrollview = metScroll.GetComponent<UIScrollView>();
		met.bar = metBar;
		GameObject metRow = new GameObject("PlayerNode");
		metRow.AddComponent<PlayerNode>().nameTag = Label(metRow, "PlayerMetName");
		met.Container = EngineHost.MakeAsset(metRow);

		// Built active: ReplyPan.Awake registers the instance and hides the form.
		GameObject reply = Obj(root, "ReplyPanel");
		ReplyPan rp = reply.AddComponent<ReplyPan>();
		rp.labelReceiver = Label(reply, "ReplyReceiver");
		rp.labelButton = Label(reply, "ReplyButton");
		rp.labelResult = Label(reply, "ReplyResult");
		rp.inputContent = Add<UIInput>(reply, "InputMessage");

		// Active but faded out, so KeyMapper.Awake loads the saved keys at the title's start.
		GameObject settings = Obj(root, "SettingsPanel");
		// Zero alpha on the widget keeps the panel unseen while it stays active.
		settings.AddComponent<UIWidget>().alpha = 0;
		KeyMapper keys = settings.AddComponent<KeyMapper>();
		Label(settings, "SettingsTitle", "KEY MAPPING");
		// The index into KeyLabels follows this list: Left is 0, Weapon3 is 7.
		string[] keyNames = { "Left", "Right", "Charge", "Nitro", "Repair", "Weapon1", "Weapon2", "Weapon3" };
		keys.KeyLabels = new UILabel[keyNames.Length];
		for (int i = 0; i < keyNames.Length; i++)
			keys.KeyLabels[i] = Label(settings, "Key" + keyNames[i]);
	}

	// Ranked multiplayer: bet, mode and invite menus; MultiplayerPan's links to the panels it opens and closes.
	static void BuildMultiplayer()
	{
		GameObject bet = Panel(root, "BetPanel", false, true);
		bet.AddComponent<BetManager>();
		Label(bet, "BetTitle", "PLACE YOUR BET");
		// Button names keep only letters and digits: "10,000 CP" becomes Btn10000Cp, and "3
		// DIAMONDS" becomes Btn3Diamonds.
		Buttons(bet, "10,000 CP", "25,000 CP", "3 DIAMONDS", "BACK");

		GameObject mode = Panel(root, "ModeSelectPanel", false, true);
		Label(mode, "ModeTitle", "MULTIPLAYER");
		Buttons(mode, "RANKED MATCH", "INVITE FRIENDS", "BACK");

		// The invite panel has a player, and an InviteMenu whose input is InputInviteName.
		GameObject invite = Panel(root, "InvitePanel", false, true);
		invite.AddComponent<InviteMenu>().userNameField = Add<UIInput>(invite, "InputInviteName");
		Label(invite, "InviteTitle", "INVITE A FRIEND");
		Buttons(invite, "INVITE", "BACK");
		Obj(invite, "FriendGrid").AddComponent<FriendGrid>();

		// The MultiplayerPan from BuildManagers.
		MultiplayerPan mp = Find<MultiplayerPan>();
		// Chained assignments: both single-player fields point at one pane, and both multiplayer
		// fields at another.
		mp.singleplayer = mp.uiPlaySinglePlayer = singlePane;
		mp.playCarSelect = mp.uiPlayMultiplayerPlayer = multiPane;
		mp.playCarSelect_invite = invitePane;
		// Each of these PlayTweenPlayers exists because its panel was built with player set.
		mp.playBetSelect = bet.GetComponent<PlayTweenPlayer>();
		mp.playModeselect = mode.GetComponent<PlayTweenPlayer>();
		mp.playInviteFriend = invite.GetComponent<PlayTweenPlayer>();
		mp.playUserLogin = Find<LoginMenu>().GetComponent<PlayTweenPlayer>();
		mp.uiPlayLoadingScreen = Find<LoadingScreen>().GetComponent<UIPlayTween>();
		// Named returns the first object with that exact name.
		mp.missionGridPlayer = Named("MissionPanel").GetComponent<PlayTweenPlayer>();
		mp.coursePanGo = Named("CoursePanel");
		mp.inboxGo = Named("InboxPanel");
		mp.settingsPageGo = Named("SettingsPanel");
		// Room list and chat log are labels inside the multiplayer car select.
		mp.listRoomLabel = Label(multiPane.gameObject, "RoomList");
		mp.chatLog = Label(multiPane.gameObject, "ChatLog");
	}

	// The result screens the title opens after a race. Their steps follow one another through tween onFinished:
	// single player: panel fade → onEnterLapseResult → onEnterDailyRank → onRankEnter → onRankEnterFinished;
	// multiplayer: panel fade → onEnterLapseResult → onEnterDailyRank → animateScore (counts, then onRankEnter
	// itself) → onRankEnterFinished.
	static void BuildFinishes()
	{
		// The panel object goes to MultiplayerPan and to go in one chained assignment.
		MultiplayerPan mp = Find<MultiplayerPan>();
		GameObject go = mp.uiPlaySinglePlayerFinish = Panel(root, "SinglePlayerFinish", false);
		SinglePlayerFinish sf = go.AddComponent<SinglePlayerFinish>();
		Label(go, "SingleFinishTitle", "RACE RESULT");
		Buttons(go, "CONTINUE");
		// Step widgets start hidden, each with its own fade and scale tweens.
		sf.labelLapResult = Step<UILabel>(go, "SingleLapResult");
		sf.labelDailyRank = Step<UILabel>(go, "SingleOnlineRank");
		sf.labelTotalCPEarned = Label(go, "SingleCpEarned");
		// Fills listRankLetters through out with the five letter sprites.
		sf.rankLetters = RankLetters(go, "SingleRank", out sf.listRankLetters);
		// GetComponent<TweenAlpha> finds the one fade that Step added. The TweenScale beside it
		// carries no delegate.
		On(go.GetComponent<UIPlayTween>().onFinished, sf, "onEnterLapseResult");
		On(sf.labelLapResult.GetComponent<TweenAlpha>().onFinished, sf, "onEnterDailyRank");
		On(sf.labelDailyRank.GetComponent<TweenAlpha>().onFinished, sf, "onRankEnter");
		On(sf.rankLetters.GetComponent<TweenAlpha>().onFinished, sf, "onRankEnterFinished");

		go = mp.uiPlayMultiplayerFinish = Panel(root, "MultiplayerFinish", false);
		MultiplayerFinish mf = go.AddComponent<MultiplayerFinish>();
		mf.singleplayer = singlePane;
		Label(go, "MultiFinishTitle", "RACE RESULT");
		Buttons(go, "CONTINUE");
		// These prize labels are plain and show with the panel, not step by step.
		mf.labelPlayerKill = Label(go, "MultiKillPrize");
		mf.labelDamageCause = Label(go, "MultiDamagePrize");
		mf.labelPrizeMoney = Label(go, "MultiPrizeMoney");
		mf.labelLapResult = Step<UILabel>(go, "MultiLapResult");
		mf.labelDailyRank = Step<UILabel>(go, "MultiDailyRank");
		mf.labelTotalCPEarned = Label(go, "MultiCpEarned");
		mf.rankLetters = RankLetters(go, "MultiRank", out mf.listRankLetters);
		On(go.GetComponent<UIPlayTween>().onFinished, mf, "onEnterLapseResult");
		On(mf.labelLapResult.GetComponent<TweenAlpha>().onFinished, mf, "onEnterDailyRank");
		On(mf.labelDailyRank.GetComponent<TweenAlpha>().onFinished, mf, "animateScore");
		On(mf.rankLetters.GetComponent<TweenAlpha>().onFinished, mf, "onRankEnterFinished");
	}

	// A result widget that fades and scales in, hidden until its step.
	static T Step<T>(GameObject parent, string name) where T : UIWidget
	{
		// Both tweens run 0.3 s and start disabled. The scale starts from 1.5 times the size. The
		// object is then hidden until its step shows it.
		T widget = Add<T>(parent, name);
		Fade(widget.gameObject);
		Tween<TweenScale>(widget.gameObject, 0.3f).from = new Vector3(1.5f, 1.5f, 1.5f);
		widget.gameObject.SetActive(false);
		return widget;
	}

	// The rank letter widget (fade and scale) with one sprite per rank, S to D.
	static UIWidget RankLetters(GameObject parent, string name, out UISprite[] letters)
	{
		// Index 0 is S and 4 is D. For "SingleRank" this gives sprite SingleRankS with spriteName
		// "rank_S" and label "RANK S".
		UIWidget widget = Step<UIWidget>(parent, name);
		letters = new UISprite[5];
		string[] ranks = { "S", "A", "B", "C", "D" };
		for (int i = 0; i < letters.Length; i++) {
			letters[i] = Sprite(widget.gameObject, name + ranks[i]);
			letters[i].spriteName = "rank_" + ranks[i];
			Label(letters[i].gameObject, name + ranks[i] + "Text", "RANK " + ranks[i]);
		}
		return widget;
	}

	// Tips (a label that fades in) and popups (label + UIPlayTween), all hidden until the code shows them.
	static void BuildTutorial()
	{
		// The manager object is active, and every tip and popup under it starts hidden.
		GameObject go = Obj(root, "TutorialManager");
		TutorialManager t = go.AddComponent<TutorialManager>();
		t.equipTip0 = Tip(go, "EquipTip0", "TAP A TECH SLOT TO CHANGE THE ASSAULT TECH YOU TAKE INTO THE RACE.");
		t.equipTip1 = Tip(go, "EquipTip1", "EACH SLOT CARRIES A DIFFERENT TECH; RESTOCK THEM IN THE SHOP.");
		t.equipTip2 = Tip(go, "EquipTip2", "REPAIR KITS ARE ALWAYS CARRIED.");
		// The array holds the same three objects as the single tip fields.
		t.equipTip = new[] { t.equipTip0, t.equipTip1, t.equipTip2 };
		t.tuneTip = new[] {
			Tip(go, "TuneTip0", "TAP + TO SPEND A TUNING POINT ON A STAT."),
			Tip(go, "TuneTip1", "TAP UPGRADE TO KEEP THE POINTS YOU SPENT."),
		};
		t.garageTip = new[] {
			Tip(go, "GarageTip0", "WELCOME TO THE GARAGE: USE THE ARROWS TO LOOK THROUGH THE CARS."),
			Tip(go, "GarageTip1", "LOCKED CARS SHOW THEIR UNLOCK COST."),
			Tip(go, "GarageTip2", "TUNE YOUR CAR WITH TUNING POINTS (TP)."),
			Tip(go, "GarageTip3", "BUY MORE TP WITH DIAMONDS."),
		};
		t.garageTipInit = Tip(go, "GarageTipInit", "YOU CAN NOW UPGRADE YOUR CARS IN THE GARAGE.");
		t.missionTip = Tip(go, "MissionTip", "COMPLETE MISSIONS TO EARN CP AND DIAMONDS.");
		t.modeTip = Tip(go, "ModeTip", "CHOOSE A RACE MODE.");
		// The start tip is built with empty text.
		t.startTip = Tip(go, "StartTip", "");
		t.startTip2 = Tip(go, "StartTip2", "TAP START TO BEGIN THE RACE.");
		t.startTip3 = Tip(go, "StartTip3", "PICK THE INFINITE RUN.");
		t.multiPlayerTip = Tip(go, "MultiplayerTip", "PLEASE FINISH THE TUTORIAL RACE BEFORE PLAYING MULTIPLAYER.");
		t.shopTip = Tip(go, "ShopTip", "BUY ASSAULT TECHS HERE.");
		t.MISC = new[] { Tip(go, "NoConnectionTip", "UNABLE TO CONNECT TO THE MULTIPLAYER SERVER, PLEASE CHECK YOUR INTERNET CONNECTION.") };
		t.ingameTip = new GameObject[0];
		// One empty array instance is shared by all six fields.
		t.listOfCurrentMission = t.ingameTipList0 = t.ingameTipList1 = t.ingameTipList2 = t.ingameTipList3 = t.ingameTipList4 = new TweenAlpha[0];
		// Each popup fills its message label field through out.
		t.errorMessagePopup = Popup(go, "ErrorPopup", out t.errorMsg);
		t.releasePopup = Popup(go, "ReleasePopup", out t.labelReleaseMSG);
		t.invitePopup = Popup(go, "InvitePopup", out t.invitationMsg);
		t.userNotFoundPopup = Popup(go, "UserNotFoundPopup", out t.userNotfoundLabel);

		// The players in the room, on the loading screen while it matchmakes.
		t.lobbyDisplay = Obj(Named("LoadingScreen"), "LobbyDisplay");
		RoomPlayers players = t.lobbyDisplay.AddComponent<RoomPlayers>();
		// Five nodes. RoomPlayers shows node i only while the room has more than i players.
		players.nodes = new PlayerDisplayNode[5];
		for (int i = 0; i < 5; i++)
		{
			PlayerDisplayNode node = players.nodes[i] = Add<PlayerDisplayNode>(t.lobbyDisplay, "LobbyPlayer" + i);
			node.nameLabel = Label(node.gameObject, "LobbyPlayer" + i + "Name");
			node.kickBtn = Label(node.gameObject, "LobbyPlayer" + i + "Kick", "KICK").gameObject;
			node.gameObject.SetActive(false);
		}
		// Race-scene link: an idle, inactive item manager, so the wiring makes no live one here.
		GameObject items = Obj(go, "RaceItemManager", false);
		items.AddComponent<MapItemManager>().itemPrefabs = new GameObject[0];
		// A component added to an inactive object does not run Awake until the object is
		// activated.
		t.itemManager = items.GetComponent<MapItemManager>();
	}

	/// <summary>
	/// The label text is set at once. The fade and the hidden state wait for the code.
	/// </summary>
	static GameObject Tip(GameObject parent, string name, string text)
	{
		UILabel label = Label(parent, name, text);
		Fade(label.gameObject);
		label.gameObject.SetActive(false);
		return label.gameObject;
	}

	/// <summary>
	/// An inactive widget with a fade and a UIPlayTween, and a message label named name + "Text".
	/// </summary>
	static GameObject Popup(GameObject parent, string name, out UILabel message)
	{
		GameObject go = Obj(parent, name, false);
		go.AddComponent<UIWidget>();
		Fade(go);
		go.AddComponent<UIPlayTween>();
		message = Label(go, name + "Text");
		return go;
	}

	// The confirm dialogues and what their yes buttons call.
	static void BuildDialogues()
	{
		// The container is active, and each dialogue under it starts inactive.
		GameObject go = Obj(root, "Dialogues");
		title.quitDialogue = Dialogue(go, "QuitDialogue", "DO YOU WANT TO QUIT THE GAME?", false, title, "onQuitGame");
		shop.noEnoughCpDialogue = Dialogue(go, "ShopNoCpDialogue", "", false, inapp, "onEnter");
		shop.purchaseConfirmDialogue = Dialogue(go, "ShopConfirmDialogue", "", false, shop, "onPurchaseConfirmed");
		shop.radarPurchaseDialogue = Dialogue(go, "RadarDialogue", "PURCHASE THE ITEM RADAR FOR 35 DIAMONDS?", false, shop, "onPurchaseRadarYesBtn");
		itemGrid.purchaseDialogue = Dialogue(go, "ItemPurchaseDialogue", "CONFIRM THIS PURCHASE?", false, itemGrid, "onPurchaseConfirmed");
		TpExpansionPan tp = Find<TpExpansionPan>();
		// OK-only and without a yes target, so nothing is added to yesDelegates.
		tp.noDiamondDialogue = Dialogue(go, "TpNoDiamondDialogue", "NOT ENOUGH DIAMOND.", true, null, null);
		tp.confirmDialogue = Dialogue(go, "TpDoneDialogue", "TP PURCHASED.", true, null, null);
		// A single dialogue shared by StatsPanel and TuneMenu.
		ConfirmDialogue noCp = Dialogue(go, "GarageNoCpDialogue", "", false, inapp, "onEnter");
		Find<StatsPanel>().noCpPromptPan = noCp;
		Find<TuneMenu>().noEnoughCp = noCp;
		// "GET MORE?" also opens the store's pack list, which says it is disabled.
		On(shop.noEnoughCpDialogue.yesDelegates, inapp.GetComponent<PlayTweenPlayer>(), "onEnter");
		// Appended after InappPurchasePan.onEnter, so yes runs that first and then the
		// PlayTweenPlayer's onEnter.
		On(noCp.yesDelegates, inapp.GetComponent<PlayTweenPlayer>(), "onEnter");
	}

	/// <summary>
	/// Both button groups are built active. okOnly picks BUTTONSET_OK, otherwise BUTTONSET_YESNO,
	/// and passes it to changeButtonSet while the dialogue is still inactive.
	/// </summary>
	static ConfirmDialogue Dialogue(GameObject parent, string name, string message, bool okOnly, MonoBehaviour yesTarget, string yesMethod)
	{
		GameObject go = Obj(parent, name, false);
		ConfirmDialogue d = go.AddComponent<ConfirmDialogue>();
		d.labelMessage = Label(go, name + "Text", message);
		d.yesNoButtons = Obj(go, name + "YesNo");
		Label(d.yesNoButtons, name + "Yes", "YES");
		Label(d.yesNoButtons, name + "No", "NO");
		d.okButton = Obj(go, name + "Ok");
		Label(d.okButton, name + "OkText", "OK");
		d.changeButtonSet(okOnly ? ConfirmDialogue.BUTTONSET_OK : ConfirmDialogue.BUTTONSET_YESNO);
		// Null targets, as for the two TP dialogues, add no yes delegate.
		if (yesTarget != null)
			On(d.yesDelegates, yesTarget, yesMethod);
		return d;
	}

	// ---- small builders ----

	static GameObject Obj(GameObject parent, string name, bool active = true)
	{
		// Obj passes no position, so every object it makes sits at its parent's local origin.
		// Components added after SetActive(false) wait to Awake until activation.
		GameObject go = Child(parent, name);
		go.SetActive(active);
		return go;
	}

	static UISprite Sprite(GameObject parent, string name) { return Add<UISprite>(parent, name); }

	// A disabled fade-in (0 → 1 in 0.3 s) that a UIPlayTween or the code starts.
	static TweenAlpha Fade(GameObject go)
	{
		// Tween sets 0.3 s and disables it; only from is set to 0, and to keeps the TweenAlpha
		// default.
		TweenAlpha fade = Tween<TweenAlpha>(go, 0.3f);
		fade.from = 0f;
		return fade;
	}

	// A panel that fades in through the UIPlayTween on it (and a PlayTweenPlayer when asked).
	static GameObject Panel(GameObject parent, string name, bool active, bool player = false)
	{
		// No tweenTarget is set, so NGUI's UIPlayTween plays the tweens on its own object, here
		// the fade.
		GameObject go = Obj(parent, name, active);
		go.AddComponent<UIPanel>();
		Fade(go);
		go.AddComponent<UIPlayTween>();
		if (player)
			go.AddComponent<PlayTweenPlayer>();
		return go;
	}

	// A clipped scroll view (UIPanel with a size + UIScrollView) for a grid of rows, and its scroll bar beside the
	// grid (a grid's children are its rows).
	static GameObject Scroll(GameObject parent, string name, out UIScrollBar bar)
	{
		// Clip size is 900 by 500 for every scroll.
		GameObject go = Obj(parent, name);
		UIPanel clip = go.AddComponent<UIPanel>();
		clip.width = 900f;
		clip.height = 500f;
		go.AddComponent<UIScrollView>();
		// The bar is a child of the scroll panel and a sibling of the grid added next.
		bar = Add<UIScrollBar>(go, name + "Bar");
		return go;
	}

	static UIGrid Grid(GameObject go, float cellHeight)
	{
		UIGrid grid = go.AddComponent<UIGrid>();
		grid.cellHeight = cellHeight;
		return grid;
	}

	// Button captions, named "Btn" + the caption's words ("SINGLE PLAYER" → BtnSinglePlayer; arrows and +/- by name).
	static void Buttons(GameObject parent, params string[] captions)
	{
		// "DAILY / CAREER" gives D plus "aily", then the space and slash start a new word, giving
		// C plus "areer": BtnDailyCareer. "<" gives "Left", and its loop adds nothing.
		foreach (string caption in captions) {
			string name = caption == "<" ? "Left" : caption == ">" ? "Right" : caption == "+" ? "Plus" : caption == "-" ? "Minus" : "";
			bool wordStart = true;
			foreach (char ch in caption) {
				if (char.IsLetterOrDigit(ch))
					name += wordStart ? char.ToUpperInvariant(ch) : char.ToLowerInvariant(ch);
				// Only the character right after a space or slash starts a word. A comma keeps
				// "10,000" one word, and the comma itself is dropped.
				wordStart = ch == ' ' || ch == '/';
			}
			Label(parent, "Btn" + name, caption);
		}
	}

	// Sets a field by name (the four per-stat fields of TuneMenu).
	static void Link(object owner, string field, object value) { owner.GetType().GetField(field).SetValue(owner, value); }

	/// <summary>
	/// Returns the first T in EngineHost.SceneObjects' order, or null. Every caller here uses the
	/// result straight away.
	/// </summary>
	static T Find<T>() where T : Component
	{
		foreach (GameObject g in EngineHost.SceneObjects()) {
			T c = g.GetComponent<T>();
			if (c != null)
				return c;
		}
		return null;
	}

	/// <summary>
	/// Returns the first exact name match, or null. Names that repeat across panels, such as
	/// BtnBack, would resolve to whichever comes first.
	/// </summary>
	static GameObject Named(string name)
	{
		foreach (GameObject g in EngineHost.SceneObjects())
			if (g.name == name)
				return g;
		return null;
	}
}

// The scene's lobby display: one PlayerDisplayNode per player in the room (name, ready state, the master's kick buttons).
public class RoomPlayers : MonoBehaviour
{
	/// <summary>
	/// Filled by BuildTutorial with five nodes.
	/// </summary>
	public PlayerDisplayNode[] nodes;

	/// <summary>
	/// Runs every frame. Outside a room the player list is empty, so every node is hidden. Node i
	/// is shown only for i below the player count, and players past the last node are not shown.
	/// </summary>
	void Update()
	{
		PhotonPlayer[] players = PhotonNetwork.inRoom ? PhotonNetwork.playerList : new PhotonPlayer[0];
		for (int i = 0; i < nodes.Length; i++) {
			nodes[i].gameObject.SetActive(i < players.Length);
			if (i < players.Length) {
				// The player is set before updateNode, so each node refreshes from the current
				// list.
				nodes[i].player = players[i];
				nodes[i].updateNode();
			}
		}
	}
}
