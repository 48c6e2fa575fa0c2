using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>Boss fights in the boss areas, the shared chain and each boss class.</summary>
	public class BossTests
	{
		/// <summary>From a fresh start with the map unlocked at the given main quest (as MapTests), a flight to the
		/// boss's area, where the notice of the bosses and the guide are closed; the boss is waited for and tapped,
		/// then the commands are played.</summary>
		static string Fight(Player p, string boss, string quest, params string[] commands) { return Fight(p, boss, quest, null, commands); }

		/// <summary>Fight, then the play goes on by what the player shows (Player.Play).</summary>
		static string Fight(Player p, string boss, string quest, Func<string, string[]> answer, string[] commands)
		{
			p.Run("tap skipPanel", "tap skipPanel", "wait 2");
			string prefs = Path.Combine(p.data, "playerprefs.json");
			File.WriteAllText(prefs, File.ReadAllText(prefs).Replace("\\u0022unlockKeys\\u0022: []", "\\u0022unlockKeys\\u0022: [\\u0022UI_Map\\u0022]")
				.Replace("Main_Tutorial01", quest));
			string area = "Area_" + boss;
			return p.Play(answer, new[] { "tap UI/mapButton", "tap " + area, "tap " + area, "wait 4", "tap _container/0", "tap GuidePopup/closeButton", "wait 8",
				"tap " + (boss == "Unknown" ? "UnknownBoss" : "Boss" + boss) + "(Clone)", "wait 2" }.Concat(commands).ToArray());
		}

		static string[] Repeat(int n, params string[] cycle) { return Enumerable.Repeat(cycle, n).SelectMany(c => c).ToArray(); }

		/// <summary>A saved record, read from the data folder.</summary>
		static JsonElement Record(Player p, string name) { return JsonSerializer.SerializeToElement(p.Record(name)); }

		const string Won = "  ResearchResult\n    closeButton [button]\n";

		/// <summary>The shared boss chain: the first boss won during its quest: the toast, the result, the cool time, the quest that
		/// raises the camp, the boss a level up, its buff saved with the camp, its fur collected on the way home, its cool time on the map.</summary>
		[Fact]
		public void BossWonRaisesItsLevelTheCampAndLeavesItsBuff()
		{
			using var p = new Player();
			string o = Fight(p, "Manekineko", "Main_Tutorial07", Repeat(115, "tap touchArea1").Concat(new[] { "wait 2", "show",
				"tap ResearchResult/closeButton", "tap QuestElement(Clone)", "wait 1", "show QuestDetailView", "tap rewardButton", "wait 2",
				"tap RewardPopup/okButton", "tap UI/moveCampButton", "wait 3", "show", "tap UI/mapButton", "show areaPointRoot/Area_Manekineko" }).ToArray());
			string fight = o.Substring(0, o.IndexOf("tapped Canvas/ResearchResult/closeButton"));
			Assert.Contains(Won, fight);
			Assert.Contains("topText \"보스 연구 성공! 보스가 한동안 캠프를 응원해요.\"", fight);
			Assert.Matches("cooltimeText \"00 : 2[0-9]\"", fight);
			Assert.Contains("● 마네키네코 탐사하기 (1/1)", o);
			string home = o.Substring(o.LastIndexOf("tapped Canvas/UI/moveCampButton"));
			Assert.Contains("bossBuffElement [tap]", home);
			Assert.Matches("moneyLabels1 \"[1-9][0-9]*\"", home);
			Assert.Matches("Area_Manekineko \\[button\\]\n  cooldownTime \"0 : [12][0-9]\"", home);
			Assert.Equal(2, Record(p, "AreaRecord").GetProperty("campLevel").GetInt32());
			Assert.Equal(1, Record(p, "BossRecord").GetProperty("bossLevel").GetProperty("Boss_Manekineko").GetInt32());
			Assert.Equal("Boss_Manekineko", Record(p, "CampRecord").GetProperty("bossCatData")[0].GetProperty("key").GetString());
		}

		/// <summary>The shared boss chain: a boss left alone runs away: the toast and the shorter cool time, and no level.</summary>
		[Fact]
		public void BossNotWonRunsAwayForItsFailCoolTime()
		{
			using var p = new Player();
			string o = Fight(p, "Ninja", "Main_Tutorial05", "tap touchArea1", "wait 31", "show");
			Assert.Contains("topText \"보스가 도망갔어요. 잠시 후 다시 와요.\"", o);
			Assert.Matches("cooltimeText \"00 : 0[0-9]\"", o);
			Assert.DoesNotContain(Won, o);
			Assert.Empty(Record(p, "BossRecord").GetProperty("bossLevel").EnumerateObject());
		}

		/// <summary>The shared boss chain: a boss won comes back after its cool time a level up, its HP scaled by the level's hpRatio
		/// (1.5 over the HP of its cat level: 30 at level 1, 41 at level 2).</summary>
		[Fact]
		public void BossWonComesBackWithMoreHP()
		{
			using var p = new Player();
			string o = Fight(p, "Ninja", "Main_Tutorial05", new[] { "show StatusBar" }.Concat(Repeat(60, "tap touchArea1"))
				.Concat(new[] { "wait 2", "tap ResearchResult/closeButton" }).Concat(Repeat(6, "wait 1", "tap LevelupPopup/okButton"))
				.Concat(new[] { "wait 30", "tap BossNinja(Clone)", "wait 2", "show StatusBar" }).ToArray());
			var bars = Regex.Matches(o, "levelLabel \"Lv (\\d)\"\n  hpBar \\[slider 0\\]\n  hpLabel \"0 / (\\d+)\"");
			Assert.Equal(2, bars.Count);
			int[] hp = { 0, 30, 41 };
			Assert.Equal(hp[int.Parse(bars[0].Groups[1].Value)], int.Parse(bars[0].Groups[2].Value));
			Assert.Equal((int)(hp[int.Parse(bars[1].Groups[1].Value)] * 1.5), int.Parse(bars[1].Groups[2].Value));
		}

		/// <summary>Each boss class: each boss won by playing its own way: taps on its touch areas (the pieces of the
		/// matryoshka, the three cats, the campfires), the rhythm bosses on the beat, the tiger fed by an upward swipe,
		/// the mole and the opera star while they show, the whisper found among its look-alikes.</summary>
		[Theory]
		[InlineData("Unknown", 60, "tap touchArea0")]
		[InlineData("Matryoshka", 200, "tap touchArea1")]
		[InlineData("Ninja", 60, "tap touchArea1")]
		[InlineData("Mole", 400, "tap touchArea1", "wait 0.05")]
		[InlineData("CatRobot", 110, "tap touchArea1")]
		[InlineData("CatRobot2", 110, "tap touchArea1", "wait 0.05")]
		[InlineData("Singer", 160, "tap touchArea0", "wait 0.05")]
		[InlineData("Dancer", 160, "tap touchArea0", "wait 0.05")]
		[InlineData("Tiger", 40, "drag touchArea1 0 400", "wait 0.3", "tap touchArea1", "tap touchArea1", "tap touchArea1", "tap touchArea1", "tap touchArea1", "tap touchArea1")]
		[InlineData("Train", 110, "tap touchArea1")]
		[InlineData("Opera", 400, "tap touchArea1", "wait 0.05")]
		[InlineData("Exorcist", 110, "tap touchArea1", "wait 0.05")]
		[InlineData("ThiefCat", 110, "tap touchArea1", "wait 0.05")]
		[InlineData("SnowTiger", 40, "tap touchArea2", "wait 0.3", "tap touchArea1", "tap touchArea1", "tap touchArea1", "tap touchArea1", "tap touchArea1", "tap touchArea1", "tap touchArea1", "tap touchArea1")]
		[InlineData("BitCoin", 110, "tap touchArea1", "wait 0.05")]
		[InlineData("Whisper", 70, "tap whisper0", "wait 0.05")]
		public void EachBossIsWonByItsOwnPlay(string boss, int rounds, params string[] cycle)
		{
			using var p = new Player();
			Assert.Contains(Won, Fight(p, boss, "Main_Tutorial05", Repeat(rounds, cycle).Concat(new[] { "wait 3", "show" }).ToArray()));
		}

		/// <summary>Each boss class: the sphinx won by answering the questions it shows: O (the left area) for the true ones, X for the others;
		/// the play ends when no question has shown for three seconds.</summary>
		[Fact]
		public void SpihinxIsWonByAnsweringItsQuestions()
		{
			using var p = new Player();
			string[] truths = { "절반 넘게 잔다", "수염으로", "그르렁" };
			int misses = 0;
			string o = Fight(p, "Spihinx", "Main_Tutorial05", line =>
			{
				if (misses >= 12) return null;
				if (line.StartsWith("  text \"Q. ")) { misses = 0; return Repeat(4, "tap touchArea" + (truths.Any(line.Contains) ? 1 : 2)).Append("show quiz").ToArray(); }
				if (!line.StartsWith("error: no active object quiz")) return new string[0];
				return ++misses < 12 ? new[] { "wait 0.25", "show quiz" } : new[] { "wait 3", "show" };
			}, new[] { "show quiz" });
			Assert.Contains(Won, o);
		}

		/// <summary>Each boss class: the bosses that need more than the first damage, won after the ninja has raised the
		/// player's level: the slime's splitting pieces, the three cats (whose gathering splits a hit of 1 into
		/// nothing), and the bartender's cocktail, an upward flick from each of the four columns of ingredients,
		/// drunk while it is tapped.</summary>
		[Theory]
		[InlineData("Slime", 100, "tap touchArea1", "tap touchArea2", "tap touchArea3", "tap touchArea4", "tap touchArea5", "tap touchArea6", "tap touchArea7", "tap touchArea8", "wait 0.02")]
		[InlineData("ThreeCat", 200, "tap touchArea1", "tap touchArea2", "tap touchArea3", "wait 0.05")]
		[InlineData("Bartender", 2, "drag touchArea1 0 400 90 200", "drag touchArea1 0 400 270 200", "drag touchArea1 0 400 450 200",
			"drag touchArea1 0 400 630 200", "wait 0.6", "tap touchArea1", "tap touchArea1", "tap touchArea1", "tap touchArea1", "tap touchArea1", "tap touchArea1")]
		public void StrongerBossesAreWonAfterAFirstBoss(string boss, int rounds, params string[] cycle)
		{
			using var p = new Player();
			string area = "Area_" + boss, tap = "tap Boss" + boss + "(Clone)";
			string o = Fight(p, "Ninja", "Main_Tutorial05", Repeat(60, "tap touchArea1").Concat(new[] { "wait 2", "tap ResearchResult/closeButton" })
				.Concat(Repeat(6, "wait 1", "tap LevelupPopup/okButton")).Concat(new[] { "tap UI/mapButton", "tap " + area, "tap " + area, "wait 12", tap, "wait 2" })
				.Concat(Repeat(rounds, cycle)).Concat(new[] { "wait 3", "show" }).ToArray());
			Assert.Contains(Won, o.Substring(o.LastIndexOf("tapped Canvas/AreaUI")));
		}
	}
}
