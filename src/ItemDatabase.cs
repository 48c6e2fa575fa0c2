/*
 * Holds the item and shop tables (toys, snacks, interiors, goods, totems, slot costs, snack
 * ability values and five shop lists) and answers key queries by linear scan. A missing key is
 * handled differently by each kind of lookup. The Is methods return false, most Get methods throw
 * InvalidOperationException, and GetShopInfo logs an error and returns an empty ShopInfo. Each
 * info struct resolves its display text through StringTableManager from its key, and CheckDatabase
 * resolves all of it once. Initialize, ResetDatabase and UpdateDatabase do nothing here.
 */
using System;
using UnityEngine;
using UnityEngine.Networking;

public class ItemDatabase : IDatabase<ItemDatabase>
{
	#region Serialized Field
	[SerializeField]
	private ToyInfo[] Toy;
	[SerializeField]
	private SnackInfo[] Snack;
	[SerializeField]
	private InteriorInfo[] Interior;
	[SerializeField]
	private GoodsInfo[] Goods;
	[SerializeField]
	private SlotInfo[] SlotCost;
	[SerializeField]
	private SnackAbilityInfo SnackAbility;
	[SerializeField]
	private TotemInfo[] Totem;
	[SerializeField]
	private ShopInfo[] SpecialPackage;
	[SerializeField]
	private ShopInfo[] Jelly;
	[SerializeField]
	private ShopInfo[] Exchange;
	[SerializeField]
	private ShopInfo[] GoodsSet;
	[SerializeField]
	private ShopInfo[] Etc;
	#endregion

	#region Property
	public ToyInfo[] toy
	{
		get { return Toy; }
	}
	public SnackInfo[] snack
	{
		get { return Snack; }
	}
	public InteriorInfo[] interior
	{
		get { return Interior; }
	}
	public GoodsInfo[] goods
	{
		get { return Goods; }
	}
	public TotemInfo[] totem
	{
		get { return Totem; }
	}
	public SlotInfo[] slotCost
	{
		get { return SlotCost; }
	}
	public SnackAbilityInfo snackAbility
	{
		get { return SnackAbility; }
	}
	public ShopInfo[] specialPackage
	{
		get { return SpecialPackage; }
	}
	public ShopInfo[] jelly
	{
		get { return Jelly; }
	}
	public ShopInfo[] exchange
	{
		get { return Exchange; }
	}
	public ShopInfo[] goodsSet
	{
		get { return GoodsSet; }
	}
	public ShopInfo[] etc
	{
		get { return Etc; }
	}
    #endregion

	#region Struct
	public struct ToyInfo
	{
		public string key;
		public double price;

		public double defaultUpgrade;
		public double param1;
		public double param2;

		public double defaultDmg;
		public double incDmg;

