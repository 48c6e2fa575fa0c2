/*
 * Moves a detached head along a spline built in Awake from keyPointRoot's children. After a pause
 * the head travels with rising speed and slows near the end. It then jumps back to the start and
 * pauses again. The optional particle system plays only while the head travels.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MovingHeadAnimation : BossIdleAnimation
{
    private const float SPEED = 3.0f;

    [SerializeField] private SpriteChanger target = null;
    [SerializeField] private ParticleSystem targetParticle = null;
    [SerializeField] private Transform keyPointRoot = null;

    private float moveDelay;
    private float distance;
    private float vel;
    private Spline spline;
    private float endDistance;

    protected override bool defaultAniValue { get { return false; } }

    protected override void Awake()
    {
        base.Awake();

        List<Vector2> keyPoint = new List<Vector2>();
        for (int j = 0; j < keyPointRoot.childCount; j++)
        {
            keyPoint.Add(this.keyPointRoot.GetChild(j).transform.localPosition);
        }
        this.spline = new Spline();
        this.spline.GenerateCurve(keyPoint);
        // Deceleration begins at the spline value for phase count minus three: with six key
        // points, that is phase 3.
        endDistance = this.spline.CalcTimeForPhase(keyPoint.Count - 3);

        if (targetParticle != null)
        {
            targetParticle.Stop();
        }
    }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        // useDefaultAni is only set inside base.InitSprite, so this check reads the value left by
        // an earlier call (false at first).
        if (useDefaultAni)
        {
            base.InitSprite(group, interior);
        }
        else
        {
            body.sprites = group.Find("MovingHead_body").sprites;
            body.Change(0);

            target.sprites = group.Find("MovingHead_head").sprites;
            target.Change(0);
        }

        target.gameObject.SetActive(!useDefaultAni);
    }

    protected override IEnumerator AnimationUpdate()
    {
        // Each run restarts at the spline start with a 2 s pause and zero speed.
        moveDelay = 2.0f;
        distance = 0;
        vel = 0f;
        target.transform.localPosition = GameUtils.CalcLocalPosition(spline, distance);
        target.transform.localRotation = Quaternion.identity;

        for (;;)
        {
            if (useDefaultAni)
            {
                yield return base.AnimationUpdate();
            }
            else
            {
                yield return null;

                if (moveDelay > 0f)
                {
                    moveDelay -= TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
                }
                else
                {
                    if (targetParticle != null)
                    {
                        if (!this.targetParticle.isPlaying)
                        {
                            targetParticle.Play();
                        }
                    }

                    // Travel uses deltaTime times animationSpeed without animationTimeScale,
                    // unlike the pause countdown above.
                    distance += SPEED * vel * TimeManager.inst.deltaTime * animationSpeed;
                    // Past the end of the spline, the head restarts at distance 0 with vel 0.1 and
                    // waits 1.5 s with its particles stopped.
                    if (distance > spline.TotalLength)
                    {
                        vel = 0.1f;
                        distance = 0f;
                        moveDelay = 1.5f;
                        if (targetParticle != null)
                        {
                            targetParticle.Stop();
                        }
                    }
                    Vector2 t = GameUtils.CalcTangent(spline, distance);

                    target.transform.localPosition = GameUtils.CalcLocalPosition(spline, distance);

                    // After endDistance, vel falls 0.7 per second to a floor of 0.2 and the head
                    // stays upright. Before it, vel rises 0.5 per second up to 1 and the head
                    // turns with the tangent; for example, from 0.1 at dt 0.02 vel becomes 0.11.
                    if (distance >= endDistance)
                    {
                        vel = Mathf.Clamp(vel -= TimeManager.inst.deltaTime * 0.7f, 0.2f, 1f);
                        target.transform.localRotation = Quaternion.identity;
                    }
                    else
                    {
                        vel = Mathf.Clamp(vel += TimeManager.inst.deltaTime * 0.5f, 0f, 1f);
                        target.transform.localRotation = Quaternion.Euler(0f, 0f, 57.29578f * Mathf.Atan2(t.y, t.x) - 90f);
                    }
                }
            }
        }
    }
}
