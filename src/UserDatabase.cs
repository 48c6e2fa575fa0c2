/*
 * Keeps the player's saved progress in a UserRecord and exposes typed accessors for it: money,
 * experience and level, snacks, goods, totems, interiors, toys, letters, hot deals and fortunes.
 * Initialize loads the record from DataStore, and UpdateDatabase writes it back only when the
 * inherited isUpdated flag is set. Most mutators change the record, give obscured numeric values a
 * fresh crypto key, and then fire the matching UnityAction so listeners can refresh. Some mutators
 * save right away; others leave saving to a later UpdateDatabase call.
 */
using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Advertisements;
using Meow.Network;

public class UserDatabase : IDatabase<UserDatabase>
{
	// Database
	[Serializable]
	public struct UserData
	{
		public long defaultDamage;
		public float levelPerDamage1;
		public float levelPerDamage2;
	}
	/// <summary>
	/// Static tuning values set in the inspector; unlike record, this is serialized with the asset
	/// rather than loaded from DataStore.
	/// </summary>
	[SerializeField] UserData Property;
	public UserData property { get { return Property; } }
	public const int MAX_TOTEM_SLOT = 6;
	//==============================================

	UnityAction<MoneyKind> onChangeMoney;
	UnityAction<double> onChangeExp;
	UnityAction<SnackKind> onChangeSnackCount;
	UnityAction<SnackKind> onChangeSnackRemainingTime;
	UnityAction<string> onChangeGoodsRemainingTime;
	UnityAction<int> onChangeFertilizerCount;
	UnityAction<string> onChangeGoodsCount;
	UnityAction<string, bool> onChangeUseGoods;
	UnityAction<int> onChangeIncenseBurnerCount;
	UnityAction onChangeLetter;
	UnityAction onChangeHotdeal;

	UnityAction onRemoveBanner;

	[NonSerialized]
	public UserRecord record;

	//==============================================
	public override void ResetDatabase()
	{
		// Replaces the whole record with a fresh one, so values changed before this call are
		// discarded.
		record = UserRecord.Create ();
		UpdateDatabase ();
	}

	public override void Initialize ()
	{
		// Must run before any accessor, because they all dereference record.
		record = DataStore.GetUserRecord ();
	}

	public override void UpdateDatabase ()
	{
		if (isUpdated)
		{
			DataStore.SetUserRecord (record);
		}
	}
	//==============================================

	public bool IsUseBanner()
	{
		return (bool)record.useBanner;
	}

	public void RemoveBanner()
	{
		record.useBanner = false;

		UpdateDatabase();
		if (onRemoveBanner != null) onRemoveBanner();
	}

	/// <summary>
	/// Listeners accumulate; the same callback added twice is invoked twice per change.
	/// </summary>
	public void AddRemoveBannerListener(UnityAction onRemoveBanner) {
		if (this.onRemoveBanner == null)
			this.onRemoveBanner = onRemoveBanner;
		else
			this.onRemoveBanner += onRemoveBanner;
	}

	public ItemDatabase.ShopInfo[] GetHotdeals()
	{
		return record.hotdeal;
	}

	/// <summary>
	/// Linear scan by key; when no hot deal matches, a freshly constructed ShopInfo is returned
	/// instead of null.
	/// </summary>
	public ItemDatabase.ShopInfo GetHotdeal(string key) {
		for (int i = 0; i < record.hotdeal.Length; i++)
		{
			if (record.hotdeal[i].key == key)
				return record.hotdeal[i];
		}

		return new ItemDatabase.ShopInfo();
	}

	/// <summary>
	/// Replaces the array reference without saving; listeners are told a change happened but not
	/// which entries changed.
	/// </summary>
	public void SetHotdeal(ItemDatabase.ShopInfo[] shopInfo) {
		record.hotdeal = shopInfo;

		if (onChangeHotdeal != null) onChangeHotdeal();
	}

	public bool ContainsHotdeal(string key) {
		for (int i = 0; i < record.hotdeal.Length; i++)
		{
			if (record.hotdeal[i].key == key)
				return true;
		}
		return false;
	}

