/*
 * Runs one cat placed on a camp interior. Init binds it to saved FunnyCatData and a CampPoint,
 * picks an allowed animation and sets up reward cycles of aniTicks/maxRewardCount ticks. About
 * once per second, Update advances the saved tick counters and pays a partial floccus reward
 * through the CampPoint for each finished cycle; bonusRatio and catnip speed up the counted time.
 * Once real time passes startTicks + aniTicks and the interior allows leaving, the cat pays a
 * final reward, reports quest targets and is removed two seconds later. The static helpers rebuild
 * the same cycle math from saved data alone.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using VelvoMex;
using UnityEngine;
using UnityEngine.U2D;
using UnityEngine.UI;

public class FunnyCat : MonoBehaviour
{
    private const float CALL_UPDATE_CYCLE = 1.0f; // 1초
    private FunnyCatData _data;

    public CatDatabase.CatInfo info { get; protected set; }
    public int id { get; set; }
    public FunnyCatData data { get { return _data; } }
    public Vector2 aniPos
    {
        get
        {
            if (catAni == null)
                return transform.position;
            else
                return catAni.transform.position;
        }
    }

    protected CampPoint campPoint;
    private CatAnimation catAni;

    private bool end;
    private bool animatedFloccus;
    private int maxRewardCount;
    private UserDatabase userDB;

    /// <summary>
    /// Converts .NET ticks (1e7 per second) to minutes and rounds up, so there is one reward cycle
    /// per started minute; e.g. 3e9 ticks is 5 minutes and gives 5, while 5.5 minutes gives 6.
    /// </summary>
    public static int CalcMaxRewardCount(long aniTicks)
    {
        return Mathf.CeilToInt(aniTicks / 60f * 1e-07f);
    }

    /// <summary>
    /// Estimates a reward from saved data alone. Time left is the unplayed span plus the unfinished
    /// part of the current cycle; e.g. 5 minutes of aniTicks, 2 already counted and half a minute
    /// left in the cycle give 3.5 minutes, so 4 of 5 cycles. If nothing was paid yet, the full
    /// range is used; otherwise half the range is scaled by that share, here 0.4.
    /// </summary>
    public static int CalcRewardCount(FunnyCatData data)
    {
        long remainAniTime = data.aniTicks - (data.prevTicks - data.startTicks) + data.remainTicks;

        int maxCount = CalcMaxRewardCount(data.aniTicks);
        int meowCount = (int)Math.Ceiling(remainAniTime / (double)CalcRemainTicks(data.aniTicks, maxCount));

        RangeInt range = Calculator.RewardFloccus(IDatabase<CatDatabase>.inst.cats[data.catKey].grade, data.areaLevel);

        // 0: 보상 X, 1: 보상 받았음.
        if (data.isRewarded == 0)
            return UnityEngine.Random.Range(range.min, range.max);
        else
        {
            float ratio = (float)meowCount / maxCount;
            return (int)UnityEngine.Random.Range(range.min * 0.5f * ratio, range.max * 0.5f * ratio);
        }
    }

    public static long CalcRemainTicks(long aniTicks, int maxRewardCount)
    {
        return aniTicks / maxRewardCount;
    }

    public static float CalcElapsedTicks(long currTicks, long startTicks)
    {
        return currTicks - startTicks;
    }

    private void OnDisable()
    {
        catAni = null;
        campPoint = null;
    }

    private void Start()
    {
        userDB = IDatabase<UserDatabase>.inst;
    }

    float deltaTime;

    protected virtual void Update()
    {
        if (end)
            return;

        // Gates the body to once per CALL_UPDATE_CYCLE of game time; any overshoot past the second
        // is dropped, not carried.
        deltaTime += TimeManager.inst.deltaTime;
        if (deltaTime > CALL_UPDATE_CYCLE)
            deltaTime = 0.0f;
        else
            return;

        long nowTicks = TimeManager.inst.utcNow.Ticks;
        // Clamps to the end of the animation so no time past startTicks + aniTicks is credited;
        // once prevTicks reaches that point, later calls count no base time.
        long currTicks = (nowTicks > data.startTicks + data.aniTicks) ? data.startTicks + data.aniTicks : nowTicks;
        long elapsedTicks = (long)((currTicks - data.prevTicks) * (1.0d + data.bonusRatio)); // 실제 지난 시간
        // While catnip was active at prevTicks, counted time is doubled up to the catnip expiry;
        // e.g. prevTicks 100, expiry 150, currTicks 200 and no bonus give 100 + 50 = 150.
        if (IsUseCatnip(data.prevTicks))
        {
            if (currTicks <= userDB.GetSnackExpirationTicks(SnackKind.Snack_Catnip))
                elapsedTicks += elapsedTicks;
            else
                elapsedTicks += userDB.GetSnackExpirationTicks(SnackKind.Snack_Catnip) - data.prevTicks;
        }

        // 하나의 ticks를 진행했음.
        if (data.remainTicks - elapsedTicks <= 0)
        {
            // Keeps only the time past the finished cycle; e.g. remainTicks 100 and elapsed 1400
            // with 600-tick cycles leave 1300, the loop pays two more cycles, and after the reset
            // remainTicks ends at 600 - 100 = 500.
            elapsedTicks -= data.remainTicks;

            int placeCatCount = campPoint.placeInterior.placeCatCount;

            // Shares the boundary reward among the interior's cats: (n+1)/(2n) is 1 for one cat,
            // 0.75 for two and about 0.67 for three.
            float meowReward = CalcReward() * (placeCatCount + 1) / (2 * placeCatCount);
            long reward_cycle_ticks = CalcRemainTicks(data.aniTicks, maxRewardCount);
            long count = elapsedTicks / reward_cycle_ticks;
            while (count > 0)
            {
                --count;
                meowReward += CalcReward();
                elapsedTicks -= reward_cycle_ticks;
            }

            _data.remainTicks = CalcRemainTicks(data.aniTicks, maxRewardCount);
            _data.remainFloccus += meowReward;

            // Only whole units are spawned; the fraction stays in remainFloccus for the next
            // payout, e.g. 2.7 spawns 2 and keeps 0.7.
            if (animatedFloccus)
                campPoint.CreateReward((int)data.remainFloccus, Vector2.zero, true);
            else
                campPoint.CreateReward((int)data.remainFloccus, Vector2.zero, false);

            _data.totalRewardFloccus += (int)data.remainFloccus;
            _data.remainFloccus -= (int)data.remainFloccus;
        }

        _data.remainTicks -= elapsedTicks;

        // Uses the real clock, not the bonus-scaled counter, so bonuses raise payouts without
        // shortening the stay; while canGoOutCat is false the cat keeps waiting here.
        if (IsEndAnimation() && campPoint.placeInterior.canGoOutCat)
        {            
            // Set before CalcReward so the final payout takes the end branch instead of a
            // per-cycle share.
            end = true;

            _data.remainFloccus += CalcReward();
            if (animatedFloccus)
                campPoint.CreateReward((int)data.remainFloccus, Vector2.zero, true);
            else
                campPoint.CreateReward((int)data.remainFloccus, Vector2.zero, false);
            _data.totalRewardFloccus += (int)data.remainFloccus;

            QuestManager.inst.CheckQuestTarget("CAT_ANIMATION", 1);
            QuestManager.inst.CheckQuestTarget(string.Format("INTERIOR_CAT_{0}_{1}", campPoint.placeInterior.info.key, info.key), 1);

            // Returns before prevTicks is stored; the coroutine waits two unscaled seconds before
            // the CampPoint removes this cat.
            StartCoroutine(EndUpdate());
            return;
        }

        _data.prevTicks = currTicks;
    }

    /// <summary>
    /// Order matters: info and campPoint are needed by GenerateID, maxRewardCount by the cycle
    /// length, and id by TryRandomAnimation.
    /// </summary>
    public void Init(FunnyCatData data, CampPoint parent, bool fadeAnimated)
    {
        this.end = false;
        this.animatedFloccus = true;
        this.info = IDatabase<CatDatabase>.inst.cats[data.catKey];
        this._data = data;
        this.campPoint = parent;
        this.id = campPoint.placeInterior.GenerateID(info.grade == CatGrade.Special);
        this.maxRewardCount = CalcMaxRewardCount(this.data.aniTicks);
        // Starting the accumulator full makes the first Update with any positive delta run the
        // tick body at once.
        deltaTime = CALL_UPDATE_CYCLE;

        // Fresh data starts counting from startTicks with a full cycle; restored data whose time
        // is over pays its final reward without the floccus animation and plays no cat animation.
        if (_data.prevTicks <= 0)
        {
            _data.remainTicks = CalcRemainTicks(this.data.aniTicks, maxRewardCount);
            _data.prevTicks = _data.startTicks;
        }
        else if (IsEndAnimation())
            animatedFloccus = false;

        TryRandomAnimation(fadeAnimated);
    }

    public void Touch()
    {
        if (catAni == null)
        {
            Logger.LogError(gameObject.activeInHierarchy + " : " + data.catKey + " : " + data.remainTicks);
            return;
        }

        catAni.Fever();
    }

    /// <summary>
    /// The callback gets the pressed index: 1, the second label, removes every cat from the
    /// CampPoint, and any other index only plays a leaving sound.
    /// </summary>
    public void RemoveMessage()
    {
        var container = UI.inst.GetComponentInParent<Canvas>();
        var dialog = UIEventHandler.Alert(container.transform as RectTransform, (int i) =>
        {
            if (i == 1)
            {
                campPoint.RemoveCatAll();
                SoundManager.inst.Play2DSE(SoundSourcePaths.RESEARCH_FAIL, string.Empty, null, false, false, 0.1f, 0f);
            }
            else
            {
                SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02", string.Empty, null, false, false, 1f, 0f);
            }
        },
        "고양이를 전부 내보내시겠습니까?", new string[] { "취소", "네" });

        var buttonHandler = dialog.buttons[0].GetComponent<SpriteChanger>();
        if (buttonHandler != null)
        {
            buttonHandler.Change(1);
        }
        else
        {
            Logger.LogError("SpriteChanger 없음.");
        }
    }

    /// <summary>
    /// Candidates are animations both allowed by the interior for this id and owned by this cat,
    /// kept in the interior's order and picked by the interior's weights; while Main_Tutorial01 is
    /// active, "Kkukkuk" is forced whenever both lists hold it.
    /// </summary>
    public void TryRandomAnimation(bool fadeAnimated)
    {
        if (IsEndAnimation())
            return;

        string[] aniStates = campPoint.placeInterior.GetAnimationNames(id);
        string[] aniNames = IDatabase<CatDatabase>.inst.catAnimations[info.key];

        if (QuestManager.inst.IsActiveQuest("Main_Tutorial01"))
        {
            for (int j = 0; j < aniNames.Length; ++j)
            {
                if (aniNames[j] == "Kkukkuk")
                {
                    for (int i = 0; i < aniStates.Length; ++i)
                    {
                        if (aniStates[i] == "Kkukkuk")
                        {
                            PlayAnimation(aniNames[j], fadeAnimated);
                            return;
                        }
                    }
                }
            }
        }

        // 배열 만들어서 가능한 그룹만 재생
        List<string> aniGroup = new List<string>();
        for (int i = 0; i < aniStates.Length; ++i)
            for (int j = 0; j < aniNames.Length; ++j)
                if (aniStates[i] == aniNames[j])
                {
                    aniGroup.Add(aniNames[j]);
                    break;
                }

        float[] probabilities = new float[aniGroup.Count];
        if (probabilities.Length <= 0)
            Logger.LogError("재생할 수 있는 애니메이션이 없음");

        for (int i = 0; i < probabilities.Length; ++i)
            probabilities[i] = campPoint.placeInterior.GetAnimationProbability(id, aniGroup[i]);

        string aniName = aniGroup[GameUtils.RandomIndex(probabilities)];

        PlayAnimation(aniName, fadeAnimated);
    }

    /// <summary>
    /// Returns the previous pooled animation before fetching "&lt;aniName&gt;Animation"; if the
    /// pool has none, this cat itself goes back to the pool.
    /// </summary>
    public void PlayAnimation(string aniName, bool fadeAnimated)
    {
        if (catAni != null)
            ObjectPoolManager.inst.Return(catAni);

        catAni = ObjectPoolManager.inst.GetObjectComponent<CatAnimation>(aniName + "Animation");
        if (catAni == null)
        {
            Logger.LogError(string.Format("재생할 수 있는 애니메이션이 엄슴. Cat: {0}, AniName: {1}, CatID: {2}", info.name, aniName, id));
            ObjectPoolManager.inst.Return(this);
            return;
        }

        var atlas = AtlasManager.GetGroup("Cat/" + info.key + "AtlasGroup");
        catAni.transform.SetParent(this.transform, false);
        catAni.transform.SetAsFirstSibling();
        campPoint.placeInterior.SetAnimation(id, aniName);
        catAni.Init(atlas, this, campPoint.placeInterior, campPoint.defaultSortingOrder + campPoint.placeInterior.GetSortingOrder(id));
        catAni.RefreshTransform();

        if (fadeAnimated)
            catAni.CrossFadeAlpha(0f, 1f, 0.8f);
    }

    private bool IsEndAnimation()
    {
        return CalcElapsedTicks(TimeManager.inst.utcNow.Ticks, data.startTicks) >= data.aniTicks;
    }

    private bool IsUseCatnip(long checkTicks)
    {
        return checkTicks <= userDB.GetSnackExpirationTicks(SnackKind.Snack_Catnip);
    }

    /// <summary>
    /// A cycle pays half the range split over maxRewardCount, e.g. 100 to 200 over 5 cycles gives
    /// 10 to 20, and sets isRewarded; the end pays the full range if no cycle paid, else half.
    /// Every result is scaled by the FurUp buff and furRatio.
    /// </summary>
    private float CalcReward()
    {
        RangeInt range = Calculator.RewardFloccus(info.grade, data.areaLevel);
        float multiplyAddUp = (float)CampManager.inst.GetRareCatBuffBonus(BuffKind.FurUp, Calculator.CalculateType.MultiplyAdd);
        if (end)
        {
            if (data.isRewarded == 0)
                return UnityEngine.Random.Range(range.min, range.max) * multiplyAddUp * UserManager.inst.furRatio;
            else
                return UnityEngine.Random.Range(range.min * 0.5f, range.max * 0.5f) * multiplyAddUp * UserManager.inst.furRatio;
        }
        else
        {
            float divide = 0.5f / maxRewardCount;
            _data.isRewarded = 1;
            return UnityEngine.Random.Range(range.min * divide, range.max * divide) * multiplyAddUp * UserManager.inst.furRatio;
        }
    }

    IEnumerator EndUpdate()
    {
        yield return new WaitForSecondsRealtime(2f);
        campPoint.RemoveCat(this);
    }
}
