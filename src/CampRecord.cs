/*
 * Holds camp state: boss start ticks, rare and boss cat data, one entry per camp and totem
 * entries. Create builds a fresh camp for null or empty JSON and otherwise deserializes.
 */
using System.Collections.Generic;
using System;
using CodeStage.AntiCheat.ObscuredTypes;

[Serializable]
public struct CampRecord {
    public ObscuredLong               bossStartTicks;
    
    //레어캣
    public RareCatData                rareCatData;
    //보스캣
    public List<BossCatData>          bossCatData;
    //캠프 정보
    public List<CampData>             campData;
    //캠프 부적 정보
    public List<CampTotemData>        totemData;

    public static CampRecord Create(string json) {
        if (string.IsNullOrEmpty(json)) {
            var camp = new CampRecord();

            camp.campData = new List<CampData>();

            // Seeds one camp entry keyed by the first interior in the item database, the same key
            // UserRecord.Create marks as an owned interior; this needs the database loaded with at
            // least one interior.
            camp.campData.Add(new CampData(IDatabase<ItemDatabase>.inst.interior[0].key, 0, new FunnyCatData[0]));
            camp.bossStartTicks = 0;
            camp.rareCatData    = new RareCatData();
            camp.bossCatData    = new List<BossCatData>();
            camp.totemData      = new List<CampTotemData>();

            return camp;
        } else {
            return JJson.FromJson<CampRecord>(json);
        }
    } //Create

    public string ToJson() {
        return JJson.ToJson(this, true);
    } //ToJson
} //CampRecord
