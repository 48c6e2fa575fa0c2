/*
 * Loops the cat's body, tail and leg between two poses every 0.2 of animation time. In step with
 * them, it switches the interior's optional "head" piece between its frames 1 and 2. On disable
 * the head piece is returned to frame 0 and the reference is dropped, so the interior is not left
 * mid-pose.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FlounderingAnimation : CatAnimation
{
    [SerializeField] protected SpriteChanger body = null;
    [SerializeField] protected SpriteChanger tail = null;
    [SerializeField] protected SpriteChanger leg = null;

    private SpriteChanger interiorHead = null;

    protected override void OnDisable()
    {
        base.OnDisable();
        if (interiorHead != null)
            interiorHead.Change(0);
        interiorHead = null;
    }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Floundering_body").sprites;
        tail.sprites = group.Find("Floundering_tail").sprites;
        leg.sprites = group.Find("Floundering_leg").sprites;
    }

    protected override IEnumerator AnimationUpdate()
    {
        // The piece is looked up when the coroutine starts, which is after Init has stored the
        // interior.
        interiorHead = interior.FindPiece("head");

        float aniTime = 0.2f;
        while (true)
        {
            body.Change(0);
            tail.Change(0);
            leg.Change(0);

            if (interiorHead != null)
                interiorHead.Change(1);

            yield return new WaitForAnimationTime(this, aniTime);

            body.Change(1);
            tail.Change(1);
            // The leg gets -1 on the second pose while body and tail get 1.
            leg.Change(-1);
            if (interiorHead != null)
                interiorHead.Change(2);

            yield return new WaitForAnimationTime(this, aniTime);
        }
    }
}
