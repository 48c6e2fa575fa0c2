using System.Collections;
using UnityEngine;

/// <summary>
/// A boss idle animation that, in custom mode, makes several children drift sideways with a random
/// walk and bob up and down. The children are stacked 0.5 apart in height and flip to face their
/// direction of travel. Two side coroutines run alongside. SpriteUpdate toggles every child between
/// frames 0 and 1. RandomHide repeatedly fades one random child out, moves it to a new x and fades
/// it back in. In default mode only the first child is shown and the base loop runs.
/// </summary>
public class WhisperAnimation : BossIdleAnimation
{
    [SerializeField] SpriteChanger[] childs = null;

    protected override bool defaultAniValue => false;

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        if (!useDefaultAni)
        {
            // Every child shares the same sprite set.
            var sprites = group.Find("Whisper_body").sprites;
            for (int i = 0; i < childs.Length; i++)
            {
                childs[i].sprites = sprites;
                childs[i].Change(0);
            }
        }

        // The first child is shown in both modes; the others are shown only in custom mode, each
        // with full alpha.
        childs[0].gameObject.SetActive(true);
        childs[0].alpha = 1;
        for (int i = 1; i < childs.Length; i++)
        {
            if (useDefaultAni)
                childs[i].gameObject.SetActive(false);
            else
            {
                childs[i].gameObject.SetActive(true);
                childs[i].alpha = 1;
            }
        }
    }

    public const float X_RANGE = 3f;
    public const float Y_RANGE = 0.125f;
    /// <summary>
    /// Not the base class's speed: x scales how fast velocity wanders, y how fast the bobbing phase
    /// advances.
    /// </summary>
    public static readonly Vector2 speed = new Vector2(2.5f, 7);

    protected override IEnumerator AnimationUpdate()
    {
        if (useDefaultAni)
            yield return base.AnimationUpdate();
        else
        {
            float[] distance = new float[childs.Length];
            float[] vel = new float[childs.Length];
            for (int i = 0; i < childs.Length; i++)
            {
                // Random phase and velocity, so the children do not move in sync.
                distance[i] = Random.Range(0f, 10f);
                vel[i] = Random.Range(-2f, 2f);
                childs[i].spriteRenderer.flipX = vel[i] > 0f;
                var pos = childs[i].transform.localPosition;
                // Even children start on the left half and odd children on the right.
                pos.x = i % 2 == 0 ? Random.Range(-X_RANGE, 0) : Random.Range(0, X_RANGE);
                // Each child gets its own row i * 0.5 high, with a sine offset on top.
                pos.y = Mathf.Sin(distance[i]) * Y_RANGE + i * 0.5f;
                childs[i].transform.localPosition = pos;
            }

            // Both side coroutines are started on this component, so they stop with it when the
            // object is disabled.
            StartCoroutine(SpriteUpdate());
            StartCoroutine(RandomHide());

            while (true)
            {
                yield return null;
                for (int i = 0; i < childs.Length; i++)
                {
                    float deltaTime = TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                    distance[i] += deltaTime * speed.y;

                    var pos = childs[i].transform.localPosition;
                    // The velocity wanders by up to speed.x * dt per frame and is clamped to ±2.5.
                    vel[i] = Mathf.Clamp(vel[i] + Random.Range(-1f, 1f) * deltaTime * speed.x, -2.5f, 2.5f);
                    pos.x += vel[i] * deltaTime;
                    // The loop bobs at half the starting amplitude, ±0.0625 around each row.
                    pos.y = Mathf.Sin(distance[i]) * Y_RANGE * 0.5f + i * 0.5f;
                    childs[i].transform.localPosition = pos;

                    // The velocity is reversed only when the child is past the edge and still
                    // heading outward. This keeps it from flipping back and forth while it is
                    // still outside.
                    if (vel[i] > 0)
                    {
                        if (childs[i].transform.localPosition.x > X_RANGE)
                            vel[i] *= -1;
                    }
                    else
                    {
                        if (childs[i].transform.localPosition.x < -X_RANGE)
                            vel[i] *= -1;
                    }

                    // The 0.2 dead zone keeps the facing unchanged at small speeds; a velocity of
                    // 0.1 keeps the last direction.
                    if (vel[i] >= 0.2f && !childs[i].spriteRenderer.flipX)
                        childs[i].spriteRenderer.flipX = true;

                    if (vel[i] <= -0.2f && childs[i].spriteRenderer.flipX)
                        childs[i].spriteRenderer.flipX = false;
                }
            }
        }
    }

    /// <summary>
    /// Switches every child to frame 1, then back to frame 0, each after 0.2 of animation time.
    /// </summary>
    IEnumerator SpriteUpdate()
    {
        float time = 0.2f;
        while (true)
        {
            yield return new WaitForAnimationTime(this, time);

            for (int i = 0; i < childs.Length; i++)
            {
                childs[i].Change(1);
            }

            yield return new WaitForAnimationTime(this, time);

            for (int i = 0; i < childs.Length; i++)
            {
                childs[i].Change(0);
            }
        }
    }
    IEnumerator RandomHide()
    {
        float deltaTime;
        float baseTime = 1f;
        const float alphaTime = 0.6f;

        while (true)
        {
            // The int overload of Random.Range excludes its upper bound, so the wait is 1 or 2.
            yield return new WaitForAnimationTime(this, Random.Range(1, 3));
            int index = Random.Range(0, childs.Length);
            deltaTime = 0;
            while (deltaTime < alphaTime)
            {
                yield return null;
                deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                // Fades the chosen child from 1 to 0 over 0.6 of scaled time.
                childs[index].alpha = Mathf.Lerp(1, 0, deltaTime / alphaTime);
            }

            yield return new WaitForAnimationTime(this, baseTime);

            // Only x is moved, within ±X_RANGE; the child keeps its row height.
            childs[index].transform.localPosition = new Vector3(Random.Range(-X_RANGE, X_RANGE), childs[index].transform.localPosition.y, 0);

            deltaTime = 0f;
            while (deltaTime < alphaTime)
            {
                yield return null;
                deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                childs[index].alpha = Mathf.Lerp(0, 1, deltaTime / alphaTime);
            }
            // Pins the alpha at exactly 1 before the next child is picked.
            childs[index].alpha = 1;
        }
    }
}
