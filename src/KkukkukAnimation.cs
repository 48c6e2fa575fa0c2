/*
 * Loops the hand through eight steps of FRAME_TIME over a fixed body. The frame order is 0, 0, 1,
 * 2, 3, 3, 4, 5, so frames 0 and 3 each stay up for two steps. UI instances get frame 0 and native
 * sizes in InitSprite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class KkukkukAnimation : CatAnimation
{
    public const float FRAME_TIME = 0.2f;

    [SerializeField] protected SpriteChanger body = null;
    /// <summary>
    /// Read-only access to the hand part.
    /// </summary>
    public SpriteChanger handChanger => hand;
    [SerializeField] protected SpriteChanger hand = null;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Kkukkuk_body").sprites;
        hand.sprites = group.Find("Kkukkuk_hand").sprites;

        if (rectTransform != null)
        {
            body.Change(0);
            hand.Change(0);
            body.image.SetNativeSize();
            hand.image.SetNativeSize();
        }
    }

    protected override IEnumerator AnimationUpdate()
    {
        body.Change(0);

        while (true)
        {
            hand.Change(0);
            yield return new WaitForAnimationTime(this, FRAME_TIME);

            // The repeated frame holds the pose for a second FRAME_TIME step.
            hand.Change(0);
            yield return new WaitForAnimationTime(this, FRAME_TIME);

            hand.Change(1);
            yield return new WaitForAnimationTime(this, FRAME_TIME);

            hand.Change(2);
            yield return new WaitForAnimationTime(this, FRAME_TIME);

            hand.Change(3);
            yield return new WaitForAnimationTime(this, FRAME_TIME);

            hand.Change(3);
            yield return new WaitForAnimationTime(this, FRAME_TIME);

            hand.Change(4);
            yield return new WaitForAnimationTime(this, FRAME_TIME);

            hand.Change(5);
            yield return new WaitForAnimationTime(this, FRAME_TIME);
        }
    }
}
