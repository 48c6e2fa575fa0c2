/*
 * Pooled popup showing experience and money amounts at a world position. Init resets the timer and
 * makes it fully opaque. It stays opaque for one second and fades linearly over the next. After
 * two seconds it returns itself to the object pool.
 */
using UnityEngine;

public class ExpMoneyViewer : MonoBehaviour {
    [SerializeField]
    private SpriteRenderer expRenderer;
    [SerializeField]
    private SpriteRenderer moneyRenderer;
    [SerializeField]
    private MeowText expLabel;
    [SerializeField]
    private MeowText moneyLabel;

    private float deltaTime;

    public void Init(Vector2 pos, double exp, double money) {
        deltaTime = 0f;
        transform.position = pos;
        expLabel.sortingLayer = "Money";
        expLabel.SetNumber(GameUtils.NumberToUnitString(exp));
        moneyLabel.sortingLayer = "Money";
        moneyLabel.SetNumber(GameUtils.NumberToUnitString(money));
        SetAlpha(1f);
    }

    private void Update() {
        deltaTime += TimeManager.inst.deltaTime;
        if (deltaTime - 1f >= 0f) {
            // At 1.5 seconds the alpha is Lerp(1, 0, 0.5) = 0.5, and Lerp clamps its result at 0
            // past two seconds.
            SetAlpha(Mathf.Lerp(1f, 0f, deltaTime - 1f));
            if (deltaTime >= 2f) {
                ObjectPoolManager.inst.Return(this);
            }
        }
    }

    private void SetAlpha(float alpha) {
        expLabel.alpha = alpha;
        moneyLabel.alpha = alpha;
        Color color = expRenderer.color;
        color.a = alpha;
        expRenderer.color = color;
        color = moneyRenderer.color;
        color.a = alpha;
        moneyRenderer.color = color;
    }
}
