using System.Linq;
using Xunit;

namespace Game.Tests
{
	/// <summary>The anti-cheat detectors beside CheatDetectProcessor: after the skipped opening, two minutes of game time run
	/// in a moment of real time (the game's clock sped up, the device's clock ahead) and both cheats are reported to the
	/// server; a few seconds of play report nothing.</summary>
	public class CheatTests
	{
		static readonly string[] start = { "tap skipPanel", "tap skipPanel" };

		[Fact]
		public void ALongWaitIsReportedAsSpeedAndTimeCheats()
		{
			using var p = new Player();
			string reports = p.Run(start.Concat(new[] { "wait 120", "db requests/{uid}/cheat" }).ToArray()).TrimEnd().Split('\n').Last();
			Assert.Contains("\"speed\"", reports);
			Assert.Contains("\"time\"", reports);
			Assert.Contains("Detect Cheat~!! : speed", p.lastLog);
			Assert.Contains("Detect Cheat~!! : time", p.lastLog);
		}

		[Fact]
		public void AShortPlayReportsNothing()
		{
			using var p = new Player();
			string o = p.Run(start.Concat(new[] { "wait 1", "wait 2", "show", "wait 1", "db requests/{uid}/cheat" }).ToArray());
			Assert.Contains("scene Game", o);
			Assert.Equal("null", o.TrimEnd().Split('\n').Last());
			Assert.DoesNotContain("Detect Cheat", p.lastLog);
		}
	}
}
