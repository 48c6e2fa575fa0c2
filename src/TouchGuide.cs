/*
 * Drives a tutorial finger hint on a UI rect: a tapping loop, a repeated drag from a start to a
 * target, or a back-and-forth rotation either at a fixed point or following a transform. Each Init
 * method sets the pivot and starts an endless coroutine. Stop halts every coroutine and returns
 * the finger to frame 0, so it must be called before switching modes, or two loops run at once.
 * The visible property reads and writes the finger sprite's visibility directly.
 */
using System.Collections;
using UnityEngine;

public class TouchGuide : MonoBehaviour
{
    // 터치포인트 피벗위치
    private static readonly Vector2
        fingerPivot = new Vector2(0.2949256f, 0.7272777f);

    // 센터포인트 피벗위치
    private static readonly Vector2
        centerPivot = new Vector2(0.6512868f, 0.4678251f);

    [SerializeField]
    private RectTransform rectTransform;

    [SerializeField]
    private SpriteChanger finger;

    public RectTransform rectTrans
    {
        get { return rectTransform; }
    }

    public bool visible
    {
        get { return finger.visible; }
        set { finger.visible = value; }
    }

    /// <summary>
    /// Unity calls Reset in the editor when the component is added or reset, filling both
    /// references from this object and its children.
    /// </summary>
    private void Reset()
    {
        rectTransform = GetComponent<RectTransform>();
        finger = GetComponentInChildren<SpriteChanger>();
    }

    private void OnDisable()
    {
        // against stop
        finger.visible = true;
    }

    public void Stop()
    {
        StopAllCoroutines();
        finger.Change(0);
    }

    /// <summary>
    /// 손가락 클릭 모양으로 modal 표시
    /// </summary>
    public void PlaySpriteInit(Vector3 worldStartPos)
    {
        // Uses the touch-point pivot, so worldStartPos marks where the finger touches.
        rectTrans.pivot = fingerPivot;
        rectTransform.position = worldStartPos;

        StartCoroutine(UpdatePlaySprite());
    }

    private IEnumerator UpdatePlaySprite()
    {
        while (true)
        {
            // Alternates frames 0 and 1 every 0.3 seconds until Stop or disabling ends the
            // coroutine.
            finger.Change(0);
            yield return new WaitForSeconds(0.3f);
            
            finger.Change(1);
            yield return new WaitForSeconds(0.3f);
        }
    }

    public void DragInit(Vector3 worldStartPos, Vector3 worldTargetPos, float time)
    {
        rectTrans.pivot = fingerPivot;
        StartCoroutine(UpdateDrag(worldStartPos, worldTargetPos, time));
    }

    private IEnumerator UpdateDrag(Vector3 start, Vector3 target, float time)
    {
        while (true)
        {
            rectTransform.position = start;
            finger.Change(0);

            // Together these two waits hold the finger at the start for 0.6 seconds before it
            // moves.
            yield return new WaitForSeconds(0.3f);
            yield return new WaitForSeconds(0.3f);

            float deltaTime = 0;

            while (deltaTime < time)
            {
                yield return null;

                deltaTime += TimeManager.inst.deltaTime;

                // Lerp clamps once deltaTime passes time, so the finger stops at target and rests
                // 0.5 seconds before jumping back to start.
                rectTransform.position = Vector3.Lerp(start, target, deltaTime / time);
            }

            yield return new WaitForSeconds(0.5f);
        }
    }

    public void RotateInit(Vector3 worldStartPos, float originAngle, float targetAngle, float frameTime)
    {
        // Uses the center pivot, so the hand turns around its middle.
        rectTrans.pivot = centerPivot;
        rectTrans.position = worldStartPos;
        StartCoroutine(UpdateRotate(originAngle, targetAngle, frameTime));
    }

    private IEnumerator UpdateRotate(float originAngle, float targetAngle, float time)
    {
        while (true)
        {
            rectTrans.rotation = Quaternion.Euler(0, 0, originAngle);

            // Holds each angle for time seconds; WaitForSeconds counts Unity's scaled time, not
            // TimeManager's clock.
            yield return new WaitForSeconds(time);

            rectTrans.rotation = Quaternion.Euler(0, 0, targetAngle);

            yield return new WaitForSeconds(time);
        }
    }

    public void RotateInit(Transform target, Vector3 offset, float originAngle, float targetAngle, float frameTime)
    {
        rectTrans.pivot = centerPivot;
        StartCoroutine(UpdateRotate(target, offset, originAngle, targetAngle, frameTime));
    }

    /// <summary>
    /// Keeps the hint at target.position + offset every frame, with its z reset through GameUtils,
    /// and switches angle each time more than time seconds have built up.
    /// </summary>
    private IEnumerator UpdateRotate(Transform target, Vector3 offset, float originAngle, float targetAngle, float time) {
        float deltaTime = 0;
        bool toggle = false;

        while (true) {
            // toggle starts false, so the first switch sets originAngle, and the earlier rotation
            // stays until then.
            if (deltaTime > time) {
                rectTrans.rotation = Quaternion.Euler(0, 0, toggle ? targetAngle : originAngle);
                deltaTime = 0;
                toggle = !toggle;
            }

            rectTrans.position = target.position + offset;
            GameUtils.ResetZPos(rectTrans);

            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
        }
    }
}
