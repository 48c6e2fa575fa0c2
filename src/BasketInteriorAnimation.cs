/*
 * Plays a short swipe effect on a basket: a particle burst, a brief tilt and a fade-out of the fur
 * sprite, timed by the animation time scale. Swipe restarts the coroutine, IsAnimate reports
 * whether particles are still playing, and ResetAnimation and Inactive restore the fur's alpha.
 */
using System.Collections;
using UnityEngine;

public class BasketInteriorAnimation :
    InteriorAnimation,
    SwipeAnimation.ISwipeInterior
{
    [SerializeField]
    private SpriteChanger fur;

    [SerializeField]
    private ParticleSystem ps;

    /// <summary>
    /// Handle of the running swipe coroutine, or null when none runs, so Swipe can stop an earlier
    /// one first.
    /// </summary>
    Coroutine animationCoroutine;

    public override Vector2 GetOffset(int id)
    {
        return transform.position;
    }

    public override void Inactive(int id, CatAnimation ani)
    {
        base.Inactive(id, ani);

        // Stops any running fade first so it cannot overwrite the alpha restored below.
        fur.StopFadeAlpha();
        fur.alpha = 1f;
        transform.localRotation = Quaternion.identity;
    }

    public bool IsAnimate()
    {
        return ps.isPlaying;
    }

    public void ResetAnimation()
    {
        ps.Stop();
        fur.alpha = 1f;
    }

    public void Swipe()
    {
        if (animationCoroutine != null)
        {
            StopCoroutine(animationCoroutine);
        }

        animationCoroutine = StartCoroutine(SwipeAnimation());
    }

    IEnumerator SwipeAnimation()
    {
        ps.Play();

        // The tilt and fade shorten as the time scale grows; a scale of 2 gives 0.1 / 2 = 0.05
        // seconds.
        var time = 0.1f / TimeManager.inst.animationTimeScale;
        transform.localRotation = Quaternion.Euler(0f, 0f, 8f);
        fur.CrossFadeAlpha(0f, time);

        yield return new WaitForSeconds(time);
        transform.localRotation = Quaternion.identity;
        // Keeps the coroutine alive until the particles finish, plus one frame, before clearing
        // the handle.
        yield return new WaitWhile(() => ps.isPlaying);
        yield return null;

        animationCoroutine = null;
    }
}
