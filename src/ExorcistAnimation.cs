/*
 * Gives the exorcist boss a blinking eye and one randomly chosen wisp in custom mode, and hides
 * both in default mode. InitSprite decides which wisp is active. AnimationUpdate then starts a
 * flicker coroutine only for active wisps while it toggles the eye frame.
 */
using UnityEngine;
using System.Collections;

public class ExorcistAnimation : BossIdleAnimation
{
    [SerializeField] private SpriteChanger eye = null;
    [SerializeField] private SpriteChanger[] wisp = null;

    /// <summary>
    /// The inherited useCustomAnimationInfo is false, so no custom entry is consulted and this
    /// value alone sets useDefaultAni.
    /// </summary>
    protected override bool defaultAniValue { get { return false; } }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        if (!useDefaultAni)
        {
            body.sprites = group.Find("Exorcist_body").sprites;
            body.Change(0);
            eye.sprites = group.Find("Exorcist_eye").sprites;
            eye.Change(0);

            eye.gameObject.SetActive(true);

            // Picks one index in 0..Length-1. With three wisps, exactly one of 0, 1 or 2 is shown.
            var cnt = Random.Range(0, wisp.Length);
            for (int i = 0; i < wisp.Length; ++i)
            {
                wisp[i].gameObject.SetActive(cnt == i);
            }
        }
        else
        {
            eye.gameObject.SetActive(false);
            for (int i = 0; i < wisp.Length; ++i)
            {
                wisp[i].gameObject.SetActive(false);
            }
        }
    }

    protected override IEnumerator AnimationUpdate()
    {
        if (useDefaultAni)
        {
            yield return base.AnimationUpdate();
        }
        else
        {
            for (int i = 0; i < wisp.Length; ++i)
                if (wisp[i].gameObject.activeInHierarchy)
                    StartCoroutine(WispAniUpdate(wisp[i]));

            for (;;)
            {
                // The eye alternates between frames 0 and 1 every 0.08 s.
                yield return new WaitForAnimationTime(this, 0.08f);
                eye.Change(eye.index == 0 ? 1 : 0);
            }
        }
    }

    /// <summary>
    /// Each active wisp flips between frames 1 and 0, holding each for 0.4 s.
    /// </summary>
    private IEnumerator WispAniUpdate(SpriteChanger wisp)
    {
        for (;;)
        {
            yield return new WaitForAnimationTime(this, 0.4f);
            wisp.Change(1);
            yield return new WaitForAnimationTime(this, 0.4f);
            wisp.Change(0);
        }
    }
}
