using System;
using System.Collections.Generic;
using System.Linq;
using Opening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The three scenes as root lists: what a saved scene would hold at the top. Everything the roots'
/// serialized fields point at is made by the stand-in's filling.
/// </summary>
static class Scenes
{
	static SceneRoot R(string name, params Type[] components) { return new SceneRoot { name = name, components = components }; }

	static SceneRoot With(this SceneRoot r, params SceneRoot[] children) { r.children.AddRange(children); return r; }

	static SceneRoot Count(this SceneRoot r, string field, int n) { r.counts[field] = n; return r; }

	static SceneRoot Off(this SceneRoot r) { r.active = false; return r; }

	static SceneRoot Tag(this SceneRoot r, string tag) { r.tag = tag; return r; }

	/// <summary>A field's value ("Type.field"): for a reference, the path of the object below this one ("" is this one).</summary>
	static SceneRoot Set(this SceneRoot r, string field, object value) { r.values[field] = value; return r; }

	static SceneRoot At(this SceneRoot r, float x, float y) { r.values["RectTransform.anchored"] = new Vector2(x, y); return r; }

	/// <summary>The bottom bar's tabs, named as BottomUI.OnChange takes them.</summary>
	static readonly string[] tabs = { "Interior", "ToyDetailView", "Snack", "Goods", "Info" };

	/// <summary>What a saved scene's buttons call (their persistent listeners), added once the scene is built.</summary>
	static void Bind(Scene scene, LoadSceneMode mode)
	{
		if (scene.name != "Game") return;
		BottomUI bottom = UnityEngine.Object.FindObjectOfType<BottomUI>();
		foreach (string tab in tabs) bottom.transform.Find(tab + "Button").GetComponent<Button>().onClick.AddListener(() => bottom.OnChange(tab));
		On(UI.inst, "mapButton", UI.inst.OnMap);
		On(UI.inst, "moveCampButton", UI.inst.OnMoveCamp);
		foreach (AreaPoint p in AreaUI.inst.GetComponentsInChildren<AreaPoint>(true)) p.GetComponent<Button>().onClick.AddListener(p.OnClick);
		On(AreaUI.inst, "detailView/yesButton", AreaUI.inst.GetComponentInChildren<BuyCampDetailView>(true).OnYesButton);
		On(FuelUI.inst, "detailView/adButton", FuelUI.inst.GetComponentInChildren<FuelDetailView>(true).OnAd);
		MiniGameUI mini = MiniGameUI.inst;
		On(mini, "_startButton", mini.LoadGame);
		On(mini, "_esc", mini.OnEscape);
		On(mini, "catnipButton", mini.OnCatnip);
		SameCat sameCat = mini.GetComponentInChildren<SameCat>(true);
		On(sameCat, "left", sameCat.OnCheckLeft);
		On(sameCat, "right", sameCat.OnCheckRight);
		SameBox sameBox = mini.GetComponentInChildren<SameBox>(true);
		for (int i = 0; i < 4; i++) { int box = i; On(sameBox, "boxesTr/box" + i, () => sameBox.OnClickBox(box)); }
		Catnip catnip = mini.GetComponentInChildren<Catnip>(true);
		UnityEngine.Events.UnityAction[] tools = { catnip.OnToggleFlowerPot, catnip.OnToggleSeed, catnip.OnToggleWater, catnip.OnToggleFertilizer };
		for (int i = 0; i < tools.Length; i++) On(catnip, "MenuButtons/" + catnipTools[i], tools[i]);
	}

	/// <summary>The mini-game panel, parked off screen: the start, escape and catnip buttons, the countdown texts
	/// (animated), and the four games MiniGames holds in MiniGameKind order.</summary>
	static SceneRoot MiniGamePanel()
	{
		Type image = typeof(Image), group = typeof(CanvasGroup);
		SceneRoot[] Images(string name, int n, params Type[] more) { return Enumerable.Range(0, n).Select(i => R(name + i, new[] { image }.Concat(more).ToArray())).ToArray(); }
		SceneRoot SameCatSide(string name) { return R(name, typeof(Button)).With(R("icons").With(Images("icon", 3, group))); }
		return R("MiniGameUI", typeof(MiniGameUI), typeof(MiniGames)).Set("MiniGameUI._miniGames", "").Set("MiniGameUI.catnip", "Catnip")
			.Set("MiniGames.miniGames", new[] { "SameCat", "SameBox", "Puzzle2048", "Catnip" }).With(
			R("_startButton", typeof(Button)), R("_esc", typeof(Button)), R("catnipButton", group, typeof(Button)),
			R("_timer", typeof(Text), typeof(Animator)), R("_ready", typeof(Text), typeof(Animator)),
			R("SameCat", typeof(SameCat)).Set("SameCat.button", new[] { "left", "right" }).With(R("catsRoot").With(Images("cat", 10)),
				R("clearCatsRoot").With(Images("cat", 3)), R("endingCatsRoot").With(Images("cat", 3)), SameCatSide("left"), SameCatSide("right")),
			// two pairs of boxes
			R("SameBox", typeof(SameBox)).Count("SameBox.boxSprite", 2).Count("SameBox.boxBackSprite", 2).With(
				R("boxesTr").With(Images("box", 4, typeof(Button))), R("backTr").With(Images("back", 4)),
				R("catsTr").With(Images("cat", 4, group)), R("originTr").With(Images("origin", 4))),
			// a sprite and a colour for each value up to 1024
			R("Puzzle2048", typeof(Puzzle2048)).Count("Puzzle2048.catSprite", 11).Count("Puzzle2048.bgColor", 11),
			R("Catnip", typeof(Catnip)).Count("Catnip.catnipPointPositions", Catnip.POINT_COUNT).With(R("MenuButtons").With(
				catnipTools.Select(k => R(k, image, typeof(Button)).With(R("price", typeof(Text)))).ToArray())));
	}

