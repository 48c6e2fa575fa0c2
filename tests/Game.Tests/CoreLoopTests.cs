using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>The core loop in the base camp: research, rewards, seated cats, rare cats, the support box, level-up.</summary>
	public class CoreLoopTests
	{
		/// <summary>A new player past the opening reads the first quest and its guide (the tutorial holds the cats
		/// until then).</summary>
		static readonly string[] tutorial = { "tap skipPanel", "tap skipPanel", "wait 2", "tap QuestElement(Clone)", "wait 1",
			"tap QuestDetailView/closeButton", "wait 1", "tap GuidePopup/closeButton" };

		/// <summary>Then waits for a stray cat and taps it.</summary>
		static readonly string[] toCat = tutorial.Concat(new[] { "wait 8", "tap StrayCat(Clone)", "wait 1.5" }).ToArray();

		/// <summary>Taps on the research area until the cat's heart is won, then the result.</summary>
		static readonly string[] research = Enumerable.Repeat("tap touchArea0", 20).Append("wait 2").ToArray();

		static string[] Play(params string[][] parts) { return parts.SelectMany(p => p).ToArray(); }

		static JsonNode Record(Player p, string name) { return p.Record(name); }

		/// <summary>A player further on: the new player's records, changed by edit, come back from the server by the
		/// game's own restore ("recover", applied at the next start), past the first tutorial quest.</summary>
		static string Restored(Player p, System.Action<JsonObject> edit, params string[] commands)
		{
			p.Run("tap skipPanel", "tap skipPanel", "wait 2");
			JsonObject records = p.Backup();
			records["questRecord"]["mainQuestKeys"][0]["key"] = "Main_Tutorial05";
			edit(records);
			p.Restore(records);
			return p.Run(new[] { "wait 2" }.Concat(commands).ToArray());
		}

		static string Label(string output, string name) { return Regex.Matches(output, name + " \"([^\"]*)\"").Last().Groups[1].Value; }

		[Fact]
		public void TappedStrayCatIsResearchedPaysAndTakesASeat()
		{
			using var p = new Player();
			string o = p.Run(Play(toCat, new[] { "show StatusBar" }, research, new[] { "show ResearchResult", "show ResourceViewer", "show QuestUI" }));
			Assert.Matches("hpLabel \"0 / \\d+\"", o);
			string coin = Label(o, "moneyLabel");
			Assert.NotEqual("0", coin);
			Assert.Contains("moneyLabels0 \"" + coin + "\"", o);
			Assert.Contains("progress [slider 1]", o);
			JsonNode seat = Record(p, "CampRecord")["campData"].AsArray().First(c => c["cats"].AsArray().Count > 0);
			string key = (string)seat["cats"][0]["catKey"];
			Assert.Equal(1, (int)Record(p, "UserRecord")["catResearches"][key]);
			Assert.Equal(coin, Record(p, "UserRecord")["money"]["coin"].ToString());
		}

		[Fact]
		public void UntappedCatThatLeavesIsAutoResearched()
		{
			using var p = new Player();
			string o = Restored(p, r =>
			{
				r["unlockRecord"]["unlockKeys"] = new JsonArray("Auto_Research");
				r["masteryRecord"]["levels"]["AutoHunt"] = 3;
				var seen = new JsonObject();
				foreach (var cat in JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources/Database/CatDatabase.json")))["Cats"].AsObject()) seen[cat.Key] = 1;
				r["userRecord"]["catResearches"] = seen;
			}, "wait 30", "show");
			Assert.DoesNotContain("ResearchResult", o);
			Assert.NotEqual("0", Label(o, "moneyLabels0"));
			Assert.Contains(Record(p, "UserRecord")["catResearches"].AsObject(), c => (int)c.Value == 2);
		}

		[Fact]
		public void CancelledResearchEndsQuietlyAndOneThatRunsOutOfTimeFailsWithItsTip()
		{
			using var p = new Player();
			string o = p.Run(Play(toCat, new[] { "tap touchArea0", "tap StatusBar/cancelButton", "wait 1", "show", "wait 8", "tap StrayCat(Clone)", "wait 18", "show Toast", "show ResourceViewer" }));
			string cancelled = o.Substring(o.IndexOf("cancelButton"), o.LastIndexOf("waited 8") - o.IndexOf("cancelButton"));
			Assert.DoesNotContain("StatusBar", cancelled);
			Assert.DoesNotContain("고양이가 가 버렸어요.", cancelled);
			Assert.Contains("topText \"고양이가 가 버렸어요.\"", o);
			Assert.Equal("0", Label(o, "moneyLabels0"));
		}

		[Fact]
		public void SeatedCatReactsToATapAndPaysFurThatADragCollects()
		{
			using var p = new Player();
			// the tutorial's cat plays 30 s and pays its fur as it ends
			string o = p.Run(Play(toCat, research, new[] { "tap ResearchResult/closeButton", "tap LevelupPopup/okButton", "tap FunnyCat(Clone)", "wait 35",
				"drag MoneyBundle(Clone) 40 0", "wait 1", "show ResourceViewer" }));
			Assert.Matches("tapped .*/FunnyCat\\(Clone\\)", o);
			Assert.Matches("dragged .*/MoneyBundle\\(Clone\\)", o);
			Assert.NotEqual("0", Label(o, "moneyLabels1"));
			Assert.True((double)Record(p, "UserRecord")["money"]["fur"] > 0);
		}

		/// <summary>Past the tutorial, with no cat researched, the player waits 5 s at a time (at most 500 s), tapping the rare
		/// cats of the given kinds that come (one may every 10 s, at the rate the data gives; it waits 20 s for a tap), until
		/// one has been tapped; then the commands, and the game quits.</summary>
		static string TapRareCat(Player p, string[] kinds, params string[] then)
		{
			string[] round = kinds.Select(k => "tap " + k + "(Clone)").Prepend("wait 5").ToArray();
			int rounds = 1;
			bool tapped = false, sent = false;
			return p.Play(line =>
			{
				if (sent) return null;
				tapped |= line.StartsWith("tapped") && kinds.Any(k => line.Contains("/" + k + "(Clone)"));
				if (!line.Contains(kinds.Last() + "(Clone)")) return new string[0];
				if (!tapped && rounds++ < 100) return round;
				sent = true;
				return then.Length > 0 ? then : null;
			}, tutorial.Concat(round).ToArray());
		}

		[Fact]
		public void RareCatTappedGivesItsBuffOrCoinsAndIsSaved()
		{
			using var p = new Player();
			string o = TapRareCat(p, new[] { "BuffRareCat", "MoneyRareCat" });
			Assert.Matches("tapped .*RareCat\\(Clone\\)", o);
			JsonNode rare = Record(p, "CampRecord")["rareCatData"];
			Assert.StartsWith("Rare_", (string)rare["catName"]);
			Assert.Equal(1, (int)Record(p, "UserRecord")["catResearches"][(string)rare["catName"]]);
			Assert.Equal(1, (int)Record(p, "AchievementRecord")["data"]["RareResearch"]["goal"]);
		}

		/// <summary>The coin bundles a money rare cat sprinkles, still on the ground when the game quits, are credited as
		/// it quits, and the next start has them.</summary>
		[Fact]
		public void CoinsOnTheGroundAtQuitAreThereAtTheNextStart()
		{
			using var p = new Player();
			string o = TapRareCat(p, new[] { "MoneyRareCat" }, "wait 30");
			int credited = Regex.Matches(p.lastLog, "earn_virtual_currency virtual_currency_name=coin, value=(\\d+), item_get_path=item_drop, drop_kind=RareCat")
				.Sum(m => int.Parse(m.Groups[1].Value));
			Assert.True(credited > 0, o);
			Assert.Equal(credited.ToString(), Label(p.Run("show ResourceViewer"), "moneyLabels0"));
		}

		/// <summary>The support box, unlocked: its present is there at once; opening it gives a weighted reward.</summary>
		static string OpenSupportBox(Player p, params string[] then)
		{
			return Restored(p, r => r["unlockRecord"]["unlockKeys"] = new JsonArray("UI_SupportBox"),
				new[] { "show SupportBox", "tap presentButton", "show RewardPopup" }.Concat(then).ToArray());
		}

		[Fact]
		public void SupportBoxOpensWithAReward()
		{
			using var p = new Player();
			string o = OpenSupportBox(p, "wait 1", "show ResourceViewer", "tap RewardPopup/adButtonLayout/okButton", "show");
			Assert.Contains("presentButton [button]", o);
			Assert.Contains("titleLabel \"응원 상자\"", o);
			string reward = Label(o, "valueLabel");
			Assert.Matches("moneyLabels\\d \"" + reward + "\"", o);
			string after = o.Substring(o.IndexOf('\n', o.LastIndexOf("tapped")));
			Assert.DoesNotContain("RewardPopup", after);
			Assert.DoesNotContain("presentButton", after);
		}

		[Fact]
		public void SupportBoxAdMultipliesTheReward()
		{
			using var p = new Player();
			string o = OpenSupportBox(p, "tap adButton", "wait 1", "show RewardPopup", "show ResourceViewer");
			int reward = int.Parse(Regex.Match(o, "valueLabel \"(\\d+)\"").Groups[1].Value);
			Assert.Contains("titleLabel \"광고 보상\"", o);
			Assert.Equal(2 * reward, int.Parse(Label(o, "valueLabel")));
			Assert.Matches("moneyLabels\\d \"" + 3 * reward + "\"", o);
		}

		[Fact]
		public void ExpLevelsUpWithTheLevelPopupAfterTheResult()
		{
			using var p = new Player();
			string o = p.Run(Play(toCat, research, new[] { "show LevelupPopup", "tap ResearchResult/closeButton", "show LevelupPopup", "show LevelViewer",
				"tap LevelupPopup/okButton", "show" }));
			Assert.Contains("error: no active object LevelupPopup", o);
			Assert.Contains("LevelupPopup\n  okButton [button]", o);
			Assert.Contains("levelLabel \"Lv 2\"", o);
			Assert.DoesNotContain("LevelupPopup", o.Substring(o.IndexOf('\n', o.LastIndexOf("tapped"))));
			Assert.Equal(2, (int)Record(p, "UserRecord")["level"]);
		}
	}
}
