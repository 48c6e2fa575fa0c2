/*
 * Keeps the inherited idle animation with defaultAniValue true, swapping the body to the
 * BossIdle_body sprites only when useDefaultAni is false.
 */
using UnityEngine;

public class SpihinxAnimation : BossIdleAnimation
{
    public override bool useCustomAnimationInfo { get { return true; } }
    protected override bool defaultAniValue { get { return true; } }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        if (useDefaultAni == false)
        {
            body.sprites = group.Find("BossIdle_body").sprites;
            body.Change(0);
        }
    }
}
