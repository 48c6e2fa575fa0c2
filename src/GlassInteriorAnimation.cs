/*
 * Plays a wine glass swipe. Swipe restarts a coroutine that steps the glass one frame every 0.11
 * scaled seconds and switches the shadow to its second frame once the last glass frame is reached.
 * IsAnimate reports whether that coroutine is still running. ResetAnimation, also called on
 * Inactive, returns both sprites to frame 0 and stops it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 와인잔 인테리어씬 애니메이션
/// </summary>
public class GlassInteriorAnimation : InteriorAnimation, SwipeAnimation.ISwipeInterior
{
    [SerializeField]
    private SpriteChanger glass;

    [SerializeField]
    private SpriteChanger shadow;

    private Coroutine aniUpdate;

    public override Vector2 GetOffset(int id)
    {
        // 고양이 애니메이션 위치 보정
        return transform.position;
    }

    public override void Inactive(int id, CatAnimation ani)
    {
        base.Inactive(id, ani);
        ResetAnimation();
    }

    public bool IsAnimate()
    {
        return aniUpdate != null;
    }


    /// <summary>
    /// Calling Swipe mid-animation stops the running coroutine and continues from the current frame
    /// rather than from 0.
    /// </summary>
    public void Swipe()
    {
        if(aniUpdate != null)
        {
            StopCoroutine(aniUpdate);
        }

        aniUpdate = StartCoroutine(SwipeUpdate());
    }

    public void ResetAnimation()
    {
        glass.Change(0);
        shadow.Change(0);

        if(aniUpdate != null)
        {
            StopCoroutine(aniUpdate);
            aniUpdate = null;
        }
    }

    private IEnumerator SwipeUpdate()
    {
        // Runs length minus 1 steps from the current frame; for example, four frames starting at 0
        // reach 3 after three steps.
        for(int i = 0; i < glass.length - 1; ++i)
        {
            glass.Change(glass.index + 1);

            if(glass.index >= glass.length - 1)
            {
                shadow.Change(1);
            }

            yield return new WaitForSeconds(0.11f / TimeManager.inst.animationTimeScale);
        }

        // Clearing the handle makes IsAnimate report false after the last frame.
        aniUpdate = null;
    }
}