	/// <summary>
	/// Marks only the first entry with a matching key; an unknown key changes nothing but still
	/// notifies listeners.
	/// </summary>
	public void BuyHotdeal(string key) {
		for (int i = 0; i < record.hotdeal.Length; i++)
		{
			if (record.hotdeal[i].key == key) {
				record.hotdeal[i].bought = true;
				break;
			}
		}

		if (onChangeHotdeal != null) onChangeHotdeal();
	}

	public void AddChangeHotdealListener(UnityAction onChangeHotdeal) {
		if (this.onChangeHotdeal == null)
			this.onChangeHotdeal = onChangeHotdeal;
		else
			this.onChangeHotdeal += onChangeHotdeal;
	}

	public bool HasLetter() {
		return record.letter.Count > 0;
	}

	public List<UserRecord.Letter> GetLetter() {
		return record.letter;
	}

	public void SetLetter(List<UserRecord.Letter> letter) {
		record.letter = letter;

		if (onChangeLetter != null) onChangeLetter();
	}

	public void AddLetter(UserRecord.Letter letter) {
		record.letter.Add(letter);

		if (onChangeLetter != null) onChangeLetter();
	}

	public void AddChangeLetterListener(UnityAction onChangeLetter) {
		if (this.onChangeLetter == null)
			this.onChangeLetter = onChangeLetter;
		else
			this.onChangeLetter += onChangeLetter;
	}


	/// <summary>
	/// The server-side flag write runs asynchronously and its outcome is not awaited. The letter is
	/// removed locally and true is returned regardless of how that write ends. An index outside the
	/// list throws before anything is changed.
	/// </summary>
	public bool TryGetLetterReward(int index) {
		var letter = record.letter[index];

		if (letter.letterKey != null) {
			var reference = FirebaseManager.GetRequestReference("messages");
			reference.Child(letter.letterKey).SetValueAsync(true).ContinueWith(task => { 
				if (task.IsCanceled) {
					return;
				}
				if (task.IsFaulted) {
					return;
				}
			});
		}

		record.letter.RemoveAt(index);
		return true;
	}

	/// <summary>
	/// 플레이 타임을 리턴(초)
	/// </summary>
	/// <returns>The play time.</returns>
	public long GetPlayTime()
	{
		return record.playTime;
	}

	/// <summary>
	/// 플레이 타임을 누적(초)
	/// </summary>
	/// <param name="acc">Seconds to add.</param>
	public void AccumPlayTIme(long acc)
	{
		// Adds to the stored total without saving; the caller decides when to call UpdateDatabase.
		record.playTime += acc;
	}

	/// <summary>
	/// 유저 레벨을 리턴
	/// </summary>
	/// <returns>The user level.</returns>
	public int GetUserLevel()
	{
		return record.level;
	}

	public event UnityAction<int> onChangeLv;

	/// <summary>
	/// 유저의 레벨업
	/// </summary>
	public void LevelUp()
	{
		// Listeners see the new level before it is saved, and analytics logging runs only after
		// the save call.
		record.level++;
		record.level.RandomizeCryptoKey ();

		if (onChangeLv != null)
			onChangeLv (record.level);

		UpdateDatabase ();
		FirebaseManager.LogEventPlayerLevelUp (record);
	}

	#region Money

	public void AddMoneyChangeListener(UnityAction<MoneyKind> onChangeMoney) {
		if (this.onChangeMoney == null)
			this.onChangeMoney = onChangeMoney;
		else
			this.onChangeMoney += onChangeMoney;
	}

	/// <summary>
	/// A kind seen for the first time is added with value as its starting balance. Saving is left
	/// to the caller, unlike SetMoney.
	/// </summary>
	public void AccumMoney(MoneyKind kind, double value) {
		if (record.money.ContainsKey(kind)) {
			record.money[kind] += value;
			record.money[kind].RandomizeCryptoKey();
		}
		else {
			record.money.Add(kind, value);
		}

		if (onChangeMoney != null) onChangeMoney(kind);

	}

	public void SetMoney(MoneyKind kind, double value) {
		if (!record.money.ContainsKey(kind)) {
			// Inserts a placeholder so the assignment below can use the indexer and then re-key
			// that entry.
			record.money.Add(kind, 0);
		}

		record.money[kind] = value;
		record.money[kind].RandomizeCryptoKey();

		if (onChangeMoney != null) onChangeMoney(kind);

		UpdateDatabase();
	}

