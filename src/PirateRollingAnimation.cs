/*
 * Rolls the figure through body frames 0, 1, 2 and 1, held for 1.2, 0.3, 0.8 and 0.3 s, a 2.6 s
 * loop repeated without end.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 뒹굴뒹굴 연출
/// </summary>
public class PirateRollingAnimation : CatAnimation
{
    [SerializeField]
    protected SpriteChanger body;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Pirate_Rolling_body").sprites;
    }

    protected override IEnumerator AnimationUpdate()
    {
        while (true)
        {
            body.Change(0);
            yield return new WaitForAnimationTime(this, 1.2f);
            body.Change(1);
            yield return new WaitForAnimationTime(this, 0.3f);
            body.Change(2);
            yield return new WaitForAnimationTime(this, 0.8f);
            body.Change(1);
            yield return new WaitForAnimationTime(this, 0.3f);
        }
    }
}
