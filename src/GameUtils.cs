/*
 * Holds stateless helpers used across the game: language checks, formatting of numbers,
 * currencies, buffs and times through UIStringKey templates, version comparison, weighted random
 * picks, and geometry for UI, Bezier curves and splines. Apart from the language property and the
 * time-string pair, the methods do not call one another. Several read shared singletons such as
 * Define, CatDatabase, UserDatabase, AreaDatabase and GameOption.
 */
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using VelvoMex;
using UnityEngine;
using UnityEngine.EventSystems;
using Math = System.Math;
using Random = UnityEngine.Random;


public static class GameUtils
{
    //기획에 따라서 한국어만 지원하는 방식으로 수정이 필요하다면 이 function의 return에서만
    //true를 리턴하도록 바꾸면 언어지원 로직과 상관없이 한국어만 지원하는 방법으로 변경가능
    public static bool isLocalizedCurrSystemLanguage
    {
        get
        {
            return IsLocalized(Application.systemLanguage);
        }

    }
    /// <summary>
    /// Scans Define.localizedLanguageList in order and returns true on the first match; the final
    /// comparison is reached only after the loop has run to the end, so it yields false.
    /// </summary>
    public static bool IsLocalized(SystemLanguage lang)
    {
        int i = 0;
        for (; i < Define.localizedLanguageList.Length; i++)
        {
            if (Define.localizedLanguageList[i] == lang)
                return true;
        }

        return i < Define.localizedLanguageList.Length;
    }
    /// <summary>
    /// N0 adds the current culture's group separators and no decimals, e.g. 1234567 becomes
    /// 1,234,567 under an English culture.
    /// </summary>
    public static string CommaString(int val)
    {
        return string.Format("{0:N0}", val);
    }

    //return Version1 > Version2 ? 1 : -1 / Version1 = Version2 ? 0 / Version1 < Version2 ? -1 : 1
    public static int compareVersion(string Version1, string Version2)
    {
        // parses simple version strings like "1.4" or "3.8.1" 
        Regex vsplitter = new Regex(@"([\d]+)");
        // Each run of digits becomes one component, so separators of any kind are ignored.
        MatchCollection vParts1 = vsplitter.Matches(Version1);
        MatchCollection vParts2 = vsplitter.Matches(Version2);
        int minLength = Math.Min(vParts1.Count, vParts2.Count);
        // Components are compared numerically from left to right and the first difference decides,
        // so 1.10 beats 1.9; if the shared prefix ties, the count difference is returned, e.g. 1.4
        // vs 1.4.2 gives 2 - 3 = -1, so callers should test the sign.
        for (int x = 0; x < minLength; x++)
        {
            if (Convert.ToInt32(vParts1[x].Value) > Convert.ToInt32(vParts2[x].Value)) return 1;
            if (Convert.ToInt32(vParts1[x].Value) < Convert.ToInt32(vParts2[x].Value)) return -1;
        }
        //The longer one one is newer if equal up to that point 
        return vParts1.Count - vParts2.Count;
    }

    public static double CalcResearchDamageBonus()
    {
        // cats is a parallel array: cats[i] holds the research count for catKeys[i], and
        // Calculator.ResearchBonus receives both arrays in that order.
        var catKeys = CatDatabase.inst.catKeys;
        var cats = new int[catKeys.Length];
        for (var i = 0; i < catKeys.Length; i++)
        {
            cats[i] = UserDatabase.inst.GetResearchCatCount(catKeys[i]);
        }

        return Calculator.ResearchBonus(catKeys, cats);
    }

    public static string ToBuffString(BuffKind kind, float value)
    {
        // Research time values are shown as given, while other buffs are multiplied by 100 for
        // display, e.g. 0.15 becomes 15.
        if (kind == BuffKind.ResearchTime)
        {
            return string.Format(UIStringKey.game_utils_to_buff_string_with_research_time, BuffKindToString(kind), value);
        }

        return string.Format(UIStringKey.game_utils_to_buff_string, BuffKindToString(kind), value * 100);
    }

    public static string CatGradeToString(CatGrade grade)
    {
        // Grades without a case fall back to the literal "????" rather than a localized key.
        switch (grade)
        {
            case CatGrade.Common:
                return UIStringKey.game_utils_common;
            case CatGrade.Uncommon:
                return UIStringKey.game_utils_uncommon;
            case CatGrade.Rare:
                return UIStringKey.game_utils_rare;
            case CatGrade.Special:
                return UIStringKey.game_utils_special;
            case CatGrade.Boss:
                return UIStringKey.game_utils_boss;
            default:
                return "????";
        }
    }

    public static string MoneyToString(MoneyKind money)
    {
        switch (money)
        {
            case MoneyKind.coin:
                return UIStringKey.game_utils_coin;
            case MoneyKind.fur:
                return UIStringKey.game_utils_fur;
            case MoneyKind.medal:
                return UIStringKey.game_utils_medal;
            case MoneyKind.jelly:
                return UIStringKey.game_utils_jelly;
            case MoneyKind.event1:
                return UIStringKey.game_utils_event1;
            case MoneyKind.event2:
                return UIStringKey.game_utils_event2;
            case MoneyKind.event3:
                return UIStringKey.game_utils_event3;
            case MoneyKind.event4:
                return UIStringKey.game_utils_event4;
            default:
                return string.Empty;
        }
    }

