using System.Text.RegularExpressions;
using Xunit;

namespace Game.Tests
{
	/// <summary>The start, from a fresh data folder through the opening to the main screen, and again.</summary>
	public class StartTests
	{
		/// <summary>The main screen as show prints it: the money counters and the bottom buttons.</summary>
		static string MainScreen(string output)
		{
			Assert.Contains("scene Game", output);
			foreach (string button in new[] { "InteriorButton [button]", "GoodsButton [button]", "InfoButton [button]" }) Assert.Contains(button, output);
			MatchCollection money = Regex.Matches(output, "ResourceViewer\\n(\\s+moneyLabels\\d \"[^\"]*\"\\n){4}");
			Assert.True(money.Count > 0, output);
			return Regex.Replace(money[money.Count - 1].Value, "\\s+", " ");
		}

		[Fact]
		public void WatchedOpeningGoesToTheMainScreenAndASecondStartStraightThere()
		{
			using var player = new Player();
			string first = player.Run("wait 30", "show", "wait 30", "tap startEventPanel", "wait 20", "show",
				"db users/{uid}/money/jelly 25", "wait 1", "show ResourceViewer");
			Assert.StartsWith("scene Opening", first);
			Assert.Contains("text \"", first);
			string money = MainScreen(first);
			Assert.Contains("moneyLabels3 \"25\"", money);

			string second = player.Run("show");
			Assert.StartsWith("scene Game", second);
			Assert.Equal(money, MainScreen(second));
		}

		[Fact]
		public void SkippedOpeningGoesToTheMainScreen()
		{
			using var player = new Player();
			string output = player.Run("tap skipPanel", "tap skipPanel", "wait 2", "show");
			Assert.StartsWith("scene Opening", output);
			MainScreen(output);
		}
	}
}
