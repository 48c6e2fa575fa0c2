using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Game scene's progression panels (the quest detail, the info window with its status, book,
/// achievement and mastery tabs, the mastery upgrade screen, the menu and its help list) and what
/// their buttons call.
/// </summary>
static partial class Scenes
{
	/// <summary>The quest detail: three reward slots (an icon and a count), a line a target (quests have one),
	/// and the shortcut button's two looks (Palace, another area).</summary>
	static SceneRoot QuestDetailPanel()
	{
		return R("QuestDetailView", typeof(QuestDetailView), typeof(CanvasGroup)).With(
			R("rewardRoot").With(Enumerable.Range(0, 3).Select(i => R("reward" + i, typeof(LayoutElement)).With(R("icon", typeof(Image)), R("count", typeof(Text)))).ToArray()),
			R("explain2Root").With(R("target0", typeof(Text))),
			R("linkButton", typeof(Button)).With(R("look", typeof(Image), typeof(SpriteChanger)).Set("SpriteChanger.sprites", new[] { "Palace", "Area" })));
	}

	/// <summary>The info window, opened by the bottom bar's info button (hidden until unlocked): a toggle a tab
	/// (named as InfoUI.ViewState, each with its lock mark and label) and a panel a tab; the book's toggles are
	/// the cat grades; the mastery tab opens the upgrade screen.</summary>
	static SceneRoot InfoPanel()
	{
		string[] views = Enum.GetNames(typeof(InfoUI.ViewState)).Where(v => v != "Cnt").ToArray();
		string[] panels = { "UserStatusUI", "BookUI", "AchievementUI", "MasteryUI" };
		return R("InfoUI", typeof(InfoUI)).Set("InfoUI.infoButton", bottomBar + "/InfoButton").Set("InfoUI.toggleGroup", "toggles")
			.Set("InfoUI.toggles", views.Select(v => "toggles/" + v).ToArray()).Set("InfoUI.toggleText", views.Select(v => "toggles/" + v + "/label").ToArray())
			.Set("InfoUI.panels", panels).With(
			R("toggles", typeof(ToggleGroup)).With(views.Select(v => R(v, typeof(Toggle)).With(R("Lock"), R("label", typeof(Image)))).ToArray()),
			R("UserStatusUI", typeof(UserStatusUI)),
			R("BookUI", typeof(BookUI)).Set("BookUI.toggleGroup", "grades").With(
				R("grades", typeof(ToggleGroup)).With(Enum.GetNames(typeof(CatGrade)).Where(g => g != "Cnt").Select(g => R(g, typeof(Toggle))).ToArray()),
				R("detailViewer", typeof(BookDetailViewer)).With(R("closeButton", typeof(Button)))),
			R("AchievementUI", typeof(AchievementUI)),
			R("MasteryUI", typeof(MasteryUI)).With(R("developButton", typeof(Button))),
			R("closeButton", typeof(Button)));
	}

	static SceneRoot MasteryPanel()
	{
		return R("MasteryDeveloperUI", typeof(MasteryDeveloperUI)).With(R("detailView", typeof(MasteryDetailView)).With(R("closeButton", typeof(Button))), R("closeButton", typeof(Button)));
	}

	/// <summary>The menu: help, close, and its settings popup with the three frame-rate toggles (15, 30, 60).</summary>
	static SceneRoot MenuPanel()
	{
		return R("MenuUI", typeof(MenuUI)).With(R("helpButton", typeof(Button)), R("closeButton", typeof(Button)),
			R("setPopup", typeof(SetPopup)).With(R("fps", typeof(ToggleGroup)).With(R("fps15", typeof(Toggle)), R("fps30", typeof(Toggle)), R("fps60", typeof(Toggle)))));
	}

	static SceneRoot HelpPanel() { return R("HelpUI", typeof(HelpUI)).With(R("closeButton", typeof(Button))); }

	static void BindProgress()
	{
		QuestDetailView quest = UI.inst.transform.root.GetComponentInChildren<QuestDetailView>(true);
		Transform panels = UnityEngine.Object.FindObjectOfType<BottomUI>().transform.root;
		On(quest, "rewardButton", quest.OnGetReward);
		On(quest, "cancelButton", quest.OnCancel);
		On(quest, "guideButton", quest.OnHelp);
		On(quest, "closeButton", quest.OnClose);
		On(quest, "linkButton", quest.OnIfButtonClick);

		InfoUI info = panels.GetComponentInChildren<InfoUI>(true);
		foreach (Toggle t in info.transform.Find("toggles").GetComponentsInChildren<Toggle>(true)) t.onValueChanged.AddListener(on => info.OnChange(t));
		On(info, "closeButton", info.OnClose);
		BookUI book = info.GetComponentInChildren<BookUI>(true);
		foreach (Toggle t in book.transform.Find("grades").GetComponentsInChildren<Toggle>(true)) t.onValueChanged.AddListener(on => book.OnChange(t));
		BookDetailViewer detail = book.GetComponentInChildren<BookDetailViewer>(true);
		On(detail, "leftButton", detail.OnLeft);
		On(detail, "rightButton", detail.OnRight);
		On(detail, "closeButton", detail.OnClose);

		MasteryDeveloperUI mastery = panels.GetComponentInChildren<MasteryDeveloperUI>(true);
		On(info.GetComponentInChildren<MasteryUI>(true), "developButton", mastery.OnView);
		On(mastery, "closeButton", mastery.OnClose);
		MasteryDetailView masteryDetail = mastery.GetComponentInChildren<MasteryDetailView>(true);
		On(masteryDetail, "costButton", masteryDetail.OnTryLevelUp);
		On(masteryDetail, "closeButton", masteryDetail.OnClose);

		MenuUI menu = UI.inst.transform.root.GetComponentInChildren<MenuUI>(true);
		On(UI.inst, "menuButton", UI.inst.OnMenu);
		On(menu, "helpButton", menu.OnHelp);
		On(menu, "closeButton", menu.OnClose);
		HelpUI help = panels.GetComponentInChildren<HelpUI>(true);
		On(help, "closeButton", help.OnClose);

		GuidePopup guide = GuidePopup.inst;
		On(guide, "leftArrow", guide.OnLeftTouch);
		On(guide, "rightArrow", guide.OnRightTouch);
		On(guide, "closeButton", guide.OnClose);
	}
}