	/// <summary>The catnip garden's tool buttons, in CatnipProductKind order.</summary>
	static readonly string[] catnipTools = { "FlowerPot", "Seed", "Water", "Fertilizer" };

	static void On(Component root, string path, UnityEngine.Events.UnityAction call) { root.transform.Find(path).GetComponent<Button>().onClick.AddListener(call); }

	public static void Register()
	{
		UnityEngine.SceneManagement.SceneManager.sceneLoaded += Bind;
		UnityEngine.SceneManagement.SceneManager.AddScene("Loading",
			R("LoadingManager", typeof(LoadingManager), typeof(StringTableManager)),
			R("Canvas", typeof(Canvas), typeof(CanvasScaler)).Tag("MainCanvas"),
			R("InAppPurchaser", typeof(InAppPurchaser)),
			R("CheatDetectProcessor", typeof(CheatDetectProcessor)),
			R("ScreenCapturer", typeof(ScreenCapturer)),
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
		UnityEngine.SceneManagement.SceneManager.AddScene("Game",
			R("GameManager", typeof(GameManager), typeof(QuestManager), typeof(CatScheduleManager)),
			// one cat button per camp point (the camps in Prefabs hold 8)
			R("EditCampPointUI", typeof(EditCampPointUI)).With(R("catButtonRoot").With(Enumerable.Range(0, 8).Select(i => R("cat" + i, typeof(Image), typeof(Button))).ToArray())),
			R("Canvas", typeof(Canvas), typeof(CanvasScaler), typeof(ResponseHandler)).Tag("MainCanvas").With(
				R("UI", typeof(UI)).With(R("moveCampButton", typeof(Button))),
				R("ResearchResult", typeof(ResearchResult)), // under UI's parent, where UI.DisableAll looks for it
				R("ResourceViewer", typeof(ResourceViewer)).Count("ResourceViewer.moneyLabels", 4).With(R("broomRoot", group)),
				R("StatusBar", typeof(StatusBar)),
				R("QuestUI", typeof(QuestUI)),
				R("QuestDetailView", typeof(QuestDetailView)),
				// The map: its first child is the background it blocks while flying; points are named by area key, apart enough for a path.
				R("AreaUI", typeof(AreaUI)).With(R("background", group), R("areaPointRoot").With(
					R("BaseCamp", typeof(Image), typeof(Button), typeof(AreaPoint)), R("Area_Manekineko", typeof(Image), typeof(Button), typeof(AreaPoint)).At(400, 0),
					R("BaseCamp2", typeof(Image), typeof(Button), typeof(AreaPoint)).At(-400, 0))).Count("AreaPoint.campSprites", 2).Count("AreaPoint.ribonSprites", 2),
				R("FuelUI", typeof(FuelUI)).Count("FuelUI.sprites", 2).With(R("layout").With(Enumerable.Range(0, 10).Select(i => R("fuel" + i, typeof(Image))).ToArray()))),
			R("AreaManager", typeof(AreaManager)).With(R("_itemRoot").With(R(ItemNames.IncenseBurner))),
			R("Panels", typeof(Canvas), typeof(CanvasScaler)).With(
				R("BottomUI", typeof(BottomUI)).With(tabs.Select(t => R(t + "Button", typeof(Button))).ToArray()),
				R("InteriorUI", typeof(InteriorUI)),
				R("GoodsInventory", typeof(GoodsInventory)),
				R("ShopUI", typeof(ShopUI)),
				R("EventUI", typeof(EventUI)),
				R("MasteryDeveloperUI", typeof(MasteryDeveloperUI)),
				R("RewardPopup", typeof(RewardPopup)),
				R("BuffState", typeof(BuffState)).With(R("bossBuffElement", typeof(BossBuffElement), typeof(LayoutElement))),
				MiniGamePanel(),
				R("LevelupPopup", typeof(LevelupPopup)),
				// Guides have up to two pages: a dot and a frame (picture and text) for each.
				R("GuidePopup", typeof(GuidePopup), typeof(SnapScroller)).With(R("indexer").With(R("dot0", typeof(Image)), R("dot1", typeof(Image))),
					R("group").With(Enumerable.Range(0, 2).Select(i => R("frame" + i).With(R("Image", typeof(Image)), R("Explain", typeof(Text)))).ToArray())),
				R("MeowAlert", typeof(MeowAlert)),
				R("Toast", typeof(Toast)),
				R("DamageViewer", typeof(DamageViewer))),
			R("CampParticlePlayer", typeof(CampParticlePlayer)),
			R("Main Camera", typeof(Camera), typeof(MeowCamera), typeof(GameInputSystem)).Tag("MainCamera"),
			R("EventSystem", typeof(EventSystem), typeof(EventSystemInitSetter)));
	}
}
