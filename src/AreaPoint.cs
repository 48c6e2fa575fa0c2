/*
 * Represents one selectable area on the map. Its area key is the GameObject's name, and each kind
 * check uses that key to look up the area database. Awake caches the sprites and keys of the
 * area's cats. Update shows a minigame or boss cooldown countdown. Init records the fuel UI and
 * works out a base camp's purchase price. OnClick fills the shared info box, first through
 * SetAreaInfo and then through SetMovePoint, and draws the move path.
 */
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;
using System;

public class AreaPoint : MonoBehaviour {
    [SerializeField] Text cooldownTime;

    [Header("베이스캠프 전용")]
    [SerializeField] Sprite[] campSprites;
    [SerializeField] Sprite[] ribonSprites;
    [SerializeField] Image ribonImage;
    [SerializeField] Image jellyImage;

    [Header("미니게임 전용")]
    [SerializeField] Sprite miniGameImage;

    FuelUI fuelUI;
    public Image campImage;
    string catName { get; set; }
    Sprite[] catSprites;
    string[] catNames;

    /// <summary>
    /// The object name must equal the area's database key. Every lookup in this class depends on
    /// it.
    /// </summary>
    public string key {
        get {
            return gameObject.name;
        }
    }
    /// <summary>
    /// Stays zero for bought camps and for areas that are not camps.
    /// </summary>
    public double baseCampCost { get; private set; }
    public bool isBaseCamp {
        get {
            return IDatabase<AreaDatabase>.inst.areaInfo[this.key].kind == AreaKind.BaseCamp;
        }
    }
    public bool isBossArea {
        get {
            return IDatabase<AreaDatabase>.inst.areaInfo[this.key].kind == AreaKind.BossArea;
        }
    }
    public bool moveable {
        get {
            return AreaManager.inst.GetFuel() >= 1;
        }
    }
    public bool moveableBaseCamp {
        get {
            return baseCampCost <= 0 || IDatabase<UserDatabase>.inst.GetMoney(MoneyKind.jelly) >= baseCampCost;
        }  
    }

    void Awake() {
        campImage = GetComponent<Image>();
        // The boss name is cached because Update uses it every frame to look up the boss cooldown.
        if(isBossArea == true) {
            catName = IDatabase<AreaDatabase>.inst.areaInfo[this.key].bossName;
        }

        var area = IDatabase<AreaDatabase>.inst.areaInfo[this.key];
        catSprites = new Sprite[area.catNames.Length];
        catNames = new string[catSprites.Length];
        if(catSprites.Length > 0) {
            var atlas = AtlasManager.GetGroup("SmallCatAtlasGroup");
            // Stores each cat's key from the cat database and loads its small sprite. The grade
            // selects the atlas, and the key plus "_Small02" selects the sprite.
            for(int i = 0; i < area.catNames.Length; ++i) {
                var cat = IDatabase<CatDatabase>.inst.cats[area.catNames[i]];
                catNames[i] = cat.key;
                catSprites[i] = atlas.Find(cat.grade.ToString()).Find(cat.key+"_Small02");
            }
        }

        if(cooldownTime != null) {
            // Cleared so no stale text shows before Update first writes to it.
            cooldownTime.text = string.Empty;
        }
    }

    void Update(){
        // Base camps have no cooldown. Boss areas and minigames show a countdown only while the
        // remaining ticks are positive.
        if(isBaseCamp == true) return;
        if(isBossArea == true) {

            var ticks = IDatabase<BossDatabase>.inst.GetAreaCatCoolDownTicks(catName);
            if(ticks > 0) {
                cooldownTime.text = TickToPlayTime(ticks);
            } else {
                cooldownTime.text = string.Empty;
            }
        } else {
            var time = IDatabase<MiniGameDatabase>.inst.GetMinigameCoolDownTime(this.key);
            
            if(time > 0) {
                cooldownTime.text = TickToPlayTime(time);
            } else {
                cooldownTime.text = string.Empty;
            }
        }
    }

    public void Init(FuelUI ui,string name) {
        fuelUI = ui;
        InitMoveCost();
    }

    void InitMoveCost()
    {
        // Only unbought camps get a price and show the jelly icon. The discount applies while the
        // bought-camp count is at most 1. For example, a moveCost of 1000 becomes 500 then, and
        // 1000 after that.
        if(isBaseCamp == true) {
            bool  tmpBool = AreaManager.inst.IsBoughtCamp(key);
            jellyImage.enabled = !tmpBool;
            if (!tmpBool)
            {
                if (IDatabase<AreaDatabase>.inst.GetBoughtCampCount() <= 1) // 처음 구매시 50프로 할인
                {
                    baseCampCost = IDatabase<AreaDatabase>.inst.areaInfo[this.key].moveCost * 0.5;
                }
                else
                {
                    baseCampCost = IDatabase<AreaDatabase>.inst.areaInfo[this.key].moveCost;
                }
            }

            // Ribbon sprite 0 marks the default area and sprite 1 marks other camps, so
            // ribonSprites needs both entries.
            if (key == IDatabase<AreaDatabase>.inst.GetDefaultArea())
            {
                if (ribonImage != null)
                {
                    ribonImage.sprite = ribonSprites[0];
                }
            }
            else
            {
                if (ribonImage != null)
                {
                    ribonImage.sprite = ribonSprites[1];
                }
            }
        }
    }