	/// <summary>
	/// Missing kinds read as 0 without being added to the dictionary.
	/// </summary>
	public double GetMoney(MoneyKind kind) {
		if (record.money.ContainsKey(kind)) {
			return record.money[kind];
		}

		return 0;
	}
	#endregion

	#region Fertilizer

	public void AddFertilizerChangeListener(UnityAction<int> onChangeFertilizerCount) {
		if (this.onChangeFertilizerCount == null)
			this.onChangeFertilizerCount = onChangeFertilizerCount;
		else
			this.onChangeFertilizerCount += onChangeFertilizerCount;
	}

	public void AccumFertilizer(int value) {
		record.fertilizer += value;
		record.fertilizer.RandomizeCryptoKey();
        // Listeners receive the delta that was added, not the new total.
        if (onChangeFertilizerCount != null) onChangeFertilizerCount(value);
	}

	public int GetFertilizer() {
		return record.fertilizer;
	}
	#endregion

	#region EXP
	public void AddExpChangeListener(UnityAction<double> onChangeExp) {
		if (this.onChangeExp == null)
			this.onChangeExp = onChangeExp;
		else
			this.onChangeExp += onChangeExp;
	}

	/// <summary>
	/// Each threshold reached halves the gain. For example, 100 exp at a level at or above
	/// decExpLv1 and decExpLv2 but below decExpLv3 becomes 25.
	/// </summary>
	public void AccumExp(double value) {
		if (GetUserLevel () >= IDatabase<GameDatabase>.inst.property.decExpLv1) {
			value /= 2;
		}
		
		if (GetUserLevel () >= IDatabase<GameDatabase>.inst.property.decExpLv2) {
			value /= 2;
		}

		if (GetUserLevel () >= IDatabase<GameDatabase>.inst.property.decExpLv3) {
			value /= 2;
		}


		record.exp += value;
		record.exp.RandomizeCryptoKey();

		// Levels up repeatedly while the cumulative exp covers the current level's requirement, so
		// one large gain can raise several levels.
		while (GetCurrentRemainExp() == 0)
		{
			LevelUp ();
		}

		// Listeners get the reduced gain, not the new exp total.
		if (onChangeExp != null) onChangeExp(value);
	}

	public double GetCurrentExp() {
		// record.exp is cumulative, so progress within the level is exp minus the total needed to
		// reach the current level.
		return Math.Round(record.exp - Calculator.DemandExp(GetUserLevel() - 1));
	}

	public double GetCurrentDemandExp() {
		// Width of the current level. If DemandExp(level-1) is 100 and DemandExp(level) is 250,
		// this is 150. With exp 180, current exp is 80 and remaining exp is 70.
		return Math.Round(Calculator.DemandExp(GetUserLevel()) - Calculator.DemandExp(GetUserLevel() - 1));
	}

	public double GetCurrentRemainExp() {
		double demand = GetCurrentDemandExp();
		double curr = GetCurrentExp();

		// Clamped to 0 when the level is already filled; AccumExp relies on exactly 0 to trigger
		// LevelUp.
		if (demand <= curr) {
			return 0;
		}

		return demand - curr; 
	}
	#endregion

	#region Time Snack

	public void AddChangeSnackCountListener(UnityAction<SnackKind> onChangeSnackCount) {
		if (this.onChangeSnackCount == null)
			this.onChangeSnackCount = onChangeSnackCount;
		else
			this.onChangeSnackCount += onChangeSnackCount;
	}

	public void AddChangeSnackRemainingTicksListener(UnityAction<SnackKind> onChangeSnackRemainingTime) {
		if (this.onChangeSnackRemainingTime == null)
			this.onChangeSnackRemainingTime = onChangeSnackRemainingTime;
		else
			this.onChangeSnackRemainingTime += onChangeSnackRemainingTime;
	}

