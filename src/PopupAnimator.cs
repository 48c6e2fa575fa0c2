/*
 * Grows a popup from a tenth of its size to full size over ANIMATION_TIME each time it is enabled,
 * or snaps it straight to full size when animated is false.
 */
using System.Collections;
using UnityEngine;

public class PopupAnimator : MonoBehaviour
{
    public const float
        ANIMATION_TIME = 0.2f;

    public bool
        animated = true;

    private void OnEnable()
    {
        if (animated)
            Play();
        else
            transform.localScale = Vector3.one;
    }

    public void Play()
    {
        transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        StartCoroutine(UpdateAnimation());
    }

    private IEnumerator UpdateAnimation()
    {
        float deltaTime = 0;

        // Driven by TimeManager's delta time. After 0.1 seconds the scale is Lerp(0.1, 1, 0.5) =
        // 0.55.
        while (deltaTime < ANIMATION_TIME)
        {
            yield return null;

            deltaTime += TimeManager.inst.deltaTime;

            transform.localScale = Vector3.Lerp(
                new Vector3(0.1f, 0.1f, 0.1f),
                Vector3.one, deltaTime / ANIMATION_TIME);
        }

        transform.localScale = Vector3.one;
    }
}
