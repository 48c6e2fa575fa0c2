/*
 * Bundles the ten player records into one value so they can be serialized together as a single
 * JSON document.
 */
using System;

[Serializable]
public struct RecordDictionary {
    public UserRecord        userRecord;
    public GuideRecord       guideRecord;
    public QuestRecord       questRecord;
    public CampRecord        campRecord;
    public AreaRecord        areaRecord;
    public CatnipRecord      catnipRecord;
    public MasteryRecord     masteryRecord;
    public BossRecord        bossRecord;
    public AchievementRecord achievementRecord;
    public UnlockRecord      unlockRecord;

    /// <summary>
    /// Records are structs and are copied in, but their lists and dictionaries are references, so
    /// those collections stay shared with the caller's records.
    /// </summary>
    public RecordDictionary(UserRecord user, GuideRecord guide, QuestRecord quest, CampRecord camp, AreaRecord area, CatnipRecord catnip, MasteryRecord mastery, BossRecord boss, AchievementRecord achievement, UnlockRecord unlock) {
        this.userRecord        = user;
        this.guideRecord       = guide;
        this.questRecord       = quest;
        this.campRecord        = camp;
        this.areaRecord        = area;
        this.catnipRecord      = catnip;
        this.masteryRecord     = mastery;
        this.bossRecord        = boss;
        this.achievementRecord = achievement;
        this.unlockRecord      = unlock;
    } //RecordDictionary

    public string ToJson() {
        // Passes false where each individual record's ToJson passes true.
        return JJson.ToJson(this, false);
    }
}