	public void AccumSnackCount(SnackKind key, int value) {
		
		if (record.snacks.ContainsKey(key)) {
			UserRecord.SnackRecord info = record.snacks[key];

			info.count += value;

			record.snacks[key].count.RandomizeCryptoKey();
		}
		else {
			// A new snack entry starts with no running timer (expiration and start ticks both 0).
			record.snacks.Add(key, new UserRecord.SnackRecord(value, 0, 0));
		}

		if (onChangeSnackCount != null) onChangeSnackCount(key);
	}

	public int GetSnackCount(SnackKind key) {
		if (record.snacks.ContainsKey(key)) {
			return record.snacks[key].count;
		}
		return 0;
	}

	public bool IsActiveSnack(SnackKind key, long currTicks) {
		// A snack with no record has expiration 0, so it counts as active only when currTicks is 0
		// or less.
		return GetSnackExpirationTicks(key) >= currTicks;
	}

	public List<SnackKind> GetActiveSnacks(long currTicks)
	{
		List<SnackKind> snacks = new List<SnackKind>();

		// Checks the SnackKind values 0 through 5 by numeric cast.
		for (SnackKind i = 0; (int)i < 6; i++) {
			if (IsActiveSnack (i, currTicks))
			{
				snacks.Add (i);
			}
		}

		return snacks;
	}


	public long GetSnackRemainTicks(SnackKind key, long currTicks) {
		long ticks = GetSnackExpirationTicks(key) - currTicks;

		if (ticks < 0) ticks = 0;

		return ticks;
	}


	/// <summary>
	/// Time stacks on whatever is left. With expiration 1000, currTicks 600 and value 300, the
	/// remainder is 400, giving 1300. If it had expired at 500, the start resets to 600, the
	/// remainder is 0, and the result is 900.
	/// </summary>
	public void AccumSnackRemainingTicks(SnackKind key, long currTicks, long value) {
		if (record.snacks.ContainsKey(key)) {
			if (currTicks > GetSnackExpirationTicks(key))
				record.snacks[key].startTicks = currTicks;

			record.snacks[key].expirationTicks = currTicks + GetSnackRemainTicks(key, currTicks) + value;
		}
		else {
			// A new entry starts its timer now, with a count of 0.
			record.snacks.Add(key, new UserRecord.SnackRecord(0, currTicks + value, currTicks));
		}

		if (onChangeSnackRemainingTime != null) onChangeSnackRemainingTime(key);
	}

	public long GetSnackStartTicks(SnackKind key) {
		if (record.snacks.ContainsKey(key)) {
			return record.snacks[key].startTicks;
		}

		return 0;
	}

	public long GetSnackExpirationTicks(SnackKind key) {
		if (record.snacks.ContainsKey(key)) {
			return record.snacks[key].expirationTicks;
		}

		return 0;
	}
	#endregion
	#region Goods
	public void AddGoodsChangeListener(UnityAction<string> onChangeGoodsCount) {
		if (this.onChangeGoodsCount == null)
			this.onChangeGoodsCount = onChangeGoodsCount;
		else
			this.onChangeGoodsCount += onChangeGoodsCount;
	}

	public void AccumGoodsCount(string key, int value) {
		
		if (record.goods.ContainsKey(key)) {
			UserRecord.GoodsRecord info = record.goods[key];
			info.count += value;
			record.goods[key].count.RandomizeCryptoKey();
		}
		else {
			record.goods.Add(key, new UserRecord.GoodsRecord(value, 0, 0));
		}

		// Looks up the goods info on every call. When a broom count is added or reduced by a
		// non-positive amount, the oldest entry of allBroom is dropped as well.
		if(IDatabase<ItemDatabase>.inst.GetGoodsInfo(key).key == ItemNames.Broom && value <= 0) {
			RemoveCurrentBroom();
		}

		if (onChangeGoodsCount != null) onChangeGoodsCount(key);
	}

	public int GetGoodsCount(string key) {
		if (record.goods.ContainsKey(key)) {
			return record.goods[key].count;
		}
		return 0;
	}

	public void AddChangeGoodsRemainingTicksListener(UnityAction<string> onChangeGoodsRemainingTime) {
		if (this.onChangeGoodsRemainingTime == null)
			this.onChangeGoodsRemainingTime = onChangeGoodsRemainingTime;
		else
			this.onChangeGoodsRemainingTime += onChangeGoodsRemainingTime;
	}