    public static string BuffKindToString(BuffKind buff)
    {
        switch (buff)
        {
            case BuffKind.Damage:
                return UIStringKey.game_utils_buff_damage;
            case BuffKind.HpDown:
                return UIStringKey.game_utils_buff_hpdown;
            case BuffKind.ResearchTime:
                return UIStringKey.game_utils_buff_research_time;
            case BuffKind.AppearTime:
                return UIStringKey.game_utils_buff_appear_time;
            case BuffKind.ExpUp:
                return UIStringKey.game_utils_buff_expup;
            case BuffKind.CoinUp:
                return UIStringKey.game_utils_buff_coinup;
            case BuffKind.RareCatProbability:
                return UIStringKey.game_utils_buff_rarecat_probability;
            case BuffKind.AnimationUp:
                return UIStringKey.game_utils_buff_animation_up;
            default:
                return string.Empty;
        }
    }

    public static string MinigameKindToString(MiniGameKind kind)
    {
        // The enum name is the lookup key into areaInfo, so each MiniGameKind needs an entry
        // spelled the same way.
        return IDatabase<AreaDatabase>.inst.areaInfo[kind.ToString()].name;
    }

    public static void Vibrate()
    {
        if (GameOption.vibration)
        {
            Handheld.Vibrate();
        }
    }

    public static string NumberToUnitString(double val)
    {
        // Values under 1000 keep their plain ToString form; larger ones go through the ToMetric
        // extension.
        if (val < 1000)
            return val.ToString();

        return val.ToMetric();
    }

    public static string NumberToUnitStringRound(double val)
    {
        if (val < 1000)
            return val.ToString();

        return val.ToMetricRound();
    }

    public static double RoundMatricPrefix(double value)
    {
        // Under 1000 the value is rounded to a whole number; above that it is formatted with
        // ToMetric and parsed back with FromMetric, so the result keeps only the precision that
        // the metric string held.
        if (value < 1000)
        {
            return Math.Round(value);
        }
        else
        {
            return MetricNumeralExtensions.ToMetric(value, false, true).FromMetric();
        }
    }

    public static string NumberToUnitString(int val)
    {
        if (val < 1000)
            return val.ToString();

        return ((double)val).ToMetric(false, true);
    }

    /// <summary>
    /// The DateTime serves as a duration: 86400000 ms per day times 10000 ticks per ms gives the
    /// whole day count, and Hour, Minute and Second give the rest, e.g. 25 hours of ticks shows 1
    /// day and 1 hour.
    /// </summary>
    public static string TickToPlayTime(long tick)
    {
        DateTime time = new DateTime(tick);

        return string.Format(UIStringKey.game_utils_tick_to_play_time,
            time.Ticks / 86400000 / 10000, time.Hour, time.Minute, time.Second);
    }

    public static DateTime SecondToDateTime(float second)
    {
        // Clamping to [0, second] turns a negative input into 0 and leaves positive values
        // unchanged; one second is 10,000,000 ticks.
        return new DateTime((long)(Mathf.Clamp(second, 0, second) * 10000000));
    }

    [Obsolete("버그 있슴")]
    public static string SecondToTimeString(float second)
    {
        return MinutesToTimeString(second / 60);
    }

    [Obsolete("버그 있슴")]
    public static string MinutesToTimeString(float minutes)
    {
        // Example: 90.5 minutes gives hour 1, mins 30 and seconds CeilToInt(5430) % 60 = 30; zero
        // hours or minutes are dropped, and seconds are always appended after a space.
        int hour = Mathf.FloorToInt(minutes) / 60;
        int mins = Mathf.FloorToInt(minutes) % 60;
        int seconds = Mathf.CeilToInt(minutes * 60) % 60;

        string hours = hour == 0 ? string.Empty : string.Format("{0}{1}", hour, UIStringKey.game_utils_hour);
        string str_mins = mins == 0 ? string.Empty : string.Format("{0}{1}", mins, UIStringKey.game_utils_minute);
        string str_seconds = string.Format("{0}{1}", seconds, UIStringKey.game_utils_second);
        
        StringBuilder sb = new StringBuilder();
        if (string.IsNullOrEmpty(hours) == false)
        {
            sb.Append(hours);
        }
        if (string.IsNullOrEmpty(str_mins) == false)
        {
            sb.Append(' ');
            sb.Append(str_mins);
        }
        if (string.IsNullOrEmpty(str_seconds) == false)
        {
            sb.Append(' ');
            sb.Append(str_seconds);
        }
        
        return sb.ToString();
    }

    public static bool IsPointerOverUIObject(Vector2 position)
    {
        // Raycasts through every raycaster of the current EventSystem at the screen position; any
        // hit counts as being over UI.
        PointerEventData eventData = new PointerEventData(EventSystem.current);
        eventData.position = new Vector2(position.x, position.y);
        System.Collections.Generic.List<RaycastResult> results = new System.Collections.Generic.List<RaycastResult>();
        EventSystem.current.RaycastAll(eventData, results);
        return results.Count > 0;
    }

