using System;
using System.Collections.Generic;
using System.Linq;
using CodeStage.AntiCheat.Detectors;
using Opening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The three scenes as root lists: what a saved scene would hold at the top. Everything the roots'
/// serialized fields point at is made by the stand-in's filling.
/// </summary>
static partial class Scenes
{
	static SceneRoot R(string name, params Type[] components) { return new SceneRoot { name = name, components = components }; }

	static SceneRoot With(this SceneRoot r, params SceneRoot[] children) { r.children.AddRange(children); return r; }

	static SceneRoot Count(this SceneRoot r, string field, int n) { r.counts[field] = n; return r; }

	static SceneRoot Off(this SceneRoot r) { r.active = false; return r; }

	static SceneRoot Tag(this SceneRoot r, string tag) { r.tag = tag; return r; }

	/// <summary>A field's value ("Type.field"): for a reference, the path of the object below this one ("" is this one)
	/// or from the scene's top ("/Root/child").</summary>
	static SceneRoot Set(this SceneRoot r, string field, object value) { r.values[field] = value; return r; }

	static SceneRoot At(this SceneRoot r, float x, float y) { r.values["RectTransform.anchored"] = new Vector2(x, y); return r; }

	/// <summary>The bottom bar's tabs, named as BottomUI.OnChange takes them.</summary>
	static readonly string[] tabs = { "Interior", "ToyDetailView", "Snack", "Goods", "Info" };

	const string bottomBar = "/Canvas/Panels/BottomUI";

	/// <summary>What a saved scene's buttons call (their persistent listeners), added once the scene is built.</summary>
	static void Bind(Scene scene, LoadSceneMode mode)
	{
		if (scene.name != "Game") return;
		BottomUI bottom = UnityEngine.Object.FindObjectOfType<BottomUI>();
		BindShop();
		BindProgress();
		BindSystem();
		foreach (string tab in tabs) bottom.transform.Find(tab + "Button").GetComponent<Button>().onClick.AddListener(() => bottom.OnChange(tab));
		BindCamp(bottom);
		On(UI.inst, "mapButton", UI.inst.OnMap);
		On(StatusBar.inst, "cancelButton", StatusBar.inst.OnCancelResearch);
		On(ResearchResult.inst, "closeButton", ResearchResult.inst.OnClose);
		On(LevelupPopup.inst, "okButton", LevelupPopup.inst.OnClick);
		On(UI.inst, "moveCampButton", UI.inst.OnMoveCamp);
		foreach (AreaPoint p in AreaUI.inst.GetComponentsInChildren<AreaPoint>(true)) p.GetComponent<Button>().onClick.AddListener(p.OnClick);
		On(AreaUI.inst, "detailView/yesButton", AreaUI.inst.GetComponentInChildren<BuyCampDetailView>(true).OnYesButton);
		On(FuelUI.inst, "detailView/adButton", FuelUI.inst.GetComponentInChildren<FuelDetailView>(true).OnAd);
		BindMiniGames();
		BindDebug();
	}

	static readonly string[] bossAreas = { "Area_Matryoshka", "Area_Ninja", "Area_Mole", "Area_CatRobot", "Area_Singer", "Area_Tiger", "Area_ThreeCat",
		"Area_Spihinx", "Area_Train", "Area_Opera", "Area_Dancer", "Area_Slime", "Area_CatRobot2", "Area_Bartender", "Area_Exorcist", "Area_Whisper",
		"Area_ThiefCat", "Area_SnowTiger", "Area_BitCoin", "Area_Unknown" };

