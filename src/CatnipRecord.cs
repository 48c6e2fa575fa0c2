/*
 * Tracks snack cooldowns by string key and flowerpot catnip state in four int-keyed dictionaries:
 * pot number, state, harvest readiness and start time. Create returns empty dictionaries with
 * firstSnack false for null or empty JSON, and otherwise deserializes.
 */
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using System;

[Serializable]
public struct CatnipRecord {
    //스낵 쿨타임
    public Dictionary<string, ObscuredLong>     coolDownTicks;
    //화분 번호
    public Dictionary<int, ObscuredInt>         flowerpotNumber;
    //화분 상태
    public Dictionary<int, ObscuredInt>         catnipState;
    //수확체크
    public Dictionary<int, ObscuredBool>        catnipSnackReady;
    //수확시간
    public Dictionary<int, ObscuredLong>        catnipBeginTime;
    //개다래 감자
    public bool                                 firstSnack;

    public static CatnipRecord Create(string json) {
        // Every dictionary is created here because a default CatnipRecord leaves them null, so
        // callers can add entries without null checks.
        if (string.IsNullOrEmpty(json)) {
            var catnip                  = new CatnipRecord();

            catnip.coolDownTicks        = new Dictionary<string, ObscuredLong>();
            catnip.flowerpotNumber      = new Dictionary<int, ObscuredInt>();
            catnip.catnipState          = new Dictionary<int, ObscuredInt>();
            catnip.catnipSnackReady     = new Dictionary<int, ObscuredBool>();
            catnip.catnipBeginTime      = new Dictionary<int, ObscuredLong>();
            catnip.firstSnack           = false;

            return catnip;
        } else {
            return JJson.FromJson<CatnipRecord>(json);
        }
    } //Create
    
    public string ToJson() {
        return JJson.ToJson(this, true);
    } //ToJson
} //CatnipRecord
