/*
 * Loops a sleeping body through Default, Cry, EyeClose and Cry, held for 1.2, 0.3, 0.8 and 0.3 s.
 */
using System.Collections;
using UnityEngine;

public class SleepAnimation : CatAnimation
{
    [SerializeField]
    protected SpriteChanger body;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Sleep_body").sprites;

        // On UI, shows Default and sizes the Image to its sprite.
        if (rectTransform != null)
        {
            body.Change((int)Body.Default);
            body.image.SetNativeSize();
        }
    }

    protected override IEnumerator AnimationUpdate()
    {
        while (true)
        {
            body.Change((int)Body.Default);
            yield return new WaitForAnimationTime(this, 1.2f);
            body.Change((int)Body.Cry);
            yield return new WaitForAnimationTime(this, 0.3f);
            body.Change((int)Body.EyeClose);
            yield return new WaitForAnimationTime(this, 0.8f);
            body.Change((int)Body.Cry);
            yield return new WaitForAnimationTime(this, 0.3f);
        }
    }
}