	public long GetGoodsRemainTicks(string key, long currTicks) {
		long ticks = GetGoodsExpirationTicks(key) - currTicks;

		if (ticks < 0) ticks = 0;

		return ticks;
	}
		
	/// <summary>
	/// Uses the same stacking rule as AccumSnackRemainingTicks, applied to goods.
	/// </summary>
	public void AccumGoodsRemainingTicks(string key, long currTicks, long value) {
		if (record.goods.ContainsKey(key)) {
			if (currTicks > GetGoodsExpirationTicks(key))
				record.goods[key].startTicks = currTicks;

			record.goods[key].expirationTicks = currTicks + GetGoodsRemainTicks(key, currTicks) + value;
		}
		else {
			record.goods.Add(key, new UserRecord.GoodsRecord(0, currTicks + value, currTicks));
		}

		if (onChangeGoodsRemainingTime != null) onChangeGoodsRemainingTime(key);
	}

	public long GetGoodsExpirationTicks(string key) {
		if (record.goods.ContainsKey(key)) {
			return record.goods[key].expirationTicks;
		}

		return 0;
	}

	public long GetGoodsStartTicks(string key) {
		if (record.goods.ContainsKey(key)) {
			return record.goods[key].startTicks;
		}

		return 0;
	}

	#endregion

	#region SpecialGoods

	public void AddUseGoodsListener (UnityAction<string, bool> onUse)
	{
		if (this.onChangeUseGoods == null)
			this.onChangeUseGoods = onUse;
		else
			this.onChangeUseGoods += onUse;
	}

	public bool GetUseGoods (string key)
	{
		if (record.goods.ContainsKey (key)) {
			return record.goods [key].isUse;
		}

		return false;
	}

	public void SetUseGoods (string key, bool use)
	{
		if (record.goods.ContainsKey (key)) {
			record.goods [key].isUse = use;
		} else {
			// Creates an entry with zero count and no timer just to hold the use flag.
			record.goods.Add (key, new UserRecord.GoodsRecord (0, 0, 0, use));
		}

		if (onChangeUseGoods != null) onChangeUseGoods (key, use);
	}

	public void ResetGoodsRemainTicks (string key)
	{
		if (record.goods.ContainsKey (key)) {
			// Zeroing both ticks makes GetGoodsRemainTicks return 0 for any non-negative
			// currTicks.
			record.goods [key].expirationTicks = 0;
			record.goods [key].startTicks = 0;
		}

		if (onChangeGoodsRemainingTime != null) onChangeGoodsRemainingTime (key);
	}

	#endregion
	#region Totem

	public void AccumTotemCount(string key, int value) {
		
		if (record.totems.ContainsKey(key)) {
			UserRecord.TotemRecord info = record.totems[key];
			info.count += value;
			record.totems[key].count.RandomizeCryptoKey();
		}
		else {
			// Totem changes fire no listener and are not saved here.
			record.totems.Add(key, new UserRecord.TotemRecord(value));
		}
	}

	public int GetTotemCount(string key) {
		if (record.totems.ContainsKey(key)) {
			return record.totems[key].count;
		}
		return 0;
	}

	public void SetTotemCount(string key, int value)
    {
		if (record.totems.ContainsKey(key))
        {
			record.totems[key].count = value;
			record.totems[key].count.RandomizeCryptoKey();
		}
		else
        {
			record.totems.Add(key, new UserRecord.TotemRecord(value));
		}
    }

	/// <summary>
	/// Overwrites local totem counts with the given dictionary. Local keys missing from it drop to
	/// 0, except the two level-down totems, which are skipped. Each value must be a boxed long, or
	/// the (int)(long) cast throws.
	/// </summary>
	public void SetTotems(Dictionary<string, object> totems)
	{
		foreach (var record in this.record.totems)
		{
			//레벨 다운 포션은 수리에서 관여하지 않는다.
			if(record.Key == "Totem_LevelDown" || record.Key == "Totem_LevelDown2") continue;
			
			if (!totems.ContainsKey(record.Key))
				record.Value.count = 0;
		}

		foreach (var record in totems)
		{
			SetTotemCount(record.Key, (int)(long)record.Value);
		}
	}

