/*
 * A rare cat that gives a buff: Init loads the icon for its buffKind from the buff atlas. Each new
 * RareCatData picks a random entry from buffList and sets its end time rareCatBuffTime seconds
 * after utcTicks.
 */
using System;
using UnityEngine;

public class BuffRareCat : RareCat {
    [Header("버프 종류랑 개수가 다르면 안됨!!")] [SerializeField] private BuffKind[] buffList;
    private Sprite _sprite;
    public override Sprite buffSprite { get { return _sprite; } }

    public override void Init(CatDatabase.CatInfo info, CatRegenPoint startPoint) {
        base.Init(info, startPoint);
        _sprite = AtlasManager.Get("BuffIconAtlas", true).Find("Buff_" + buffKind.ToString());
    }

    protected override RareCatData NewRareCatData() {
        return new RareCatData(catInfo.key, AreaManager.inst.campLevel, utcTicks + (long)(property.rareCatBuffTime * TimeSpan.TicksPerSecond), buffList[UnityEngine.Random.Range(0, buffList.Length)], 0);
    }
}
