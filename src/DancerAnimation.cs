/*
 * Drives a dancer boss. In custom mode it loads body, stick, arm and drum sprites, shows the extra
 * parts and the three notes, then loops a stick-and-arm beat while a second coroutine rocks the
 * notes. InitSprite must run first, because it sets useDefaultAni and resets every flip. In
 * default mode the extra parts are hidden and the update waits forever in the base loop. Every
 * second beat cycle mirrors the body, arm, drum and stick together.
 */
using UnityEngine;
using System.Collections;

public class DancerAnimation : BossIdleAnimation
{
    /// <summary>
    /// Length of one beat frame: 0.1 s of animation time.
    /// </summary>
    private const float FRAME = 1f / 10f;

    [SerializeField] private SpriteChanger stick = null;
    [SerializeField] private SpriteChanger arm = null;
    [SerializeField] private SpriteChanger janggu = null;
    [SerializeField] private SpriteChanger note1 = null;
    [SerializeField] private SpriteChanger note2 = null;
    [SerializeField] private SpriteChanger note3 = null;

    protected override bool defaultAniValue { get { return false; } }
    public override bool useCustomAnimationInfo { get { return true; } }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        // The base call settles useDefaultAni from defaultAniValue and any matching custom entry,
        // so the branch below must come after it.
        base.InitSprite(group, interior);

        if (!useDefaultAni)
        {
            body.sprites = group.Find("Dancer_body").sprites;
            body.Change(0);
            stick.sprites = group.Find("Dancer_stick").sprites;
            stick.Change(0);
            arm.sprites = group.Find("Dancer_arm").sprites;
            arm.Change(0);
            janggu.sprites = group.Find("Dancer_janggu").sprites;
            janggu.Change(0);
        }

        stick.gameObject.SetActive(!useDefaultAni);
        arm.gameObject.SetActive(!useDefaultAni);
        janggu.gameObject.SetActive(!useDefaultAni);
        note1.gameObject.SetActive(!useDefaultAni);
        note2.gameObject.SetActive(!useDefaultAni);
        note3.gameObject.SetActive(!useDefaultAni);

        // Clears flipping so each init starts facing the same way, wherever the last run stopped.
        body.spriteRenderer.flipX = false;
        arm.spriteRenderer.flipX = false;
        janggu.spriteRenderer.flipX = false;
        stick.spriteRenderer.flipX = false;
    }

    protected override IEnumerator AnimationUpdate()
    {
        for (;;)
        {
            if (useDefaultAni)
            {
                yield return base.AnimationUpdate();
            }
            else
            {
                int note = 0;
                // Started once per run of this coroutine, since the inner loop below never exits.
                StartCoroutine(NoteUpdate());

                stick.Change(0);
                arm.Change(0);
                yield return new WaitForAnimationTime(this, FRAME);
                // One cycle shows frames 1, 2, 3, 2, 0, 2, 3, 2, 0, 2, 1, 0 with a FRAME wait
                // after each: twelve waits, or 1.2 s of animation time.
                while (true)
                {
                    stick.Change(1);
                    arm.Change(1);
                    yield return new WaitForAnimationTime(this, FRAME);
                    stick.Change(2);
                    arm.Change(2);
                    yield return new WaitForAnimationTime(this, FRAME);
                    stick.Change(3);
                    arm.Change(3);
                    yield return new WaitForAnimationTime(this, FRAME);
                    stick.Change(2);
                    arm.Change(2);
                    yield return new WaitForAnimationTime(this, FRAME);
                    stick.Change(0);
                    arm.Change(0);
                    yield return new WaitForAnimationTime(this, FRAME);
                    stick.Change(2);
                    arm.Change(2);
                    yield return new WaitForAnimationTime(this, FRAME);
                    stick.Change(3);
                    arm.Change(3);
                    yield return new WaitForAnimationTime(this, FRAME);
                    stick.Change(2);
                    arm.Change(2);
                    yield return new WaitForAnimationTime(this, FRAME);
                    stick.Change(0);
                    arm.Change(0);
                    yield return new WaitForAnimationTime(this, FRAME);
                    stick.Change(2);
                    arm.Change(2);
                    yield return new WaitForAnimationTime(this, FRAME);
                    stick.Change(1);
                    arm.Change(1);
                    yield return new WaitForAnimationTime(this, FRAME);
                    stick.Change(0);
                    arm.Change(0);

                    yield return new WaitForAnimationTime(this, FRAME);
                    // note counts finished cycles. Flipping on even counts (2, 4, 6...) mirrors
                    // the dancer every 2.4 s of animation time.
                    if (++note % 2 == 0)
                    {
                        // The new side is taken from the body, and the other three parts copy it
                        // so all four stay in step.
                        var flip = !body.spriteRenderer.flipX;

                        body.spriteRenderer.flipX = flip;
                        arm.spriteRenderer.flipX = flip;
                        janggu.spriteRenderer.flipX = flip;
                        stick.spriteRenderer.flipX = flip;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Swings the notes every 0.4 s between upright and tilted, with note1 leaning -15 degrees
    /// against the +15 degrees of the other two.
    /// </summary>
    private IEnumerator NoteUpdate()
    {
        for (;;)
        {
            note1.transform.localRotation = Quaternion.identity;
            note2.transform.localRotation = Quaternion.identity;
            note3.transform.localRotation = Quaternion.identity;

            yield return new WaitForAnimationTime(this, 0.4f);

            note1.transform.localRotation = Quaternion.Euler(0f, 0f, -15f);
            note2.transform.localRotation = Quaternion.Euler(0f, 0f, 15f);
            note3.transform.localRotation = Quaternion.Euler(0f, 0f, 15f);

            yield return new WaitForAnimationTime(this, 0.4f);
        }
    }
}
