/*
 * Holds the player's main save state: money, snacks, goods, totems, research, interiors, letters,
 * toys, level and exp, many in obscured types. Create fills every collection and starting value
 * for null or empty JSON and otherwise deserializes. The play-time properties turn the playTime
 * tick count into seconds and larger units. RandomizeKey and the nested record classes give
 * obscured values new crypto keys.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using VelvoMex;

[Serializable]
public struct UserRecord {
    [Serializable]
    public struct Letter {
        public long      createdAt;
        public string    message;
        public ItemKind  kind;
        public string    key;
        public double    quantity;
        public string    letterKey;

        /// <summary>
        /// letterKey is not a parameter and is set to null, so every field of the struct is
        /// assigned.
        /// </summary>
        public Letter(long createdAt, string message, ItemKind kind, string key, double quantity) {
            this.createdAt = createdAt;
            this.message   = message;
            this.kind      = kind;
            this.key       = key;
            this.quantity  = quantity;
            letterKey      = null;
        }
    } //Letter

    public ObscuredBool                              useBanner;
    public ObscuredLong                              playTime;
    public ObscuredInt                               level;

    //상금/편지
    public List<Letter>                              letter;
    //운세뽑기
    public List<PalaceDatabase.GachaRewardInfo>      fortunes;
    //소유금액
    public Dictionary<MoneyKind , ObscuredDouble>    money;
    //소유중인재료
    public Dictionary<SnackKind , SnackRecord>       snacks;
    //소유중인물품
    public Dictionary<string    , GoodsRecord>       goods;
    //소유 부적
    public Dictionary<string    , TotemRecord>       totems;
    //소유중인연구소
    public Dictionary<string    , ObscuredInt>       catResearches;
    //소유중인 인테리어
    public Dictionary<string    , InteriorRecord>    interiors;
    //소유중인비료
    public ObscuredInt                               fertilizer;
    //소유중인 비행기빗자루
    public List<string>                              allBroom;
    //소유중인 향로
    public ObscuredInt                               incenseBurner;
    //소유중인 부적슬롯 수
    public ObscuredInt                               totemSlotCount;
    //소유중인 가루
    public ObscuredDouble                            exp;
    //소유중인 장난감
    public string                                    currToy;
    public Dictionary<string, ObscuredInt>           toys;
    public ItemDatabase.ShopInfo[]                   hotdeal;

    /// <summary>
    /// Treats playTime as 100-nanosecond ticks, so multiplying by 0.0000001 gives seconds:
    /// 600,000,000 ticks give 60 seconds.
    /// </summary>
    public float totalPlaySecs {
        get { return ((long)playTime * 0.0000001f); }
    } //totalPlaySecs

    /// <summary>
    /// Built on totalPlaySecs, as are the hour and day properties, so all share its tick-to-second
    /// conversion.
    /// </summary>
    public float totalPlayMins {
        get { return JUtility.SecondsToMinutes(totalPlaySecs); }
    } //totalPlayMins

    public float totalPlayHours {
        get { return JUtility.SecondsToHours(totalPlaySecs); }
    } //totalPlayHours

    public float totalPlayDays {
        get { return JUtility.SecondsToDays(totalPlaySecs); }
    } //totalPlayDays

    public static UserRecord Create(string json = null) {
        if (string.IsNullOrEmpty(json)) {
            // Every collection is created here because a default UserRecord leaves them null;
            // scalars get their starting values, such as 60 fertilizer, two totem slots and level
            // 1.
            var user = new UserRecord();

            user.useBanner      = true;
            user.letter         = new List<Letter>();
            user.fortunes       = new List<PalaceDatabase.GachaRewardInfo>();
            user.money          = new Dictionary<MoneyKind, ObscuredDouble>();
            user.catResearches  = new Dictionary<string, ObscuredInt>();
            user.interiors      = new Dictionary<string, InteriorRecord>();
            user.snacks         = new Dictionary<SnackKind, SnackRecord>();
            user.fertilizer     = 60;
            user.goods          = new Dictionary<string, GoodsRecord>();
            // One totem, Totem_Solid_Yellow, is owned from the start with count 1 and not in use.
            user.totems         = new Dictionary<string, TotemRecord>(){
                { "Totem_Solid_Yellow", new TotemRecord(1, false)}
            };
            user.allBroom       = new List<string>();
            user.incenseBurner  = 0;
            user.playTime       = 0;
            user.totemSlotCount = 2;
            user.level          = 1;
            user.exp            = 0d;
            user.currToy        = string.Empty;
            user.toys           = new Dictionary<string, ObscuredInt>();
            // An empty array rather than null, so hotdeal can be iterated without a null check.
            user.hotdeal        = new ItemDatabase.ShopInfo[0];

            // Marks the first interior in the item database as bought at level 1, the same key
            // CampRecord.Create uses for its first camp entry; this needs at least one interior in
            // the database.
            user.interiors.Add(IDatabase<ItemDatabase>.inst.interior[0].key, new InteriorRecord(true, 1));

            return user;
        } else {
            return JJson.FromJson<UserRecord>(json);
        }
        
    } //Create

    public string ToJson() {
        return JJson.ToJson(this, true);
    } //ToJson

    /// <summary>
    /// Only level and exp get new keys here. UserRecord is a struct, so calling this on a copy
    /// changes only that copy; call it on the stored record.
    /// </summary>
    public void RandomizeKey() {
        level.RandomizeCryptoKey();
        exp .RandomizeCryptoKey();
    } //RandomizeKey

    /// <summary>
    /// Count and times for one snack kind; the constructor that takes values gives all three fields
    /// new keys through RandomizeKey.
    /// </summary>
    [Serializable]
    public class SnackRecord {
        public ObscuredInt       count;
        public ObscuredLong      expirationTicks;
        public ObscuredLong      startTicks;

        /// <summary>
        /// Kept so new SnackRecord() still works, since the value constructor removes the implicit
        /// parameterless one.
        /// </summary>
        public SnackRecord() {

        } //SnackRecord

        public SnackRecord(int count, long expirationTicks, long startTicks) {
            this.count           = count;
            this.expirationTicks = expirationTicks;
            this.startTicks      = startTicks;

            RandomizeKey();
        } //SnackRecord

        
        public void RandomizeKey() {
            count          .RandomizeCryptoKey();
            expirationTicks.RandomizeCryptoKey();
            startTicks     .RandomizeCryptoKey();
        } //RandomizeKey
    } //SnackRecord

    /// <summary>
    /// Like SnackRecord plus an in-use flag, but its value constructor does not re-key;
    /// RandomizeKey covers all four fields, including isUse.
    /// </summary>
    [Serializable]
    public class GoodsRecord {
        public ObscuredInt    count;
        public ObscuredLong   expirationTicks;
        public ObscuredLong   startTicks;
        public ObscuredBool   isUse;

        public GoodsRecord() {

        } //GoodsRecord

        public GoodsRecord(int count, long expirationTicks, long startTicks, bool use = false) {
            this.count           = count;
            this.expirationTicks = expirationTicks;
            this.startTicks      = startTicks;
            this.isUse           = use;
        } //GoodsRecord

        public void RandomizeKey() {
            count          .RandomizeCryptoKey();
            expirationTicks.RandomizeCryptoKey();
            startTicks     .RandomizeCryptoKey();
            isUse          .RandomizeCryptoKey();
        } //RandomizeKey
    } //GoodsRecord

    /// <summary>
    /// Count and in-use flag for an owned totem; the value constructor re-keys only count.
    /// </summary>
    [Serializable]
    public class TotemRecord {
        public ObscuredInt  count;
        public ObscuredBool isUse;

        public TotemRecord() {

        } //TotemRecord

        public TotemRecord(int count, bool use = false) {
            this.count = count;
            this.isUse = use;

            this.count.RandomizeCryptoKey();
        } //TotemRecord
    } //TotemRecord

    /// <summary>
    /// Purchase flag and level of an owned interior; the value constructor re-keys only level.
    /// </summary>
    [Serializable]
    public class InteriorRecord {
        public ObscuredBool isBought;
        public ObscuredInt  level;

        public InteriorRecord() {

        } //InteriorRecord

        public InteriorRecord(bool isBought, int level) {
            this.isBought = isBought;
            this.level    = level;

            this.level.RandomizeCryptoKey();
        } //InteriorRecord
    } //InteriorRecord
} //UserRecord
