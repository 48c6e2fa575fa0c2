using CodeStage.AntiCheat.ObscuredTypes;
using System.Collections.Generic;
using System;

[Serializable]
public struct AreaRecord {
    public ObscuredInt            campLevel;
    public string                 currentArea;
    public string                 targetArea;
    //최초 다녀온 지역으로 이동후 다른 지역에 갔다가
    //복귀할 수 있게 하드코딩 할 수 없으니 복귀 처리와 
    //연료 0 에 다른 캠프에 있으면 최초 지역으로 되돌아올 때 사용
    public string                 defaultAreaKey;           
    //남은 여행시간
    public ObscuredFloat          fuel;
    //이전 여행시간
    public ObscuredFloat          prevFuel;
    //목표 여행시간
    public ObscuredFloat          targetFuel;
    //이동중인가?
    public ObscuredBool           moving;
    //구매중인 캠프
    public List<string>           boughtCamp;
    //방문한 캠프
    public List<string>           visitedArea;

    public static AreaRecord Create(string json) {
        if (string.IsNullOrEmpty(json)) {
            var area = new AreaRecord();

            // New players start at BaseCamp, not moving, with 1,000,000 fuel and zero previous and
            // target fuel.
            area.campLevel        = 1;
            area.currentArea      = "BaseCamp";
            area.targetArea       = "BaseCamp";
            area.defaultAreaKey   = "BaseCamp";
            area.fuel             = 1000000f;
            area.prevFuel         = 0f;
            area.targetFuel       = 0f;
            area.moving           = false;
            area.boughtCamp       = new List<string>();
            area.visitedArea      = new List<string>();

            // Adds defaultAreaKey rather than a literal, so the bought starting camp always
            // matches the default area.
            area.boughtCamp.Add(area.defaultAreaKey);
            
            return area;
        } else {
            return JJson.FromJson<AreaRecord>(json);
        }
    } //Create
    
    public string ToJson() {
        return JJson.ToJson(this, true);
    } //ToJson
} //AreaRecord
