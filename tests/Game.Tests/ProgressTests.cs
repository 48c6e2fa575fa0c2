using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>Quests, achievements, the cat book, status, masteries, unlock notices, guides and help.</summary>
	public class ProgressTests
	{
		/// <summary>Through the opening to the main screen, where the first quest's row is tapped (the tutorial's
		/// finger asks for it) and its detail and guide are closed, so the cats come.</summary>
		static readonly string[] start = { "tap skipPanel", "tap skipPanel", "wait 2", "tap QuestElement(Clone)", "wait 1",
			"tap QuestDetailView/closeButton", "wait 1", "tap GuidePopup/closeButton" };

		/// <summary>Some seconds of playing: each half second, tap the cat if one came (which starts its research, then
		/// taps the research area over it), and close the result and level-up popups; then the research still going is
		/// cancelled, which brings back the parts of the screen that a research hides.</summary>
		static string[] Research(int seconds)
		{
			return Enumerable.Repeat(new[] { "wait 0.5", "tap StrayCat(Clone)", "tap ResearchResult/closeButton", "tap LevelupPopup/okButton" },
				seconds * 2).SelectMany(c => c).Concat(new[] { "tap StatusBar/cancelButton", "wait 1" }).ToArray();
		}

		/// <summary>Claiming the top quest's reward, and closing the unlock's notice and the next quest's detail.</summary>
		static readonly string[] claim = { "tap QuestElement(Clone)", "wait 1", "tap rewardButton", "wait 3" },
			close = { "tap RewardPopup/defaultButtonLayout/okButton", "tap QuestDetailView/closeButton", "wait 1" };

		static string[] Play(params string[][] parts) { return parts.SelectMany(p => p).ToArray(); }

		/// <summary>A saved record, read from the data folder.</summary>
		static JsonElement Record(Player p, string name) { return JsonSerializer.SerializeToElement(p.Record(name)); }

		/// <summary>Unlocks that come late in the story, added to this player's save which the server gives back by the
		/// game's own restore (a "recover" response, applied at the next start).</summary>
		static void Unlock(Player p, params string[] keys)
		{
			JsonObject records = p.Backup();
			foreach (string key in keys) records["unlockRecord"]["unlockKeys"].AsArray().Add(key);
			p.Restore(records);
		}

		static int Money(string output, int label)
		{
			return int.Parse(Regex.Matches(output, "moneyLabels" + label + " \"(\\d+)\"").Last().Groups[1].Value);
		}

		/// <summary>Quests and unlocks in the tutorial: the first quest fills by researching a cat, its reward is claimed (coins,
		/// the Info unlock's notice, the Info button opening) and the next quest shows; at the third the finger points
		/// at the interior button until it is tapped; a cushion bought (the server grants it) and placed clears the
		/// third and fourth, whose map unlock opens the map button, and the fifth's area unlock toasts; the trip
		/// there fills the fifth and opens the area's guide, whose unlock alerts; the fifth's new cat pops up. Then a
		/// daily quest is given up.</summary>
		[Fact]
		public void TutorialQuestsAreClaimedInTurnAndTheirUnlocksNoticed()
		{
			using var p = new Player();
			string o = p.Run(Play(
				new[] { "tap skipPanel", "tap skipPanel", "wait 2", "show TouchGuide(Clone)", "tap QuestElement(Clone)", "wait 1", "show QuestDetailView" }, start.Skip(5).ToArray(),
				// the first quest: a research, the Info button still locked, the claim
				Research(15), new[] { "tap InfoButton", "show InfoUI", "show ResourceViewer", "tap QuestElement(Clone)", "wait 1", "show QuestDetailView",
					"tap rewardButton", "wait 3", "show", "show TouchGuide(Clone)" }, close, new[] { "tap InfoButton", "show InfoUI", "tap InfoUI/closeButton" },
				// the second: three researches; the third: the finger on the interior button, a cushion bought
				Research(30), claim, close, new[] { "tap GuidePopup/closeButton", "wait 2", "show TouchGuide(Clone)", "tap InteriorButton", "wait 1", "show TouchGuide(Clone)",
					"tap InteriorElement(Clone)#2", "tap detailViewer/yesButton", "db users/{uid}/interiors/Cushion 1",
					"db responses/{uid}/r1 {\"category\":\"interior\",\"success\":true}", "wait 1", "tap escInteriorButton", "tap InteriorButton" },
				// the fourth: the cushion placed
				claim, close, new[] { "tap InteriorButton", "tap InteriorElement(Clone)#2", "tap detailViewer/yesButton", "tap point0", "tap DialogBox(Clone)/_container/1",
					"wait 1", "show UI" }, claim, new[] { "show" },
				// the fifth: the map guide, then the trip to the boss area, whose guide unlocks the bosses with an alert; the claim
				close, new[] { "tap GuidePopup/closeButton", "wait 1", "show Toast", "tap UI/mapButton", "tap Area_Manekineko", "tap Area_Manekineko", "wait 6", "show",
					"tap DialogBox(Clone)/_container/0", "tap GuidePopup/closeButton" }, claim, new[] { "show RewardPopup" }));
			Assert.Contains("waited 2 (scene Game)\n(nothing to show)\ntapped Canvas/QuestUI", o);
			Assert.Contains("target0 \"<color=#452100>● 고양이 탐사하기 (0/1)</color>\"\n  nameLabel \"첫 번째 탐사\"", o);
			Assert.Contains("rewardButton [button, off]", o);
			Assert.Contains("target0 \"<color=#FF8200FF>● 고양이 탐사하기 (1/1)</color>\"", o);
			int claimed = o.IndexOf("tapped Canvas/QuestDetailView/rewardButton");
			string after = o.Substring(claimed, o.IndexOf("tapped Canvas/Panels/RewardPopup", claimed) - claimed);
			Assert.Equal(Money(o.Substring(0, claimed), 0) + 50, Money(after, 0));
			Assert.Contains("nameLabel \"연구 계속하기\"", after);
			Assert.Contains("titleLabel \"새 기능!\"\n      explainLabel \"정보 메뉴가 열렸어요! 도감과 상태를 볼 수 있어요.\"", after);
			Assert.Contains("error: no active object TouchGuide(Clone)\ntapped Canvas/Panels/RewardPopup", o);
			Assert.Contains("error: no active object InfoUI\nResourceViewer", o);
			Assert.Contains("InfoUI\n  toggles\n    Status [x]", o);
			Assert.Contains("(nothing to show)\ntapped Canvas/Panels/BottomUI/InteriorButton (scene Game)\nwaited 1 (scene Game)\nerror: no active object TouchGuide(Clone)\n", o);
			Assert.Contains("mapButton [button, off]\ntapped", o);
			int[] claims = Regex.Matches(o, "tapped Canvas/QuestDetailView/rewardButton").Select(m => m.Index).ToArray();
			string last = o.Substring(claims[3], claims[4] - claims[3]), area = last.Substring(last.IndexOf("tapped Canvas/AreaUI"));
			Assert.Contains("mapButton [button]\n    mapLabel \"숲속 캠프\"", last);
			Assert.Contains("titleLabel \"새 기능!\"\n      explainLabel \"지도가 열렸어요! 지도 버튼으로 다른 지역에 갈 수 있어요.\"", last);
			Assert.Contains("nameLabel \"첫 여행\"", last);
			Assert.Contains("topText \"마네키네코 신사에 갈 수 있게 되었어요!\"", last);
			Assert.Contains("progress [slider 1]", area);
			Assert.Contains("\n  DialogBox(Clone)\n    _prefab [button]\n    _text \"이제 보스 지역에 보스가 나타나요!\"", area);
			Assert.Contains("frame0\n          Explain \"보스는 특별한 방법으로 탐사해야 해요.\"", area);
			Assert.EndsWith("titleLabel \"새 고양이!\"\n  explainLabel \"새 고양이 등장: 초록 줄무늬 고양이\"\n", o);
			Assert.Equal(new[] { "Main_Tutorial01", "Main_Tutorial02", "Main_Tutorial03", "Main_Tutorial04", "Main_Tutorial05" },
				Record(p, "QuestRecord").GetProperty("clearQuestKeys").EnumerateArray().Select(k => k.GetString()));

			Unlock(p, "Open_NormalQuest");
			p.Run("wait 2");
			string[] daily = Daily(p, false);
			o = p.Run("tap QuestElement(Clone)#2", "wait 1", "show QuestDetailView", "tap cancelButton", "wait 1", "tap _container/1", "wait 2");
			Assert.Contains("cancelButton [button]", o);
			string given = daily.Except(Daily(p, false)).Single();
			Assert.True(Daily(p, true).Contains(given) || Record(p, "QuestRecord").GetProperty("clearQuestKeys").EnumerateArray().Any(k => k.GetString() == given), given);
		}

		/// <summary>The daily quests in the saved record, in progress or given up (cleared).</summary>
		static string[] Daily(Player p, bool cleared)
		{
			return Record(p, "QuestRecord").GetProperty("normalQuestKeys").EnumerateArray().Where(q => q.GetProperty("isClear").GetBoolean() == cleared)
				.Select(q => q.GetProperty("key").GetString()).ToArray();
		}

		/// <summary>Achievements: the first achievement's reward, claimed once the count passes its goal: medals paid, the
		/// count above the goal carried to the next level, the record saved.</summary>
		[Fact]
		public void AchievementRewardPaysMedalsAndCarriesTheSurplus()
		{
			using var p = new Player();
			p.Run(Play(start, Research(60)));
			Unlock(p, "UI_Info", "UI_Achievement");
			string o = p.Run("wait 1", "tap InfoButton", "wait 1", "tap toggles/Achievement", "wait 1", "show AchievementElement(Clone)", "tap rewardButton", "wait 2",
				"show AchievementElement(Clone)", "show ResourceViewer");
			int count = int.Parse(Regex.Match(o, "고양이 탐사하기 <color=#FFD2D2FF>Lv 1</color> \\((\\d+)/5\\)").Groups[1].Value);
			Assert.True(count > 5, o);
			Assert.Contains("고양이 탐사하기 <color=#FFD2D2FF>Lv 2</color> (" + (count - 5) + "/20)", o);
			Assert.Equal(2, Money(o, 2));
			JsonElement all = Record(p, "AchievementRecord").GetProperty("data").GetProperty("AllResearch");
			Assert.Equal(2, all.GetProperty("level").GetInt32());
			Assert.Equal(count - 5, all.GetProperty("goal").GetInt32());
		}

		/// <summary>The cat book and the status view: after researching cats, the book's detail of a researched cat shows its level and
		/// damage bonus, which the status view counts in the damage; hidden rare cats stay out of the list.</summary>
		[Fact]
		public void BookShowsResearchedCatsAndStatusCountsTheirBonus()
		{
			using var p = new Player();
			string o = p.Run(Play(start, Research(25), claim, close, new[] { "tap InfoButton", "wait 1", "show UserStatusUI", "tap toggles/Book", "wait 1" },
				Enumerable.Range(1, 6).SelectMany(i => new[] { "tap BookElement(Clone)#" + i, "wait 1" }).ToArray(),
				new[] { "show detailViewer", "tap detailViewer/closeButton", "tap grades/Rare", "wait 1", "show BookUI" }));
			Assert.Contains("rankText \"캠프 등급 1\"", o);
			Assert.Matches("\\\\n도감 x1.0[1-9]\\\\n", o);
			Assert.Contains("totalResearch \"탐사 시간 15초\"", o);
			Assert.Matches("count \"탐사 \\d+/\\d+\"\n  currLevelText \"[^\"]+\"\n  nextLevelText \"[^\"]+\"\n  currBonus \"공격력 \\+\\d+%\"\n  nextBonus \"공격력 \\+\\d+%\"", o);
			Assert.DoesNotContain("BookElement", o.Substring(o.LastIndexOf("\nBookUI")));
		}

		/// <summary>Masteries: medals from two achievements buy the fuel tank's first level, which fills the bigger tank.</summary>
		[Fact]
		public void MasteryLevelsUpWithMedalsAndTheFuelTankRefills()
		{
			using var p = new Player();
			p.Run(Play(start, Research(60)));
			Unlock(p, "UI_Info", "UI_Achievement", "UI_Mastery");
			string o = p.Run("wait 1", "tap InfoButton", "wait 1", "tap toggles/Achievement", "wait 1", "tap rewardButton", "wait 2", "tap rewardButton#2", "wait 2",
				"tap toggles/Mastery", "wait 1", "tap developButton", "wait 1", "tap MasteryDeveloperElement(Clone)", "wait 1", "show detailView",
				"tap detailView/costButton", "wait 1", "show MasteryDeveloperUI", "show ResourceViewer");
			Assert.Contains("currName \"연료 탱크 Lv 0\"", o);
			Assert.Contains("nextName \"연료 탱크 Lv 1\"", o);
			Assert.Contains("costButton [button]\n  costLabel \"3\"", o);
			Assert.Contains("title \"연료 탱크 Lv 1\"", o);
			Assert.Equal(1, Money(o, 2));
			Assert.Equal(1, Record(p, "MasteryRecord").GetProperty("levels").GetProperty("FuelTank").GetInt32());
			Assert.Equal(6f, Record(p, "AreaRecord").GetProperty("fuel").GetSingle());
		}

		/// <summary>Guides and help: a quest's help opens its guide's pages, and the help list holds the guides seen.</summary>
		[Fact]
		public void GuidesOpenFromAQuestAndFromTheHelpList()
		{
			using var p = new Player();
			string o = p.Run("tap skipPanel", "tap skipPanel", "wait 2", "tap QuestElement(Clone)", "wait 1", "tap guideButton", "wait 1", "show GuidePopup",
				"tap GuidePopup/closeButton", "tap QuestDetailView/closeButton", "wait 1", "tap menuButton", "wait 1", "tap helpButton", "wait 1", "show HelpUI",
				"tap HelpElement(Clone)", "wait 1", "show GuidePopup");
			const string pages = "frame0\n      Explain \"고양이가 나타나면 눌러서 탐사를 시작해요.\"\n    frame1\n      Explain \"시간 안에 계속 두드려 연구를 끝내요.\"";
			Assert.Equal(2, Regex.Matches(o, pages).Count);
			Assert.Contains("HelpElement(Clone) [button]\n      helpText \"탐사하기\"", o);
			Assert.Equal("Guide_Research", Record(p, "GuideRecord").GetProperty("openedGuide")[0].GetString());
		}
	}
}
