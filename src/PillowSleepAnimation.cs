/*
 * Plays a breathing loop on head and body with the arm held at frame 0. The loop runs frame 0 for
 * 1.2, 1 for 0.3, 2 for 0.8, then 1 for 0.3, which is 2.6 of animation time. When it starts, the
 * interior's "body" piece is switched to its frame 3 once and left there.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class PillowSleepAnimation : CatAnimation
{
    [SerializeField] private SpriteChanger body = null;
    [SerializeField] private SpriteChanger head = null;
    [SerializeField] private SpriteChanger arm = null;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("PillowSleep_body").sprites;
        head.sprites = group.Find("PillowSleep_head").sprites;
        arm.sprites = group.Find("PillowSleep_arm").sprites;

        if (rectTransform != null)
        {
            body.Change(0);
            head.Change(0);
            arm.Change(0);
            body.image.SetNativeSize();
            head.image.SetNativeSize();
            arm.image.SetNativeSize();
        }
    }

    protected override IEnumerator AnimationUpdate()
    {
        arm.Change(0);
        // Set once outside the loop; the interior piece does not animate with the cat.
        interior.FindPiece("body").Change(3);

        while (true)
        {
            head.Change(0);
            body.Change(0);

            // The rest pose is held longest; frame 2 is the second hold.
            yield return new WaitForAnimationTime(this, 1.2f);

            head.Change(1);
            body.Change(1);

            yield return new WaitForAnimationTime(this, 0.3f);

            head.Change(2);
            body.Change(2);

            yield return new WaitForAnimationTime(this, 0.8f);

            head.Change(1);
            body.Change(1);

            yield return new WaitForAnimationTime(this, 0.3f);
        }
    }
}
