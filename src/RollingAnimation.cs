/*
 * Rolls the cat back and forth through frames 0 to 5 on body, head and right arm. The interior's
 * "body" piece, and its "piece" part when one exists, move in lockstep with the cat. Frames 0 and
 * 5 are held for 0.6 and the others for 0.2, giving 2.8 of animation time per pass. UI instances
 * get frame 0 and native sizes in InitSprite.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class RollingAnimation : CatAnimation
{
    [SerializeField] protected SpriteChanger body = null;
    [SerializeField] protected SpriteChanger head = null;
    [SerializeField] protected SpriteChanger rightArm = null;

    private SpriteChanger interiorBody = null;
    private SpriteChanger interiorPiece = null;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Rolling_body").sprites;
        head.sprites = group.Find("Rolling_head").sprites;
        rightArm.sprites = group.Find("Rolling_right_arm").sprites;

        if (rectTransform != null)
        {
            body.Change(0);
            head.Change(0);
            rightArm.Change(0);
            body.image.SetNativeSize();
            head.image.SetNativeSize();
            rightArm.image.SetNativeSize();
        }
    }

    /// <summary>
    /// The same frame index goes to the cat parts and to the interior parts, so their sprite sets
    /// are expected to share a frame order.
    /// </summary>
    private void ChangeSprite(int index)
    {
        body.Change(index);
        head.Change(index);
        rightArm.Change(index);

        interiorBody.Change(index);
        // The "piece" part is optional and only changed when the interior has one.
        if (interiorPiece != null)
            interiorPiece.Change(index);
    }

    protected override IEnumerator AnimationUpdate()
    {
        interiorBody = interior.FindPiece("body");
        interiorPiece = interior.FindPiece("piece");

        // Both interior parts are put on frame 0 before the loop so they start aligned with the
        // cat.
        interiorBody.Change(0);
        if (interiorPiece != null)
            interiorPiece.Change(0);
        while (true)
        {
            ChangeSprite(0);
            yield return new WaitForAnimationTime(this, 0.6f);

            ChangeSprite(1);
            yield return new WaitForAnimationTime(this, 0.2f);

            ChangeSprite(2);
            yield return new WaitForAnimationTime(this, 0.2f);

            ChangeSprite(3);
            yield return new WaitForAnimationTime(this, 0.2f);

            ChangeSprite(4);
            yield return new WaitForAnimationTime(this, 0.2f);

            ChangeSprite(5);
            yield return new WaitForAnimationTime(this, 0.6f);

            // The way back repeats frames 4 to 1; frame 0 then starts the next pass.
            ChangeSprite(4);
            yield return new WaitForAnimationTime(this, 0.2f);

            ChangeSprite(3);
            yield return new WaitForAnimationTime(this, 0.2f);

            ChangeSprite(2);
            yield return new WaitForAnimationTime(this, 0.2f);

            ChangeSprite(1);
            yield return new WaitForAnimationTime(this, 0.2f);
        }
    }
}