	/// <summary>The camp panels' buttons (interiors, toys, snacks, goods, totems, edit mode).</summary>
	static void BindCamp(BottomUI bottom)
	{
		InteriorDetailViewer interior = bottom.transform.root.GetComponentInChildren<InteriorDetailViewer>(true);
		On(interior, "yesButton", interior.OnYesButton);
		// the button that leaves the placing of a furniture bought
		On(UI.inst, "escInteriorButton", interior.GetComponentInParent<InteriorUI>().OnCloseBought);
		On(ToyUI.inst, "upgrade", ToyUI.inst.OnTryUpgrade);
		On(ToyUI.inst, "changeButton", ToyUI.inst.OnToyChangeUI);
		On(MeowAlert.inst, "okButton", MeowAlert.inst.OnOkButton);
		SnackInventory snacks = bottom.GetComponentInChildren<SnackInventory>(true);
		SnackDetailView snack = snacks.GetComponentInChildren<SnackDetailView>(true);
		On(snack, "okButton", snack.OnOK);
		GoodsInventory goods = GoodsInventory.inst;
		GoodsDetailView detail = goods.GetComponentInChildren<GoodsDetailView>(true);
		On(detail, "yesButton", detail.OnYesButton);
		On(detail, "noButton", detail.OnNoButton);
		TotemDetailView totem = goods.GetComponentInChildren<TotemDetailView>(true);
		On(totem, "yesButton", totem.OnYesButton);
		On(totem, "noButton", totem.OnNoButton);
		foreach (Toggle t in goods.GetComponentsInChildren<Toggle>(true)) t.onValueChanged.AddListener(on => goods.OnChange(t));
		foreach (Button b in EditCampPointUI.inst.catButtons) b.onClick.AddListener(() => EditCampPointUI.inst.OnRemoveCatPoint(b));
	}

	/// <summary>A goods or totem detail view: its yes and no buttons carry the labels it writes.</summary>
	static SceneRoot DetailView(string name, Type type) { return R(name, type).With(R("noButton", typeof(Button)).With(R("label", typeof(Text))), R("yesButton", typeof(Button)).With(R("label", typeof(Text)))); }

	static void Click(Component c, UnityEngine.Events.UnityAction call) { (c.GetComponent<Button>() ?? c.gameObject.AddComponent<Button>()).onClick.AddListener(call); }

	static void On(Component root, string path, UnityEngine.Events.UnityAction call) { root.transform.Find(path).GetComponent<Button>().onClick.AddListener(call); }

