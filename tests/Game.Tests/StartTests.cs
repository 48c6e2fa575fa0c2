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

		/// <summary>The server's answer read at start-up: a minimum version newer than the build holds the start at the
		/// forced update's alert, a newer last version asks and goes on to the game when declined, and a server info that
		/// gives no answer ("alive" missing) ends in the alert to check the connection, then the one to quit.</summary>
		[Fact]
		public void UpdateAndNoAnswerAlertsShowAtStartUp()
		{
			string Second(string db, params string[] commands)
			{
				using var player = new Player();
				player.Run("db server_info/" + db);
				return player.Run(commands);
			}
			string forced = Second("versions/android/min \"9.9.9\"", "show Canvas");
			Assert.Contains("scene Loading\nCanvas\n  DialogBox(Clone)", forced);
			Assert.Contains("_text \"업데이트를 해야 계속할 수 있어요.\"", forced);
			Assert.Contains("label \"종료\"", forced);
			string optional = Second("versions/android/last \"9.9.9\"", "show Canvas", "tap DialogBox(Clone)/_container/0", "wait 1");
			Assert.Contains("_text \"새 버전이 나왔어요. 업데이트할까요?\"", optional);
			Assert.Contains("tapped Canvas/DialogBox(Clone)/_container/0 (scene Game)", optional);
			string none = Second("alive null", "show Canvas", "tap DialogBox(Clone)/_container/0", "wait 1", "show Canvas");
			Assert.Contains("_text \"인터넷 연결이 필요해요.\"", none);
			Assert.Matches("_text \"인터넷이 연결되어도[^\"]*\"\\n    _container\\n      0 \\[button\\]\\n        label \"종료\"", none);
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