		public string name
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(key); }
		}
		public string explain
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(key + "_explain"); }
		}
	}

	public struct SnackInfo
	{
		public SnackKind key;
		public float time;

		public string name
		{
			// Both lookups use the enum member's name: a SnackKind member X reads "X" and
			// "X_explain".
			get { return StringTableManager.inst.GetCurrentLanguageString(key.ToString()); }
		}
		public string explain
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(key + "_explain"); }
		}
	}

	public struct InteriorInfo
	{
		public string key;
		public InteriorKind kind;
		public string[] kindData;
		public string[] unlockKeys;

		public BuffKind possessionBuff;
		public float possessionBuffData;

		public MoneyKind priceKind;
		public long price;
		public int size;
		public int hide;
		public int uiType;

		public string name
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(key); }
		}
		public string explain
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(key + "_explain"); }
		}
		public string explain2
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(key + "_explain2"); }
		}
	}

	public struct GoodsInfo
	{
		public string key;
		public string[] unlockKeys;

		public string type;
		public int amount;
		
		public float time;
		public float value;

		public string name
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(key); }
		}
		public string explain
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(key + "_explain"); }
		}
	}

	public struct TotemInfo
	{
		public string key;
		public string[] unlockKeys;
		public TotemKind totemKind;
		public string stringValue;
		public float floatValue;
		public float upgradeValue;
		public int maxLevel;
        public int grade;

        public string name
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(key); }
		}
		public string explain
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(key + "_explain"); }
		}
	}

	[Serializable]
	public struct ShopInfo
	{
		public string key;
		public string iosKey;
		public ItemKind[] type;
		public string[] item;
		public double[] value;
		public string priceKind;
		public double price;
		public string sprite;
		public UnityEngine.Purchasing.ProductType productType;
		public bool bought;

		public ShopInfo(string key, string iosKey, ItemKind[] type, string[] item, double[] value, string priceKind, double price, string sprite, UnityEngine.Purchasing.ProductType productType, bool bought)
		{
			this.key = key;
			this.iosKey = iosKey;
			this.type = type;
			this.item = item;
			this.value = value;
			this.priceKind = priceKind;
			this.price = price;
			this.sprite = sprite;
			this.productType = productType;
			this.bought = false;
		}
		/// <summary>
		/// True when key is null or empty, which includes the value GetShopInfo returns on a miss.
		/// </summary>
		public bool empty
		{
			get { return string.IsNullOrEmpty(key); }
		}
		public string name
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(key); }
		}
		public string explain
		{
			get { return StringTableManager.inst.GetCurrentLanguageString(key + "_explain"); }
		}
    }

	public struct SlotInfo
	{
		public double cost;
	}

	public struct SnackAbilityInfo
	{
		public double snack_Coin;
		public double snack_Exp;
		public double snack_NoHitDmg;
		public double snack_ResearchTime;
		public float snack_Catnip;

	}
	#endregion

	#region IDatabase Method
	public override void ResetDatabase()
	{ }
	public override void Initialize()
	{ }
	public override void UpdateDatabase()
    { }
	/// <summary>
	/// Resolves name and explain, plus explain2 for interiors, for every entry and discards the
	/// results. Slot costs and snack abilities have no text to check.
	/// </summary>
	public override void CheckDatabase()
	{
		for (int i = 0; i < toy.Length; i++)
		{
			var name = toy[i].name;
			name = toy[i].explain;
		}
		for (int i = 0; i < snack.Length; i++)
		{
			var name = snack[i].name;
			name = snack[i].explain;
		}
		for (int i = 0; i < interior.Length; i++)
		{
			var name = interior[i].name;
			name = interior[i].explain;
			name = interior[i].explain2;
		}
		for (int i = 0; i < goods.Length; i++)
		{
			var name = goods[i].name;
			name = goods[i].explain;
		}
		for (int i = 0; i < totem.Length; i++)
		{
			var name = totem[i].name;
			name = totem[i].explain;
		}
		for (int i = 0; i < specialPackage.Length; i++)
		{
			var name = specialPackage[i].name;
			name = specialPackage[i].explain;
		}
		for (int i = 0; i < jelly.Length; i++)
		{
			var name = jelly[i].name;
			name = jelly[i].explain;
		}
		for (int i = 0; i < exchange.Length; i++)
		{
			var name = exchange[i].name;
			name = exchange[i].explain;
		}
		for (int i = 0; i < goodsSet.Length; i++)
		{
			var name = goodsSet[i].name;
			name = goodsSet[i].explain;
		}
		for (int i = 0; i < etc.Length; i++)
		{
			var name = etc[i].name;
			name = etc[i].explain;
		}
	}
	#endregion

	#region Method
	public bool IsToyKey(string key)
	{
		for (int i = 0; i < toy.Length; i++)
		{
			if (toy[i].key == key)
			{
				return true;
			}
		}
		return false;
	}
	public ToyInfo GetToyInfo(string key)
	{
		for (int i = 0; i < toy.Length; i++)
		{
			if (toy[i].key == key)
			{
				return toy[i];
			}
		}

		// Throws when no toy matches, so callers with a key that may be absent should test
		// IsToyKey first.
		throw new InvalidOperationException();
	}

	public SnackInfo GetSnackInfo(SnackKind key)
	{
		for (int i = 0; i < snack.Length; i++)
		{
			if (snack[i].key == key)
			{
				return snack[i];
			}
		}
		throw new InvalidOperationException();
	}
	public bool IsSnackKey(string key)
	{
		for (int i = 0; i < snack.Length; i++)
		{
			// Matches the string against the enum member name, so the comparison is exact and
			// case-sensitive.
			if (snack[i].key.ToString() == key)
			{
				return true;
			}
		}
		return false;
	}

	public bool IsInteriorKey(string key)
	{
		for (int i = 0; i < interior.Length; i++)
		{
			if (interior[i].key == key)
			{
				return true;
			}
		}
		return false;
	}
	public InteriorInfo GetInteriorInfo(string key)
	{
		for (int i = 0; i < interior.Length; i++)
		{
			if (interior[i].key == key)
			{
				return interior[i];
			}
		}

		throw new InvalidOperationException();
    }
	/// <summary>
	/// Returns the position of the first matching interior in the array.
	/// </summary>
	public int GetInteriorIndex(string key)
	{
		for (int i = 0; i < interior.Length; i++)
		{
			if (interior[i].key == key)
			{
				return i;
			}
		}

		throw new InvalidOperationException();
    }

	public GoodsInfo GetGoodsInfo(string key)
	{
		for (int i = 0; i < goods.Length; i++)
		{
			if (goods[i].key == key)
			{
				return goods[i];
			}
		}
		throw new InvalidOperationException();
	}
	public bool IsGoodsKey(string key)
	{
		for (int i = 0; i < goods.Length; i++)
		{
			if (goods[i].key.ToString() == key)
			{
				return true;
			}
		}
		return false;
	}
	public int GetGoodsIndex(string key)
	{
		// The literal "Empty" is rejected before scanning, so it throws even if a goods entry
		// carries that key.
		if (key != "Empty")
		{
			for (int i = 0; i < goods.Length; i++)
			{
				if (goods[i].key == key)
				{
					return i;
				}
			}
		}

		throw new InvalidOperationException();
    }

	public TotemInfo GetTotemInfo(string key)
	{
		for (int i = 0; i < totem.Length; i++)
		{
			if (totem[i].key == key)
			{
				return totem[i];
			}
		}

		throw new InvalidOperationException();
	}

	/// <summary>
	/// Searches in a fixed order: special packages, jelly, exchange, goods sets, the user record's
	/// hotdeal list from UserDatabase, then etc. The first match wins, so a key present in two
	/// lists resolves to the earlier list.
	/// </summary>
	public ShopInfo GetShopInfo(string key)
	{
		foreach (var info in specialPackage)
		{
			if (info.key == key)
			{
				return info;
			}
		}
		foreach (var info in jelly)
		{
			if (info.key == key)
			{
				return info;
			}
		}
		foreach (var info in exchange)
		{
			if (info.key == key)
			{
				return info;
			}
		}
		foreach (var info in goodsSet)
		{
			if (info.key == key)
			{
				return info;
			}
		}
		foreach (var info in IDatabase<UserDatabase>.inst.record.hotdeal)
		{
			if (info.key == key)
			{
				return info;
			}
		}
		foreach (var info in etc)
		{
			if (info.key == key)
			{
				return info;
			}
		}
		// On a miss it logs and returns a default ShopInfo whose empty is true, so callers can
		// check empty instead of catching.
		Logger.LogError("Can't Find ShopInfo!! - " + key);
		return new ShopInfo();
	}
	#endregion
}