	public static void Register()
	{
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += Bind;
		// The project's script execution order: SpriteChanger wakes first (its owners use its renderer in their Awake), UI
		// (the camp that AreaManager loads reads UI.inst), and the catnip garden, which sets out its pots before MiniGames
		// switches the games off (the mini-game panel's highlight reads them).
		EngineHost.earlyScripts.Add(typeof(SpriteChanger));
		EngineHost.earlyScripts.Add(typeof(UI));
		EngineHost.earlyScripts.Add(typeof(Catnip));
		UnityEngine.SceneManagement.SceneManager.AddScene("Loading",
			R("LoadingManager", typeof(LoadingManager), typeof(StringTableManager)),
			R("Canvas", typeof(Canvas), typeof(CanvasScaler)).Tag("MainCanvas"),
			R("InAppPurchaser", typeof(InAppPurchaser)),
			// the anti-cheat detectors beside their receiver, which keeps them through the later scenes
			R("CheatDetectProcessor", typeof(CheatDetectProcessor), typeof(SpeedHackDetector), typeof(TimeCheatingDetector))
				.Set("SpeedHackDetector.detectionEvent", "CheatDetectProcessor.OnCheatDetected(0)").Set("TimeCheatingDetector.detectionEvent", "CheatDetectProcessor.OnCheatDetected(1)"),
			R("TapjoyUnityInit", typeof(TapjoyUnity.Internal.TapjoyUnityInit)),
			R("EventSystem", typeof(EventSystem), typeof(EventSystemInitSetter)));

		Type group = typeof(CanvasGroup);
		// The four parts of the intro start hidden: the manager shows each in turn.
		UnityEngine.SceneManagement.SceneManager.AddScene("Opening",
			R("Canvas", typeof(Canvas), typeof(CanvasScaler)).Tag("MainCanvas").With(
				R("OpeningManager", typeof(OpeningManager)),
				R("scene01", typeof(OpeningScene01), group).Off().With(
					R("characterImgRoot").With(R("hwan", typeof(Image)), R("ma", typeof(Image)), R("ma2", typeof(Image))),
					R("legendaryCatGroup", group, typeof(Animator))),
				R("scene02", typeof(OpeningScene02), group).Off(),
				R("mainIllust", typeof(MainIllust), group).Off().With(R("startEventPanel", typeof(Image)).Off()),
				R("kingScene", typeof(OpeningScene_King), group).Off()),
			R("EventSystem", typeof(EventSystem), typeof(EventSystemInitSetter)));

		// EditCampPointUI and UI wake before AreaManager, AreaManager (the camp) before the panels; the panels that fill lists and hide themselves start active.
		// One canvas holds every layer that the back key closes (GameInputSystem.canvas), the panels last.
		UnityEngine.SceneManagement.SceneManager.AddScene("Game",
			R("GameManager", typeof(GameManager), typeof(QuestManager), typeof(CatScheduleManager)),
			// one cat button per camp point (the camps in Prefabs hold 8), a spot's size, placed over the spots in the camera's world:
			// a canvas drawn by the main camera
			R("EditCampPointUI", typeof(Canvas), typeof(CanvasScaler), typeof(EditCampPointUI)).Set("Canvas.m_RenderMode", RenderMode.ScreenSpaceCamera)
				.Set("Canvas.m_Camera", "/Main Camera").Set("EditCampPointUI.catButtonRoot", "campButtons/catButtonRoot")
				.With(R("campButtons").With(R("catButtonRoot").With(Enumerable.Range(0, 8).Select(i => R("cat" + i, typeof(Image), typeof(Button))
					.Set("RectTransform.<sizeDelta>k__BackingField", Vector2.one)).ToArray()))),
			// The boss's cool time shows in its layout. The boss grounds (topography): the mole's nine holes; the opera's drop curtain and three stages, each with a
			// left and a right curtain of eight frames.
			R("AreaManager", typeof(AreaManager)).With(R("_itemRoot").With(R(ItemNames.IncenseBurner)), R("cooltimeLayout", typeof(RectTransform)).With(R("cooltimeText", typeof(Text))),
				R("_bossRegenPoint", typeof(CatRegenPoint)).With(R("movePointRoot").With(R("point"))),
				R("topography0").With(Enumerable.Range(0, 9).Select(i => R("hole" + i, typeof(BossMap), typeof(SpriteRenderer))).ToArray()),
				R("topography1").With(new[] { R("Curtain") }.Concat(Enumerable.Range(0, 3).Select(i => R("stage" + i, typeof(BossMap)).With(
					new[] { "left", "right" }.Select(c => R(c, typeof(SpriteChanger), typeof(SpriteRenderer))
					.Set("SpriteChanger.sprites", Enumerable.Range(0, 8).Select(f => "curtain_" + f).ToArray())).ToArray()))).ToArray()))
				.Count("AreaManager.topography", 2).Set("AreaManager.cooltimeText", "cooltimeLayout/cooltimeText"),
			R("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(ResponseHandler)).Tag("MainCanvas").With(
				// The groups that the UI's states hide (HidableUI): the UI's own, the top bar, the bottom bar (its root too), the support
				// box on the left, the notice icons on the right, the level bar, the quests and the buffs' layout.
				R("UI", typeof(UI), typeof(HidableUI), group).With(R("moveCampButton", typeof(Button)), R("letterBoxButton", typeof(Button)), R("shopButton", typeof(Button)),
					R("couponButton", typeof(Button)), R("menuButton", typeof(Button), group), R("escInteriorButton", typeof(Button), group),
					// the loading popup, saved hidden: shown while a request waits for the server
					R("mapButton", typeof(CustomButton)), R("loadingPopup", typeof(LoadingPopup)).Off()).Set("UI.loadingPopup", "loadingPopup")
					.Set("HidableUI.uiRoot", "").Set("HidableUI.menuButton", "menuButton").Set("HidableUI.topUI", "/Canvas/ResourceViewer")
					.Set("HidableUI.bottomRoot", bottomBar).Set("HidableUI.bottomUI", bottomBar).Set("HidableUI.leftUI", "/Canvas/SupportBox")
					.Set("HidableUI.rightUI", "/Canvas/NoticeIcon").Set("HidableUI.levelbar", "/Canvas/LevelViewer").Set("HidableUI.questUI", "/Canvas/QuestUI")
					.Set("HidableUI.snackState", "/Canvas/Panels/BuffState/layout"),
				// ResearchResult and MenuUI sit under UI's parent, where UI.DisableAll looks for them
				R("ResearchResult", typeof(ResearchResult)).With(R("closeButton", typeof(Button))), MenuPanel().WithSystem(), PhotoMode(),
				R("ResourceViewer", typeof(ResourceViewer), group).Count("ResourceViewer.moneyLabels", 4).With(R("broomRoot", group), EventMoney())
					.Set("ResourceViewer.eventKind", "eventRoot/eventKind").Set("ResourceViewer.eventValue", "eventRoot/eventValue"),
				NoticeIcons(), R("AdBanner", typeof(AdBanner)),
				// The research status: the grade picture (a frame a grade) and the cancel button.
				R("StatusBar", typeof(StatusBar)).With(R("gradeImage", typeof(SpriteChanger), typeof(Image)).Set("SpriteChanger.sprites", Enum.GetNames(typeof(CatGrade))), R("cancelButton", typeof(Button))),
				// The research taps: the default area (0, over the whole screen) and the numbered ones (area normal cats use 1, the slime boss up to 16);
				// the active snacks' icons in SnackKind order. The areas are the tool's only children, so that each one's sibling
				// index, its id, is its number once Inactive has moved them last; the background and the item tools sit in area 0.
				R("ResearchTool", typeof(ResearchTool)).Set("ResearchTool._rectTransform", "").Set("ResearchTool.backgound", "touchArea0/backgound")
					.Set("ResearchTool.itemTools", "touchArea0/itemTools").With(Enumerable.Range(0, 17).Select(i =>
					R("touchArea" + i, typeof(Image), typeof(ResearchTouchArea)).Set("ResearchTouchArea._image", "").Set("ResearchTouchArea._rectTransform", "")
					.Set("RectTransform.<sizeDelta>k__BackingField", i > 0 ? new Vector2(100f, 100f) : new Vector2(Screen.width, Screen.height))
					.With(i > 0 ? new SceneRoot[0] : new[] { R("backgound"),
					R("itemTools", typeof(ResearchItemTool)).With(R("snackRoot").With(Enumerable.Range(0, (int)SnackKind.Snack_Catnip).Select(j => R("snack" + j, typeof(SpriteRenderer))).ToArray())) })).ToArray()),
				R("LevelViewer", typeof(LevelViewer), group),
				// The support box: its present (shown when a box is due) and its look by the SupportBonus mastery (3 stages).
				R("SupportBox", typeof(SupportBox), group).With(R("presentButton", typeof(Button)).Set("Button.m_OnClick", "SupportBox.OnClick"),
					R("changer", typeof(SpriteChanger), typeof(Image)).Set("SpriteChanger.sprites", new[] { "box0", "box1", "box2" })),
				// the tutorial's fingers point at the bottom bar's interior button, the map button and the first boss area's point
				R("QuestUI", typeof(QuestUI), group).Set("QuestUI.interiorButton", bottomBar + "/InteriorButton").Set("QuestUI.mapButton", "/Canvas/UI/mapButton")
					.Set("QuestUI.bossArea1", "/Canvas/AreaUI/areaPointRoot/Area_Manekineko"),
				QuestDetailPanel(),
				// The map: its first child is the background it blocks while flying; points are named by area key, apart enough for a path.
				R("AreaUI", typeof(AreaUI)).With(R("background", group), R("areaPointRoot").With(
					R("BaseCamp", typeof(Image), typeof(Button), typeof(AreaPoint)), R("Area_Manekineko", typeof(Image), typeof(CustomButton), typeof(AreaPoint)).At(400, 0),
					R("BaseCamp2", typeof(Image), typeof(Button), typeof(AreaPoint)).At(-400, 0),
					R("SameCat", typeof(Image), typeof(Button), typeof(AreaPoint)).At(0, 400), R("SameBox", typeof(Image), typeof(Button), typeof(AreaPoint)).At(0, -400),
					R("Puzzle2048", typeof(Image), typeof(Button), typeof(AreaPoint)).At(400, 400), R("Palace", typeof(Image), typeof(Button), typeof(AreaPoint)).At(-400, 400))
					// the other boss areas, round the first camp as far as the first boss
					.With(bossAreas.Select((a, i) => R(a, typeof(Image), typeof(Button), typeof(AreaPoint))
						.At(400 * Mathf.Cos((i + 0.5f) * Mathf.PI / 10), 400 * Mathf.Sin((i + 0.5f) * Mathf.PI / 10))).ToArray()),
					R("detailView", typeof(BuyCampDetailView)).With(new[] { "basecampImage", "basecampSlotImage", "titleImage" }.Select(n => R(n, typeof(Image), typeof(SpriteChanger))).ToArray()))
					.Count("AreaPoint.campSprites", 2).Count("AreaPoint.ribonSprites", 2),
				R("FuelUI", typeof(FuelUI)).Count("FuelUI.sprites", 2).With(R("layout").With(Enumerable.Range(0, 10).Select(i => R("fuel" + i, typeof(Image))).ToArray())),
				R("Panels", typeof(Canvas), typeof(CanvasScaler)).With(
					// the locks of the bottom bar's buttons: the toy button's ToyViewer and the panels opened by the others
					R("BottomUI", typeof(BottomUI), group).With(tabs.Select(t => t == "ToyDetailView" ? R(t + "Button", typeof(CustomButton), typeof(ToyViewer)).Set("ToyViewer.toyButton", "")
						: R(t + "Button", typeof(CustomButton))).ToArray()).With(R("snackInventory", typeof(SnackInventory)).Set("SnackInventory.snackButton", bottomBar + "/SnackButton")),
					R("InteriorUI", typeof(InteriorUI)).Set("InteriorUI.interiorButton", bottomBar + "/InteriorButton"),
					R("ToyUI", typeof(ToyUI)).With(R("changeButton", typeof(Button))),
					// the two tabs (NonConsumable, Consumable by their order) and a totem slot a step of ItemDatabase.slotCost
					R("GoodsInventory", typeof(GoodsInventory)).Set("GoodsInventory.goodsButton", bottomBar + "/GoodsButton").With(R("scroll", typeof(ScrollRect)), R("toggleGroup", typeof(ToggleGroup)).With(R("NonConsumable", typeof(Toggle)), R("Consumable", typeof(Toggle))),
						R("slotViewer", typeof(SlotViewer)).With(Enumerable.Range(0, 7).Select(i => R("slot" + i, typeof(SlotElement), typeof(Button))
							.Set("SlotElement.price", "lockRoot/price").Set("Button.m_OnClick", "SlotElement.OnClick").With(R("lockRoot").With(R("price", typeof(Text))))).ToArray()),
						DetailView("goodsDetailView", typeof(GoodsDetailView)), DetailView("totemDetailView", typeof(TotemDetailView))),
					ShopPanel(), EventPanel(), LetterPanel(), CouponPanel(),
					MasteryPanel(),
					InfoPanel(),
					HelpPanel(),
					R("RewardPopup", typeof(RewardPopup)).With(R("defaultButtonLayout").With(R("okButton", typeof(Button)).Set("Button.m_OnClick", "RewardPopup.OnOk")),
						R("adButtonLayout").With(R("adButton", typeof(Button)).Set("Button.m_OnClick", "RewardPopup.OnAd"), R("okButton", typeof(Button)).Set("Button.m_OnClick", "RewardPopup.OnOk"))),
					R("BuffState", typeof(BuffState)).With(R("bossBuffElement", typeof(BossBuffElement), typeof(LayoutElement)), R("layout", group)),
					GachaPanel(),
					R("LevelupPopup", typeof(LevelupPopup)).With(R("okButton", typeof(Button))),
					// Guides have up to two pages: a dot and a frame (picture and text) for each.
					R("GuidePopup", typeof(GuidePopup), typeof(SnapScroller)).Set("SnapScroller.content", "group").With(R("leftArrow", typeof(Image), typeof(Button)),
						R("rightArrow", typeof(Image), typeof(Button)), R("closeButton", typeof(Button)), R("indexer").With(R("dot0", typeof(Image)), R("dot1", typeof(Image))),
						R("group").With(Enumerable.Range(0, 2).Select(i => R("frame" + i).With(R("Image", typeof(Image)), R("Explain", typeof(Text)))).ToArray())),
					R("MeowAlert", typeof(MeowAlert)),
					R("Toast", typeof(Toast)),
					R("DamageViewer", typeof(DamageViewer)))),
			// Puzzle2048 reads its drags in the camera's world: the mini games sit on a canvas drawn by the main camera.
			R("MiniGameCanvas", typeof(Canvas), typeof(CanvasScaler)).Set("Canvas.m_RenderMode", RenderMode.ScreenSpaceCamera).With(MiniGamePanel()),
			R("CampParticlePlayer", typeof(CampParticlePlayer)),
			// the auto-research icon where base camp cats come in: frame 0 would fail, 1 would succeed
			R("AutoResearchState", typeof(AutoResearchState)).With(R("changer", typeof(SpriteChanger), typeof(SpriteRenderer)).Set("SpriteChanger.sprites", new[] { "autoFail", "autoSuccess" })),
			R("Main Camera", typeof(Camera), typeof(MeowCamera), typeof(GameInputSystem)).Tag("MainCamera").Set("GameInputSystem.canvas", "/Canvas"),
			DebugTools(), Capturer(),
			R("EventSystem", typeof(EventSystem), typeof(EventSystemInitSetter)));
	}
}
