/*
 * Gives the snow tiger boss a constant shudder. In custom mode the body gets the Shudder_body
 * sprites, and its local x flips between +0.1 and -0.1 every 0.05 seconds of animation time.
 * Otherwise the base animation runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SnowTigerAnimation : BossIdleAnimation
{
    protected override bool defaultAniValue { get { return false; } }

    public override bool useCustomAnimationInfo { get { return true; } }

    protected override IEnumerator AnimationUpdate()
    {
        if (useDefaultAni == true)
        {
            yield return base.AnimationUpdate();
        }
        else
        {
            while (true)
            {
                // There is no outer loop, so the mode is read only once per start.
                yield return new WaitForAnimationTime(this, .05f);
                body.transform.localPosition = new Vector3(.1f, 0f, 0f);
                yield return new WaitForAnimationTime(this, .05f);
                body.transform.localPosition = new Vector3(-.1f, 0f, 0f);
            }
        }
    }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        if (useDefaultAni == false)
        {
            body.sprites = group.Find("Shudder_body").sprites;
            body.Change(0);
        }
    }
}
