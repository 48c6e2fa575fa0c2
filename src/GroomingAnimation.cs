/*
 * Plays a fixed grooming loop on head, arm and body, with body held at frame 0. Each pass has 14
 * steps of 0.2 animation time. In the first six steps the head cycles 0, 1, 2 twice with the arm
 * down. In the last eight the arm swings 1, 2, 1, 0 twice while the head shows 3, 4, 3, 5. For UI
 * instances, which have a RectTransform, InitSprite also shows frame 0 and sizes each Image to its
 * sprite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class GroomingAnimation : CatAnimation
{
    [SerializeField] protected SpriteChanger body = null;
    [SerializeField] protected SpriteChanger head = null;
    [SerializeField] protected SpriteChanger arm = null;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Grooming_body").sprites;
        head.sprites = group.Find("Grooming_head").sprites;
        arm.sprites = group.Find("Grooming_arm").sprites;

        // Only UI copies are set up here. The sprite-renderer copies get their first frames from
        // AnimationUpdate.
        if (rectTransform != null)
        {
            arm.Change(0);
            body.Change(0);
            head.Change(0);
            // SetNativeSize makes each Image match its frame-0 sprite's pixel size, so it is
            // called after Change(0).
            arm.image.SetNativeSize();
            body.image.SetNativeSize();
            head.image.SetNativeSize();
        }
    }

    protected override IEnumerator AnimationUpdate()
    {
        float time = 0.2f;

        body.Change(0);
        while (true)
        {
            head.Change(0);
            arm.Change(0);
            yield return new WaitForAnimationTime(this, time);

            head.Change(1);
            yield return new WaitForAnimationTime(this, time);

            head.Change(2);
            yield return new WaitForAnimationTime(this, time);

            head.Change(0);
            yield return new WaitForAnimationTime(this, time);

            head.Change(1);
            yield return new WaitForAnimationTime(this, time);

            head.Change(2);
            yield return new WaitForAnimationTime(this, time);

            // Second phase: the arm rises through 1 to 2 and back while the head alternates 3 and
            // 4. Head 5 lines up with the arm at rest.
            head.Change(3);
            arm.Change(1);
            yield return new WaitForAnimationTime(this, time);

            head.Change(4);
            arm.Change(2);
            yield return new WaitForAnimationTime(this, time);

            head.Change(3);
            arm.Change(1);
            yield return new WaitForAnimationTime(this, time);

            head.Change(5);
            arm.Change(0);
            yield return new WaitForAnimationTime(this, time);

            head.Change(3);
            arm.Change(1);
            yield return new WaitForAnimationTime(this, time);

            head.Change(4);
            arm.Change(2);
            yield return new WaitForAnimationTime(this, time);

            head.Change(3);
            arm.Change(1);
            yield return new WaitForAnimationTime(this, time);

            head.Change(5);
            arm.Change(0);
            yield return new WaitForAnimationTime(this, time);
        }
    }
}
