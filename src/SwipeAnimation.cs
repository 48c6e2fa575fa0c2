/*
 * Plays an arm swipe that drives the interior's own animation through ISwipeInterior. Each loop
 * resets that animation, calls Swipe at the Move3 frame, waits until it stops animating and then
 * rests for 3 s.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 해적단 훔쳐보기 연출
/// </summary>
public class SwipeAnimation : CatAnimation
{
    /// <summary>
    /// The swipe loop calls ResetAnimation at the start of each cycle and Swipe at Move3, and polls
    /// IsAnimate before its rest.
    /// </summary>
    public interface ISwipeInterior
    {
        void Swipe();
        void ResetAnimation();
        bool IsAnimate();
    }

    private ISwipeInterior swipeInterior;

    [SerializeField]
    protected SpriteChanger body;
    [SerializeField]
    protected SpriteChanger arm;

    public const float FRAME = 0.11f;
    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        // If the interior's animation lacks the interface, an error is logged and the field is not
        // assigned, and the loop then only moves the arm.
        if ((interior.ani is ISwipeInterior) == false)
        {
            Logger.LogError("Swipe를 지원하지 않는 애니메이션" + interior.info.key);
        }
        else
        {
            this.swipeInterior = interior.ani as ISwipeInterior;
        }

        body.sprites = group.Find("Swipe_body").sprites;
        arm.sprites = group.Find("Swipe_arm").sprites;
        body.Change((int)Body.Original);

        // On UI this only logs an error; the sprites are still set.
        if (rectTransform != null)
        {
            Logger.LogError("UI Not Support");
        }

    }

    protected override IEnumerator AnimationUpdate()
    {
        while (true)
        {
            arm.Change((int)Arm.Original);

            if (swipeInterior != null)
            {
                swipeInterior.ResetAnimation();
            }

            // FRAME is 0.11 s per arm step, so Swipe fires about 0.33 s into each cycle.
            yield return new WaitForAnimationTime(this, FRAME);
            arm.Change((int)Arm.Move1);
            yield return new WaitForAnimationTime(this, FRAME);
            arm.Change((int)Arm.Move2);
            yield return new WaitForAnimationTime(this, FRAME);
            arm.Change((int)Arm.Move3);

            if (swipeInterior != null)
            {
                swipeInterior.Swipe();
            }

            yield return new WaitForAnimationTime(this, FRAME);
            arm.Change((int)Arm.Move4);
            yield return new WaitForAnimationTime(this, FRAME);
            arm.Change((int)Arm.Move5);
            yield return new WaitForAnimationTime(this, FRAME);
            arm.Change((int)Arm.Move2);
            yield return new WaitForAnimationTime(this, FRAME);
            arm.Change((int)Arm.Move1);
            yield return new WaitForAnimationTime(this, FRAME);
            arm.Change((int)Arm.Original);

            if (swipeInterior != null)
            {
                yield return new WaitWhile(() => { return swipeInterior.IsAnimate(); });
            }

            yield return new WaitForAnimationTime(this, 3.0f);
        }
    }
}
