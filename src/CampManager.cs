/*
 * Owns the camp's CampPoint children and the state around them. It saves the points, the rare and
 * boss cat schedule and the totems into a CampRecord when the app changes focus, pauses, resumes
 * or quits. LoadData rebuilds them from that record after ResetCamp clears everything. Update runs
 * a broom timer that, while the broom is switched on, calls OnGet on each point's fur once per
 * cycle and spends one broom. Other members answer queries over the points, compute rare-cat buff
 * bonuses, drive the interior placement icons and relay totem changes to static listeners.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using CodeStage.AntiCheat.ObscuredTypes;

public class CampManager : MonoBehaviour
{
    /// <summary>
    /// Static, so listeners added through AddChangeUseTotemListener outlive any single CampManager;
    /// only SetUseTotem invokes it.
    /// </summary>
    private static UnityAction<string, bool> onChangeUseTotem = null;

    [SerializeField]
    private Sprite defaultShadow = null; // 캠프 돗자리 기본 그림자 스프라이트
    [SerializeField]
    private string campName = "";

    [SerializeField]
    private Transform thicket = null; // 도매 자판기

    [SerializeField]
    private CatRegenPoint _rareRegenPoint = null;

    [SerializeField]
    private Button escButton = null; // 인테리어 배치 취소 버튼

    [SerializeField]
    private ItemPoint itemPoint = null;

    /// <summary>
    /// minRewardRange and maxRewardRange are opposite corners of the rectangle that
    /// GetRandomRewardPoint samples; each axis is drawn independently and z is always 0.
    /// </summary>
    [SerializeField]
    private Vector2 minRewardRange = new Vector2(-2.7f, -0.69f);

    [SerializeField]
    private Vector2 maxRewardRange = new Vector2(2.7f, 1.84f);

    public static CampManager inst { get; set; }

    /// <summary>
    /// Shorthands for the database singletons; some methods call IDatabase&lt;...&gt;.inst
    /// directly, which reaches the same objects.
    /// </summary>
    private UserDatabase userDB => IDatabase<UserDatabase>.inst;
    private ItemDatabase itemDB => IDatabase<ItemDatabase>.inst;

    // 광고 고양이 리젠 포인트
    public CatRegenPoint rareRegenPoint => _rareRegenPoint;

    // 그림자용 기본 돗자리 스프라이트
    public Sprite shadowSprite => defaultShadow;

    // 캠프에 배치된 고양이 수에 맞는 고양이 정보 버튼.
    private Button[] catButtons { get; set; }

    /// <summary>
    /// A point 0.9 units to the right of the thicket transform's world position.
    /// </summary>
    public Vector2 ticketPos => (Vector2)thicket.position + new Vector2(0.9f, 0);

    private List<FunnyCat> cats;

    /// <summary>
    /// 캠프 포인트들.
    /// </summary>
    public CampPoint[] points { get; private set; }

    /// <summary>
    /// Collected in Awake including inactive children, and switched on or off together by
    /// UpdateCampObjects.
    /// </summary>
    private EventCampObject[] eventCampObjects;

    /// <summary>
    /// A static guard, so the broom-use listener is registered on the user database only once
    /// however many CampManager objects wake. The lambda reads inst when it fires rather than
    /// capturing this.
    /// </summary>
    private static bool eventInitialized;

    /// <summary>
    /// 빗자루 소모하는 시간.
    /// </summary>
    public float broomElapsedTime { get; private set; }

    /// <summary>
    /// 주기.
    /// </summary>
    public float broomCycle { get; private set; }

    /// <summary>
    /// Mirrors the user database's broom-use flag; Update advances the timer only while this is
    /// true.
    /// </summary>
    private bool useBroom;

    private void Awake()
    {
        // The var pattern always matches, so this only binds the canvas reference resolution. The
        // first child is scaled by (refHeight/refWidth)·(screenWidth/screenHeight). Example: a
        // 1080×1920 reference on a 1080×2340 screen gives 1.778 × 0.462 ≈ 0.82, and a screen with
        // the reference aspect gives 1.
        if (GameObject.FindGameObjectWithTag("MainCanvas").GetComponent<CanvasScaler>().referenceResolution is var reso)
            transform.GetChild(0).localScale = Vector3.one * (reso.y / reso.x) * (Screen.width / (float)Screen.height);
        // Child order fixes each point's index. ToCampRecord and LoadData use it to pair points
        // with saved entries, and SetCatMenu uses it to pair them with catButtons.
        points = GetComponentsInChildren<CampPoint>(true);
        broomCycle = IDatabase<ItemDatabase>.inst.GetGoodsInfo(ItemNames.Broom).time;
        useBroom = IDatabase<UserDatabase>.inst.GetUseGoods(ItemNames.Broom);
        if(!eventInitialized)
        {
            IDatabase<UserDatabase>.inst.AddUseGoodsListener((key, use) => {
                if(key == ItemNames.Broom)
                {
                    inst.useBroom = use;
                    inst.ResetBroomTimer();
                }
            });
            eventInitialized = true;
        }
        eventCampObjects = GetComponentsInChildren<EventCampObject>(true);
    }

    public void ResetBroomTimer()
    {
        broomElapsedTime = 0;
    }

    private void Update()
    {
        // The timer grows only while the broom is on and the area is the base camp. Research
        // pauses it, and any other case resets it. On reaching broomCycle it resets before
        // TryUseBroom, so a failed attempt with no brooms left still waits a full cycle. Example:
        // a cycle of 30 tries once every 30 units of TimeManager.deltaTime.
        if(useBroom && AreaManager.inst.IsBaseCamp())
        {
            if(GameManager.inst.gameState != GameManager.GameState.Research)
            {
                broomElapsedTime += TimeManager.inst.deltaTime;
                if(broomElapsedTime >= broomCycle)
                {
                    broomElapsedTime = 0;
                    TryUseBroom();
                }
            }
        }
        else
        {
            broomElapsedTime = 0;
        }
    }

    private void OnApplicationFocus(bool focus)
    {
        // The focus flag is ignored, so saving happens both when focus is lost and when it
        // returns; pause and resume both save the same way.
        SaveData();
    }

    private void OnApplicationPause(bool pause)
    {
        SaveData();
    }

    private void OnApplicationQuit()
    {
        SaveData();
    }

    public void Initialize(bool onAwake)
    {
        // Order matters: interiors are cleared first, LoadData repopulates points only when
        // onAwake is true, and SetCatMenu runs after that because it reads each point's emptyCat.
        catButtons = EditCampPointUI.inst.catButtons;

        RemoveInteriorAll();

        if (onAwake)
            LoadData();

        SetCatMenu();

        HidePlaceable();
    }

    private void Start()
    {
        UpdateCampObjects();
    }

    public void UpdateCampObjects()
    {
        // Event objects and particles are on only when the event option is set and the game
        // database names a non-empty camp effect; otherwise all of them are switched off.
        bool useEffect = VelvoMex.GameOption.useEvent && !string.IsNullOrEmpty(IDatabase<GameDatabase>.inst.property.useCampEffect);
        for (int i = 0; i < eventCampObjects.Length; ++i)
        {
            eventCampObjects[i].SetActiveEventObject(useEffect);
        }
        if(useEffect)
        {
            CampParticlePlayer.inst.Play();
        }
        else
        {
            CampParticlePlayer.inst.Stop();
        }
    }

    public CampRecord ToCampRecord()
    {
        CampRecord record = new CampRecord()
        {
        };

        // Set campData.
        List<CampData> campDatas = new List<CampData>();
        // One CampData per point, in points order, which LoadData relies on. Cats are saved only
        // for points holding an interior, and interior-less points leave interiorKey unset.
        // floccus is the sum of the point's fur values, so bundles of 10 and 5 store 15.
        for (int i = 0; i < points.Length; ++i)
        {
            CampData cd = new CampData();
            List<FunnyCatData> catKeys = new List<FunnyCatData>();
            Interior interior = points[i].placeInterior;
            List<FunnyCat> cats = points[i].placeCats;
            List<MoneyBundle> fur = points[i].fur;
            if (interior != null)
            {
                cd.interiorKey = interior.info.key;
                if (cats.Count > 0)
                {
                    for (int j = 0; j < cats.Count; j++)
                    {
                        catKeys.Add(cats[j].data);
                    }
                }
            }
            cd.cats = catKeys.ToArray();
            cd.floccus = 0;
            for (int k = 0; k < fur.Count; k++)
            {
                cd.floccus += fur[k].value;
            }
            campDatas.Add(cd);
        }
        record.campData = campDatas;

        // Set rareCatKey.
        if (CatScheduleManager.inst.rareCat != null)
            record.rareCatData = CatScheduleManager.inst.rareCat.ToRareCatData();

        // Set bossTime.
        record.bossStartTicks = CatScheduleManager.inst.bossStartTicks;

        // Set bossCatKeys.
        record.bossCatData = new List<BossCatData>();
        // The boss queue is copied entry by entry into a fresh list, so the record does not share
        // the scheduler's list object.
        for (int i = 0; i < CatScheduleManager.inst.bossQueue.Count; ++i)
            record.bossCatData.Add(CatScheduleManager.inst.bossQueue[i]);

        // set totem data
        record.totemData = itemPoint.ToItemPoint();

        return record;
    }

    public void SaveData()
    {
        Meow.Network.DataStore.SetCampRecord(ToCampRecord());
    }

    public void LoadData()
    {
        try
        {
            // The record is applied by index: entry i goes to points[i], so a record with more
            // entries than points throws and ends in the catch below.
            CampRecord record = Meow.Network.DataStore.GetCampRecord();

            // Reset camp.
            ResetCamp();

            // Set campData.
            for (int i = 0; i < record.campData.Count; ++i)
            {
                double floccus = record.campData[i].floccus;
                if (!string.IsNullOrEmpty(record.campData[i].interiorKey))
                {
                    points[i].PlaceInterior(record.campData[i].interiorKey, false);
                    if (record.campData[i].cats != null && record.campData[i].cats.Length > 0)
                    {
                        int j = 0;
                        while (j < record.campData[i].cats.Length)
                        {
                            points[i].PlaceCat(record.campData[i].cats[j], false);
                            j++;
                        }
                    }
                }
                // Each point gets its stored fur total back as a single reward at offset zero,
                // whether or not it had an interior.
                points[i].CreateReward(floccus, Vector2.zero, false);
            }

            // Set rareCatKey.
            if (!string.IsNullOrEmpty(record.rareCatData.catName))
                if (record.rareCatData.expirationTicks > TimeManager.inst.utcNow.Ticks)
                    CatScheduleManager.inst.LoadRareCat(record.rareCatData);

            // make bossQueue.
            for (int i = 0; i < record.bossCatData.Count; ++i)
                CatScheduleManager.inst.AddBossQueue(record.bossCatData[i], record.bossStartTicks);
            

            // set totem data
            itemPoint.FromItemPoint(record.totemData);
        }
        catch
        {
            // Any failure reports the stored record's text to Crashlytics, then rethrows so the
            // caller still sees the exception.
            Fabric.Crashlytics.Crashlytics.RecordCustomException("Camp Info", Meow.Network.DataStore.GetCampRecord().ToString(), "FF");
            throw;
        }
    }

    /// <summary>
    /// 캠프에 배치된 고양이 리턴.
    /// </summary>
    public FunnyCat[] GetFunnyCats()
    {
        // Searches all descendants, inactive ones included, so cats on hidden objects are returned
        // too.
        return GetComponentsInChildren<FunnyCat>(true);
    }

    /// <summary>
    /// 캠프에 배치된 인테리어 리턴.
    /// </summary>
    public Interior[] GetInteriors()
    {
        return GetComponentsInChildren<Interior>(true);
    }

    public void SetCatMenu()
    {
        // catButtons is indexed in parallel with points, so it needs at least as many entries; a
        // button is shown only for a point that currently has a cat.
        for (int i = 0; i < points.Length; ++i)
        {
            // 고양이가 있으면 진입 가능
            if (!points[i].emptyCat)
            {
                catButtons[i].gameObject.SetActive(true);
            }
            // 없으면 진입 불가
            else
            {
                catButtons[i].gameObject.SetActive(false);
            }
        }
    }

    public void RefreshAnimations()
    {
        FunnyCat[] cats = GetFunnyCats();
        for (int i = 0; i < cats.Length; ++i)
        {
            cats[i].TryRandomAnimation(false);
        }
    }

    /// <summary>
    /// 인테리어 버프 총량 구하기.
    /// </summary>
    public double GetTotalInteriorBuffBonus(BuffKind kind, Calculator.CalculateType type)
    {
        var database = IDatabase<UserDatabase>.inst;

        List<string> targetInteriors = new List<string>();

        // Every interior the user has bought, placed or not, goes into
        // Calculator.BuffPossessionBuffBonus.
        var infos = IDatabase<ItemDatabase>.inst.interior;
        for (int i = 0; i < infos.Length; ++i)
        {
            if (database.IsBoughtInterior(infos[i].key))
            {
                targetInteriors.Add(infos[i].key);
            }
        }

        double value = Calculator.BuffPossessionBuffBonus(kind, targetInteriors.ToArray(), type);

        return value;
    }

    public double GetRareCatBuffBonus(BuffKind buff, Calculator.CalculateType type)
    {
        // Starts from the neutral value for the calculation type: 0 for Add and Sub, 1 for
        // MultiplyAdd and MultiplySub. That value comes back unchanged when there is no
        // CatScheduleManager, or when the rare cat is not in Buff state with this buff kind.
        double bonus = 0;

        if(type == Calculator.CalculateType.MultiplyAdd || type == Calculator.CalculateType.MultiplySub)
        {
            bonus = 1;
        }

        if (CatScheduleManager.inst == null)
        {
            return bonus;
        }

        RareCat rareCat = CatScheduleManager.inst.rareCat;
        if (rareCat != null && rareCat.state == RareCat.State.Buff && rareCat.buffKind == buff)
        {
            double buffValue;
            switch (buff)
            {
                case BuffKind.ExpUp:
                    buffValue = rareCat.property.buffExpUpRatio;
                    break;
                    
                case BuffKind.CoinUp: 
                    buffValue = rareCat.property.buffCoinUpRatio;
                    break;
                    
                case BuffKind.FurUp: 
                    buffValue = rareCat.property.buffFurUpRatio;
                    break;
                    
                default:
                    Logger.LogError("알수 없는 버프. " + buff);
                    buffValue = 0;
                    break;
            }

            // Example with a ratio of 0.2: Add gives 0.2, Sub gives -0.2, MultiplyAdd gives 1.2
            // and MultiplySub gives 0.8.
            switch (type)
            {
                case Calculator.CalculateType.Add:
                    bonus += buffValue;
                    break;
                case Calculator.CalculateType.Sub:
                    bonus -= buffValue;
                    break;
                case Calculator.CalculateType.MultiplyAdd:
                    bonus *= (1 + buffValue);
                    break;
                case Calculator.CalculateType.MultiplySub:
                    bonus *= (1 - buffValue);
                    break;
            }

            // Each RareAbility totem in use adds buffValue × its float bonus on top, additively
            // even for the multiply types. Example: a ratio of 0.2 and one totem bonus of 0.5 turn
            // MultiplyAdd's 1.2 into 1.3.
            var useTotems = GetUsedTotems(TotemKind.RareAbility);
            for (int i = 0; i < useTotems.Count; i++)
            {
                double totemFloatBonus = Calculator.TotemFloatBonus(IDatabase<ItemDatabase>.inst.GetTotemInfo(useTotems[i].key), IDatabase<UserDatabase>.inst.GetTotemCount(useTotems[i].key));
                bonus += buffValue * totemFloatBonus;
            }
        }

        return bonus;
    }

    /// <summary>
    /// 비어있는 캠프가 있으면 true, 없으면 false 리턴.
    /// </summary>
    public bool IsPlaceableInterior()
    {
        // Returns true as soon as any point lacks an interior, and false when there are no points.
        for (int i = 0; i < points.Length; ++i)
        {
            // 비었으면 true
            if (!points[i].isPlaceInterior)
                return true;
        }

        return false;
    }

    /// <summary>
    /// 놓을 수 있는 캠프마다 놓을 위치를 표시하는 UI 활성화.
    /// </summary>
    public void SetPlaceable(string interiorKey, UnityAction<CampPoint> selectComplete)
    {
        ItemDatabase.InteriorInfo info = IDatabase<ItemDatabase>.inst.GetInteriorInfo(interiorKey);
        // A point gets an icon only if its maxSize is at least the interior's size; icons on
        // smaller points are hidden explicitly.
        for (int i = 0; i < points.Length; ++i)
        {
            // 놓을 수 있는 곳만 활성화.
            if (points[i].maxSize >= info.size)
            {
                points[i].ViewPlaceIcon(selectComplete);
            }
            else
            {
                points[i].HidePlaceIcon();
            }
        }

        // Entering placement mode switches the game state to Camp, which HidePlaceable reverts.
        UI.inst.SetEscInteriorButton(true);
        GameManager.inst.gameState = GameManager.GameState.Camp;
    }

    /// <summary>
    /// 놓을 수 있는 곳 표시 UI 숨기기.
    /// </summary>
    public void HidePlaceable()
    {
        // points stays null until Awake has run, so a call before that does nothing.
        if (points == null)
            return;

        for (int i = 0; i < points.Length; ++i)
            points[i].HidePlaceIcon();
        // Only the Camp state is reset, so hiding icons while in any other state leaves that state
        // alone.
        if (GameManager.inst.gameState == GameManager.GameState.Camp)
            GameManager.inst.gameState = GameManager.GameState.Normal;
    }

    /// <summary>
    /// 고양이가 놓여지는 위치 리턴.
    /// </summary>
    public CampPoint GetUseablePoint(string catKey, out CampPoint.Result result)
    {
        result = CampPoint.Result.Nothing;
        // 캠프마다 놓여진 인테리어의 종류를 이용해서 놓여질 수 있는 위치를 찾음.
        List<CampPoint> usablePoints = new List<CampPoint>();
        // Points that return Nothing can take the cat. For the others, result keeps the largest of
        // NoSeatWithSpecialCat, NoSeat and HaveFur by enum value; any other code is ignored.
        for (int i = 0; i < points.Length; ++i)
        {
            CampPoint.Result place = points[i].IsPlaceableCat(catKey);
            if (place == CampPoint.Result.Nothing)
            {
                usablePoints.Add(points[i]);
            }
            else if(place == CampPoint.Result.NoSeatWithSpecialCat)
            {
                if(result < place)
                {
                    result = place;
                }
            }
            else if(place == CampPoint.Result.NoSeat)
            {
                if(result < place)
                {
                    result = place;
                }
            }
            else if(place == CampPoint.Result.HaveFur)
            {
                if(result < place)
                {
                    result = place;
                }
            }
        }

        // 놓여질 곳이 없다
        if (usablePoints.Count <= 0)
            return null;

        // With any usable point, the result is Nothing and a point is picked uniformly at random.
        // With none, null is returned together with the strongest failure code.
        result = CampPoint.Result.Nothing;
        return usablePoints[Random.Range(0, usablePoints.Count)];
    }

    /// <summary>
    /// 인테리어 지우기
    /// </summary>
    public void RemoveInterior(string key)
    {
        // Removes only the first point whose interior has this key, so a second copy of the same
        // interior stays; an unmatched key only logs an error.
        for (int i = 0; i < points.Length; ++i)
        {
            if (points[i].isPlaceInterior)
                if (points[i].placeInterior.info.key == key)
                {
                    points[i].RemoveInterior();

                    FirebaseManager.LogEventRemoveInterior(key);

                    return;
                }
        }

        Logger.LogError(string.Format("없는 인테리어를 지우려고 시도함. {0}", key));
    }

    /// <summary>
    /// 캠프에 배치된 모든 고양이 리턴.
    /// </summary>
    public List<FunnyCat> PlacedCats()
    {
        List<FunnyCat> cats = new List<FunnyCat>();
        // Cats from every non-empty point, collected in points order.
        for (int i = 0; i < points.Length; ++i)
        {
            if (!points[i].emptyCat)
            {
                cats.AddRange(points[i].placeCats);
            }
        }

        return cats;
    }

    /// <summary>
    /// 모든 인테리어 지우기
    /// </summary>
    public void RemoveInteriorAll()
    {
        for (int i = 0; i < points.Length; ++i)
        {
            if (points[i].isPlaceInterior)
                points[i].RemoveInterior();
        }
    }

    /// <summary>
    /// 배치된 인테리어들로 부터 특별 고양이들 수집.
    /// </summary>
    public List<string> GetSpecialCats()
    {
        List<string> specialCats = new List<string>();
        // Particular interiors count only while their point has no cat. ParticularCats interiors
        // count only while below placeCatCount and while IsPlaceSpecialCat is true. Every other
        // kind is skipped, and the empty branch means a passing check falls through to collecting
        // kindData.
        for (int i = 0; i < points.Length; ++i)
        {
            if (points[i].isPlaceInterior)
            {
                Interior interior = points[i].placeInterior;
                switch (interior.info.kind)
                {
                    case InteriorKind.Particular:
                        if(!points[i].emptyCat)
                        {
                            continue;
                        }
                        break;
                    case InteriorKind.ParticularCats:
                        if (points[i].placeCats.Count < interior.placeCatCount && interior.IsPlaceSpecialCat())
                        {

                        }
                        else
                        {
                            continue;
                        }
                        break;
                    default:
                        continue;
                }
                for (int j = 0; j < interior.info.kindData.Length; ++j)
                {
                    // Keys are deduplicated across interiors.
                    if (!specialCats.Contains(interior.info.kindData[j]))
                        specialCats.Add(interior.info.kindData[j]);
                }
            }
        }

        return specialCats;
    }

    /// <summary>
    /// 특정 등급에 따른 고양이 목록 리턴
    /// </summary>
    public string[] GetGradeCatKeys(CatGrade grade)
    {
        FunnyCat[] cats = GetFunnyCats();
        List<string> gradeCats = new List<string>();

        for(int i = 0; i < cats.Length; i++)
        {
            // One key per matching cat, so two cats with the same key add it twice.
            if(cats[i].info.grade == grade)
            {
                gradeCats.Add(cats[i].info.key);
            }
        }

        return gradeCats.ToArray();
    }
    
    public int GetAllFloccus()
    {
        int floccus = 0;
        // Counts fur entries, not their values, unlike the floccus total ToCampRecord stores:
        // bundles of 10 and 5 give 2 here.
        for(int i = 0; i < points.Length; i++)
        {
            floccus += points[i].fur.Count;
        }
        return floccus;
    }

    /// <summary>
    /// 빗자루 사용 시도.
    /// </summary>
    public bool TryUseBroom()
    {
        // Both the use flag and at least one owned broom are required; otherwise nothing is spent.
        if(IDatabase<UserDatabase>.inst.GetUseGoods(ItemNames.Broom) == false)
        {
            return false;
        }

        // 빗자루 보유 여부 확인.
        if (userDB.GetGoodsCount(ItemNames.Broom) > 0)
        {
            UseBroom();
            return true;
        }

        return false;
    }

    /// <summary>
    /// 캠프마다 돗자리가 있는지 확인.
    /// </summary>
    public bool HaveFloccusAll()
    {
        // Every point must hold at least one fur; with no points this returns true.
        for (int i = 0; i < points.Length; ++i)
        {
            if (points[i].fur.Count < 1)
                return false;
        }

        return true;
    }

    /// <summary>
    /// 보상 범위 중 하나 리턴.
    /// </summary>
    public Vector3 GetRandomRewardPoint()
    {
        // Float Random.Range includes both ends, so points on the rectangle's edge are possible; z
        // stays 0.
        return new Vector3(
            Random.Range(minRewardRange.x, maxRewardRange.x),
            Random.Range(minRewardRange.y, maxRewardRange.y));
    }

    /// <summary>
    /// 빗자루 사용.
    /// </summary>
    private void UseBroom()
    {
        // 캠프 돗자리 획득.
        for (int i = 0; i < points.Length; ++i)
            for (int k = points[i].fur.Count, j = 0; j < k; ++j)
            {
                // 우측부터 제공하기 위해 index 사용.
                points[i].fur[0].OnGet();
            }

        // 빗자루 소모.
        userDB.AccumGoodsCount(ItemNames.Broom, -1);

        // Each point's loop made exactly k OnGet calls on fur[0], with k read before the loop. One
        // broom was then deducted even if no point held any fur.
        FirebaseManager.LogEventUseGoods(ItemNames.Broom);
    }

    public static void AddChangeUseTotemListener(UnityAction<string, bool> onChangeTotem)
    {
        // Delegates combine with +=, so listeners accumulate. Nothing in this class removes them,
        // and because the field is static they outlive the scene object.
        if(onChangeUseTotem == null)
        {
            onChangeUseTotem = onChangeTotem;
        }
        else
        {
            onChangeUseTotem += onChangeTotem;
        }
    }

    public List<CampTotemData> GetUseTotemAll()
    {
        return itemPoint.ToItemPoint();
    }

    public List<ItemDatabase.TotemInfo> GetUsedTotems(TotemKind kind)
    {
        // Looks up each used totem's info and keeps those of the requested kind, in the item
        // point's order.
        var totems = GetUseTotemAll();
        var useTotems = new List<ItemDatabase.TotemInfo>();
        for (int i = 0; i < totems.Count; i++)
        {
            ItemDatabase.TotemInfo info = IDatabase<ItemDatabase>.inst.GetTotemInfo(totems[i].key);
            if(kind == info.totemKind)
            {
                useTotems.Add(info);
            }
        }

        return useTotems;
    }

    public bool IsUsedTotem(string key)
    {
        return itemPoint.IsUsed(key);
    }

    public void SetUseTotem(string key, bool use)
    {
        // The item point is updated before the listeners run, so IsUsedTotem already reflects the
        // change inside them.
        itemPoint.SetUse(key, use);
        if(onChangeUseTotem != null)
        {
            onChangeUseTotem(key, use);
        }
    }

    public void ResetCamp()
    {
        // Clears every point, sends any rare cat away, empties the boss queue and the item point,
        // then refreshes the map; LoadData calls this before applying a record.
        for (int i = 0; i < points.Length; ++i)
            points[i].ResetPoint();

        if (CatScheduleManager.inst.rareCat != null)
        {
            CatScheduleManager.inst.rareCat.ReadyToMoveCamp();
            CatScheduleManager.inst.DisappearRareCat();
        }

        CatScheduleManager.inst.ClearBossQueue();

        itemPoint.ResetItemPoint();

        UI.inst.RefreshMap();
    }
}