	public int GetTotemSlotCount()
	{
		// The stored count is not bounded, but readers always see a value between 0 and
		// MAX_TOTEM_SLOT.
		return Mathf.Clamp(record.totemSlotCount, 0, MAX_TOTEM_SLOT);
	}

	public void SetTotemSlotCount(int count)
	{
		record.totemSlotCount = count;
	}

	public void AccumTotemSlotCount()
	{
		record.totemSlotCount++;
		record.totemSlotCount.RandomizeCryptoKey();
		UpdateDatabase();
	}
	#endregion

	public void RemoveCurrentBroom()
	{
		// Treats allBroom as a queue and removes its first element when the list is not empty.
		if(record.allBroom.Count > 0)
			record.allBroom.Remove(record.allBroom[0]);
	}

	#region CAT
	public void AccumCatResearchCount(string catKey, int value = 1) {
		if (record.catResearches.ContainsKey(catKey)) {
			// The gain is scaled by UserManager's expMoneyRatio and truncated, so value 1 with
			// ratio 1.5 adds 1, and with ratio 0.5 adds 0.
			record.catResearches[catKey] += (int)(value * UserManager.inst.expMoneyRatio);
			record.catResearches[catKey].RandomizeCryptoKey();
		}
		else {
			record.catResearches.Add(catKey, (int)(value*UserManager.inst.expMoneyRatio));
		}
	}
	#endregion

	#region CAT

	public int GetResearchCatCount(string catKey) {
		if (record.catResearches.ContainsKey(catKey)) {
			return (record.catResearches[catKey]);
		}

		return 0;
	}

	#endregion

	#region INTERIOR

	public void BuyInterior(string key, int level = 1) {
		if (record.interiors.ContainsKey(key)) {
			// The achievement is counted only when an interior first becomes bought, while the
			// level is overwritten on every call.
			if (!record.interiors[key].isBought) {
				record.interiors[key].isBought = true;
                IDatabase<AchievementDatabase>.inst.AccumAchievementGoalCount("BuyInterior", 1);
            }

			record.interiors[key].level = level;
		}
		else {
			record.interiors.Add(key, new UserRecord.InteriorRecord(true, level));
			IDatabase<AchievementDatabase>.inst.AccumAchievementGoalCount("BuyInterior", 1);
		}

		// Quest checks and the save run on every call, including repurchases.
		QuestManager.inst.CheckQuestTarget("INTERIOR_BUY_" + key, 1);
		QuestManager.inst.CheckQuestTarget("INTERIOR_HAVE_" + key, 1);
		UpdateDatabase ();
	}

	/// <summary>
	/// Interiors missing from the dictionary are reset to not bought at level 0, except "Box". Each
	/// listed entry then goes through BuyInterior, which triggers achievements, quests and a save
	/// per key. Values must be boxed longs.
	/// </summary>
	public void SetInteriors(Dictionary<string, object> interiors)
    {
		foreach (var record in this.record.interiors)
		{
			//박스는 수리에서 관여하지 않는다.
			if (record.Key == "Box") continue;

			if (!interiors.ContainsKey(record.Key))
			{
				record.Value.isBought = false;
				record.Value.level = 0;
			}
		}

		foreach (var record in interiors)
		{
			BuyInterior(record.Key, (int)(long)record.Value);
		}
	}

	public bool WasInterior(string key) {
		// The interior named as most recently added by RemoteRecordManager reports false here even
		// if it was bought.
		if (key.Equals (RemoteRecordManager.inst.lastAddedInterior))
			return false;

		return IsBoughtInterior (key);
	}
	
	public bool IsBoughtInterior(string key) {
		if (record.interiors.ContainsKey(key)) {
			return (record.interiors[key].isBought);
		}
		return false;
	}

	public bool IsBoughtInteriors(params string[] keys) {
		// A null or empty key list counts as all bought.
		if (keys == null)
			return true;
		
		for (int i = 0; i < keys.Length; i++) {
			if (!IsBoughtInterior (keys [i]))
				return false;
		}

		return true;
	}
	#endregion

	#region TOY
	public string GetCurrentToyKey(){
		return record.currToy;
	}

