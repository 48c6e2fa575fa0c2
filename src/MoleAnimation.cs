/*
 * Raises a mole from a hole and lowers it again on a timed cycle. In custom mode a sprite mask is
 * shown instead of the plain body. AnimationUpdate resets the state, waits 2 s, then steps a
 * three-state machine each frame on scaled elapsed time.
 */
using UnityEngine;
using System.Collections;

public class MoleAnimation : BossIdleAnimation
{
    private const float MOVE_TIME = 1.6f;
    private const float ARM_CHANGE_TIME = 0.1f;

    [SerializeField] private SpriteChanger child = null;
    [SerializeField] private SpriteMask mask = null;

    /// <summary>
    /// POS_MIN has the higher y, so it is the raised position and POS_MAX is the hidden one.
    /// </summary>
    private readonly Vector3 POS_MIN = new Vector3(0f, -4.025f, 0f); 
    private readonly Vector3 POS_MAX = new Vector3(0f, -6.5f, 0f); 

    private BossMole.AnimationState animationState;
    private float animationElapsedTime;

    protected override bool defaultAniValue { get { return false; } }
    public override bool useCustomAnimationInfo { get { return true; } }

    protected override void InitSprite(SpriteAtlasGroup group, Interior interior)
    {
        base.InitSprite(group, interior);

        body.gameObject.SetActive(useDefaultAni);
        mask.gameObject.SetActive(!useDefaultAni);
    }

    protected override IEnumerator AnimationUpdate()
    {
        animationState = BossMole.AnimationState.Entry;
        child.transform.localPosition = POS_MAX;
        animationElapsedTime = 0f;

        if (useDefaultAni)
        {
            yield return base.AnimationUpdate();
        }
        else
        {
            yield return new WaitForAnimationTime(this, 2f);

            for (;;)
            {
                yield return null;
                animationElapsedTime += (TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * animationSpeed);
                // Entry only switches to MoveUp, and the time elapsed on that frame carries into
                // MoveUp.
                if (animationState == BossMole.AnimationState.Entry)
                {
                    animationState = BossMole.AnimationState.MoveUp;
                }
                else if (animationState == BossMole.AnimationState.MoveUp)
                {
                    // Lerping from the current position with fraction elapsed/1.6 eases the mole
                    // in and lands it exactly at POS_MIN once elapsed reaches 1.6 s. The mole then
                    // stays up until 5.6 s.
                    child.transform.localPosition = Vector3.Lerp(child.transform.localPosition, POS_MIN, animationElapsedTime / MOVE_TIME);
                    if (animationElapsedTime > 5.6f)
                    {
                        animationElapsedTime = 0f;
                        animationState = BossMole.AnimationState.End;
                    }
                }
                else if (animationState == BossMole.AnimationState.End)
                {
                    // Lowering reaches POS_MAX by 1.6 s and the mole stays hidden until 3.6 s. The
                    // whole cycle is about 9.2 s of animation time.
                    child.transform.localPosition = Vector3.Lerp(child.transform.localPosition, POS_MAX, animationElapsedTime / MOVE_TIME);
                    if (animationElapsedTime > 3.6f)
                    {
                        animationState = BossMole.AnimationState.Entry;
                        animationElapsedTime = 0f;
                    }
                }
            }
        }
    }
}
