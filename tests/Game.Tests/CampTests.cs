using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
	/// <summary>Camp management from the main screen: interiors, edit mode, toys, snacks, goods, totems.</summary>
	public class CampTests
	{
		/// <summary>A player as Restored gives, then the commands; what the player printed.</summary>
		static string Play(params string[] commands)
		{
			using Player player = Restored();
			return player.Run(new[] { "wait 2" }.Concat(commands).ToArray());
		}

		/// <summary>A player past the opening whose save the server gives back by the game's own restore (a "recover"
		/// response, applied at the next start) with the interiors, toys, snacks, goods, map and bosses unlocked, as later
		/// in the game, and the given change.</summary>
		static Player Restored(System.Action<JsonObject> change = null)
		{
			var player = new Player();
			player.Run("tap skipPanel", "tap skipPanel", "wait 2");
			// the backup the server holds: the records this player saved, with the unlocks added
			JsonObject records = player.Backup();
			records["unlockRecord"]["unlockKeys"] = new JsonArray("UI_Interior", "UI_Toy", "UI_Snack", "UI_Item", "UI_Map", "AppearBoss");
			change?.Invoke(records);
			player.Restore(records);
			return player;
		}

		/// <summary>A new player's bottom bar: the interior, toy, snack and goods buttons open nothing until their unlocks
		/// are reached (here all at once by the debug panel), then each opens its panel.</summary>
		[Fact]
		public void BottomBarButtonsOpenTheirPanelsOnceUnlocked()
		{
			using var player = new Player();
			string[] open = { "tap InteriorButton", "show InteriorUI", "tap ToyDetailViewButton", "show ToyUI", "tap SnackButton", "show snackInventory",
				"tap GoodsButton", "show GoodsInventory" };
			string output = player.Run(new[] { "tap skipPanel", "tap skipPanel", "wait 2" }.Concat(open)
				.Concat(new[] { "tap openButton", "tap unlockButton", "tap unlockAllButton", "tap hideButton", "wait 1" }).Concat(open).ToArray());
			string locked = output.Substring(0, output.IndexOf("tapped DebugCanvas/openButton")), unlocked = output.Substring(output.IndexOf("waited 1"));
			foreach (string panel in new[] { "InteriorUI", "ToyUI", "snackInventory", "GoodsInventory" })
			{
				Assert.Contains("error: no active object " + panel, locked);
				Assert.Contains("\n" + panel + "\n", unlocked);
			}
		}

		[Fact]
		public void InteriorBoughtThroughTheServerIsPlaced()
		{
			using Player player = Restored();
			string output = player.Run("wait 2", "db gifts/{uid}/g1 {\"kind\":\"Money\",\"items\":{\"coin\":1000}}", "wait 1",
				"tap InteriorButton", "tap InteriorElement(Clone)#3", "tap detailViewer/yesButton", "db requests/{uid}/buy_interior",
				"db users/{uid}/interiors/Basket 1", "db responses/{uid}/r1 {\"category\":\"interior\",\"success\":true}", "wait 1",
				"tap point1", "wait 2", "tap InteriorElement(Clone)#3", "show detailViewer/yesText", "show ResourceViewer");
			// the request, the ownership and the answer come from the server; the coin price is taken here
			Assert.Matches("\\{\"-[^\"]+\":\"Basket\"\\}", output);
			Assert.Contains("yesText \"치우기\"\nResourceViewer\n  moneyLabels0 \"700\"", output);
		}

		[Fact]
		public void GiftedCushionReplacesTheBoxThenIsRemoved()
		{
			string output = Play("db gifts/{uid}/g1 {\"kind\":\"Interior\",\"items\":{\"Cushion\":1}}", "wait 1",
				"tap InteriorButton", "tap InteriorElement(Clone)#2", "tap detailViewer/yesButton", "tap InteriorButton", "tap point0",
				"show DialogBox(Clone)/_text", "tap DialogBox(Clone)/_container/1", "wait 1",
				"tap InteriorElement(Clone)#2", "show detailViewer/yesText", "tap InteriorElement(Clone)", "show detailViewer/yesText",
				"tap InteriorElement(Clone)#2", "tap detailViewer/yesButton", "tap InteriorElement(Clone)#2", "show detailViewer/yesText");
			// while it is being placed the bottom bar is hidden
			Assert.Contains("error: Canvas/Panels/BottomUI/InteriorButton takes no touches", output);
			Assert.Contains("_text \"방석 - 여기에 놓을까요?\"", output);
			// the cushion placed ("remove"), the box it replaced back to bought ("place"), then the cushion removed
			Assert.Contains("yesText \"치우기\"\ntapped Canvas/Panels/InteriorUI/layout/InteriorElement(Clone) (scene Game)\nyesText \"배치하기\"", output);
			Assert.EndsWith("yesText \"배치하기\"\n", output);
		}

		[Fact]
		public void LongPressOnASeatedCatEntersEditModeWhereTheCatIsSentAway()
		{
			// a cat on the first spot, that came a moment ago to play 5 minutes
			using Player player = Restored(r => r["campRecord"]["campData"][0]["cats"] = JsonNode.Parse("[{\"catKey\":\"Common_Solid_Yellow\",\"startTicks\":" +
				System.DateTime.UtcNow.Ticks + ",\"aniTicks\":3000000000,\"totalRewardFloccus\":10,\"areaLevel\":1}]"));
			string output = player.Run("wait 2", "show EditCampPointUI", "hold FunnyCat(Clone) 1.5", "show EditCampPointUI", "tap InteriorButton", "tap FunnyCat(Clone)", "wait 1",
				"show EditCampPointUI", "tap FunnyCat(Clone)");
			// the spot's button shows only in edit mode and while a cat sits there, over the cat: a tap on the cat sends it away
			Assert.Contains("waited 2 (scene Game)\n(nothing to show)\nheld", output);
			Assert.Contains("EditCampPointUI\n  campButtons\n    catButtonRoot\n      cat0 [button]\nerror: Canvas/Panels/BottomUI/InteriorButton takes no touches\ntapped", output);
			Assert.EndsWith("(nothing to show)\nerror: no active object FunnyCat(Clone)\n", output);
		}

		[Fact]
		public void ToysAreBoughtUpgradedAndSwitched()
		{
			string output = Play("db gifts/{uid}/g1 {\"kind\":\"Money\",\"items\":{\"coin\":1000}}", "wait 1", "tap ToyDetailViewButton",
				"tap ToyElement(Clone)/button", "tap MeowAlert/okButton", "tap ToyUI/upgrade", "wait 3", "show ToyUI/levelLabel", "show ResourceViewer",
				"tap ToyElement(Clone)/button#2", "tap MeowAlert/okButton", "tap ToyElement(Clone)#2", "wait 3", "show ToyUI/currDmgLabel", "show ResourceViewer");
			// the feather bought (50) and raised to level 2 (80): damage 1 + 0.5; the yarn bought (500) and chosen: + 5
			Assert.Contains("levelLabel \"Lv 2\"\nResourceViewer\n  moneyLabels0 \"870\"", output);
			Assert.Contains("currDmgLabel \"공격력 <color=#008000>+6.5</color>\"\nResourceViewer\n  moneyLabels0 \"370\"", output);
		}

		[Fact]
		public void SnackUsedThroughItsDetailViewOrAtOnceRunsItsBuff()
		{
			string output = Play("db gifts/{uid}/g1 {\"kind\":\"Snack\",\"items\":{\"Snack_Dmg\":3}}", "wait 1", "show BuffState",
				"tap SnackButton", "tap SnackElement(Clone)", "tap detailView/okButton", "wait 1", "show SnackElement(Clone)", "show BuffState",
				"wait 60", "show BuffState", "tap UI/menuButton", "tap setButton", "tap setPopup/fastSnackUse", "tap setPopup/closeButton",
				"tap SnackElement(Clone)", "show detailView", "show SnackElement(Clone)", "show BuffState");
			Assert.DoesNotContain("BuffElement", output.Substring(0, output.IndexOf("tapped Canvas/Panels/BottomUI/SnackButton")));
			// the snack's minute, then its icon goes; with the fast use set, a tap uses one without asking
			Assert.Contains("SnackElement(Clone) [button]\n  label \"2\"\nBuffState\n  layout\n    BuffElement(Clone)", output);
			Assert.Contains("waited 60 (scene Game)\n(nothing to show)\n", output);
			Assert.EndsWith("error: no active object detailView\nSnackElement(Clone) [button]\n  label \"1\"\nBuffState\n  layout\n    BuffElement(Clone) [tap]\n", output);
		}

		[Fact]
		public void BroomSweepsTheCampAndTheIncenseBurnerAndBossTicketServeInABossArea()
		{
			// the area's boss researched lately: an hour before it comes again
			using Player player = Restored(r => r["bossRecord"]["coolDownTicks"]["Boss_Manekineko"] = 36_000_000_000L);
			string output = player.Run("wait 2", "db gifts/{uid}/g1 {\"kind\":\"Item\",\"items\":{\"Broom\":2,\"IncenseBurner\":1,\"CallBossCat\":1}}", "wait 1",
				"tap GoodsButton", "tap Consumable", "tap GoodsElement(Clone)", "tap goodsDetailView/yesButton", "wait 11", "show GoodsInventory/layout",
				"tap GoodsElement(Clone)#2", "show goodsDetailView/message", "tap goodsDetailView/yesButton", "tap GoodsButton",
				"tap UI/mapButton", "tap Area_Manekineko", "tap Area_Manekineko", "wait 6", "tap BossManekineko(Clone)", "show BuffState",
				"tap GoodsButton", "tap GoodsElement(Clone)#2", "tap goodsDetailView/yesButton", "tap GoodsElement(Clone)#2", "tap goodsDetailView/yesButton",
				"wait 1", "show BuffState", "tap BossManekineko(Clone)");
			// the broom's cycle is 10 s and a sweep uses one broom; the burner and the ticket only serve in a boss area
			Assert.Contains("layout\n  GoodsElement(Clone) [button]\n    value \"1\"\n  GoodsElement(Clone) [button]\n    value \"1\"\n  GoodsElement(Clone) [button]\n    value \"1\"", output);
			Assert.Contains("message \"캠프에서는 쓸 수 없어요.\"", output);
			Assert.Contains("error: no active object BossManekineko(Clone)\n(nothing to show)", output);
			Assert.Contains("BuffState\n  layout\n    BuffElement(Clone) [tap]\ntapped AreaManager/_bossRegenPoint/BossManekineko(Clone)", output);
		}

		/// <summary>A second camp made home has a camp manager of its own, which a broom put to use then sweeps.</summary>
		[Fact]
		public void BroomSweepsASecondCampMadeHome()
		{
			using Player player = Restored(r => r["areaRecord"]["boughtCamp"] = new JsonArray("BaseCamp", "BaseCamp2"));
			string output = player.Run("wait 2", "tap UI/mapButton", "tap BaseCamp2", "tap BaseCamp2", "tap _container/1", "wait 6", "show UI/mapLabel",
				"db gifts/{uid}/g1 {\"kind\":\"Item\",\"items\":{\"Broom\":2}}", "wait 1", "tap GoodsButton", "tap Consumable", "tap GoodsElement(Clone)",
				"tap goodsDetailView/yesButton", "wait 11", "show ResourceViewer/broomText");
			Assert.Contains("mapLabel \"호숫가 캠프\"", output);
			Assert.EndsWith("broomText \"1\"\n", output);
		}

		[Fact]
		public void TotemsFillTheFreeSlotsAndAnExtendedSlotTakesOneMore()
		{
			string output = Play("db users/{uid}/money/jelly 100", "db gifts/{uid}/g1 {\"kind\":\"Totem\",\"items\":{\"Totem_DamageUp\":1,\"Totem_LevelUp\":1}}",
				"wait 1", "tap GoodsButton", "tap TotemElement(Clone)", "tap totemDetailView/yesButton", "tap TotemElement(Clone)#2", "tap totemDetailView/yesButton",
				"tap TotemElement(Clone)#3", "show totemDetailView/message", "show totemDetailView/yesButton",
				"tap slot2", "tap MeowAlert/okButton", "db requests/{uid}/totem_slot", "db responses/{uid}/r1 {\"category\":\"totem_slot\",\"success\":true}", "wait 1",
				"show slotViewer", "tap TotemElement(Clone)#3", "show totemDetailView/message");
			// two slots for a new player: the third totem waits for a slot, which the server grants for jelly
			Assert.Contains("message \"부적 자리가 모자라요.\"\nyesButton [button, off]", output);
			Assert.Matches("\\{\"-[^\"]+\":true\\}", output);
			Assert.Contains("slot3 [button]\n    lockRoot\n      price \"50\"", output);
			Assert.EndsWith("message \"사용할까요?\"\n", output);
		}

		/// <summary>The slot count the server keeps is read at the start (written under the name the reader reads).</summary>
		[Fact]
		public void ServersTotemSlotCountIsReadAtTheStart()
		{
			using Player player = Restored();
			player.Run("wait 2", "db users/{uid}/totem_slot 3");
			Assert.Contains("slot3 [button]\n    lockRoot\n      price \"50\"", player.Run("wait 2", "tap GoodsButton", "show slotViewer"));
		}
	}
}
