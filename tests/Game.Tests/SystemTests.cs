/*
 * Drives the game through a Player harness with command scripts (tap, drag, type, key, wait, show,
 * db) and checks the text it prints, its prefs file and its stored records. Most scripts begin
 * with start, prepended by Play. A second Run on the same Player serves as the game's next start,
 * which is how kept and restored state is tested. Checks are substring and regex matches, so they
 * depend on printed forms such as "[x]" for a set toggle and "[slider v]" for a slider.
 */
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
	/// <summary>Settings, backup and restore, saving, back and quit, the Facebook and community links, photo mode.</summary>
	public class SystemTests
	{
		/// <summary>
		/// Shared opening: two skipPanel taps, then a two-second wait before any test command.
		/// </summary>
		static readonly string[] start = { "tap skipPanel", "tap skipPanel", "wait 2" };

		static string[] Play(params string[] commands) { return start.Concat(commands).ToArray(); }

		/// <summary>
		/// Re-reads playerprefs.json from the data folder on each call, so it shows only what the
		/// game last wrote to disk.
		/// </summary>
		static JsonNode Prefs(Player p) { return JsonNode.Parse(File.ReadAllText(Path.Combine(p.data, "playerprefs.json"))); }

		static JsonNode Record(Player p, string name) { return p.Record(name); }

		/// <summary>What the game printed after its last "tapped" line.</summary>
		static string AfterLastTap(string o) { return o.Substring(o.IndexOf('\n', o.LastIndexOf("tapped"))); }

		[Fact]
		public void SettingsAreKeptAcrossARestart()
		{
			using var p = new Player();
			// Each toggle tapped here should read flipped in the next run, so push and useEvent
			// come back empty while soundEffect and the language label keep their defaults.
			p.Run(Play("tap menuButton", "tap setButton", "drag backgroundSound -30 0", "tap fps60", "tap vibration", "tap push",
				"tap fastSnackUse", "tap hideCatPopup", "tap useEvent", "tap setPopup/closeButton"));
			// Runs as a fresh start, so every expected value must come from saved state.
			string o = p.Run("tap menuButton", "tap setButton", "show setPopup");
			foreach (string shown in new[] { "fps30 [ ]", "fps60 [x]", "backgroundSound [slider 0.2]", "soundEffect [slider 1]", "Label \"Korean\"",
				"vibration [x]", "push [ ]", "fastSnackUse [x]", "hideCatPopup [x]", "useEvent [ ]" })
				Assert.Contains(shown, o);
		}

		[Fact]
		public void BackupSendsTheRecordsAsARequest()
		{
			using var p = new Player();
			// Container button 1 confirms the dialog; the db lines print the pending request and
			// feed a successful backup response.
			string o = p.Run(Play("tap menuButton", "tap backupButton", "show DialogBox(Clone)", "tap DialogBox(Clone)/_container/1",
				"db requests/{uid}/backup", "db responses/{uid}/backup {\"category\":\"backup\",\"success\":true}", "wait 1"));
			Assert.Contains("_text \"지금 진행 상황을 저장할까요?\"", o);
			// Requests print as one JSON object keyed by ids that start with "-"; the first such
			// line is parsed.
			JsonObject requests = JsonNode.Parse(o.Split('\n').First(l => l.StartsWith("{\"-"))).AsObject();
			// Exactly one request is expected, and its value is the backup itself, stored as a
			// JSON string.
			JsonNode backup = JsonNode.Parse((string)Assert.Single(requests).Value);
			Assert.Equal(10, backup.AsObject().Count);
			// Record keys in the backup are camel-cased: "QuestRecord" is looked up as
			// "questRecord".
			foreach (string name in new[] { "Quest", "Area", "Unlock", "Guide" })
				Assert.True(JsonNode.DeepEquals(Record(p, name + "Record"), backup[char.ToLower(name[0]) + name.Substring(1) + "Record"]), name);
		}

		[Fact]
		public void RestoreWithACodeReplacesTheRecordsAtTheNextStartAndARefusedCodeChangesNothing()
		{
			using var p = new Player();
			p.Run(start);
			JsonObject records = p.Backup();
			// A coin count of 500 makes the restored data visible on screen.
			records["userRecord"]["money"] = new JsonObject { ["coin"] = 500 };
			var restore = new JsonObject { ["category"] = "recover", ["success"] = true, ["msg"] = records.ToJsonString() };
			// The first code is refused through response r0. The second code is accepted through
			// r1, and container button 0 answers the following dialog.
			string o = p.Run("tap menuButton", "tap loadDataButton", "type inputField badcode", "tap sendButton",
				"db responses/{uid}/r0 {\"category\":\"recover\",\"success\":false}", "wait 1", "show LoadDataUI", "show ResourceViewer",
				"type inputField k3y0", "tap sendButton", "db requests/{uid}/recover", "db responses/{uid}/r1 " + restore.ToJsonString(), "wait 1",
				"show DialogBox(Clone)", "tap DialogBox(Clone)/_container/0", "show");
			// the codes typed in lower case are upper-cased as the typing ends
			Assert.Contains("inputField [input \"BADCODE\"]", o);
			// Coins still read 0 in this run, so the accepted restore has not been applied yet.
			Assert.Contains("moneyLabels0 \"0\"", o);
			// Both codes reach the request node in order, upper-cased.
			Assert.Matches("\\{\"-[^\"]+\":\"BADCODE\",\"-[^\"]+\":\"K3Y0\"\\}", o);
			Assert.Contains("_text \"기록을 불러왔어요. 게임을 다시 시작해 주세요.\"", o);
			// The closing show prints nothing after the last tap, which is the expected result
			// once the game has ended.
			Assert.Equal("", AfterLastTap(o).Trim());
			Assert.Contains("moneyLabels0 \"500\"", p.Run("show ResourceViewer"));
		}

		[Fact]
		public void ProgressIsAsItWasAfterQuitAndStart()
		{
			using var p = new Player();
			string o = p.Run(Play(new[] { "tap QuestElement(Clone)", "wait 1", "tap QuestDetailView/closeButton", "wait 1", "tap GuidePopup/closeButton",
				"wait 8", "tap StrayCat(Clone)", "wait 1.5" }.Concat(Enumerable.Repeat("tap touchArea0", 20))
				.Concat(new[] { "wait 2", "tap ResearchResult/closeButton", "tap LevelupPopup/okButton", "wait 2", "show ResourceViewer", "show QuestUI" }).ToArray()));
			// Captured before the restart so the AreaRecord can be compared byte for byte.
			string area = Record(p, "AreaRecord").ToJsonString();
			string again = p.Run("show ResourceViewer", "show QuestUI");
			// Cuts off the command echo, so only the two shows' printed output is compared.
			string Shown(string s) { return s.Substring(s.IndexOf("ResourceViewer")); }
			Assert.Contains("progress [slider 1]", again);
			Assert.DoesNotContain("moneyLabels0 \"0\"", again);
			Assert.Equal(Shown(o).TrimEnd(), Shown(again).TrimEnd());
			Assert.Contains(Record(p, "CampRecord")["campData"].AsArray(), c => c["cats"].AsArray().Count > 0);
			Assert.Equal(area, Record(p, "AreaRecord").ToJsonString());
		}

		[Fact]
		public void BackClosesTheTopLayerThenAsksToQuitAndQuitFromTheMenuSaves()
		{
			using var p = new Player();
			string o = p.Run(Play("tap shopButton", "wait 1", "show ShopUI", "key Escape", "show Canvas", "tap menuButton", "key Escape", "show Canvas", "key Escape",
				"show DialogBox(Clone)", "tap DialogBox(Clone)/_container/0",
				"db gifts/{uid}/g {\"kind\":\"Money\",\"items\":{\"coin\":300}}", "wait 1", "tap menuButton", "tap quitButton",
				"tap DialogBox(Clone)/_container/1", "show"));
			// Spans the output from the first Escape to the third, covering the Canvas shown after
			// each of the first two.
			string closed = o.Substring(o.IndexOf("key Escape"), o.LastIndexOf("key Escape") - o.IndexOf("key Escape"));
			Assert.Contains("ShopUI\n", o.Substring(0, o.IndexOf("key Escape")));
			foreach (string layer in new[] { "ShopUI", "MenuUI", "DialogBox" }) Assert.DoesNotContain(layer, closed);
			Assert.Contains("_text \"게임을 끝낼까요?\"", o);
			// After the quit is confirmed, the closing show prints nothing.
			Assert.Equal("", AfterLastTap(o).Trim());
			// The 300-coin gift arrived before quitting, so it shows here only if quitting saved.
			Assert.Contains("moneyLabels0 \"300\"", p.Run("show ResourceViewer"));
		}

		[Fact]
		public void FacebookAndCommunityButtonsSendTheLikeAndOpenTheLinks()
		{
			using var p = new Player();
			string[] free = { "tap shopButton", "wait 1", "tap toggleGroup/Free", "wait 1", "show facebookButton" };
			string o = p.Run(Play(free.Concat(new[] { "tap facebookButton", "wait 1", "show facebookButton", "db requests/{uid}/special",
				"tap ShopUI/closeButton", "tap menuButton", "tap communityButton", "db users/{uid}/specials/facebook true" }).ToArray()));
			Assert.Contains("facebookButton [button]\n", o);
			Assert.Contains("facebookButton [button, off]", o);
			Assert.Matches("\\{\"-[^\"]+\":\"facebook\"\\}", o);
			// lastLog holds the log of the latest Run only, so both links must open in the same
			// run.
			Assert.Contains("[OpenURL] https://social.example/game", p.lastLog);
			Assert.Contains("[OpenURL] https://community.example/game", p.lastLog);
			Assert.Contains("facebookButton [button, off]", p.Run(free));
		}

		[Fact]
		public void PhotoModeSharesOneScreenshotThenEnds()
		{
			using var p = new Player();
			// The second background tap, after photo mode has ended, must not produce a second
			// screenshot, which is why file 02 should not exist.
			p.Run(Play("tap UILock/button", "tap UILock/background", "wait 2", "tap UILock/background", "wait 2"));
			Assert.True(File.Exists(Path.Combine(p.data, "meow_screenshot_01.png")));
			Assert.False(File.Exists(Path.Combine(p.data, "meow_screenshot_02.png")));
			// The index has moved past the one saved file.
			Assert.Equal(2, (int)Prefs(p)["ints"]["Screenshot Index"]);
			Assert.Contains("currentActivity.startActivity", p.lastLog);
		}
	}
}
