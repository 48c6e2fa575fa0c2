/*
 * Reuses the grooming loop and UI setup of GroomingAnimation, changing only the sprite sets to the
 * sitting variants.
 */
using UnityEngine;

public class GroomingSitAnimation : GroomingAnimation
{
    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("GroomingSit_body").sprites;
        head.sprites = group.Find("GroomingSit_head").sprites;
        arm.sprites = group.Find("GroomingSit_arm").sprites;

        if (rectTransform != null)
        {
            arm.Change(0);
            body.Change(0);
            head.Change(0);
            arm.image.SetNativeSize();
            body.image.SetNativeSize();
            head.image.SetNativeSize();
        }
    }
}
