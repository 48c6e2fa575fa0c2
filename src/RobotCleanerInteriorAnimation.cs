/*
 * Slides the cleaner body sideways along an animation curve while any cat uses it, and leaves it
 * where it stopped otherwise.
 */
using UnityEngine;

#pragma warning disable IDE1006

public class RobotCleanerInteriorAnimation : InteriorAnimation
{
    private const float ANIMATION_TIME = 1F;

    private Coroutine animationUpdate;
    private float deltaTime;

    [SerializeField]
    private Transform body;

    [SerializeField]
    private Transform pivot;

    [SerializeField]
    private AnimationCurve curve;

    private void Update()
    {
        if (activeID.Count> 0)
        {
            // Time advances at half rate and wraps at 2, so the curve is sampled over 0 to 2 and
            // one cycle lasts 4 seconds at time scale 1.
            deltaTime += (TimeManager.inst.deltaTime / 2F) * TimeManager.inst.animationTimeScale;

            body.localPosition = new Vector3(curve.Evaluate(deltaTime), 0F);

            if (deltaTime >= 2F)
                deltaTime -= 2F;
        }
    }

    public override Vector2 GetOffset(int id)
    {
        return pivot.position;
    }
}
