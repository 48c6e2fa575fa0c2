/*
 * Animates a beckoning-cat boss by cycling its arm frames every 0.2 s and switching its face frame
 * according to animation speed. In custom mode, InitSprite loads the body, arm and face sprites
 * itself without calling the base. Both modes toggle arm and face visibility.
 */
using UnityEngine;
using System.Collections;

public class ManekinekoAnimation : BossIdleAnimation
{
    private const float ARM_CHANGE_TIME = 0.2f;

    [SerializeField] private SpriteChanger arm;
    [SerializeField] private SpriteChanger face;

    protected override bool defaultAniValue { get { return false; } }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        // useDefaultAni is only reset inside base.InitSprite, so this check sees the value left by
        // an earlier call (false at first).
        if (useDefaultAni)
        {
            base.InitSprite(group, interior);
        }
        else
        {
            body.sprites = group.Find("Manekineko_body").sprites;
            body.Change(0);
            arm.sprites = group.Find("Manekineko_arm").sprites;
            arm.Change(0);
            face.sprites = group.Find("Manekineko_face").sprites;
            face.Change(0);
        }

        arm.gameObject.SetActive(!useDefaultAni);
        face.gameObject.SetActive(!useDefaultAni);
    }

    protected override IEnumerator AnimationUpdate()
    {
        int armAniIndex = 0;

        for (;;)
        {
            if (useDefaultAni)
            {
                yield return base.AnimationUpdate();
            }
            else
            {
                yield return new WaitForAnimationTime(this, ARM_CHANGE_TIME);
                // Wraps the index: with four arm frames it runs 1, 2, 3, 0, 1...
                if (++armAniIndex >= arm.length)
                    armAniIndex = 0;

                arm.Change(armAniIndex);

                // Face frame 1 shows only while animationSpeed is above 1.
                face.Change(animationSpeed > 1f ? 1 : 0);
            }
        }
    }
}
