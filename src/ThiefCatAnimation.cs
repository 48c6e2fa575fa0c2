/*
 * Animates the thief cat boss's hand in custom mode. After a 3 second pause the hand slides up,
 * wiggles, and slides back down, and this repeats forever. InitSprite loads the Thief_body sprites
 * and shows the hand only in custom mode. AnimationUpdate reads the mode once, then either waits
 * on the base animation or runs the hand loop. Each timed step advances by the scaled animation
 * time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ThiefCatAnimation : BossIdleAnimation
{
    [SerializeField]
    private Transform hand;

    protected override bool defaultAniValue { get { return false; } }


    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        if (useDefaultAni == false)
        {
            body.sprites = group.Find("Thief_body").sprites;
            body.Change(0);
        }

        hand.gameObject.SetActive(useDefaultAni == false);
    }

    protected override IEnumerator AnimationUpdate()
    {
        if (useDefaultAni == true)
        {
            yield return base.AnimationUpdate();
        }
        else
        {
            hand.transform.localPosition = Vector3.zero;
            hand.transform.localRotation = Quaternion.identity;
            float deltaTime = 0f;
            // Wiggle amplitude in degrees, since Quaternion.Euler takes degrees.
            float angle = 1.5f;
            while (true)
            {
                yield return new WaitForAnimationTime(this, 3f);

                deltaTime = 0f;
                float aniTime = 3f;
                // Raises the hand from y 0 to 1.5 over 3 s; one full cycle lasts 3 + 3 + 0.6 + 1 =
                // 7.6 s.
                while (deltaTime < aniTime)
                {
                    yield return null;
                    deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                    hand.transform.localPosition = Vector3.Lerp(Vector3.zero, new Vector3(0f, 1.5f, 0f), deltaTime / aniTime);
                }

                deltaTime = 0f;
                aniTime = .2f;
                // Half steps last 0.1 s; dividing by aniTime and then by 0.5 maps 0 to 0.1 onto a
                // factor of 0 to 1.
                while (deltaTime < aniTime * .5f)
                {
                    yield return null;
                    deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                    hand.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(0f, -angle, deltaTime / aniTime / .5f));
                }
                // Sets the exact end angle that the next sweep starts from.
                hand.transform.localRotation = Quaternion.Euler(0f, 0f, -angle);

                deltaTime = 0f;
                // Full sweeps of 0.2 s each swing from -1.5 to +1.5 degrees and back.
                while (deltaTime < aniTime)
                {
                    yield return null;
                    deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                    hand.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(-angle, angle, deltaTime / aniTime));
                }
                hand.transform.localRotation = Quaternion.Euler(0f, 0f, angle);

                deltaTime = 0f;
                while (deltaTime < aniTime)
                {
                    yield return null;
                    deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                    hand.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(angle, -angle, deltaTime / aniTime));
                }
                hand.transform.localRotation = Quaternion.Euler(0f, 0f, -angle);

                deltaTime = 0f;
                while (deltaTime < aniTime * .5f)
                {
                    yield return null;
                    deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                    hand.transform.localRotation = Quaternion.Euler(0f, 0f, Mathf.Lerp(-angle, 0f, deltaTime / aniTime / .5f));
                }
                hand.transform.localRotation = Quaternion.identity;

                deltaTime = 0f;
                aniTime = 1f;
                // Lowers the hand to its start; the rotation has already returned to identity.
                while (deltaTime < aniTime)
                {
                    yield return null;
                    deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                    hand.transform.localPosition = Vector3.Lerp(new Vector3(0f, 1.5f, 0f), Vector3.zero, deltaTime / aniTime);
                }
            }
        }
    }
}
