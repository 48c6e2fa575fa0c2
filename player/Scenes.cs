using System;
using System.Collections.Generic;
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

	public static void Register()
	{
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

		// EditCampPointUI wakes before AreaManager; the panels that fill lists and hide themselves start active.
		UnityEngine.SceneManagement.SceneManager.AddScene("Game",
			R("GameManager", typeof(GameManager), typeof(QuestManager), typeof(CatScheduleManager)),
			R("Canvas", typeof(Canvas), typeof(CanvasScaler)).Tag("MainCanvas").With(
				R("EditCampPointUI", typeof(EditCampPointUI)),
				R("UI", typeof(UI)),
				R("ResourceViewer", typeof(ResourceViewer)).Count("ResourceViewer.moneyLabels", 4).With(R("broomRoot", group)),
				R("StatusBar", typeof(StatusBar)),
				R("BottomUI", typeof(BottomUI)),
				R("QuestUI", typeof(QuestUI)),
				R("QuestDetailView", typeof(QuestDetailView)),
				R("AreaUI", typeof(AreaUI)),
				R("FuelUI", typeof(FuelUI)),
				R("InteriorUI", typeof(InteriorUI)),
				R("GoodsInventory", typeof(GoodsInventory)),
				R("ShopUI", typeof(ShopUI)),
				R("EventUI", typeof(EventUI)),
				R("MasteryDeveloperUI", typeof(MasteryDeveloperUI)),
				R("RewardPopup", typeof(RewardPopup)),
				R("BuffState", typeof(BuffState)),
				R("MiniGameUI", typeof(MiniGameUI)),
				R("ResearchResult", typeof(ResearchResult)),
				R("LevelupPopup", typeof(LevelupPopup)),
				R("GuidePopup", typeof(GuidePopup)),
				R("MeowAlert", typeof(MeowAlert)),
				R("Toast", typeof(Toast)),
				R("DamageViewer", typeof(DamageViewer))),
			R("AreaManager", typeof(AreaManager)),
			R("CampParticlePlayer", typeof(CampParticlePlayer)),
			R("Main Camera", typeof(Camera), typeof(MeowCamera), typeof(GameInputSystem)).Tag("MainCamera"),
			R("EventSystem", typeof(EventSystem), typeof(EventSystemInitSetter)));
	}
}
