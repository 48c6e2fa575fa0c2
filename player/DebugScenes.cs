using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.UI.Extensions;

/// <summary>
/// The Game scene's developer tools: the debug panel (saved closed, with its open button), the quest and
/// unlock viewers it opens, the per-cat timers over the camp, the screen capturer, the frame counter and
/// the link text.
/// </summary>
static partial class Scenes
{
	/// <summary>The debug panel's buttons, named after the DebugCanvas handler each calls.</summary>
	static readonly string[] debugHandlers = { "OnMoneyUp", "OnLevelUp", "OnFuel", "OnReset", "OnResetBook", "OnResetToy", "OnChangeBossLevel",
		"OnPlayTime", "OnCatAppearTime", "OnAreaLevel", "OnBuyInterior", "OnExpMoneyRatio", "OnDamage", "OnResetAreaCatCoolTime", "OnCatAppear",
		"OnStopAppear", "OnAccel", "OnClose", "OnSupportButton", "OnSupportBoxAdButton", "OnFuelAdButton", "OnBookLevelUp", "OnAnimation",
		"OnRemoveBanner", "OnPlaceCat", "OnChangeCat", "OnLimitedEdition" };

	static SceneRoot Labelled(string name) { return R(name).With(R("Text", typeof(Text))); }

	/// <summary>The capturer, a root (it keeps itself across loads), shares through the photo mode.</summary>
	static SceneRoot Capturer() { return R("ScreenCapturer", typeof(ScreenCapturer)).Set("ScreenCapturer.nativeShare", "/Canvas/UILock"); }

	static SceneRoot DebugTools()
	{
		Type button = typeof(Button), input = typeof(InputField), dropdown = typeof(Dropdown);
		// the panel is the first child, which OpenDefault moves in and shows
		SceneRoot root = R("DebugCanvas", typeof(Canvas), typeof(CanvasScaler), typeof(DebugCanvas));
		foreach (string f in new[] { "playTime", "catAppear", "areaLevel", "supportAdLabel", "fuelAdLabel", "bossLevelInputField", "expMoneyInputField",
			"userLevelInputField", "areaLevelInputField", "catAppearDropdown", "accelDropDown", "bookLevelupDropDown" }) root.Set("DebugCanvas." + f, "panel/" + f);
		return root.With(
			R("panel").Off().With(Labelled("playTime"), Labelled("catAppear"), Labelled("areaLevel"), R("supportAdLabel", typeof(Text)), R("fuelAdLabel", typeof(Text)),
				R("bossLevelInputField", input), R("expMoneyInputField", input), R("userLevelInputField", input), R("areaLevelInputField", input),
				R("catAppearDropdown", dropdown), R("bookLevelupDropDown", dropdown),
				R("accelDropDown", dropdown).Set("Dropdown.m_Options", new[] { "1", "10", "100" }.Select(o => new Dropdown.OptionData(o)).ToList()),
				R("questButton", button), R("unlockButton", button), R("captureButton", button))
				.With(debugHandlers.Select(h => R(h, button).Set("Button.m_OnClick", "DebugCanvas." + h)).ToArray()),
			R("openButton", button).Set("Button.m_OnClick", "DebugCanvas.OpenDefault"),
			// a quest row: its key, its name and the button that clears it
			R("DebugQuest", typeof(DebugQuest)).Set("DebugQuest.elementPrefab", "prefabs/elementPrefab").With(
				R("prefabs").Off().With(R("elementPrefab", typeof(LayoutElement)).With(R("Key", typeof(Text)), R("Text", typeof(Text)), R("Button", button))),
				R("fast", typeof(Toggle)).Set("Toggle.onValueChanged", "DebugQuest.OnCoolTimeToggle"), R("list", typeof(VerticalLayoutGroup)),
				R("closeButton", button).Set("Button.m_OnClick", "DebugQuest.OnClose")),
			R("DebugUnlockViewer", typeof(DebugUnlockViewer)).With(R("hideButton", button).Set("Button.m_OnClick", "DebugUnlockViewer.OnHide"),
				R("unlockAllButton", button).Set("Button.m_OnClick", "DebugUnlockViewer.OnUnlockAll")),
			R("DebugFunnyCatViewer", typeof(DebugFunnyCatViewer)),
			R("FPSCounter", typeof(Text), typeof(VelvoMex.FPSCounter)),
			R("testHref", typeof(TextPic), typeof(testHref)).Set("Text.m_Text", "<a href=notice>notice</a>"));
	}

	/// <summary>The panel's buttons that open the other tools.</summary>
	static void BindDebug()
	{
		DebugCanvas debug = DebugCanvas.inst;
		On(debug, "panel/questButton", debug.GetComponentInChildren<DebugQuest>(true).Init);
		On(debug, "panel/unlockButton", debug.GetComponentInChildren<DebugUnlockViewer>(true).OnView);
		On(debug, "panel/captureButton", UnityEngine.Object.FindObjectOfType<ScreenCapturer>().OnCapture);
	}
}