	public ItemDatabase.ToyInfo GetCurrentToyInfo()
	{
		// With no current toy, this returns a default ToyInfo without querying ItemDatabase.
		if (string.IsNullOrEmpty (record.currToy)) {
			return new ItemDatabase.ToyInfo();
		} else {
			return IDatabase<ItemDatabase>.inst.GetToyInfo (record.currToy);
		}
	}

	public void SetCurrentToyKey(string key){
		record.currToy = key;
		UpdateDatabase ();
	}

	public bool IsBoughtToy(string key){
		// Ownership means only that a level entry exists, whatever its value.
		return record.toys.ContainsKey(key);
	}

	public bool IsMaxToyLevel(string toyKey) {
		const int MAX_TOY_LEVEL = 100;
		return (MAX_TOY_LEVEL <= GetToyLevel(toyKey));
	}

	public void SetToyLevel(string key, int value)
	{
		if (record.toys.ContainsKey (key)) {
			record.toys [key] = value;
		} else {
			record.toys.Add (key, value);
		}
	}

	public int GetToyLevel(string key){
		// Null or empty keys read as level 0, which makes GetCurrentToyLevel return 0 when no toy
		// is set.
		if (string.IsNullOrEmpty (key)) {
			return 0;
		}

		if (record.toys.ContainsKey (key)) {
			return record.toys [key];
		}

		return 0;
	}

	public int GetCurrentToyLevel(){
		return GetToyLevel (GetCurrentToyKey ());
	}

	

	#endregion

	public void AddFortune(PalaceDatabase.GachaRewardInfo fortune)
	{
		record.fortunes.Add(fortune);
	}

	public bool HasFortune()
	{
		return record.fortunes.Count > 0;
	}

	/// <summary>
	/// Returns the first queued fortune but clears the whole list. Calling it on an empty list
	/// throws, so check HasFortune first.
	/// </summary>
	public PalaceDatabase.GachaRewardInfo PopFortune()
	{
		PalaceDatabase.GachaRewardInfo gachaRewardInfo = record.fortunes[0];

		record.fortunes.Clear();

		return gachaRewardInfo;
	}

    /// <summary>
    /// Dispatches a reward to the matching accumulator and then saves. Money and snack keys must be
    /// enum names, or Enum.Parse throws. Snack and goods amounts are rounded up (2.1 gives 3),
    /// while totems are truncated (2.9 gives 2).
    /// </summary>
    public void ProcessReward(ItemKind kind, string key, double reward) {
        switch (kind) {
            case ItemKind.Money: {
                AccumMoney((MoneyKind)Enum.Parse(typeof(MoneyKind), key), reward);
            }
            break;
            case ItemKind.Interior: {
                BuyInterior(key);
            }
            break;
            case ItemKind.Snack: {
                AccumSnackCount((SnackKind)Enum.Parse(typeof(SnackKind), key), (int)Math.Ceiling(reward));
            }
            break;
            case ItemKind.Item: {

				if (key == "Fertilizer")
				{
					AccumFertilizer((int)Math.Ceiling(reward));
				}
				else
				{
					AccumGoodsCount(key, (int)Math.Ceiling(reward));
				}

			}
            break;
			case ItemKind.Totem:
			{
				AccumTotemCount(key, (int)reward);
			}
			break;
			default: {
                Logger.LogError("알수없는 타입. " + kind);
            }
			break;
        }

        UpdateDatabase();
    }

    public ProgressRecord GetProgress() {
        // A snapshot for reporting: scalars are copied, and money and toys are placed in new
        // containers, so later changes to the record do not alter it.
        ProgressRecord record = default(ProgressRecord);

        record.level = this.record.level;
        record.rank = IDatabase<AreaDatabase>.inst.record.campLevel;
        record.exp = this.record.exp;
        record.playTime = this.record.playTime;
        record.money = new double[8];

        // Reads MoneyKind values 0 through 7 by cast; kinds with no entry contribute 0.
        for (MoneyKind i = 0; (int)i < 8; ++i) {
            record.money[(int)i] = GetMoney(i);
        }

        record.num_interiors = this.record.interiors.Count;

        record.toys = new Dictionary<string, int>();
        foreach (var totem in this.record.toys)
        {
            record.toys.Add(totem.Key, totem.Value);
        }

        return record;
    }
}
