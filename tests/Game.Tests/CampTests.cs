using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
	/// <summary>Issue 8: camp management from the main screen: interiors, edit mode, toys, snacks, goods, totems.</summary>
	public class CampTests
	{
		/// <summary>A new player past the opening, then the commands; what the player printed.</summary>
		static string Play(params string[] commands)
		{
			using var player = new Player();
			return player.Run(new[] { "tap skipPanel", "tap skipPanel", "wait 2" }.Concat(commands).ToArray());
		}

		/// <summary>A player past the opening whose save the server gives back by the game's own restore (a "recover"
		/// response, applied at the next start) with the interior and goods menus unlocked, as later in the game.</summary>
		static Player Restored()
		{
			var player = new Player();
			player.Run("tap skipPanel", "tap skipPanel", "wait 2");
			// the backup the server holds: the records this player saved, with the unlocks added
			JsonNode saved = JsonNode.Parse(File.ReadAllText(Path.Combine(player.data, "playerprefs.json")))["strings"];
			var records = new JsonObject();
			foreach (string name in new[] { "User", "Guide", "Quest", "Camp", "Area", "Catnip", "Mastery", "Boss", "Achievement", "Unlock" })
				records[char.ToLower(name[0]) + name.Substring(1) + "Record"] = JsonNode.Parse((string)saved[name + "Record"]);
			records["unlockRecord"]["unlockKeys"] = new JsonArray("UI_Interior", "UI_Item");
			var response = new JsonObject { ["category"] = "recover", ["success"] = true, ["msg"] = records.ToJsonString() };
			player.Run("db responses/{uid}/restore " + response.ToJsonString());
			return player;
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
		public void BroomSwitchedOnSweepsEachCycleAndTheIncenseBurnerWaitsForABossArea()
		{
			using Player player = Restored();
			string output = player.Run("wait 2", "db gifts/{uid}/g1 {\"kind\":\"Item\",\"items\":{\"Broom\":2,\"IncenseBurner\":1}}", "wait 1",
				"tap GoodsButton", "tap Consumable", "tap GoodsElement(Clone)", "tap goodsDetailView/yesButton", "wait 11", "show GoodsInventory/layout",
				"tap GoodsElement(Clone)#2", "show goodsDetailView/message");
			// the broom's cycle is 10 s; a sweep uses one broom
			Assert.Contains("layout\n  GoodsElement(Clone) [button]\n    value \"1\"\n  GoodsElement(Clone) [button]\n    value \"1\"", output);
			Assert.EndsWith("message \"캠프에서는 쓸 수 없어요.\"\n", output);
		}

		[Fact]
		public void GiftedCushionReplacesTheBoxThenIsRemoved()
		{
			string output = Play("db gifts/{uid}/g1 {\"kind\":\"Interior\",\"items\":{\"Cushion\":1}}", "wait 1",
				"tap InteriorButton", "tap InteriorElement(Clone)#2", "tap detailViewer/yesButton", "tap point0",
				"show DialogBox(Clone)/_text", "tap DialogBox(Clone)/_container/1", "wait 1",
				"tap InteriorElement(Clone)#2", "show detailViewer/yesText", "tap InteriorElement(Clone)", "show detailViewer/yesText",
				"tap InteriorElement(Clone)#2", "tap detailViewer/yesButton", "tap InteriorElement(Clone)#2", "show detailViewer/yesText");
			Assert.Contains("_text \"방석 - 여기에 놓을까요?\"", output);
			// the cushion placed ("remove"), the box it replaced back to bought ("place"), then the cushion removed
			Assert.Contains("yesText \"치우기\"\ntapped Panels/InteriorUI/layout/InteriorElement(Clone) (scene Game)\nyesText \"배치하기\"", output);
			Assert.EndsWith("yesText \"배치하기\"\n", output);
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
		public void SnackUsedThroughItsDetailViewStartsItsBuff()
		{
			string output = Play("db gifts/{uid}/g1 {\"kind\":\"Snack\",\"items\":{\"Snack_Dmg\":3}}", "wait 1", "show BuffState",
				"tap SnackButton", "tap SnackElement(Clone)", "tap detailView/okButton", "wait 1", "show SnackElement(Clone)", "show BuffState");
			Assert.DoesNotContain("BuffElement", output.Substring(0, output.IndexOf("tapped Panels/BottomUI/SnackButton")));
			Assert.Contains("SnackElement(Clone) [button]\n  label \"2\"\nBuffState\n  layout\n    BuffElement(Clone)", output);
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
	}
}
