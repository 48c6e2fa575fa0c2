/*
 * Animates a scratching loop of ten steps at 0.2 each, 2.0 of animation time, with the body fixed
 * at frame 0. Both hands step 0 to 4 twice, while the tail goes 0 to 4 and then back from 4 to 0.
 * The interior's optional "body" piece jolts to frame 1 on the second and seventh steps and back
 * to 0 on the next step. UI instances get frame 0 and native sizes in InitSprite.
 */
using System.Collections;
using UnityEngine;

public class ScratchingAnimation : CatAnimation
{
    [SerializeField] private SpriteChanger body = null;
    [SerializeField] private SpriteChanger tail = null;
    [SerializeField] private SpriteChanger leftHand = null;
    [SerializeField] private SpriteChanger rightHand = null;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Scratching_body").sprites;
        tail.sprites = group.Find("Scratching_tail").sprites;
        leftHand.sprites = group.Find("Scratching_left_hand").sprites;
        rightHand.sprites = group.Find("Scratching_right_hand").sprites;

        if (rectTransform != null)
        {
            body.Change(0);
            tail.Change(0);
            leftHand.Change(0);
            rightHand.Change(0);
            body.image.SetNativeSize();
            tail.image.SetNativeSize();
            leftHand.image.SetNativeSize();
            rightHand.image.SetNativeSize();
        }
    }

    protected override IEnumerator AnimationUpdate()
    {
        // The interior piece may be missing, so every change to it below checks for null.
        var interiorBody = interior.FindPiece("body");

        body.Change(0);
        if(interiorBody != null)
            interiorBody.Change(0);
        while (true)
        {
            tail.Change(0);
            leftHand.Change(0);
            rightHand.Change(0);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change(1);
            leftHand.Change(1);
            rightHand.Change(1);
            // Each hand stroke shakes the interior body for one step.
            if (interiorBody != null)
                interiorBody.Change(1);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change(2);
            leftHand.Change(2);
            rightHand.Change(2);
            if (interiorBody != null)
                interiorBody.Change(0);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change(3);
            leftHand.Change(3);
            rightHand.Change(3);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change(4);
            leftHand.Change(4);
            rightHand.Change(4);
            yield return new WaitForAnimationTime(this, 0.2f);
            
            // The tail holds 4 while the hands restart, beginning the tail's way back down.
            tail.Change(4);
            leftHand.Change(0);
            rightHand.Change(0);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change(3);
            leftHand.Change(1);
            rightHand.Change(1);
            if (interiorBody != null)
                interiorBody.Change(1);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change(2);
            leftHand.Change(2);
            rightHand.Change(2);
            if (interiorBody != null)
                interiorBody.Change(0);
            yield return new WaitForAnimationTime(this, 0.2f);

            tail.Change(1);
            leftHand.Change(3);
            rightHand.Change(3);
            yield return new WaitForAnimationTime(this, 0.2f);

            // The last step mirrors the first half: tail 0 with the hands at 4.
            tail.Change(0);
            leftHand.Change(4);
            rightHand.Change(4);
            yield return new WaitForAnimationTime(this, 0.2f);
        }
    }
}
