using System.Collections;
using UnityEngine;

/// <summary>
/// A boss idle animation with its own loop, used when useDefaultAni is off, which defaultAniValue
/// starts as false. The body sits at frame 0 for 3 units of scaled time, then switches to frame 1
/// offset to (1, -1). It slides back to the origin over 1 unit, holds for 0.5 and returns to frame
/// 0. Time is scaled by deltaTime, animationTimeScale and animationSpeed, so fever speeds the whole
/// cycle.
/// </summary>
public class TigerAnimation : BossIdleAnimation
{
    protected override bool defaultAniValue => false;
    public override bool useCustomAnimationInfo => true;


    float normalDeltaTIme;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        // The Tiger sprites replace the body's set only in custom mode; otherwise the base setup
        // stands.
        if (!useDefaultAni)
        {
            body.sprites = group.Find("Tiger_body").sprites;
            body.Change(0);
        }
    }

    protected override IEnumerator AnimationUpdate()
    {
        if (useDefaultAni)
            yield return base.AnimationUpdate();
        else
        {
            float deltaTime = 0;
            float maxTime = 1f;

            while (true)
            {
                normalDeltaTIme = 3;
                while(normalDeltaTIme > 0)
                {
                    yield return null;
                    // At a fever speed of 3, with a time scale of 1, the 3-unit wait takes about 1
                    // second of delta time.
                    normalDeltaTIme -= TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                }
                
                body.Change(1);
                body.transform.localPosition = new Vector3(1, -1);

                deltaTime = 0;
                while (deltaTime < maxTime)
                {
                    yield return null;

                    deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                    // The last step may push deltaTime past maxTime, but Vector3.Lerp clamps its
                    // factor, so the body stops at zero.
                    body.transform.localPosition = Vector3.Lerp(new Vector3(1, -1), Vector3.zero, deltaTime / maxTime);
                }

                yield return new WaitForAnimationTime(this, 0.5f);

                body.Change(0);
                body.transform.localPosition = Vector3.zero;
            }
        }
    }
}
