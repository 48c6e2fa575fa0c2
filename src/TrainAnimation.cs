using System.Collections;
using UnityEngine;

/// <summary>
/// A boss idle animation that, in custom mode, shows a still pose: body and arm both on frame 0 of
/// the Train sprite sets. The arm is shown only in custom mode. In default mode InitSprite leaves
/// the base setup and AnimationUpdate runs the base loop.
/// </summary>
public class TrainAnimation : BossIdleAnimation
{
    [SerializeField] SpriteChanger arm = null;

    public override bool useCustomAnimationInfo => true;
    protected override bool defaultAniValue => false;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);
        if (!useDefaultAni)
        {
            body.sprites = group.Find("Train_body").sprites;
            body.Change(0);

            arm.sprites = group.Find("Train_arm").sprites;
            arm.Change(0);
        }
        // The arm is hidden whenever the default animation is used.
        arm.gameObject.SetActive(!useDefaultAni);
    }

    protected override IEnumerator AnimationUpdate()
    {
        // In custom mode the coroutine ends at once and nothing animates.
        if (useDefaultAni)
            yield return base.AnimationUpdate();
    }
}
