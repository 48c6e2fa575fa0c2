/*
 * Switches a hammock body between two poses: frame 0 at its original spot for 3 s, then frame 1
 * shifted one unit to the right for 1.5 s.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 해먹 연출
/// </summary>
public class OverturnAnimation : CatAnimation
{
    [SerializeField]
    private SpriteChanger body;

    private Vector3 originPos;

    public SpriteChanger bodyChanger
    {
        get
        {
            return body;
        }
    }

    /// <summary>
    /// Allows an animation speed of up to 10 for this figure.
    /// </summary>
    protected override float maxAnimationSpeed { get { return 10.0f; } }

    protected override void Awake()
    {
        base.Awake();
        // Stored once before any shift, so every loop puts the body back in the same place.
        originPos = this.body.transform.localPosition;
    }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        body.sprites = group.Find("Overturn_body").sprites;
    }

    protected override IEnumerator AnimationUpdate()
    {
        while (true)
        {
            body.Change(0);
            body.transform.localPosition = originPos;
            yield return new WaitForAnimationTime(this, 3.0f);
            body.Change(1);
            body.transform.localPosition = originPos + new Vector3(1, 0, 0);
            yield return new WaitForAnimationTime(this, 1.5f);
        }
    }
}
