/*
 * Plays a short touch bounce on a target transform while the externally set animationTime stays
 * positive. Each run lasts 0.3 seconds and drives the target's position and scale from two curves.
 * A new run starts only after the previous one ends. Stopping or disabling cancels the run, and
 * disabling also restores the target.
 */
using UnityEngine;

public class ResearchTouchAnimation : MonoBehaviour
{
    public const float ANIMATION_TIME = 0.3f;

    [SerializeField]
    private AnimationCurve positionCurve;
    [SerializeField]
    private AnimationCurve scaleCurve;

    public Transform target;

    [HideInInspector]
    public float animationTime;

    private Coroutine animationUpdate;

    /// <summary>
    /// Called by the editor when the component is added or reset, so the target defaults to this
    /// object.
    /// </summary>
    private void Reset()
    {
        target = transform;
    }

    private void Update()
    {
        if (animationTime <= 0)
        {
            return;
        }

        animationTime -= TimeManager.inst.deltaTime;

        if (animationUpdate == null)
        {
            animationUpdate = StartCoroutine(AnimationUpdate());
        }
    }

    public void Stop()
    {
        StopAllCoroutines();
        animationUpdate = null;
        animationTime = -1;
    }

    private void OnDisable()
    {
        Stop();

        if (target != null)
        {
            target.localPosition = Vector3.zero;
            target.localScale = Vector3.one;
        }
    }

    private System.Collections.IEnumerator AnimationUpdate()
    {
        float deltaTime = 0;

        while (deltaTime < ANIMATION_TIME)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            float scale = scaleCurve.Evaluate(deltaTime / ANIMATION_TIME);
            // The position curve moves the target only along local x.
            target.localPosition = new Vector2(positionCurve.Evaluate(deltaTime / ANIMATION_TIME), 0);
            target.localScale = new Vector3(scale, scale, scale);
        }

        target.localPosition = Vector3.zero;
        target.localScale = Vector3.one;

        animationUpdate = null;
    }
}
