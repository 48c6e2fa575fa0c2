/*
 * Holds per-grade cat tuning values, a keyed table of cat entries and lists of animation names,
 * and splits the cat keys by grade when Initialize runs. Initialize sorts every entry of Cats into
 * one bucket per grade. It then joins the buckets into catKeys in a fixed order: common, uncommon,
 * special, rare, boss. CheckDatabase and IsSpeacialCat read these arrays, so they need Initialize
 * to have run first. Localized names and descriptions come from StringTableManager, using keys
 * built from each entry's own key field.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class CatDatabase : IDatabase<CatDatabase>
{
	#region Serialized Field
	[SerializeField]
	private GlobalProperty Property;
	[SerializeField]
	private CatProperty CommonProperty;
	[SerializeField]
	private CatProperty UncommonProperty;
	[SerializeField]
	private CatProperty SpecialProperty;
	[SerializeField]
	private CatProperty RareProperty;
	[SerializeField]
	private CatProperty BossProperty;
	/// <summary>
	/// The dictionary key fills the grade arrays and catKeys, but the name and explain lookups use
	/// CatInfo.key, so the two should agree.
	/// </summary>
	[SerializeField]
	private Dictionary<string, CatInfo> Cats;
	[SerializeField]
	private Dictionary<string, string[]> CatAnimation;
	#endregion

	#region Property
	public GlobalProperty property
	{
		get { return Property; }
	}
	public CatProperty commonProperty
	{
		get { return CommonProperty; }
	}
	public CatProperty uncommonProperty
	{
		get { return UncommonProperty; }
	}
	public CatProperty specialProperty
	{
		get { return SpecialProperty; }
	}
	public CatProperty rareProperty
	{
		get { return RareProperty; }
	}
	public CatProperty bossProperty
	{
		get { return BossProperty; }
	}
	public Dictionary<string, CatInfo> cats
	{
		get { return Cats; }
	}
	public Dictionary<string, string[]> catAnimations
	{
		get { return CatAnimation; }
	}

	public string[] commonCats { get; private set; }
	public string[] uncommonCats { get; private set; }
	public string[] rareCats { get; private set; }
	public string[] specialCats { get; private set; }
	public string[] bossCats { get; private set; }
	public string[] catKeys { get; private set; }
	#endregion

	#region Struct
	[Serializable]
	public struct GlobalProperty
	{
		public float catAppearFrequencyMin;
		public float catAppearFrequencyMax;
		public float defaultResearchTime;
		public float catReturnTime;
		public float bossCatWaitTime;
		public float areaBossCatAppearRatio;
		public float bossCooltime;
		public float bossCooltimeFail;
	}

	[Serializable]
	public struct CatProperty
	{
		public float defaultHp;

		public float levelPerHp1;
		public float levelPerHp2;
		public float levelPerHp3;

		public float appearRatio;

		public int incBossGauge;

		public float researchFallPenalty;
	}

	[Serializable]
	public struct CatInfo
	{
		public string key;
		public CatGrade grade;
		public string[] unlockKeys;
		public string[] boughtInteriorKeys;
		public int hide;

		/// <summary>
		/// Builds the string table key by prefixing the cat key; for example, key "a" looks up
		/// "cat_a", and explain looks up "cat_a_explain".
		/// </summary>
		public string name
		{
			get { return StringTableManager.inst.GetCurrentLanguageString("cat_" + key); }
		}
		public string explain
		{
			get { return StringTableManager.inst.GetCurrentLanguageString("cat_" + key + "_explain"); }
		}

		/// <summary>
		/// An entry whose key is null or empty counts as empty.
		/// </summary>
		public bool isEmpty
		{
			get { return string.IsNullOrEmpty(key); }
		}
	}
	#endregion

	#region IDatabase Method
	public override void Initialize()
	{
		List<string> commons = new List<string>();
		List<string> uncommons = new List<string>();
		List<string> specials = new List<string>();
		List<string> rares = new List<string>();
		List<string> bosses = new List<string>();
		// Any grade outside the five handled cases throws, and that happens before any of the
		// arrays are assigned.
		foreach (var cat in Cats)
		{
			switch (cat.Value.grade)
			{
				case CatGrade.Common:
					commons.Add(cat.Key);
					break;
				case CatGrade.Uncommon:
					uncommons.Add(cat.Key);
					break;
				case CatGrade.Rare:
					rares.Add(cat.Key);
					break;
				case CatGrade.Special:
					specials.Add(cat.Key);
					break;
				case CatGrade.Boss:
					bosses.Add(cat.Key);
					break;
				default:
					throw new InvalidOperationException();
			}
		}
		commonCats = commons.ToArray();
		uncommonCats = uncommons.ToArray();
		specialCats = specials.ToArray();
		rareCats = rares.ToArray();
		bossCats = bosses.ToArray();

		// Within each bucket the order follows dictionary enumeration. For example, two common
		// cats and one boss give catKeys as the two common keys followed by the boss key.
		List<string> list = new List<string>();
		list.AddRange(commonCats);
		list.AddRange(uncommonCats);
		list.AddRange(specialCats);
		list.AddRange(rareCats);
		list.AddRange(bossCats);
		catKeys = list.ToArray();
	}
	public override void ResetDatabase()
	{
    }
	public override void UpdateDatabase()
	{
    }
	public override void CheckDatabase()
	{
		// Resolves the name and explain of every cat through the string table and discards the
		// results; only the lookups themselves matter here.
		for (int i = 0; i < catKeys.Length; i++)
		{
			var name = cats[catKeys[i]].name;
			name = cats[catKeys[i]].explain;
		}
	}
	#endregion

	#region Method
	/// <summary>
	/// Scans specialCats linearly and returns false when catName is not present.
	/// </summary>
	public bool IsSpeacialCat(string catName)
	{
		for (int i = 0; i < specialCats.Length; i++)
		{
			if (specialCats[i] == catName)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Maps a grade to the incBossGauge of its matching CatProperty; any other grade value yields
	/// 1.
	/// </summary>
	public int GetAccumBossGaugeValue(CatGrade grade)
	{
		switch (grade)
		{
			case CatGrade.Common:
				return commonProperty.incBossGauge;
			case CatGrade.Uncommon:
				return uncommonProperty.incBossGauge;
			case CatGrade.Special:
				return specialProperty.incBossGauge;
			case CatGrade.Rare:
				return rareProperty.incBossGauge;
			case CatGrade.Boss:
				return bossProperty.incBossGauge;
			default:
				return 1;
		}
	}
	#endregion
}