    public void SetActiveCampImage(bool active) {
        // Index 1 is the active camp sprite and index 0 the inactive one.
        campImage.sprite = campSprites[active ? 1 : 0];
    }

    string TickToPlayTime(long tick) {
        // Reads the tick count as a time of day and shows total minutes and two-digit seconds. For
        // example, 1 hour 5 minutes 3 seconds gives "65 : 03", and 90 seconds gives "1 : 30".
        DateTime dt = new DateTime(tick);

        return string.Format("{0} : {1:00}", dt.Hour * 60 + dt.Minute, dt.Second);
    }

    public void OnClick() {
        // From these two areas, tapping the default area only closes the map, as does tapping the
        // current area.
        if(AreaManager.inst.GetCurrentAreaKey() == Define.CATNIP || AreaManager.inst.GetCurrentAreaKey() == "Palace"){
            if(key == AreaManager.inst.DEFAULT_AREA_KEY){
                AreaManager.inst.areaUI.OnClose();
                return;
            }
        }

        if(AreaManager.inst.GetCurrentAreaKey() == key){
            AreaManager.inst.areaUI.OnClose();
            return;
        }

        // SetAreaInfo has to run before SetMovePoint, because SetMovePoint tints images using the
        // silhouette flags that SetAreaInfo passes in.
        SetAreaInfo();
        var infoBox = AreaManager.inst.areaUI.infoBox;
        infoBox.SetMovePoint(baseCampCost, key, fuelUI);
        AreaManager.inst.areaUI.SetMovePath(this);

        // An unbought camp also opens the detail view as soon as it is tapped.
        if(isBaseCamp == true && IDatabase<AreaDatabase>.inst.IsBoughtCamp(key) == false) {
            AreaUI.inst.ViewDetail(IDatabase<AreaDatabase>.inst.areaInfo[key]);
        }

        SoundManager.inst.Play2DSE("Sound/Pop02");
    }

    void SetAreaInfo() {
        AreaManager.inst.areaUI.infoBox.gameObject.SetActive(true);
        var DB = IDatabase<AreaDatabase>.inst;
        var infoBox = AreaManager.inst.areaUI.infoBox;
        Sprite mainImage = null;
        if(isBaseCamp == true) {
            // Base camps use the serialized miniGameImage as the main picture. Boss areas use the
            // boss's large sprite, and minigames use the icon named after the area key.
            mainImage = miniGameImage;
        } else if(isBossArea == true) {        
            var group = AtlasManager.GetGroup("BigCatAtlasGroup").Find("Boss");
            mainImage = group.Find(DB.areaInfo[key].bossName + "_Big02");
        } else {
            mainImage = AtlasManager.Get("MiniGameIconAtlas").Find(key);
        }
        var silhouette = new bool[catNames.Length];
        for (int i = 0; i < catNames.Length; ++i)
        {
            // True means the cat is shown normally and false means it is darkened in boss areas.
            // One fixed cat key counts as unlocked in all cases.
            silhouette[i] = IDatabase<UnlockDatabase>.inst.IsUnlockKey(catNames[i]) || catNames[i] == "Common_Solid_Yellow";
        }

        var db = IDatabase<AreaDatabase>.inst;
        AreaDatabase.AreaData area = db.areaInfo[this.key];

        if(isBaseCamp == true) {
            if(this.key == db.GetDefaultArea()) {
                infoBox.SetAreaInfoBox(mainImage, catSprites, silhouette, area.name, string.Empty, IDatabase<AreaDatabase>.inst.areaInfo[key].explain);
            } else {
                // The price text appears only for unbought camps other than the default area,
                // formatted in number units.
                infoBox.SetAreaInfoBox(mainImage, catSprites, silhouette, area.name, AreaManager.inst.IsBoughtCamp(area.key) ? string.Empty : GameUtils.NumberToUnitString(this.baseCampCost), IDatabase<AreaDatabase>.inst.areaInfo[key].explain);
            }
        } else {
            infoBox.SetAreaInfoBox(mainImage, catSprites, silhouette, area.name, string.Empty, IDatabase<AreaDatabase>.inst.areaInfo[key].explain);
        }
    }
}
