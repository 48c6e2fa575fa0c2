/*
 * An AreaCat boss that reuses the Manekineko tuning data from BossDatabase.
 */
using UnityEngine;

public class UnknownBoss : AreaCat
{
    protected override BossDatabase.BossInfo bossInfo
    {
        get { return IDatabase<BossDatabase>.inst.Manekineko; }
    }
}
