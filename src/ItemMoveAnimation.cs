/*
 * Flies an item sprite along a Bezier curve toward a target, with an optional pause near the start
 * and scaling along the way. When it arrives it spawns a pooled star effect, returns itself to the
 * object pool and plays a coin sound. Init sets the sprite and start position and starts the move.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// 정비 삼매경 아이템 UI 애니메이션
/// </summary>
public class ItemMoveAnimation : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer spriteRenderer;

    [SerializeField]
    private AnimationCurve timeCurve;
    [SerializeField]
    private AnimationCurve scaleCurve;

    [SerializeField]
    private float _time = 1.5f;
    [SerializeField]
    private float _waitStartTime = 0.2f;
    [SerializeField]
    private float _waitTime = 0.3f;

    public void Init(Sprite sprite, Vector3 startPos, Vector3 targetPos, Vector3 ctrlPos, bool isPauseAni = true)
    {
        spriteRenderer.sprite = sprite;
        this.transform.position = startPos;
        // The duration grows by 2.5% of _time per unit of distance; with _time 1.5 and a distance
        // of 20 it is 1.5 + 0.75 = 2.25 s, and with isPauseAni false both waits are 0.
        StartCoroutine(UpdateMove(startPos, targetPos, ctrlPos, _time + _time * Vector2.Distance(startPos, targetPos) * 0.025f, isPauseAni ? _waitStartTime : 0f, isPauseAni ? _waitTime : 0f));
    }

    IEnumerator UpdateMove(Vector3 startPos, Vector3 targetPos, Vector3 ctrlPos, float time, float waitStartTime, float waitTime, float timeRandomize = 0.5f)
    {
        // Shifts the duration by up to timeRandomize seconds either way, so items sent together
        // land at slightly different times.
        time += Random.Range(-timeRandomize, timeRandomize);
        float movingPassedTime = 0;
        float waitPassedTime = 0;
        bool onceWait = false;

        float scale = 1;
        // Caps the displayed height at 3 units; a sprite 6 units tall gets 0.5 times the scale
        // curve.
        if (spriteRenderer.sprite.bounds.size.y > 3)
        {
            scale = 3 / spriteRenderer.sprite.bounds.size.y;
        }

        while (movingPassedTime <= time)
        {
            yield return null;

            // Once progress reaches waitStartTime, the item holds its position for waitTime
            // seconds while its scale keeps following the curve.
            if (!onceWait && movingPassedTime >= waitStartTime)
            {
                onceWait = true;

                while (waitPassedTime <= waitTime)
                {
                    yield return null;

                    waitPassedTime += TimeManager.inst.deltaTime;

                    this.transform.localScale = Vector3.one * scaleCurve.Evaluate((movingPassedTime + waitPassedTime) / (time + waitStartTime)) * scale;
                }
            }

            // timeCurve, read at the current fraction of the path, scales how fast time passes, so
            // it shapes the speed along the path.
            movingPassedTime += TimeManager.inst.deltaTime * timeCurve.Evaluate(movingPassedTime / time);

            var t = movingPassedTime / time;
            // Passes start, target, ctrlPos and a point 4 units above the target to
            // GameUtils.CubicBezierPoint.
            this.transform.position = GameUtils.CubicBezierPoint(startPos, targetPos, ctrlPos, targetPos + new Vector3(0f, 4f), t);

            this.transform.localScale = Vector3.one * scaleCurve.Evaluate((movingPassedTime + waitPassedTime) / (time + waitStartTime)) * scale;
        }

        var effect = ObjectPoolManager.inst.GetObjectComponent<Transform>("StarEffect_Small");
        effect.transform.position = this.transform.position;

        ObjectPoolManager.inst.Return<ItemMoveAnimation>(this);

        SoundManager.inst.Play2DSE("Sound/Coin08");
    }
}
