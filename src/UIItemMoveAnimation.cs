/*
 * Flies a pooled item icon across a canvas along a cubic Bezier curve, spinning as it goes, with
 * an optional early pause and optional scaling along a curve. Init copies size, anchors and pivot
 * from the source rect, places the icon and starts UpdateMove with a duration that grows with
 * distance. At the end the coroutine places a pooled star effect, returns the icon to the pool,
 * plays a coin sound and then calls finishAction.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// 물고기 얻을 시, 날아갈 물고기 연출 스크립트
/// </summary>
public class UIItemMoveAnimation : MonoBehaviour
{
    [SerializeField]
    private Image
        image;

    [SerializeField] private AnimationCurve
        timeCurve;

    [SerializeField] private AnimationCurve
        scaleCurve;

    [SerializeField] private float
        _waitStartTime = 0.2f;

    [SerializeField] private float
         _waitTime = 0.3f;

    public RectTransform rtTr
    {
        get { return transform as RectTransform; }
    }

    public void Init(Sprite sprite, Canvas canvas, RectTransform orgTr, Vector3 startPos, Vector3 targetPos, Vector3 startCtrlPos, Vector3 targetCtrlPos, Vector3 startScale, bool isPauseAni, float rotSpeed, bool useScaleAni, float time = 1.5f, UnityEngine.Events.UnityAction finishAction = null)
    {
        transform.SetParent(canvas.transform, true);
        image.sprite = sprite;

        rtTr.sizeDelta = orgTr.sizeDelta;
        rtTr.anchorMin = orgTr.anchorMin;
        rtTr.anchorMax = orgTr.anchorMax;
        rtTr.pivot = orgTr.pivot;

        transform.position = startPos;
        transform.localScale = startScale;

        // Duration grows 2.5% per unit of distance: time 1.5 over 100 units gives 1.5 + 1.5 * 100
        // * 0.025 = 5.25 seconds. The pause values stay zero unless isPauseAni is set.
        StartCoroutine(UpdateMove(startPos, targetPos, startCtrlPos, targetCtrlPos, startScale, time + time * Vector2.Distance(startPos, targetPos) * 0.025f, isPauseAni ? _waitStartTime:0, isPauseAni? _waitTime:0, rotSpeed, useScaleAni, finishAction));
    }

    private IEnumerator UpdateMove(Vector3 startPos, Vector3 targetPos, Vector3 startCtrlPos, Vector3 targetCtrlPos, Vector3 startScale, float time, float waitStartTime, float waitTime, float rotSpeed, bool useScaleAni, UnityEngine.Events.UnityAction finishAction = null)
    {
        // Adds up to half a second either way, so items sent together land at different moments.
        time += Random.Range(-0.5f, 0.5f);
        float movingPassedTime = 0;
        float waitPassedTime = 0;
        bool onceWait = false;

        while (movingPassedTime <= time)
        {
            yield return null;

            // Pauses once, when progress first reaches waitStartTime; with both values zero the
            // pause still lasts one frame, because 0 <= 0 lets the inner loop run once.
            if (!onceWait && movingPassedTime >= waitStartTime)
            {
                onceWait = true;

                // Position stays put during the pause, while spin and scale keep going.
                while (waitPassedTime <= waitTime)
                {
                    yield return null;

                    waitPassedTime += TimeManager.inst.deltaTime;

                    if (useScaleAni)
                    {
                        transform.localScale = startScale * scaleCurve.Evaluate((movingPassedTime + waitPassedTime) / (time + waitStartTime));
                    }
                    transform.Rotate(0, 0, rotSpeed * TimeManager.inst.deltaTime);
                }
            }

            // timeCurve scales the speed by current progress, so its shape sets the easing along
            // the path.
            movingPassedTime += TimeManager.inst.deltaTime * timeCurve.Evaluate(movingPassedTime / time);
            float t = movingPassedTime/time;
            transform.position = GameUtils.CubicBezierPoint(startPos, targetPos, startCtrlPos, targetCtrlPos, t);

            transform.Rotate(0, 0, rotSpeed * TimeManager.inst.deltaTime);
            if(useScaleAni)
            {
                // scaleCurve is read at moving plus paused time, so the scale keeps moving through
                // the pause as well.
                transform.localScale = startScale * scaleCurve.Evaluate((movingPassedTime+waitPassedTime)/(time+waitStartTime));
            }
        }

        // The star effect appears at the icon's last position before the icon goes back to the
        // pool; finishAction runs last.
        ObjectPoolManager.inst.GetObjectComponent<Transform>("StarEffect_Small").position = transform.position;

        ObjectPoolManager.inst.Return(this);
        SoundManager.inst.Play2DSE("Sound/Coin08", string.Empty, null, false, false, 0.5f, 0f);

        if (finishAction != null)
        {
            finishAction();
        }
    }
}
