/*
 * Holds body and head still and animates only the ear. The ear rests at frame 0 for 2.2 of
 * animation time, then flicks 1, 2, 1, 2 at 0.2 each, giving a 3.0 cycle. UI instances get frame 0
 * and native sizes in InitSprite.
 */
using System.Collections;
using UnityEngine;

public class MeatloafingAnimation : CatAnimation
{
    [SerializeField] protected SpriteChanger body = null;
    [SerializeField] protected SpriteChanger ear = null;
    [SerializeField] protected SpriteChanger head = null;

    /// <summary>
    /// The body and head frames are set once before the loop, so only the ear changes afterwards.
    /// </summary>
    protected override IEnumerator AnimationUpdate()
    {
        body.Change(0);
        head.Change(0);
        while (true)
        {
            ear.Change(0);
            // A long rest on frame 0 followed by four quick flicks makes up one cycle.
            yield return new WaitForAnimationTime(this, 2.2f);

            ear.Change(1);
            yield return new WaitForAnimationTime(this, 0.2f);

            ear.Change(2);
            yield return new WaitForAnimationTime(this, 0.2f);

            ear.Change(1);
            yield return new WaitForAnimationTime(this, 0.2f);

            ear.Change(2);
            yield return new WaitForAnimationTime(this, 0.2f);
        }
    }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Meatloafing_body").sprites;
        ear.sprites = group.Find("Meatloafing_ear").sprites;
        head.sprites = group.Find("Meatloafing_head").sprites;

        if (rectTransform != null)
        {
            body.Change(0);
            head.Change(0);
            ear.Change(0);
            body.image.SetNativeSize();
            head.image.SetNativeSize();
            ear.image.SetNativeSize();
        }
    }
}
