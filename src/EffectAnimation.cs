/*
 * Makes a boss model hop. Every 6 to 9 s of scaled time, or on Fever, the particle system plays.
 * While it plays, the model's first child rises at 5 units per second, and it falls back once the
 * particles stop, clamped between 0 and 1.5.
 */
using UnityEngine;
using System.Collections;

public class EffectAnimation : BossIdleAnimation
{
    [SerializeField] private ParticleSystem ps = null;

    private float SPEED = 5f;
    private float JUMP_HEIGHT = 1.5f;

    protected override IEnumerator AnimationUpdate()
    {
        var model = transform.GetChild(0);
        // The int overload of Random.Range excludes its maximum, so the countdown is 6, 7, 8 or 9.
        float weight = Random.Range(6, 10);

        for (;;)
        {
            yield return null;
            var dt = TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed;
            model.localPosition = new Vector3(0f, Mathf.Clamp(model.localPosition.y + (ps.isPlaying ? 1 : -1) * SPEED * dt, 0f, JUMP_HEIGHT), 0f);

            weight -= dt;
            if (weight <= 0f)
            {
                ps.Play();
                weight = Random.Range(6, 10);
            }
        }
    }

    public override void Fever()
    {
        base.Fever();

        ps.Play();
    }
}
