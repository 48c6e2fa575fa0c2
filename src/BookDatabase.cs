/*
 * Maps cats to research-count thresholds and per-level bonus values. It uses a per-cat entry from
 * particuler when one exists, and otherwise the default for the cat's grade taken from
 * CatDatabase. A cat's level is the number of leading thresholds its research count meets, and its
 * bonus is the sum of the first level buff values. No player record is kept, so every lifecycle
 * override except CheckDatabase does nothing.
 */
using System.Collections.Generic;
using UnityEngine;

public class BookDatabase : IDatabase<BookDatabase>
{
    [System.Serializable]
    public struct ExplainText
    {
        public string levelText;
    }

    [System.Serializable]
    public struct BookInfo
    {
        public int[] count;
        public float[] buffData;
    }

    [SerializeField]
    ExplainText[] Explain;

    [SerializeField]
    Dictionary<CatGrade, BookInfo> DefaultData;
    public Dictionary<CatGrade, BookInfo> defaultData { get { return DefaultData; } }

    [SerializeField]
    Dictionary<string, BookInfo> Particuler;
    public Dictionary<string, BookInfo> particuler { get { return Particuler; } }

    public BookDatabase()
    {
    }

    public override void ResetDatabase()
    {
    }

    public override void Initialize()
    {
    }

    public override void UpdateDatabase()
    {
    }

    public override void CheckDatabase()
    {
        for (int i = 0; i < Explain.Length; ++i)
        {
            string text = GetLevelText(i);
        }
    }

    public BookInfo GetInfo(string key)
    {
        if(particuler.ContainsKey(key))
        {
            return particuler[key];
        }
        else
        {
            // A cat key missing from both particuler and CatDatabase.cats throws
            // KeyNotFoundException.
            return defaultData[IDatabase<CatDatabase>.inst.cats[key].grade];
        }
    }

    public string GetLevelText(int level)
    {
        // Levels out of range are clamped to the first or last text entry.
        return StringTableManager.inst.GetCurrentLanguageString(Explain[Mathf.Clamp(level, 0, Explain.Length-1)].levelText);
    }

    public double GetBonusRatio(string catKey, int level)
    {
        BookInfo info = GetInfo(catKey);

        double result = 0;
        for(int i = 0; i < level; ++i)
        {
            // With buffData [0.1, 0.2, 0.3] and level 2 the result is 0.1 + 0.2 = 0.3.
            result += info.buffData[i];
        }
        return result;
    }

    public int GetCatLevel(string catKey, int count)
    {
        BookInfo info = GetInfo(catKey);

        int maxLevel = GetCatMaxLevel(catKey);
        int level = 0;
        for(int i = 0; i < maxLevel; ++i)
        {
            // Stops at the first unmet threshold, so counts [1, 5, 10] with 7 researches give
            // level 2.
            if (info.count[i] <= count)
            {
                ++level;
            }
            else
            {
                break;
            }
        }        
        return level;
    }

    public int GetCatMaxLevel(string catKey)
    {
        if (particuler.ContainsKey(catKey))
        {
            return particuler[catKey].count.Length;
        }
        else
        {
            return defaultData[IDatabase<CatDatabase>.inst.cats[catKey].grade].count.Length;
        }
    }

    public int GetDemandCatResearchCount(string catKey, int currLevel)
    {
        if (GetCatMaxLevel(catKey) <= currLevel)
        {
            // -1 marks a maxed cat. Otherwise the result is the total count needed for the next
            // level, which is 10 at level 2 with [1, 5, 10].
            return -1;
        }
        else
        {
            return GetInfo(catKey).count[currLevel];
        }
    }

    public int GetTotalRemainResearchCount(string key, int currLevel)
    {
        if (GetCatMaxLevel(key) <= currLevel + 1 || currLevel < 1)
        {
            return 0;
        }
        else
        {
            var info = GetInfo(key);
            int curLevelCount = info.count[currLevel];
            int nextLevelCount = info.count[currLevel + 1];
            // With [1, 5, 10] and currLevel 1 this gives 10 - 5 = 5; currLevel 0, 2 and 3 all give
            // 0.
            return nextLevelCount - curLevelCount;
        }
    }
}
