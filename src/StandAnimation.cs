/*
 * Shows one standing body frame; AnimationUpdate ends at once, so this class changes no frames
 * after InitSprite.
 */
using System.Collections;

/// <summary>
/// 우주관측예약실 연출
/// </summary>
public class StandAnimation : CatAnimation
{
    [UnityEngine.SerializeField]
    protected SpriteChanger body;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Stand_body").sprites;
        body.Change((int)Body.Default);
    }

    protected override IEnumerator AnimationUpdate()
    {
        yield break;
    }
}
