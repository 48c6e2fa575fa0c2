using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Xunit;

namespace Game.Tests
{
	/// <summary>The world map: balloon trips, a second base camp, fuel, quest shortcuts.</summary>
	public class MapTests
	{
		/// <summary>A player past the opening whose save the server gives back by the game's own restore (a "recover"
		/// response, applied at the next start) as it stands after the first main quests: the map unlocked and the
		/// first trip the quest to do; then the commands.</summary>
		static string FromMap(Player p, params string[] commands)
		{
			p.Run("tap skipPanel", "tap skipPanel", "wait 2");
			JsonObject records = p.Backup();
			records["unlockRecord"]["unlockKeys"] = new JsonArray("UI_Map");
			records["questRecord"]["mainQuestKeys"][0]["key"] = "Main_Tutorial05";
			p.Restore(records);
			return p.Run(new[] { "wait 2" }.Concat(commands).ToArray());
		}

		/// <summary>The saved AreaRecord: where the player is, the fuel, the moving flag, the camps.</summary>
		static JsonElement Area(Player p) { return JsonSerializer.SerializeToElement(p.Record("AreaRecord")); }

		/// <summary>A trip out and back: the boss area costs one fuel, the way home none.</summary>
		static readonly string[] trip = { "tap UI/mapButton", "tap Area_Manekineko", "tap Area_Manekineko", "wait 3", "tap moveCampButton", "wait 2" };

		[Fact]
		public void BalloonFliesToAnAreaForOneFuel()
		{
			using var p = new Player();
			string o = FromMap(p, "tap UI/mapButton", "tap Area_Manekineko", "show AreaUI", "tap Area_Manekineko", "wait 4", "show UI", "show GuidePopup", "show QuestUI");
			Assert.Contains("areaText \"마네키네코 신사\"", o);
			Assert.Contains("buttonText \"이동\"", o);
			Assert.Contains("mapLabel \"마네키네코 신사\"", o);
			// the area's guide, and the quest's trip done
			Assert.Contains("Explain \"보스는 특별한 방법으로 탐사해야 해요.\"", o);
			Assert.Contains("progress [slider 1]", o);
			JsonElement area = Area(p);
			Assert.Equal("Area_Manekineko", area.GetProperty("currentArea").GetString());
			Assert.False(area.GetProperty("moving").GetBoolean());
			Assert.InRange(area.GetProperty("fuel").GetSingle(), 4f, 4.2f);
		}

		[Fact]
		public void SecondCampBoughtWithJellyIsFlownToAndBecomesHome()
		{
			using var p = new Player();
			string o = FromMap(p, "db users/{uid}/money/jelly 80", "wait 1", "tap UI/mapButton", "tap BaseCamp2", "show detailView", "tap yesButton",
				"wait 1", "db requests/{uid}/buy_camp", "db responses/{uid}/r1 {\"category\":\"buy_camp\",\"success\":true}", "wait 6", "show UI");
			Assert.Contains("price \"50\"", o);
			Assert.Contains("\"BaseCamp2\"}", o);
			Assert.EndsWith("mapLabel \"호숫가 캠프\"\n  LevelLabel \"1~3\"\n", o);
			p.Run("tap UI/mapButton", "tap Area_Manekineko", "tap Area_Manekineko", "wait 5", "tap moveCampButton", "wait 2");
			JsonElement area = Area(p);
			Assert.Equal("BaseCamp2", area.GetProperty("defaultAreaKey").GetString());
			Assert.Equal("BaseCamp2", area.GetProperty("currentArea").GetString());
			Assert.Contains("Area_Manekineko", area.GetProperty("visitedArea").EnumerateArray().Select(e => e.GetString()));
		}

		/// <summary>Short of jelly the purchase can't be asked; a purchase the server refuses leaves the player home.</summary>
		[Fact]
		public void CampIsNotBoughtShortOfJellyNorWhenTheServerRefuses()
		{
			using var p = new Player();
			string o = FromMap(p, "db users/{uid}/money/jelly 10", "wait 1", "tap UI/mapButton", "tap BaseCamp2", "show detailView", "tap yesButton", "wait 1",
				"db requests/{uid}/buy_camp", "db users/{uid}/money/jelly 80", "wait 1", "tap noButton", "tap BaseCamp2", "tap yesButton", "wait 1",
				"db responses/{uid}/r1 {\"category\":\"buy_camp\",\"success\":false}", "wait 6", "show UI");
			Assert.Contains("yesButton [button, off]\ntapped Canvas/AreaUI/detailView/yesButton (scene Game)\nwaited 1 (scene Game)\nnull", o);
			Assert.Contains("mapLabel \"숲속 캠프\"", o.Substring(o.LastIndexOf("\nUI")));
			JsonElement area = Area(p);
			Assert.Equal("BaseCamp", area.GetProperty("currentArea").GetString());
			Assert.Equal(1, area.GetProperty("boughtCamp").GetArrayLength());
		}

		/// <summary>A trip cut off by quitting ends at its target on the next start, one fuel spent in all.</summary>
		[Fact]
		public void TripCutOffByQuittingEndsAtTheTargetOnTheNextStart()
		{
			using var p = new Player();
			FromMap(p, "tap UI/mapButton", "tap Area_Manekineko", "tap Area_Manekineko", "wait 0.6");
			Assert.True(Area(p).GetProperty("moving").GetBoolean());
			p.Run("wait 3");
			JsonElement area = Area(p);
			Assert.Equal("Area_Manekineko", area.GetProperty("currentArea").GetString());
			Assert.InRange(area.GetProperty("fuel").GetSingle(), 4f, 4.2f);
		}

		[Fact]
		public void FuelRefillsByAnAdAndOverTime()
		{
			using var p = new Player();
			// the first arrival unlocks the bosses, with a notice to close
			string[] empty = trip.Append("tap _container/0").Concat(trip).Concat(trip).Concat(trip).Concat(trip).ToArray();
			string o = FromMap(p, empty.Concat(new[] { "tap UI/mapButton", "tap Area_Manekineko", "tap Area_Manekineko", "show FuelUI",
				"tap adButton", "wait 1", "show DialogBox(Clone)", "tap Area_Manekineko", "wait 3" }).ToArray());
			Assert.Contains("adButton [button]", o);
			Assert.Contains("연료를 채웠어요!", o);
			float full = Area(p).GetProperty("fuel").GetSingle();
			Assert.InRange(full, 4f, 4.2f);
			p.Run("wait 25");
			Assert.InRange(Area(p).GetProperty("fuel").GetSingle(), full + 0.5f, full + 0.6f);
		}

		[Fact]
		public void QuestShortcutTravelsForOneFuel()
		{
			using var p = new Player();
			string o = FromMap(p, "tap QuestElement(Clone)", "wait 1", "tap linkButton", "wait 1", "show DialogBox(Clone)", "tap _container/1", "wait 3", "show UI", "show QuestUI");
			Assert.Contains("_text \"연료 1개를 써서 이동할까요? (마네키네코 신사)\"", o);
			Assert.Contains("mapLabel \"마네키네코 신사\"", o);
			Assert.Contains("progress [slider 1]", o);
			JsonElement area = Area(p);
			Assert.Equal("Area_Manekineko", area.GetProperty("currentArea").GetString());
			Assert.InRange(area.GetProperty("fuel").GetSingle(), 4f, 4.2f);
		}
	}
}