    public static Vector3 WorldToUIPosition(Vector3 world, RectTransform rectTransform, Camera cam)
    {
        // The world point is projected to screen space through cam, then back onto the plane of
        // rectTransform, which gives a world position for placing UI in that rect.
        Vector3 viewPos = cam.WorldToScreenPoint(world);

        Vector3 resultPos;
        RectTransformUtility.ScreenPointToWorldPointInRectangle(rectTransform, viewPos, cam, out resultPos);

        return resultPos;
    }

    /// <summary>
    /// a와 b를 t로 보간한 값을 반환해준다(선형보간)
    /// </summary>
    /// <param name="t">0~1</param>
    public static double DoubleLerp(double a, double b, double t)
    {
        // t is not clamped, so values outside 0..1 extrapolate; e.g. a = 10, b = 20, t = 0.25
        // gives 12.5.
        return (1f - t) * a + t * b;
    }

    /// <summary>
    /// probabilities의 각각의 확률대로인덱스를 뽑아준다.
    /// 총합이 1이 아닌 애들을 넣어주면 자동으로 1이 되도록 변경
    /// </summary>
    public static int RandomIndex(params float[] probabilities)
    {
        // The weights are normalized in place, so the caller's array is rescaled: {1, 3} becomes
        // {0.25, 0.75}.
        float sum = 0;
        for (var i = 0; i < probabilities.Length; i++)
        {
            sum += probabilities[i];
        }

        var sumInv = 1f / sum;

        for (var i = 0; i < probabilities.Length; i++)
        {
            probabilities[i] *= sumInv;
        }

        sum = 0;
        for (var i = 0; i < probabilities.Length; i++)
        {
            sum += probabilities[i];
        }

        var rand = Random.Range(0f, 1f);

        var tempSum = 0f;

        // Only the first Length - 1 running sums are tested, e.g. a roll of 0.5 exceeds 0.25, so
        // the loop ends and the last index is returned; rounding leftovers also land there.
        for (var i = 0; i < probabilities.Length - 1; i++)
        {
            tempSum += probabilities[i];
            if (rand <= tempSum) return i;
        }

        return probabilities.Length - 1;
    }

    public static float GetAngle(Vector2 p1, Vector2 p2)
    {
        // Returns degrees in -180..180, counter-clockwise from +x, e.g. from (0,0) to (0,1) gives
        // 90.
        var v = p2 - p1;
        return Mathf.Atan2(v.y, v.x) * Mathf.Rad2Deg;
    }

    public static Vector3 BezierPoint(Vector2 start, Vector2 end, Vector2 ctrl, float t)
    {
        // Builds a quadratic Bezier from nested lerps; the Vector2 result widens to Vector3 with z
        // = 0.
        return Vector2.Lerp(
            Vector2.Lerp(start, ctrl, t),
            Vector2.Lerp(ctrl, end, t),
            t);
    }

    public static Vector3 CubicBezierPoint(Vector3 start, Vector3 end, Vector3 startCtrl, Vector3 endCtrl, float t)
    {
        // Because t is clamped, t = 0 returns start and t = 1 returns end; the four terms are the
        // cubic Bernstein weights.
        t = Mathf.Clamp01(t);
        var invT = 1.0f - t;

        return (start * invT * invT * invT) +
               (end * t * t * t) +
               (startCtrl * 3.0f * invT * invT * t) +
               (endCtrl * 3.0f * invT * t * t);
    }

    public static Vector2 CalcLocalPosition(Spline spline, float time)
    {
        // time is clamped to [0, TotalLength]; the integer part of the phase selects the segment
        // and the fraction locates the point within it.
        time = Mathf.Clamp(time, 0, spline.TotalLength);
        var phase = spline.CalcPhase(time);
        var idx = spline.GetPhaseIndex(phase);

        return spline.CalcPoint(idx, phase - idx);
    }

    public static Vector2 CalcTangent(Spline spline, float time)
    {
        // Splits the phase the same way as CalcLocalPosition, but time is not clamped; the tangent
        // is scaled to unit length.
        var phase = spline.CalcPhase(time);
        var idx = spline.GetPhaseIndex(phase);

        return spline.CalcTangent(idx, phase - idx).normalized;
    }

    public static void StretchRectTransform(this RectTransform rtTrans)
    {
        // Resetting the scale, stretching the anchors over the parent and zeroing the offsets make
        // the rect fill its parent exactly.
        rtTrans.localScale = Vector3.one;
        rtTrans.anchorMin = Vector2.zero;
        rtTrans.anchorMax = Vector2.one;
        rtTrans.offsetMin = Vector2.zero;
        rtTrans.offsetMax = Vector2.zero;
    }

    public static void ResetZPos(this RectTransform rt)
    {
        // Only z of the anchored position is zeroed; x and y are kept.
        rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, rt.anchoredPosition3D.y, 0);
    }
}
