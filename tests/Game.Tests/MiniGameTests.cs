using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>The mini games, the catnip garden and the palace fortune, played through the player.</summary>
	public class MiniGameTests
	{
		/// <summary>A player past the opening whose save the server gives back by the game's own restore (a "recover"
		/// response, applied at the next start, as MapTests) with what the main quests unlock (the map, the mini games,
		/// the garden, the palace) and some fur.</summary>
		static Player Progressed()
		{
			var player = new Player();
			player.Run("tap skipPanel", "tap skipPanel", "wait 2");
			JsonObject records = player.Backup();
			records["unlockRecord"]["unlockKeys"] = new JsonArray("UI_Map", "SameCat", "SameBox", "Puzzle2048", "UI_Catnip", "UI_Gacha");
			records["userRecord"]["money"] = new JsonObject { ["fur"] = 100 };
			player.Restore(records);
			return player;
		}

		/// <summary>The commands that fly the balloon to the area whose map point is named so.</summary>
		static string[] TravelTo(string area) { return new[] { "tap mapButton", "wait 1", "tap " + area, "wait 1", "tap " + area, "wait 10" }; }

		static string[] Play(string area, params string[] moves)
		{
			return TravelTo(area).Concat(new[] { "show MiniGameUI", "tap _startButton", "wait 4" }).Concat(moves).ToArray();
		}

		/// <summary>The score as the panel last showed it (with thousands commas).</summary>
		static string Score(string output) { return Regex.Matches(output, "Score: ([\\d,]+)").Last().Groups[1].Value; }

		static int Points(string output) { return int.Parse(Score(output).Replace(",", "")); }

		/// <summary>The reward row's popup and the cooldown the game then starts.</summary>
		static void AssertResult(string output, string title, bool coolingDown = true)
		{
			Assert.Contains("titleLabel \"" + title + " 보상\"", output);
			Assert.Contains("explainLabel \"점수 " + Score(output) + "\"", output);
			if (coolingDown) Assert.Matches("_cooldownTime \"00:\\d\\d 후 시작\"", output);
		}

		[Fact]
		public void SameCatSortsCatsForAScoreAndAReward()
		{
			using Player player = Progressed();
			// a wrong side blocks for half a second, then the other side is right
			string output = player.Run(Play("SameCat", Enumerable.Repeat(new[] { "tap left", "wait 0.6", "tap right", "wait 0.6" }, 10).SelectMany(m => m)
				.Concat(new[] { "wait 30", "show", "tap _esc", "show MiniGameUI" }).ToArray()));
			Assert.Contains("_startButton [button]", output);
			Assert.True(Points(output) >= 100, output);
			AssertResult(output, "같은 고양이 찾기");
		}

		[Fact]
		public void SameBoxOpensPairsUntilEveryBoxIsCleared()
		{
			using Player player = Progressed();
			// two pairs of boxes: whichever box 0 matches, these taps clear both pairs
			string output = player.Run(Play("SameBox", new[] { "0 1", "0 2", "0 3", "1 2" }
				.SelectMany(p => new[] { "tap boxesTr/box" + p[0], "tap boxesTr/box" + p[2], "wait 1" }).Concat(new[] { "wait 1", "show" }).ToArray()));
			Assert.True(Points(output) > 0, output);
			AssertResult(output, "상자 속 고양이");
		}

		[Fact]
		public void Puzzle2048MergesUntilTheBoardIsStuck()
		{
			using Player player = Progressed();
			// swipes down, left, right and up in turn fill the board until nothing merges
			string output = player.Run(Play("Puzzle2048", Enumerable.Repeat(new[] { "0 -500", "-500 0", "500 0", "0 500" }, 100).SelectMany(m => m)
				.Select(d => "drag Puzzle2048 " + d).Concat(new[] { "wait 1", "show", "tap _esc", "show MiniGameUI" }).ToArray()));
			Assert.True(Points(output) > 100, output);
			// the minute of cooldown that started with the game has run out during the swipes
			AssertResult(output, "고양이 2048", false);
		}

		[Fact]
		public void CatnipGardenGrowsASnackFromABoughtPot()
		{
			using Player player = Progressed();
			string[] pot = { "tap catnipPointRoot/CatnipPoint(Clone)#9" };
			string output = player.Run(TravelTo("SameCat").Concat(new[] { "tap catnipButton", "wait 3", "tap FlowerPot", "wait 1", "tap okButton", "wait 1",
				"tap Seed" }).Concat(pot).Concat(new[] { "wait 1", "tap Water" }).Concat(pot).Concat(new[] { "wait 2", "tap Fertilizer", "wait 1", "show catnipPointRoot" })
				// fertilizer skips the bud's wait (the garden grows by the clock), then the flower opens into a snack
				.Concat(pot).Concat(new[] { "wait 2" }).Concat(pot).Concat(new[] { "wait 3" }).Concat(pot).Concat(new[] { "wait 4", "show ResourceViewer" }).ToArray());
			// the bud's 30 s, counted by the clock
			Assert.Matches("_remainTick \"0:[0-2]\\d\"\\n\\s+_fertilizer \"x1\"", output);
			Assert.Contains("moneyLabels1 \"90\"", output);
			// the first harvest is always the first snack, and the snack bag counts it
			Assert.Equal(1, (int)player.Record("UserRecord")["snacks"]["Snack_Dmg"]["count"]);
			// the garden is set out at the start, so the mini-game panel's harvest highlight reads it from then on
			Assert.DoesNotContain("Catnip.IsHarvest", player.lastLog);
		}

		/// <summary>In the palace: a draw button, its confirmation, then the server's draw (written as the server
		/// would) comes back through fortunes/{uid} and the prize shows.</summary>
		static string Fortune(Player player, string kind, string prize)
		{
			return player.Run(TravelTo("Palace").Concat(new[] { "db users/{uid}/money/jelly 100", "tap fortune_" + kind, "wait 1", "tap _container/1", "wait 6",
				"db requests/{uid}/fortune", "db fortunes/{uid}/draw " + prize, "wait 2", "show", "db fortunes/{uid}" }).ToArray());
		}

		[Fact]
		public void PaidFortuneAsksTheServerAndShowsTheDraw()
		{
			using Player player = Progressed();
			string output = Fortune(player, "Jellygacha_Interior", "{\"itemKind\":\"Interior\",\"itemKey\":\"Rug\",\"rewardCount\":1}");
			Assert.Matches("\\{\"-[^\"]+\":\"Jellygacha_Interior\"\\}", output);
			Assert.Contains("titleLabel \"운세 뽑기\"", output);
			Assert.Contains("explainLabel \"가구 운세를 뽑을까요?\"", output);
			Assert.EndsWith("null", output.TrimEnd());
		}

		[Fact]
		public void FreeFortuneAfterAnAdStartsItsHourOfCooldown()
		{
			using Player player = Progressed();
			string output = Fortune(player, "Adgacha", "{\"itemKind\":\"Money\",\"itemKey\":\"coin\",\"rewardCount\":500}");
			Assert.Matches("\\{\"-[^\"]+\":\"Adgacha\"\\}", output);
			Assert.Contains("valueLabel \"500\"", output);
			Assert.Matches("fortune_Adgacha \\[button, off\\]\\n\\s+label \"(1시간|59분)\\s+후 무료\"", output);
		}
	}
}
