/*
 * Animates the singer boss's custom idle as a fixed 24-step loop over separate body, arm, head,
 * mouth and guitar sprites. A second coroutine rocks three note objects at the same time.
 * InitSprite loads the part sprites and shows every part, notes included, only when useDefaultAni
 * is false. AnimationUpdate then either waits on the base animation or starts NoteUpdate once and
 * runs the step loop forever. Both loops wait with WaitForAnimationTime on this component, so they
 * advance on the same animation time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SingerAnimation : BossIdleAnimation
{
    /// <summary>
    /// Length of one step; 24 steps make a 4.8 second loop.
    /// </summary>
    private const float FRAME = .2f;

    [SerializeField]
    private SpriteChanger arm;

    [SerializeField]
    private SpriteChanger head;

    [SerializeField]
    private SpriteChanger mouth;

    [SerializeField]
    private SpriteChanger guitar;

    [SerializeField]
    private SpriteChanger note1;

    [SerializeField]
    private SpriteChanger note2;

    [SerializeField]
    private SpriteChanger note3;

    protected override bool defaultAniValue { get { return false; } }

    public override bool useCustomAnimationInfo { get { return true; } }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        // The notes get no atlas sprites here; they are only shown or hidden below.
        if (useDefaultAni == false)
        {
            body.sprites = group.Find("Singer_body").sprites;
            body.Change(0);

            arm.sprites = group.Find("Singer_arm").sprites;
            arm.Change(0);

            head.sprites = group.Find("Singer_head").sprites;
            head.Change(0);

            mouth.sprites = group.Find("Singer_mouth").sprites;
            mouth.Change(0);

            guitar.sprites = group.Find("Singer_guitar").sprites;
            guitar.Change(0);
        }

        // Outside the if, so all parts and notes are hidden in default mode.
        arm.gameObject.SetActive(useDefaultAni == false);
        head.gameObject.SetActive(useDefaultAni == false);
        mouth.gameObject.SetActive(useDefaultAni == false);
        guitar.gameObject.SetActive(useDefaultAni == false);

        note1.gameObject.SetActive(useDefaultAni == false);
        note2.gameObject.SetActive(useDefaultAni == false);
        note3.gameObject.SetActive(useDefaultAni == false);
    }

    protected override IEnumerator AnimationUpdate()
    {
        while (true)
        {
            if (useDefaultAni == true)
            {
                // Waits on the base animation, then the outer loop checks the flag again.
                yield return base.AnimationUpdate();
            }
            else
            {
                // Started once when the custom branch is entered. The inner loop below never
                // exits, so this coroutine does not check useDefaultAni again, and NoteUpdate
                // keeps running alongside it.
                StartCoroutine(NoteUpdate());
                while (true)
                {
                    // Across the loop the arm cycles 0, 1, 2, 1 every four steps (0.8 s). The head
                    // sweeps 5, 4, 3 and back twice, then drops through 2 and 1 to 0. The body
                    // toggles between frames 0 and 1 on some steps.
                    head.Change(5);
                    // Index -1 is passed here and again near the end of the loop, bracketing the
                    // mouth frames; its effect is decided by SpriteChanger.Change.
                    mouth.Change(-1);
                    arm.Change(0);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(4);
                    arm.Change(1);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(3);
                    arm.Change(2);
                    body.Change(0);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(4);
                    arm.Change(1);
                    body.Change(1);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(5);
                    arm.Change(0);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(5);
                    arm.Change(1);
                    body.Change(0);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(4);
                    arm.Change(2);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(3);
                    arm.Change(1);
                    body.Change(1);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(4);
                    arm.Change(0);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(5);
                    arm.Change(1);
                    body.Change(0);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(2);
                    arm.Change(2);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(1);
                    arm.Change(1);
                    yield return new WaitForAnimationTime(this, FRAME);

                    // The head holds frame 0 for the next nine steps while the mouth runs 2, 1, 0,
                    // 1, 2, 1, 0, 1, 2.
                    head.Change(0);
                    mouth.Change(2);
                    arm.Change(0);
                    yield return new WaitForAnimationTime(this, FRAME);

                    mouth.Change(1);
                    arm.Change(1);
                    yield return new WaitForAnimationTime(this, FRAME);

                    mouth.Change(0);
                    arm.Change(2);
                    yield return new WaitForAnimationTime(this, FRAME);

                    mouth.Change(1);
                    arm.Change(1);
                    yield return new WaitForAnimationTime(this, FRAME);

                    mouth.Change(2);
                    arm.Change(0);
                    yield return new WaitForAnimationTime(this, FRAME);

                    mouth.Change(1);
                    arm.Change(1);
                    yield return new WaitForAnimationTime(this, FRAME);

                    mouth.Change(0);
                    arm.Change(2);
                    yield return new WaitForAnimationTime(this, FRAME);

                    mouth.Change(1);
                    arm.Change(1);
                    yield return new WaitForAnimationTime(this, FRAME);

                    mouth.Change(2);
                    arm.Change(0);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(0);
                    arm.Change(1);
                    yield return new WaitForAnimationTime(this, FRAME);

                    // The last steps raise the head through 1 and 2, leading back into frame 5 at
                    // the top of the loop.
                    head.Change(1);
                    arm.Change(2);
                    mouth.Change(-1);
                    yield return new WaitForAnimationTime(this, FRAME);

                    head.Change(2);
                    arm.Change(1);
                    yield return new WaitForAnimationTime(this, FRAME);
                }
            }
        }
    }

    /// <summary>
    /// Toggles the notes between upright and a 15-degree tilt every 0.4 s, with note1 leaning the
    /// opposite way from the other two. Its 0.8 s period equals one arm cycle of the main loop,
    /// though the two coroutines share no state.
    /// </summary>
    private IEnumerator NoteUpdate()
    {
        while (true)
        {
            note1.transform.localRotation = Quaternion.identity;
            note2.transform.localRotation = Quaternion.identity;
            note3.transform.localRotation = Quaternion.identity;
            yield return new WaitForAnimationTime(this, .4f);

            note1.transform.localRotation = Quaternion.Euler(0f, 0f, -15f);
            note2.transform.localRotation = Quaternion.Euler(0f, 0f, 15f);
            note3.transform.localRotation = Quaternion.Euler(0f, 0f, 15f);
            yield return new WaitForAnimationTime(this, .4f);
        }
    }
}
