/*
 * Backs a debug panel whose buttons, input fields and dropdowns write straight into the game's
 * databases and managers. They change money, levels, boss level, research and toy records, ad
 * timers, time scale and the camp layout. Awake fills the two cat dropdowns from the cat database,
 * and Update refreshes the timer labels only while the panel is open. OpenDefault and CloseDefalt
 * move the first child on or off screen and set the flag that Update checks. Handlers that read
 * text fields parse it when clicked, and the camp layout helpers place interiors first and then
 * fill them with cats.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System;
using System.Collections.Generic;
using System.Linq;
using Firebase.Analytics;

public class DebugCanvas : MonoBehaviour
{
    private enum State { None, Half, Full }

    /// <summary>
    /// Static handle assigned in Awake, so the instance that woke last is the one returned.
    /// </summary>
    public static DebugCanvas inst { get; private set; }

    [Header("버튼 관련")]
    public Transform playTime;
    public Transform catAppear;
    public Transform bossAppear;
    public Transform areaLevel;
    /// <summary>
    /// Gates Update: OpenDefault sets it and CloseDefalt clears it, so the labels are refreshed
    /// only while the panel is open.
    /// </summary>
    public bool defaultActive;

    public Text supportAdLabel;
    public Text fuelAdLabel;

    public InputField bossLevelInputField;
    public InputField expMoneyInputField;
    public InputField userLevelInputField;
    public InputField areaLevelInputField;

    public Dropdown catAppearDropdown;
    public Dropdown accelDropDown;
    public Dropdown bookLevelupDropDown;

    [Header("UI 관련")]
    [SerializeField] private CanvasGroup levelGroup;
    [SerializeField] private CanvasGroup questGroup;
    [SerializeField] private CanvasGroup menuGroup;
    private CanvasGroup uiRoot;
    [SerializeField] private CanvasGroup leftRoot;
    [SerializeField] private CanvasGroup rightRoot;
    public bool uiInitialized = false;

    private State state = State.None;

    private void Awake()
    {
        inst = this;
        CatDatabase catDB = IDatabase<CatDatabase>.inst;

        // Options are appended in catKeys order after any set in the editor; OnBookLevelUp later
        // reads the chosen option's text back as a cat key.
        for (int i=0; i<catDB.catKeys.Length; ++i)
        {
            bookLevelupDropDown.options.Add(new Dropdown.OptionData(catDB.catKeys[i]));
            catAppearDropdown.options.Add(new Dropdown.OptionData(catDB.catKeys[i]));
        }
    }

    private void Update()
    {
        if (!defaultActive)
            return;

        // Each label is found through a child named "Text" on every frame, so those children must
        // keep that name.
        playTime.Find("Text").GetComponent<Text>().text = GameUtils.TickToPlayTime(GameManager.inst.playTicks);
        catAppear.Find("Text").GetComponent<Text>().text = GameUtils.SecondToDateTime(CatScheduleManager.inst.remainingTime).ToString("ss초");
        areaLevel.Find("Text").GetComponent<Text>().text = IDatabase<AreaDatabase>.inst.campLevel.ToString();

        // Only the minutes and seconds of the remaining time are shown, so 1 h 2 min 5 s displays
        // as 02:05 and the hours part is dropped.
        TimeSpan t = IDatabase<SupportDatabase>.inst.GetNextAdTime(AdKind.SupportBox) - TimeManager.inst.utcNow;
        supportAdLabel.text = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);

        t = IDatabase<SupportDatabase>.inst.GetNextAdTime(AdKind.Fuel) - TimeManager.inst.utcNow;
        fuelAdLabel.text = string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds);
    }

    /// <summary>  배너광고 제거 버튼 </summary>
    public void OnRemoveBanner()
    {
        IDatabase<UserDatabase>.inst.RemoveBanner();
    }
    /// <summary> 도감 리셋 버튼 </summary>
    public void OnResetBook()
    {
        IDatabase<UserDatabase>.inst.record.catResearches.Clear();
        IDatabase<UserDatabase>.inst.UpdateDatabase();
    }
    /// <summary> 장난감 리셋 버튼 </summary>
    public void OnResetToy()
    {
        IDatabase<UserDatabase>.inst.record.toys.Clear();
        IDatabase<UserDatabase>.inst.SetCurrentToyKey(string.Empty);
    }
    /// <summary> 보스 레벨 변경 버튼 </summary>
    public void OnChangeBossLevel()
    {
        string key = AreaManager.inst.currentAreaInfo.bossName;
        // The database only accumulates, so the target level becomes a delta: at level 3 an input
        // of 10 adds 7, and an input of 1 adds -2. int.Parse throws on empty or non-numeric text,
        // leaving the level unchanged.
        IDatabase<BossDatabase>.inst.AccumBossLevel(key, int.Parse(bossLevelInputField.text) - IDatabase<BossDatabase>.inst.GetBossLevel(key));
    }

    /// <summary> 디폴트 오픈  </summary>
    public void OpenDefault()
    {
        // Open dropdown lists are closed first so that none stays floating over the panel while it
        // moves.
        foreach (var item in GetComponentsInChildren<Dropdown>())
            item.Hide();
        
        defaultActive = true;
        (transform.GetChild(0) as RectTransform).anchoredPosition = Vector2.zero;
        transform.GetChild(0).gameObject.SetActive(true);
    }

    /// <summary> 디폴트 닫기 </summary>
    public void CloseDefalt()
    {
        foreach (var item in GetComponentsInChildren<Dropdown>())
            item.Hide();

        defaultActive = false;
        (transform.GetChild(0) as RectTransform).anchoredPosition = new Vector3(1440, 0);
        UI.inst.OpenMenu = false;
        transform.GetChild(0).gameObject.SetActive(false);
    }

    /// <summary>  펠릿 양 증가 버튼 </summary>
    public void OnFuel()
    {
        AreaManager.inst.AccumlateFuel(AreaManager.inst.maxFuel);
    }

    /// <summary>  놀이시간 증가 버튼 </summary>
    public void OnPlayTime()
    {
        // Adds one hour, because TimeSpan.TicksPerHour is 36,000,000,000 ticks.
        IDatabase<UserDatabase>.inst.AccumPlayTIme(TimeSpan.TicksPerHour);
    }

    /// <summary>  야옹이 출현시간 감소 버튼 </summary>
    public void OnCatAppearTime()
    {
        CatScheduleManager.inst.remainingTime = 0f;
    }

    /// <summary>  지역 레벨 증가 버튼 </summary>
    public void OnAreaLevel()
    {
        // Levels up one step at a time until campLevel reaches the entered value, and does nothing
        // if it is already equal or higher. The text is parsed on every check, so invalid text
        // throws before the first step.
        while (AreaManager.inst.campLevel < int.Parse(areaLevelInputField.text))
            AreaManager.inst.AreaLevelUp();
    }

    /// <summary> 재화 추가 버튼 </summary>
    public void OnMoneyUp()
    {
        // Adds 100000 of every MoneyKind value.
        foreach (MoneyKind kind in Enum.GetValues(typeof(MoneyKind)))
            IDatabase<UserDatabase>.inst.AccumMoney(kind, 100000);
    }

    /// <summary> 인테리어 구매 버튼 </summary>
    public void OnBuyInterior()
    {
        foreach (var item in IDatabase<ItemDatabase>.inst.interior)
            IDatabase<UserDatabase>.inst.BuyInterior(item.key);
    }

    public void OnExpMoneyRatio()
    {
        // Parsed as a long; non-numeric text throws and leaves the ratio unchanged.
        UserManager.inst.expMoneyRatio = long.Parse(expMoneyInputField.text);
    }

    /// <summary>  레벨 상승 버튼 </summary>
    public void OnLevelUp()
    {
        // Repeats LevelUp until the user level reaches the entered number, with the same parsing
        // rule as OnAreaLevel.
        while (IDatabase<UserDatabase>.inst.GetUserLevel() < int.Parse(userLevelInputField.text))
            IDatabase<UserDatabase>.inst.LevelUp();
    }

    /// <summary> 야옹이 공격 버튼 </summary>
    public void OnDamage()
    {
        CatScheduleManager.inst.cat.AccumHP(UserManager.inst.CalcDamage());
    }

    /// <summary> 리셋 버튼 </summary>
    public void OnReset()
    {
        // Reset runs before Quit; in the Unity editor, Application.Quit has no effect.
        DatabaseManager.Reset();
        Application.Quit();
    }

    public void OnResetAreaCatCoolTime()
    {
        BossDatabase bossDB = IDatabase<BossDatabase>.inst;
        // The keys are copied into a new list because setting values through the dictionary while
        // enumerating its Keys would throw InvalidOperationException. Every cool-down is set to 0,
        // and UpdateDatabase runs once after the loop.
        foreach (var key in new List<string>(bossDB.bossRecord.coolDownTicks.Keys))
            bossDB.SetAreaCatCoolDownTime(key, 0);
        bossDB.UpdateDatabase();
    }

    /// <summary> 지역 야옹이 출현 버튼 </summary>
    public void OnCatAppear()
    {
        CatScheduleManager.inst.AppearAreaCat();
    }

    public void OnStopAppear()
    {
        CatScheduleManager.inst.remainingTime += 10000000000;
    }

    public void OnAccel()
    {
        // The selected option's text is parsed as a float, so every label in accelDropDown must be
        // a number.
        TimeManager.inst.accelTimeScale = float.Parse(accelDropDown.options[accelDropDown.value].text);
    }

   
    public void OnClose()
    {
        CloseDefalt();
    }

    public void OnSupportButton()
    {
        IDatabase<SupportDatabase>.inst.SetNextSupportBoxTime(GameManager.inst.playTime);
    }

    public void OnSupportBoxAdButton()
    {
        // Setting the next ad time to now brings the countdown that Update shows to 00:00.
        IDatabase<SupportDatabase>.inst.SetNextAdTime(AdKind.SupportBox, TimeManager.inst.utcNow);
    }

    public void OnFuelAdButton()
    {
        IDatabase<SupportDatabase>.inst.SetNextAdTime(AdKind.Fuel, TimeManager.inst.utcNow);
    }
    
    public void OnBookLevelUp()
    {
        // Raises the selected cat's research count to exactly the amount demanded for the level
        // its current count gives. For example, a count of 3 against a demand of 5 adds 2, and
        // nothing is added once the count meets the demand.
        string key = bookLevelupDropDown.options[bookLevelupDropDown.value].text;
        BookDatabase bookDB = IDatabase<BookDatabase>.inst;
        int count = IDatabase<UserDatabase>.inst.GetResearchCatCount(key);
        int demand = bookDB.GetDemandCatResearchCount(key, bookDB.GetCatLevel(key, count));
        if (demand > count)
            IDatabase<UserDatabase>.inst.AccumCatResearchCount(key, demand - count);
    }

    public void OnAnimation()
    {
        // Every cat on every camp point is asked to try a random animation.
        foreach (CampPoint point in CampManager.inst.points)
            foreach (FunnyCat cat in point.placeCats)
                cat.TryRandomAnimation(false);
    }

    /// <summary> 야옹이 교체 버튼 </summary>
    public void OnChangeCat()
    {
        RandomPlaceCat();
    }

    /// <summary> 배치 버튼 </summary>
    public void OnPlaceCat()
    {
        // Interiors go first because RandomPlaceCat skips points without one and takes each
        // point's cat count from its placed interior.
        RandomPlaceInterior();
        RandomPlaceCat();
    }

    public void OnUIHide()
    {
    }

    public void OnToggleBackground()
    {
    }

    /// <summary> 인테리어 배치 </summary>
    private void RandomPlaceInterior()
    {
        CampPoint[] points = CampManager.inst.points;

        // Interiors of kind Cats are kept apart from all others; info is the same list object as
        // origin, so removing from one shrinks the other.
        List<ItemDatabase.InteriorInfo> origin = new List<ItemDatabase.InteriorInfo>();
        List<ItemDatabase.InteriorInfo> cats = new List<ItemDatabase.InteriorInfo>();
        foreach (var item in IDatabase<ItemDatabase>.inst.interior)
        {
            if (item.kind == InteriorKind.Cats)
                cats.Add(item);
            else
                origin.Add(item);
        }
        List<ItemDatabase.InteriorInfo> info = origin;

        bool isPlacedCats = false;

        for (int i = 0; i < points.Length; i++)
        {
            // Any interior already on the point is removed before the new one is placed.
            if (points[i].isPlaceInterior)
            {
                points[i].RemoveInterior();
            }
            // Only the first point with maxSize above 1 gets a random Cats-kind interior; every
            // other point takes one from the remaining list.
            if (points[i].maxSize > 1 && isPlacedCats == false)
            {
                isPlacedCats = true;
                points[i].PlaceInterior(cats[UnityEngine.Random.Range(0, cats.Count)].key, false);
            }
            else
            {
                // Random.Range with ints excludes its upper bound, and the drawn entry is removed,
                // so no interior is placed twice within one call.
                int index = UnityEngine.Random.Range(0, info.Count);
                points[i].PlaceInterior(info[index].key, false);
                info.RemoveAt(index);
            }
        }
    }

    /// <summary> 야옹이 배치 </summary>
    private void RandomPlaceCat()
    {
        CampPoint[] points = CampManager.inst.points; // 캠프에 놓인 인테리어(자리)

        for (int i = 0; i < points.Length; i++)
        {
            // Points without an interior are skipped, and occupied ones are cleared so that the
            // new cats replace the old.
            if (points[i].isPlaceInterior)
            {
                if (!points[i].emptyCat)
                    points[i].RemoveCatAll();
            }
            else
                continue;

            int placeCatCount = points[i].placeInterior.placeCatCount; // 놓이는 인테리어에 배치되는 고양이 숫자

            // Makes up to 1000 random draws per point. A draw counts only when IsPlaceableCat
            // returns Nothing, so a point can end with fewer cats than placeCatCount when the cap
            // is hit.
            for (int j = 0; j < 1000; j++)
            {
                // 고양이 캠프 람다에 놓기 위한 고양이 랜덤뽑기
                CatDatabase.CatInfo catInfo = CatScheduleManager.inst.GetRandomCat(new List<string>(IDatabase<CatDatabase>.inst.cats.Keys), true);

                // 랜덤으로 뽑힌 고양이가 특수 인테리어일 경우 특수자리에만 놓기 위한 코드
                if (points[i].placeInterior.info.kind == InteriorKind.Particular && UnityEngine.Random.Range(0.0f, 1.0f) > 0.3f)
                {
                    // On a Particular interior, the draw is replaced by a special cat whenever the
                    // random float exceeds 0.3, which is about 70% of tries.
                    catInfo = CatScheduleManager.inst.GetRandomCat(new List<string>(IDatabase<CatDatabase>.inst.specialCats), true);
                }

                if (points[i].IsPlaceableCat(catInfo.key) == CampPoint.Result.Nothing)
                {
                    placeCatCount--;
                    
                    // Multiplying by 10,000,000, the number of .NET ticks in a second, stores the
                    // animation length in the same unit as utcNow.Ticks.
                    long aniTicks = (long)(Calculator.AnimationTime(catInfo.grade, AreaManager.inst.campLevel) * 10000000f);
                    points[i].PlaceCat(new FunnyCatData(
                         catInfo.key
                        , AreaManager.inst.campLevel
                        , 0
                        , 0
                        , TimeManager.inst.utcNow.Ticks
                        , aniTicks
                        , 0
                        , 0
                        , 0
                        , 0), false);
                }

                // The loop ends as soon as the point holds its placeCatCount cats.
                if (placeCatCount <= 0)
                    break;
            }
        }
    }


    public void OnLimitedEdition()
    {
        // Two letters share the same first value and title: one carries 500 of the jelly money,
        // the other one interior item.
        IDatabase<UserDatabase>.inst.AddLetter(new UserRecord.Letter(1510648249425, "사전예약 보상", ItemKind.Money, "jelly", 500));
        IDatabase<UserDatabase>.inst.AddLetter(new UserRecord.Letter(1510648249425, "사전예약 보상", ItemKind.Interior, "Notebook_Event", 1));
    }
}
