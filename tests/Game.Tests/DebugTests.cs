using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
	/// <summary>The developer tools of the Game scene (the debug panel, its quest, unlock and seated-cat viewers, the screen capturer, the frame counter), played from the main screen.</summary>
	public class DebugTests
	{
		/// <summary>Through the opening to the main screen, where the debug panel is opened.</summary>
		static readonly string[] open = { "tap skipPanel", "tap skipPanel", "wait 2", "tap openButton" };

		static string Play(Player p, params string[] commands) { return p.Run(open.Concat(commands).ToArray()); }

		/// <summary>The debug panel opens with the play time, the cat timer, the camp level and the ad timers (set to now by
		/// their buttons), and closes.</summary>
		[Fact]
		public void DebugPanelShowsItsTimersAndCloses()
		{
			using var p = new Player();
			string o = Play(p, "show panel", "tap OnSupportBoxAdButton", "tap OnFuelAdButton", "show panel", "tap OnClose", "show DebugCanvas");
			Assert.Matches("playTime\\n\\s+Text \"0일 0시간 0분 \\d+초\"\\n\\s+catAppear\\n\\s+Text \"\\d\\d초\"\\n\\s+areaLevel\\n\\s+Text \"1\"\\n\\s+supportAdLabel \"(-\\d\\d|00):(-\\d\\d|00)\"", o);
			Assert.Contains("supportAdLabel \"00:00\"\n  fuelAdLabel \"00:00\"", o);
			string closed = o.Substring(o.LastIndexOf("tapped DebugCanvas/panel/OnClose"));
			Assert.Contains("openButton [button]", closed);
			Assert.DoesNotContain("panel\n", closed);
		}

		/// <summary>The debug panel: money, the player's and the camp's levels as typed, play time, every interior, the test letters,
		/// the banner, the book (a chosen cat levelled, the book reset, another levelled at a typed ratio).</summary>
		[Fact]
		public void DebugHandlersRaiseTheMoneyLevelsAndRecords()
		{
			using var p = new Player();
			string o = Play(p, "tap OnMoneyUp", "type userLevelInputField 5", "tap OnLevelUp", "type areaLevelInputField 3", "tap OnAreaLevel",
				"tap OnPlayTime", "tap OnBuyInterior", "tap OnLimitedEdition", "tap OnRemoveBanner", "tap bookLevelupDropDown", "tap Item1",
				"tap OnBookLevelUp", "tap OnResetBook", "type expMoneyInputField 2", "tap OnExpMoneyRatio", "tap bookLevelupDropDown", "tap Item0",
				"tap OnBookLevelUp", "wait 1", "show ResourceViewer", "show LevelViewer", "show panel");
			Assert.Contains("moneyLabels0 \"100k\"", o);
			Assert.Contains("levelLabel \"Lv 5\"", o);
			Assert.Matches("playTime\\n\\s+Text \"0일 1시간 0분 \\d+초\"", o);
			Assert.Matches("areaLevel\\n\\s+Text \"3\"", o);
			JsonNode user = p.Record("UserRecord");
			Assert.Equal(2, user["letter"].AsArray().Count);
			Assert.False((bool)user["useBanner"]);
			Assert.Equal(11, user["interiors"].AsObject().Count(i => (bool)i.Value["isBought"]));
			Assert.Equal("{\"Common_Solid_Yellow\":2}", user["catResearches"].ToJsonString());
		}

		/// <summary>The debug panel: the cat timer run out brings a cat, and the damage button hits it once researched.</summary>
		[Fact]
		public void DebugCatTimerBringsACatAndDamageHitsIt()
		{
			using var p = new Player();
			string o = p.Run("tap skipPanel", "tap skipPanel", "wait 2", "tap QuestElement(Clone)", "wait 1", "tap QuestDetailView/closeButton", "wait 1",
				"tap GuidePopup/closeButton", "tap openButton", "tap OnCatAppearTime", "wait 2", "tap StrayCat(Clone)", "wait 2", "tap OnDamage", "show StatusBar");
			Assert.Contains("tapped ObjectPoolManager/StrayCat(Clone)", o);
			Assert.Contains("hpLabel \"1 / 12\"", o);
		}

		/// <summary>The debug panel: in a boss area (map and bosses unlocked), the boss level as typed, the boss brought at once, and
		/// its cool time after running away cleared; the tank refilled after the flight.</summary>
		[Fact]
		public void DebugBossToolsSetTheLevelBringTheBossAndClearItsCoolTime()
		{
			using var p = new Player();
			p.Run("tap skipPanel", "tap skipPanel", "wait 2");
			string prefs = Path.Combine(p.data, "playerprefs.json");
			File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\\u0022unlockKeys\\u0022: []", "\\u0022unlockKeys\\u0022: [\\u0022UI_Map\\u0022, \\u0022AppearBoss\\u0022]"));
			string o = p.Run("tap UI/mapButton", "tap Area_Manekineko", "tap Area_Manekineko", "wait 4", "tap GuidePopup/closeButton", "tap openButton",
				"tap OnStopAppear", "type bossLevelInputField 5", "tap OnChangeBossLevel", "tap OnCatAppear", "tap OnFuel", "tap OnClose", "wait 2",
				"tap BossManekineko(Clone)", "wait 40", "show AreaManager", "tap openButton", "tap OnResetAreaCatCoolTime", "wait 1", "show AreaManager");
			Assert.Contains("tapped AreaManager/_bossRegenPoint/BossManekineko(Clone)", o);
			Assert.Matches("cooltimeText \"00 : \\d\\d\"\\n.*openButton.*\\n.*OnResetAreaCatCoolTime.*\\n.*\\n\\(nothing to show\\)", o);
			JsonNode boss = p.Record("BossRecord");
			Assert.Equal(5, (int)boss["bossLevel"]["Boss_Manekineko"]);
			Assert.Equal(0, (long)boss["coolDownTicks"]["Boss_Manekineko"]);
			Assert.Equal(5, (double)p.Record("AreaRecord")["fuel"]);
		}

		/// <summary>The debug panel: the reset gives a new player's records and ends the app; the next start shows them.</summary>
		[Fact]
		public void DebugResetGivesANewPlayer()
		{
			using var p = new Player();
			string before = Play(p, "tap OnMoneyUp", "type userLevelInputField 4", "tap OnLevelUp", "wait 1", "show LevelViewer", "tap OnReset", "show");
			Assert.Contains("levelLabel \"Lv 4\"", before);
			Assert.EndsWith("tapped DebugCanvas/panel/OnReset (scene Game)\n", before);
			string after = p.Run("show ResourceViewer", "show LevelViewer");
			Assert.Contains("scene Game\nResourceViewer\n  moneyLabels0 \"0\"", after);
			Assert.Contains("levelLabel \"Lv 1\"", after);
		}

		/// <summary>The debug quest list opened from the panel clears the first main quest (its coins paid, the next quest held)
		/// and closes; a main quest with a guide cleared there, its detail never shown, opens the guide for the help list.</summary>
		[Fact]
		public void DebugQuestClearsTheMainQuest()
		{
			using var p = new Player();
			string o = Play(p, "tap questButton", "wait 1", "show DebugQuest/list", "tap DebugQuest/list/elementPrefab(Clone)/Button", "wait 2",
				"show DebugQuest/dataText", "show ResourceViewer", "tap DebugQuest/closeButton", "show DebugQuest");
			Assert.Contains("Key \"Main_Tutorial01\"\n    Text \"Main_Tutorial01\"\n    Button [button]\n  elementPrefab(Clone)\n    Key \"Main_Tutorial02\"", o);
			Assert.Contains("dataText \"[Main_Tutorial02] False : 0\\n\"", o);
			Assert.Contains("moneyLabels0 \"50\"", o);
			Assert.EndsWith("error: no active object DebugQuest\n", o);
			JsonObject records = p.Backup();
			records["questRecord"]["mainQuestKeys"][0]["key"] = "Main_Tutorial03";
			p.Restore(records);
			p.Run("wait 2", "tap openButton", "tap questButton", "wait 1", "tap DebugQuest/list/elementPrefab(Clone)/Button#3", "wait 1");
			Assert.Contains("Guide_Interior", p.Record("GuideRecord")["openedGuide"].ToJsonString());
		}

		/// <summary>The debug unlock list shows every key locked, then unlocked; the support box that comes with the unlocks
		/// comes again by the panel's support button once claimed.</summary>
		[Fact]
		public void DebugUnlockViewerUnlocksAllKeys()
		{
			using var p = new Player();
			string o = Play(p, "tap unlockButton", "show unlockLabel", "tap unlockAllButton", "show unlockLabel", "tap hideButton", "wait 1",
				"tap presentButton", "wait 1", "tap RewardPopup/adButtonLayout/okButton", "show SupportBox", "tap OnSupportButton", "wait 1", "show SupportBox");
			Assert.Contains("unlockLabel \"[<color=red>UI_Map</color>] 지도가 열렸어요!", o);
			Assert.Contains("unlockLabel \"[<color=blue>UI_Map</color>] 지도가 열렸어요!", o);
			Assert.DoesNotContain("<color=red>", o.Substring(o.IndexOf("unlockAllButton")));
			Assert.Contains("tapped Canvas/SupportBox/presentButton", o);
			Assert.EndsWith("(nothing to show)\ntapped DebugCanvas/panel/OnSupportButton (scene Game)\nwaited 1 (scene Game)\nSupportBox\n  presentButton [button]\n", o);
		}

		/// <summary>The seated-cat viewer: a cat seated by the panel (and played another animation) shows its timers over its spot;
		/// furniture and cats placed at random again and again (common cats on the pirate's doll among them) play their animations.</summary>
		[Fact]
		public void DebugFunnyCatViewerShowsTheSeatedCatsTimers()
		{
			using var p = new Player();
			string[] placed = Enumerable.Repeat(new[] { "tap OnPlaceCat", "wait 1", "tap OnChangeCat", "tap OnAnimation" }, 8).SelectMany(c => c).ToArray();
			string o = Play(p, new[] { "show DebugFunnyCatViewer", "tap OnChangeCat", "tap OnAnimation", "wait 2", "show DebugFunnyCatViewer" }.Concat(placed).ToArray());
			Assert.DoesNotContain("error:", o);
			Assert.Contains("(nothing to show)", o);
			Assert.Matches("DebugFunnyCatViewer\\n  textPrefab\\(Clone\\) \"T:\\d+,E:\\d+,R:\\d+,F:0\"", o);
		}

		/// <summary>The screen capturer: the action key and the panel's button each share a screenshot, saved under the next index.</summary>
		[Fact]
		public void ScreenCapturerSharesOnTheKeyAndTheButton()
		{
			using var p = new Player();
			Play(p, "key Return", "wait 2", "tap captureButton", "wait 2");
			Assert.True(File.Exists(Path.Combine(p.data, "meow_screenshot_01.png")) && File.Exists(Path.Combine(p.data, "meow_screenshot_02.png")));
			Assert.Contains("\"Screenshot Index\":3", File.ReadAllText(Path.Combine(p.data, "playerprefs.json")));
		}

		/// <summary>The frame counter shows the frame rates of its last half second; a click on the link is heard.</summary>
		[Fact]
		public void FpsCounterCountsAndALinkClickIsHeard()
		{
			using var p = new Player();
			string o = p.Run("tap skipPanel", "tap skipPanel", "wait 2", "show FPSCounter", "tap testHref");
			Assert.Contains("FPSCounter \"Best       : 30.0\\nWorst     : 30.0\\nAverage : 30.0\"", o);
			Assert.Contains("Click on the notice", p.lastLog);
		}
	}
}
