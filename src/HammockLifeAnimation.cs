/*
 * Plays a cat lying in a hammock. The interior's body and cloth pieces switch to their second
 * frame, and the tail and head then step through fixed poses forever. One loop lasts 9.8 s: a 2 s
 * rest, a 1.8 s tail sweep, another 2 s rest, then a 4 s stretch in which the head turns out and
 * back while the tail sweeps twice.
 */
using System.Collections;
using UnityEngine;
/// <summary>
/// 늘어진 삶 해먹 연출
/// </summary>
public class HammockLifeAnimation : CatAnimation
{
    [SerializeField] private SpriteChanger arm;
    [SerializeField] private SpriteChanger body;
    [SerializeField] private SpriteChanger head;
    [SerializeField] private SpriteChanger tail;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        arm.sprites = group.Find("HammockLife_arm").sprites;
        body.sprites = group.Find("HammockLife_body").sprites;
        head.sprites = group.Find("HammockLife_head").sprites;
        tail.sprites = group.Find("HammockLife_tail").sprites;

        // On UI only: shows frame 0 and sizes each Image to its sprite's native size.
        if (rectTransform != null)
        {
            arm.Change(0);
            body.Change(0);
            head.Change(0);
            tail.Change(0);
            arm.image.SetNativeSize();
            body.image.SetNativeSize();
            head.image.SetNativeSize();
            tail.image.SetNativeSize();
        }
    }

    protected override IEnumerator AnimationUpdate()
    {
        // The interior needs pieces named body and cloth.
        interior.FindPiece("body").Change(1);
        interior.FindPiece("cloth").Change(1);
        // Arm and body stay on frame 0 for the whole loop; only tail and head change after this.
        body.Change(0);
        arm.Change(0);
        while (true)
        {
            // The head goes back to Default here at the start of every loop, after the previous
            // loop ended on Move1.
            tail.Change((int)Tail.Default);
            head.Change((int)Head.Default);
            yield return new WaitForAnimationTime(this, 2.0f);

            // First tail sweep: Move1 up to Move5 and back down to Move1, nine steps of 0.2 s.
            tail.Change((int)Tail.Move1);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move2);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move3);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move4);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move5);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move4);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move3);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move2);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move1);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Default);
            yield return new WaitForAnimationTime(this, 2.0f);

            // This extra 0.2 s Default pose opens the second stretch, which runs 20 steps of 0.2
            // s, 4 s in all.
            tail.Change((int)Tail.Default);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move1);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move2);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move3);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move4);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move5);
            yield return new WaitForAnimationTime(this, 0.2f);

            // From the middle of the sweep the head climbs from Move1 to Move5 while the tail
            // falls back, then holds Move5 through the next rising sweep.
            tail.Change((int)Tail.Move4);
            head.Change((int)Head.Move1);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move3);
            head.Change((int)Head.Move2);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move2);
            head.Change((int)Head.Move3);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move1);
            head.Change((int)Head.Move4);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Default);
            head.Change((int)Head.Move5);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move1);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move2);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move3);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move4);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move5);
            yield return new WaitForAnimationTime(this, 0.2f);

            // The head comes back from Move4 to Move1 along with the tail's last fall, and the
            // next loop then resets it to Default.
            tail.Change((int)Tail.Move4);
            head.Change((int)Head.Move4);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move3);
            head.Change((int)Head.Move3);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move2);
            head.Change((int)Head.Move2);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change((int)Tail.Move1);
            head.Change((int)Head.Move1);
            yield return new WaitForAnimationTime(this, 0.2f);
        }
    }
}
