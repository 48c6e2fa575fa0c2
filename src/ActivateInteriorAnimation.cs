/*
 * Switches child sprites to an active frame when a cat animation uses this interior, unless that
 * animation is on the inspector's ignore list, and puts them back to frame 0 when it stops. Awake
 * caches the SpriteChanger children that Active and Inactive both loop over, so Awake must run
 * before either is called.
 */
using UnityEngine;

public class ActivateInteriorAnimation : InteriorAnimation
{
    [Header("특정 애니메이션의 경우는 인테리어를 활성화 하지 않도록")]
    [SerializeField]
    private string[] ignoreAnimation;
    private SpriteChanger[] changers;

    protected virtual void Awake()
    {
        changers = GetComponentsInChildren<SpriteChanger>();
    }

    public override void Active(int id, CatAnimation catAni)
    {
        // Runs before the ignore check, so base activation happens even for ignored animations.
        base.Active(id, catAni);

        // Boss idle is matched by the fixed name "BossIdle" rather than by object name, so listing
        // "BossIdle" skips activation for it.
        if (catAni is BossIdleAnimation)
        {
            for (int i = 0; i < ignoreAnimation.Length; i++)
            {
                if (ignoreAnimation[i] == "BossIdle")
                {
                    return;
                }
            }
        }

        else
        {
            // Strips the suffix so an instance named "JumpAnimation(Clone)" is compared as "Jump".
            var aniName = catAni.gameObject.name.Replace("Animation(Clone)", string.Empty);
            for (int i = 0; i < ignoreAnimation.Length; i++)
            {
                if (aniName == ignoreAnimation[i])
                {
                    return;
                }
            }
        }

        // Only changers with more than one frame switch to frame 1; single-frame ones are left
        // alone.
        for (int i = 0; i < changers.Length; i++)
        {
            if (changers[i].length > 1)
            {
                changers[i].Change(1);
            }
        }
    }

    public override void Inactive(int id, CatAnimation catAni)
    {
        base.Inactive(id, catAni);

        // Every changer goes back to frame 0, whatever its frame count or the ignore list.
        for (int i = 0; i < changers.Length; i++)
        {
            changers[i].Change(0);
        }
    }

    public override Vector2 GetOffset(int id)
    {
        return transform.position;
    }
}
