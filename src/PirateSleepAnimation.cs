/*
 * Loops a sleeping pirate: the body holds Original for 1.2 s, steps through Move1 to Move3 at 0.15
 * s each, holds Move4 for 0.8 s and steps back, a 2.9 s cycle.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 해적단 '잠들기', '해적 보물함' 연출
/// </summary>
public class PirateSleepAnimation : CatAnimation
{
    [SerializeField]
    protected SpriteChanger body;
    [SerializeField]
    protected SpriteChanger coin;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Pirate_Sleep_body").sprites;
        // The coin is shown only on the TreasureBox interior and is hidden for every other key.
        coin.gameObject.SetActive(interior.info.key == "TreasureBox");
    }

    protected override IEnumerator AnimationUpdate()
    {
        while (true)
        {
            body.Change((int)Body.Original);
            yield return new WaitForAnimationTime(this, 1.2f);
            body.Change((int)Body.Move1);
            yield return new WaitForAnimationTime(this, 0.15f);
            body.Change((int)Body.Move2);
            yield return new WaitForAnimationTime(this, 0.15f);
            body.Change((int)Body.Move3);
            yield return new WaitForAnimationTime(this, 0.15f);
            body.Change((int)Body.Move4);
            yield return new WaitForAnimationTime(this, 0.8f);
            body.Change((int)Body.Move3);
            yield return new WaitForAnimationTime(this, 0.15f);
            body.Change((int)Body.Move2);
            yield return new WaitForAnimationTime(this, 0.15f);
            body.Change((int)Body.Move1);
            yield return new WaitForAnimationTime(this, 0.15f);
        }
    }
}
