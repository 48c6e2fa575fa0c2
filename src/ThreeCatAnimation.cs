/*
 * Shows three colored cat sprites in custom mode and steps each through its frames from one shared
 * timer. Each cat runs two frames behind the one before it. The frame index for each child is
 * computed here and passed to BossThreeCat.SetAnimation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThreeCatAnimation : BossIdleAnimation
{
    /// <summary>
    /// Needs at least three entries, because InitSprite indexes 0 to 2.
    /// </summary>
    [SerializeField]
    private SpriteChanger[] childs;

    private float aniElapsedTime = 0f;

    protected override bool defaultAniValue { get { return false; } }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        if (useDefaultAni == false)
        {
            childs[0].sprites = group.Find("ThreeCat_red").sprites;
            childs[1].sprites = group.Find("ThreeCat_green").sprites;
            childs[2].sprites = group.Find("ThreeCat_blue").sprites;
            childs[0].Change(0);
            childs[1].Change(0);
            childs[2].Change(0);
        }

        childs[0].gameObject.SetActive(useDefaultAni == false);
        childs[1].gameObject.SetActive(useDefaultAni == false);
        childs[2].gameObject.SetActive(useDefaultAni == false);
    }

    protected override IEnumerator AnimationUpdate()
    {
        // Reset only when the coroutine starts; the inner loop never exits.
        aniElapsedTime = 0f;
        while (true)
        {
            if (useDefaultAni == true)
            {
                yield return base.AnimationUpdate();
            }
            else
            {
                while (true)
                {
                    yield return null;

                    aniElapsedTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;

                    for (int i = 0; i < childs.Length; ++i)
                    {
                        // Frames since start minus 2 per child, clamped at 0 so later cats hold
                        // frame 0 until their turn. Example: at 5 frame times the indices are 5, 3
                        // and 1.
                        int ix = (int)(aniElapsedTime / BossThreeCat.FRAME_TIME) - i * 2;
                        if (ix < 0)
                        {
                            ix = 0;
                        }
                        // Wrapped by each child's own length, so sprite sets of different sizes
                        // loop independently.
                        BossThreeCat.SetAnimation(childs[i], ix % childs[i].length, 0.1f);
                    }
                }
            }
        }
    }
}
