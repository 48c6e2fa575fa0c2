using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The Game scene's mini games (Same Cat, Same Box, 2048, the catnip garden) and the palace fortune, and
/// what their buttons call.
/// </summary>
static partial class Scenes
{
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

	/// <summary>The palace fortune: on screen in the palace, a draw button per kind; the panel that shows
	/// the prizes (five swimming samples) and the beads that spin while the server draws.</summary>
	static SceneRoot GachaPanel()
	{
		SceneRoot r = R("Gacha", typeof(Gacha));
		foreach (string part in new[] { "buttons", "gachaRoot", "gachaPanelGroup", "beadGroup" }) r.Set("Gacha." + part, "gachaSystem/" + part);
		return r.With(R("gachaSystem").With(
			R("buttons").With(Enum.GetNames(typeof(PalaceDatabase.GachaKind)).Take((int)PalaceDatabase.GachaKind.Cnt).Select(k =>
				R("fortune_" + k, typeof(GachaButton), typeof(Image), typeof(Button)).Set("GachaButton.kind", Enum.Parse<PalaceDatabase.GachaKind>(k)).With(R("label", typeof(Text)))).ToArray()),
			R("gachaRoot").With(Enumerable.Range(0, 5).Select(i => R("sample" + i, typeof(Swimmer), typeof(Rigidbody2D), typeof(Image))).ToArray()),
			R("gachaPanelGroup", typeof(CanvasGroup)), R("beadGroup", typeof(CanvasGroup)).With(R("beads", typeof(PingPongRotation)))));
	}

	static void BindMiniGames()
	{
		MiniGameUI mini = MiniGameUI.inst;
		// the mini games' canvas is drawn by the main camera (a reference the saved scene holds)
		mini.GetComponentInParent<Canvas>().worldCamera = Camera.main;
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
		Gacha gacha = UnityEngine.Object.FindObjectOfType<Gacha>();
		foreach (GachaButton b in gacha.GetComponentsInChildren<GachaButton>(true)) b.GetComponent<Button>().onClick.AddListener(() => gacha.OnClick((int)b.kind));
	}
}
