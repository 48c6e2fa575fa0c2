/*
 * Loads the game's data tables once, in this process, through a shared fixture, then checks that
 * they load without logged errors and that keys named in one table exist in the others. The
 * fixture points Resources and the persistent data path at test folders and records every error or
 * exception logged. It then pumps engine frames until the string tables are ready, and only then
 * loads the databases. All tests read the same static database instances and the fixture's error
 * list.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The tables under Resources load through DatabaseManager (every Initialize and
	/// CheckDatabase) and agree with each other where the code looks one table's keys up in another.
	/// In-process: the engine state is static, but the other test classes run the player as their own processes.</summary>
	public class DataTests : IClassFixture<DataTests.Loaded>
	{
		public sealed class Loaded : IDisposable
		{
			/// <summary>
			/// A fresh temp folder per run keeps save files from other runs out of the way; Dispose
			/// removes it.
			/// </summary>
			readonly string data = Path.Combine(Path.GetTempPath(), "game-data-tests-" + Guid.NewGuid().ToString("N"));
			public readonly List<string> errors = new List<string>();

			public Loaded()
			{
				Resources.root = Path.Combine(AppContext.BaseDirectory, "Resources");
				Application.persistentDataPath = data;
				// Only Error and Exception log types are kept, so warnings never fail
				// EveryDatabaseLoadsAndChecksWithoutErrors.
				Application.logMessageReceived += (text, stack, type) => { if (type == LogType.Error || type == LogType.Exception) errors.Add(text); };
				new GameObject("StringTableManager").AddComponent<StringTableManager>();
				// Pumps at most ten frames; if StringTableManager is still not ready after that,
				// the next assert fails before any database loads.
				for (int i = 0; i < 10 && !StringTableManager.ready; i++) EngineHost.Frame();
				Assert.True(StringTableManager.ready);
				DatabaseManager.Load();
			}

			/// <summary>
			/// An IOException during cleanup is swallowed, so a folder that cannot be deleted does
			/// not fail the test run.
			/// </summary>
			public void Dispose() { try { Directory.Delete(data, true); } catch (IOException) { } }
		}

		readonly Loaded loaded;
		public DataTests(Loaded loaded) { this.loaded = loaded; }

		static readonly Assembly game = typeof(DatabaseManager).Assembly;

		[Fact]
		public void EveryDatabaseLoadsAndChecksWithoutErrors()
		{
			Assert.True(DatabaseManager.ready);
			Assert.Empty(loaded.errors);
		}

		[Fact]
		public void CatsAreasAndBossesAgree()
		{
			var cats = CatDatabase.inst.cats;
			foreach (string cat in cats.Keys)
			{
				Assert.True(CatDatabase.inst.catAnimations.TryGetValue(cat, out string[] animations) && animations.Length > 0, "no animations for " + cat);
				// Each animation name must match a type in the game assembly once "Animation" is
				// appended: a name X needs a class named XAnimation.
				foreach (string animation in animations) Assert.True(game.GetType(animation + "Animation") != null, cat + ": no class " + animation + "Animation");
			}

			var areas = AreaDatabase.inst.areaInfo;
			foreach (string key in new[] { "BaseCamp", "Palace", "Catnip", "SameCat", "SameBox", "Puzzle2048" }) Assert.True(areas.ContainsKey(key), "no area " + key);
			Assert.Contains(areas.Values, a => a.kind == AreaKind.BossArea);
			foreach (var area in areas.Values)
			{
				foreach (string cat in area.catNames) Assert.True(cats.ContainsKey(cat), area.key + ": catName " + cat);
				if (area.kind == AreaKind.BossArea) Assert.True(cats.ContainsKey(area.bossName), area.key + ": bossName " + area.bossName);
			}

			// Each boss reads its levels from its own BossDatabase entry, indexed by a level below hpRatio's length.
			var bosses = game.GetTypes().Where(t => t.IsSubclassOf(typeof(AreaCat)) && !t.IsAbstract).ToList();
			Assert.NotEmpty(bosses);
			FieldInfo bossDB = typeof(AreaCat).GetField("bossDB", BindingFlags.NonPublic | BindingFlags.Instance);
			foreach (Type boss in bosses)
			{
				// The boss is built without running its constructor or any engine setup. Only
				// bossDB is set, by reflection, so that the non-public bossInfo property can read
				// the loaded BossDatabase.
				object cat = RuntimeHelpers.GetUninitializedObject(boss);
				bossDB.SetValue(cat, BossDatabase.inst);
				var info = (BossDatabase.BossInfo)boss.GetProperty("bossInfo", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(cat);
				Assert.True(info != null && info.hpRatio?.Length > 0, boss.Name + ": no BossDatabase entry");
				// Every public field of BossInfo must be an array at least as long as hpRatio:
				// with five hpRatio entries, each other array needs at least five.
				foreach (FieldInfo f in info.GetType().GetFields())
					Assert.True(f.GetValue(info) is Array a && a.Length >= info.hpRatio.Length, boss.Name + "." + f.Name + " shorter than hpRatio");
			}
		}

		[Fact]
		public void QuestsStartAtTheTutorialAndUnlockKnownKeys()
		{
			var main = QuestDatabase.inst.mainQuest;
			var unlock = UnlockDatabase.inst.unlockInfo;
			// Walks depth-first from Main_Tutorial01 along nextQuest. Every key popped must exist,
			// while seen stops a quest's successors from being pushed twice, so cycles end.
			var todo = new Stack<string>(new[] { "Main_Tutorial01" });
			var seen = new HashSet<string>();
			while (todo.Count > 0)
			{
				string key = todo.Pop();
				Assert.True(main.ContainsKey(key), "no main quest " + key);
				if (seen.Add(key)) foreach (string next in main[key].nextQuest) todo.Push(next);
			}
			foreach (var quest in main.Values.Concat(QuestDatabase.inst.normalQuest.Values))
			{
				foreach (string pre in quest.precedingQuest) Assert.True(main.ContainsKey(pre), quest.key + ": precedingQuest " + pre);
				foreach (string check in quest.checkKeys.Concat(quest.preCheckKeys)) Assert.True(unlock.ContainsKey(check), quest.key + ": " + check + " is no unlock key");
			}
			foreach (var guide in GuideDatabase.inst.info.Values)
				foreach (string check in guide.checkKeys) Assert.True(unlock.ContainsKey(check), guide.key + ": " + check + " is no unlock key");
		}

		[Fact]
		public void ItemsAndRewardsHoldWhatTheCodeNames()
		{
			var items = ItemDatabase.inst;
			Assert.Equal("Box", items.interior[0].key);
			Assert.Contains(items.goods, g => g.key == "Broom");
			Assert.Contains(items.goods, g => g.key == "IncenseBurner");
			Assert.Contains(items.totem, t => t.key == "Totem_Solid_Yellow");
			// A length above MAX_TOTEM_SLOT means index MAX_TOTEM_SLOT itself has a cost.
			Assert.True(items.slotCost.Length > UserDatabase.MAX_TOTEM_SLOT);
			// Steps through every SnackKind value from 0 up to, but not including, Cnt.
			for (SnackKind s = 0; s < SnackKind.Cnt; s++) Assert.Contains(items.snack, x => x.key == s);
			Assert.True(items.toy.Length > 0);
			Assert.True(RewardDatabase.inst.user.defaultExp > 0);
			var p = GameDatabase.inst.property;
			Assert.True(Math.Min(p.decExpLv1, Math.Min(p.decExpLv2, p.decExpLv3)) > 1, "exp is cut from the first level");
		}
	}
}
