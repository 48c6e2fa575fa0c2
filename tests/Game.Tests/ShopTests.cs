/*
 * Plays the shop, hot deals, attendance, ads, offerwalls, the event shop, letters, coupons and
 * server gifts through the built player, and checks what it prints and logs. Most tests start from
 * a fresh Player, pass the opening with the shared start commands, then write the server's answers
 * with `db` writes and read the game's requests back with `db` reads. Shown cuts one object's
 * printout out of the whole output so that assertions look only at that object. One test runs the
 * player inside the test process, in its own load context, so that it can set a static field of
 * the game's UnityEngine before the game starts.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Loader;
using Xunit;

namespace Game.Tests
{
	/// <summary>The shop, the event shop, letters, coupons and server gifts, played through the player.
	/// What the game's server would answer is written with `db`, as the server would write it.</summary>
	public class ShopTests
	{
		/// <summary>
		/// Two taps skip the opening and the wait lets the main screen load; every test here that
		/// uses Play or Research begins this way.
		/// </summary>
		static readonly string[] start = { "tap skipPanel", "tap skipPanel", "wait 2" };

		static string Play(Player player, params string[] commands) { return player.Run(start.Concat(commands).ToArray()); }

		/// <summary>The lines a `show` printed from the line naming the object until the next command's answer.</summary>
		static string Shown(string output, string name, int nth = 1)
		{
			// Only lines with no indent can match the name, so only an object printed at the top
			// of a show is found, never a child with the same name.
			string[] lines = output.Split('\n');
			int at = -1;
			for (int i = 0, n = 0; i < lines.Length; i++)
				if ((lines[i] == name || lines[i].StartsWith(name + " ")) && ++n == nth) { at = i; break; }
			Assert.True(at >= 0, "no show of " + name + "\n" + output);
			// Keeps the matched line and the indented lines under it, and stops at the first
			// unindented line; for "ResourceViewer\n  moneyLabels0 \"1k\"\ntapped …" it returns
			// the first two lines.
			return string.Join("\n", lines.Skip(at).TakeWhile((l, i) => i == 0 || l.StartsWith(" ")));
		}

		/// <summary>
		/// The first element of the Exchange tab, bought in both purchase tests.
		/// </summary>
		const string buyJelly100 = "tap Exchange/ShopElement(Clone)/button";

		[Fact]
		public void UnpaidPurchaseLeavesTheOfferOpenAndSendsNoReceipt()
		{
			using var player = new Player();
			string output = Play(player, "tap shopButton", "tap toggleGroup/Exchange", buyJelly100, "tap detailViewer/yesButton", "wait 2",
				"show detailViewer", "db requests/{uid}/purchases", "show ResourceViewer");
			Assert.Contains("cashLabel \"\\ 1,200\"", Shown(output, "detailViewer"));
			// The read of requests/{uid}/purchases printed null, so no receipt was written.
			Assert.Contains("\nnull\n", output);
			Assert.Contains("moneyLabels3 \"0\"", Shown(output, "ResourceViewer"));
			Assert.Contains("Purchasing product asychronously: 'jelly_100'", player.lastLog);
			Assert.DoesNotContain("ProcessPurchase", player.lastLog);
		}

		/// <summary>The game's assemblies loaded apart, so that their static state is this run's own (DataTests keeps
		/// the engine loaded in the test process).</summary>
		sealed class Apart : AssemblyLoadContext
		{
			/// <summary>
			/// A collectible context, so that the loaded assemblies can later be unloaded.
			/// </summary>
			public Apart() : base("paid", true) { }

			protected override Assembly Load(AssemblyName name)
			{
				// Only these three assemblies are loaded again from the build folder; returning
				// null sends every other name to the default context, which the test process
				// shares.
				return new[] { "player", "Assembly-CSharp", "UnityEngine" }.Contains(name.Name)
					? LoadFromAssemblyPath(Path.Combine(AppContext.BaseDirectory, name.Name + ".dll")) : null;
			}
		}

		/// <summary>The one game run inside the test process: only a test's own call may make the billing stand-in
		/// answer paid, and the player never does. The same player and commands, its assemblies loaded apart.</summary>
		[Fact]
		public void PaidPurchaseSendsTheReceiptRemovesTheBannerAndShowsTheServersJelly()
		{
			// A data folder of its own, named like Player's, since no Player is used here.
			string data = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			TextReader input = Console.In;
			TextWriter output = Console.Out, error = Console.Error;
			var printed = new StringWriter();
			var log = new StringWriter();
			var apart = new Apart();
			// the player runs itself again under the device clock unless the clock is named as loaded: this run goes without
			string preload = Environment.GetEnvironmentVariable("LD_PRELOAD");
			// Restored in the finally block, so the variable only changes for this run.
			Environment.SetEnvironmentVariable("LD_PRELOAD", "libdeviceclock.so");
			try
			{
				// Loads by name made while the player runs resolve in the Apart context, not in
				// the default one.
				using var reflection = apart.EnterContextualReflection();
				Assembly player = apart.LoadFromAssemblyName(new AssemblyName("player"));
				// The field is set on the Apart copy of UnityEngine, the one the player uses;
				// setting it on the test process's copy would not change this run.
				apart.LoadFromAssemblyName(new AssemblyName("UnityEngine")).GetType("UnityEngine.Purchasing.UnityPurchasing").GetField("testAnswersPaid").SetValue(null, true);
				// The same commands as the unpaid test, plus the server's purchase response and
				// jelly grant, ending with quit.
				Console.SetIn(new StringReader(string.Join("\n", start.Concat(new[] { "tap shopButton", "tap toggleGroup/Exchange", buyJelly100,
					"tap detailViewer/yesButton", "wait 1", "db requests/{uid}/purchases", "db responses/{uid}/p1 {\"category\":\"purchase\",\"success\":true}",
					"db users/{uid}/money/jelly 100", "wait 2", "show ResourceViewer", "quit" }))));
				Console.SetOut(printed);
				Console.SetError(log);
				// The entry point runs on this thread and returns only once the player has ended,
				// so the printout is complete when read below.
				player.EntryPoint.Invoke(null, new object[] { new[] { "--data", data } });
			}
			finally
			{
				// Console and environment are restored even if the player throws, so later tests
				// in this process print to the real console.
				Environment.SetEnvironmentVariable("LD_PRELOAD", preload);
				Console.SetIn(input);
				Console.SetOut(output);
				Console.SetError(error);
				try { Directory.Delete(data, true); } catch (IOException) { }
			}
			string shown = printed.ToString();
			// The quotes are escaped, which shows the receipt is held as a JSON string inside the
			// printed purchase request.
			Assert.Contains("\\\"TransactionID\\\"", shown);
			Assert.Contains("moneyLabels3 \"100\"", Shown(shown, "ResourceViewer"));
			Assert.Contains("ProcessPurchase: PASS. Product: 'jelly_100'", log.ToString());
			Assert.Contains("banner YOUR_ANDROID_AD_UNIT_ID hide", log.ToString());
		}

		[Fact]
		public void HotDealAndExchangeAreBoughtForJelly()
		{
			using var player = new Player();
			const string deal = "[{\"key\":\"hotdeal_fur\",\"type\":[\"Money\"],\"item\":[\"fur\"],\"value\":[500],\"priceKind\":\"jelly\",\"price\":5,\"sprite\":\"exchange_fur\",\"productType\":\"Consumable\",\"bought\":false}]";
			// The deal costs 5 of the 25 jelly written, which leaves 20 before the exchange.
			string output = Play(player, "db users/{uid}/money/jelly 25", "db users/{uid}/hotdeals " + deal,
				"db responses/{uid}/h1 {\"category\":\"hotdeal\",\"success\":true}", "wait 1",
				"tap shopButton", "tap hotdealRoot/ShopElement(Clone)/button", "tap detailViewer/yesButton", "db requests/{uid}/buy_hotdeal",
				"db users/{uid}/hotdeals/0/bought true", "db responses/{uid}/r1 {\"category\":\"buy_shop\",\"success\":true}", "wait 2",
				"show hotdealRoot",
				"tap toggleGroup/Exchange", "tap Exchange/ShopElement(Clone)/button#3", "tap detailViewer/yesButton", "db requests/{uid}/buy_shop",
				"wait 1", "show ResourceViewer");
			// The buy_hotdeal request read back names the deal's key.
			Assert.Contains("\"hotdeal_fur\"}", output);
			// The deal button is off once the server marks the deal bought.
			Assert.Contains("button [button, off]\n    price \"5\"", Shown(output, "hotdealRoot"));
			Assert.Contains("\"exchange_coin\"}", output);
			Assert.Contains("moneyLabels3 \"10\"", Shown(output, "ResourceViewer"));
		}

		[Fact]
		public void AttendanceIsClaimedOnceUntilTheNextTime()
		{
			using var player = new Player();
			string output = Play(player, "tap shopButton", "tap attendButton", "db requests/{uid}/attend",
				"db responses/{uid}/a1 {\"category\":\"attend\",\"success\":true}", "wait 2", "show dataRoot/Heart");
			// The attend request read back ends with the "free" value.
			Assert.Contains(":\"free\"}", output);
			// Shown finds Heart because the show's root is dataRoot/Heart, printed under its short
			// name.
			Assert.Contains("attendButton [button, off]", Shown(output, "Heart"));
			Assert.Contains("[Analytics] get_daily_reward", player.lastLog);
		}

		[Fact]
		public void WatchedAdAsksForJellyAndStartsTheCooldown()
		{
			using var player = new Player();
			string output = Play(player, "tap shopButton", "tap toggleGroup/Free", "tap adButton", "wait 2", "db requests/{uid}/ad", "show dataRoot/Free");
			// The ad request read back holds true.
			Assert.Contains(":true}", output);
			string free = Shown(output, "Free");
			Assert.Contains("adButton [button, off]", free);
			Assert.Contains("adRemainTime \"", free);
		}

		[Fact]
		public void OfferwallButtonsOpenTheOfferwalls()
		{
			using var player = new Player();
			// Each button is only checked through the log line it writes.
			Play(player, "tap shopButton", "tap toggleGroup/Free", "tap igaworksButton", "tap tnkButton", "tap nasButton", "tap tapjoyButton");
			foreach (string wall in new[] { "[Adpopcorn] offerwall", "[TnkAd] offerwall", "[NAS] offerwall", "[Tapjoy] show TapjoyOfferwall" })
				Assert.Contains(wall, player.lastLog);
		}

		[Fact]
		public void StoreBadgeOpensAttendanceThenTheFreeJellyTab()
		{
			using var player = new Player();
			string output = Play(player, "tap adStoreButton", "show toggleGroup", "tap attendButton",
				"db responses/{uid}/a1 {\"category\":\"attend\",\"success\":true}", "wait 2", "tap ShopUI/closeButton", "tap adStoreButton", "show toggleGroup");
			// Before attendance is claimed, the store badge opens the Heart tab; after the claim
			// the second show has the Free tab selected.
			Assert.Contains("Heart [x]", Shown(output, "toggleGroup"));
			Assert.Contains("Free [x]", Shown(output, "toggleGroup", 2));
		}

		/// <summary>Through the opening, with the first quest's detail and guide closed so the cats come, then some
		/// seconds of researching whatever cat comes (as ProgressTests plays it).</summary>
		static string[] Research(int seconds)
		{
			// Unlike the ProgressTests version, this one includes the opening, also taps
			// touchArea0 and leaves the last research running.
			return start.Concat(new[] { "tap QuestElement(Clone)", "wait 1", "tap QuestDetailView/closeButton", "wait 1", "tap GuidePopup/closeButton" })
				.Concat(Enumerable.Repeat(new[] { "wait 0.5", "tap StrayCat(Clone)", "tap touchArea0", "tap ResearchResult/closeButton", "tap LevelupPopup/okButton" },
				seconds * 2).SelectMany(c => c)).ToArray();
		}

		[Fact]
		public void BannerShowsAndHidesDuringResearch()
		{
			using var player = new Player();
			player.Run(Research(15));
			string log = player.lastLog;
			int shown = log.IndexOf("banner YOUR_ANDROID_AD_UNIT_ID show"), hidden = log.IndexOf("banner YOUR_ANDROID_AD_UNIT_ID hide");
			// A hide must come after the first show.
			Assert.True(shown >= 0 && hidden > shown, log);
			// Searching from the first hide on requires the banner to show again after it.
			Assert.Contains("banner YOUR_ANDROID_AD_UNIT_ID show", log.Substring(hidden));
		}

		/// <summary>With the event's progress far ahead of what was earned, each research drops the most (5); a whole
		/// number of progress comes back from the database as a long.</summary>
		[Fact]
		public void ResearchEarnsEventMoneyWhichANewEventResets()
		{
			using var player = new Player();
			// The event is written before the opening commands, so the game has it when the main
			// screen loads.
			string output = player.Run(new[] { "db event_info {\"name\":\"winter\",\"active\":true,\"progress\":10000000000,\"end_time\":4102444800000}" }
				.Concat(Research(15)).Append("show eventRoot").ToArray());
			int earned = int.Parse(System.Text.RegularExpressions.Regex.Match(Shown(output, "eventRoot"), "eventValue \"(\\d+)\"").Groups[1].Value);
			// Each research adds 5, so any positive total is a multiple of 5.
			Assert.True(earned > 0 && earned % 5 == 0, output);
			string db = Path.Combine(player.data, "firebase_database.json");
			// The database file in the data folder is edited between runs; at the next start the
			// game reads an event with another name and the event money starts again at 0.
			File.WriteAllText(db, File.ReadAllText(db).Replace("\"winter\"", "\"spring\""));
			Assert.Contains("eventValue \"0\"", Shown(player.Run("wait 1", "show eventRoot"), "eventRoot"));
		}

		/// <summary>
		/// Unlike the event-money test, progress here is a fraction, 0.5.
		/// </summary>
		const string winter = "db event_info {\"name\":\"winter\",\"active\":true,\"progress\":0.5,\"end_time\":4102444800000}";

		[Fact]
		public void EventShopSellsOneFurnitureForEventMoneyAndTheRestForJelly()
		{
			using var player = new Player();
			string output = player.Run(new[] { winter }.Concat(start).Concat(new[] {
				"db users/{uid}/money/jelly 25", "db gifts/{uid}/g1 {\"kind\":\"Money\",\"items\":{\"event1\":60}}", "wait 1",
				"tap eventRoot", "show EventUI", "tap EventElement(Clone)/button", "tap detailView/noButton", "show detailView",
				"tap EventElement(Clone)/button", "tap detailView/yesButton", "db requests/{uid}/buy_event_interior",
				"db users/{uid}/interiors/Notebook_Event 1", "db responses/{uid}/r1 {\"category\":\"interior\",\"success\":true}", "wait 2",
				"show EventUI", "tap buyAllButton", "tap MeowAlert/okButton", "db requests/{uid}/buy_event_all" }).ToArray());
			// Before any purchase, buying all costs 9 jelly.
			Assert.Contains("buyAllPriceText \"9\"", Shown(output, "EventUI"));
			// the detail cancelled first, then the item bought: one request
			Assert.Contains("noButton (scene Game)\nerror: no active object detailView", output);
			// The request is stored under a generated key starting with '-'.
			Assert.Matches("\\{\"-[^\"]+\":\"Notebook_Event\"\\}", output);
			string after = Shown(output, "EventUI", 2);
			// The bought furniture's button is off and its price shows 50.
			Assert.Contains("moneyPrice \"50\"\n      button [button, off]", after);
			Assert.Contains("buyAllPriceText \"4\"", after);
			// The buy-all request read back carries the interior still unbought, the jelly price
			// of 4 and a money value of 60.
			Assert.Contains("{\"interiors\":[\"ChristmasTree_Event\"],\"jelly\":4,\"money\":60}", output);
		}

		[Fact]
		public void ClaimedLetterIsAskedForAndLeavesTheBox()
		{
			using var player = new Player();
			string output = Play(player, "db users/{uid}/messages/m1 {\"createdAt\":1700000000000,\"message\":\"welcome gift\",\"kind\":\"Money\",\"key\":\"jelly\",\"quantity\":30}",
				"wait 1", "tap letterBoxButton", "show LetterBox", "tap LetterBoxElement(Clone)", "wait 2", "show UI", "db requests/{uid}/messages");
			Assert.Contains("title \"welcome gift\"", Shown(output, "LetterBox"));
			// Once its only letter is claimed, the letter box button is gone from the UI printout.
			Assert.DoesNotContain("letterBoxButton", Shown(output, "UI"));
			// The messages request read back marks m1 as claimed.
			Assert.Contains("{\"m1\":true}", output);
		}

		[Fact]
		public void CouponWithAWrongCheckDigitIsRefusedAndAGoodOneGoesToTheServer()
		{
			using var player = new Player();
			// The two codes differ only in the last character; the second is typed in lower case.
			string output = Play(player, "tap couponButton", "type inputField HELLOCATS2024ABA", "tap sendButton", "show DialogBox(Clone)",
				"db requests/{uid}/coupons", "tap DialogBox(Clone)/_container/0", "type inputField hellocats2024abo", "tap sendButton", "wait 1", "db requests/{uid}/coupons");
			Assert.Contains("_text \"쓸 수 없는 쿠폰이에요.\"", Shown(output, "DialogBox(Clone)"));
			// The read after the refused code printed null, so nothing was sent.
			Assert.Contains("\nnull\n", output);
			// The code sent is in upper case, as the server gets it.
			Assert.Contains("{\"using\":\"HELLOCATS2024ABO\"}", output);
		}

		[Fact]
		public void ServerGiftReachesThePlayerAndServerMessagesShowAsAlerts()
		{
			using var player = new Player();
			string output = Play(player, "db gifts/{uid}/g1 {\"kind\":\"Money\",\"items\":{\"coin\":1000}}", "wait 2", "show ResourceViewer", "db gifts/{uid}",
				"db responses/{uid}/m1 {\"category\":\"gift\",\"success\":true,\"msg2\":{\"text\":\"ui_minigame_reward_1\",\"values\":[\"1000\"]}}", "wait 1",
				"show DialogBox(Clone)", "db responses/{uid}");
			// The 1000 coins are shown as "1k".
			Assert.Contains("moneyLabels0 \"1k\"", Shown(output, "ResourceViewer"));
			// The message's values fill the text of its key.
			Assert.Contains("_text \"1000 보상\"", Shown(output, "DialogBox(Clone)"));
			// the gift and the message are taken off the server once handled
			Assert.Equal(3, output.Split("\nnull\n").Length - 1);
		}
	}
}
