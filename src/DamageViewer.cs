/*
 * Shows floating damage numbers and hearts that fly to a target point. Start pools the text and
 * heart children. Init stores the starting HP, and on a hard reset it also sets the text spawn
 * point. Each ViewDamage reuses a hidden label and heart, and Update moves, fades and hides them.
 * The number shown is the drop between the previous and current HP, both rounded up by Celling.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DamageViewer : MonoBehaviour {
    public static DamageViewer inst { get; private set; }

    [SerializeField]
    private Transform textRoot;
    [SerializeField]
    private Transform heartRoot;
    [SerializeField]
    private Transform heartTarget;
    [SerializeField]
    private Color[] heartColors;
    [SerializeField]
    private Sprite[] heartSprite;

    private MeowText[] damageLabels;
    private SpriteRenderer[] heartLabels;
    private DamageViewerInfo[] heartInfo;
    /// <summary>
    /// Each heart's progress along its curve, from 0 to 1, indexed like heartLabels.
    /// </summary>
    private float[] time;

    private readonly Vector3 defualtHeartScale = new Vector3(2f, 2f, 2f);
    private readonly Vector3 criticalHeartScale = new Vector3(1.5f, 1.5f, 1.5f);

    private Vector2 ctrl2;
    private Vector3 textStartPos;
    private double lastHP;

    private void Awake() {
        inst = this;
    }

    private void Start() {
        damageLabels = textRoot.GetComponentsInChildren<MeowText>(true);
        heartLabels = heartRoot.GetComponentsInChildren<SpriteRenderer>(true);
        heartInfo = new DamageViewerInfo[heartLabels.Length];
        time = new float[heartLabels.Length];
        for (int i = 0; i < damageLabels.Length; i++) {
            damageLabels[i].sortingLayer = "Overlay";
        }
    }

    public void Init(double hp, bool hardReset = false) {
        lastHP = hp;
        if (hardReset) {
            // The text spawns horizontally centered and 28% of the way up the viewport, with z set
            // to 10.
            textStartPos = MeowCamera.cam.ViewportToWorldPoint(new Vector3(0.5f, 0.28f, 0f));
            textStartPos.z = 10f;
        }
    }

    public void Stop() {
        for (int i = 0; i < heartLabels.Length; i++) {
            if (heartLabels[i].gameObject.activeInHierarchy) {
                heartLabels[i].gameObject.SetActive(false);
            }
        }
    }
    //올림 숫자 계산
    public double Celling(double playerDamage, double value) {
        // The loop leaves k as the largest power of 1000 not above the damage. At 1000 damage or
        // more, k is divided by 100, and value is then rounded up to a multiple of k. For example,
        // damage 25,000 gives k = 1000, then 10, so 12,345 becomes 12,350. Damage below 1000 keeps
        // k = 1, which rounds to whole numbers.
        double k = 1;

        while (k * 1000 <= playerDamage) {
            k *= 1000;
        }

        if (playerDamage >= 1000) {
            k /= 100;
        }

        return System.Math.Ceiling(value / k) * k;
    }

    public void ViewDamage(double playerDamage, double currentHP, bool animated, bool critical) {
        StartCoroutine(ViewDamageCoroutine(playerDamage, currentHP, animated, critical));
    }

    private IEnumerator ViewDamageCoroutine(double playerDamage, double currentHP, bool animated, bool critical) {
        // Both HPs are rounded to the same step, so their difference is a multiple of it: 12,350 -
        // 12,000 shows 350.
        double last = Celling(playerDamage, lastHP);
        double curr = Celling(playerDamage, currentHP);
        lastHP = currentHP;

        for (int i = 0  ; i < damageLabels.Length; i++) {
            // Each check waits one frame, and the first hidden label is used. If every label is
            // visible, no number appears.
            yield return null;
            if (!damageLabels[i].gameObject.activeInHierarchy) {
                damageLabels[i].SetNumber(GameUtils.NumberToUnitString(last - curr));
                damageLabels[i].transform.position = textStartPos;
                damageLabels[i].alpha = 1f;
                damageLabels[i].gameObject.SetActive(true);
                damageLabels[i].transform.localScale = (critical) ? new Vector3(1f, 1f, 1f) : new Vector3(0.7f, 0.7f, 0.7f);
                break;
            }
        }

        ctrl2 = heartTarget.position + new Vector3(0f, 4f);
        // This loop runs once, so each call launches at most one heart.
        for (int j = 0; j < 1; j++) {
            yield return null;
            for (int i = 0; i < heartLabels.Length; i++) {
                Vector3 touchPoint = MeowCamera.cam.ScreenToWorldPoint(Input.mousePosition);
                touchPoint.z = 0f;
                if (!animated) {
                    if (j == 0) {
                        TouchEffect(touchPoint);
                    }
                    break;
                }
                // The first hidden heart is reused; if all hearts are in flight, this hit gets
                // none.
                if (!heartLabels[i].gameObject.activeInHierarchy) {
                    heartLabels[i].transform.position = touchPoint;
                    heartLabels[i].transform.localScale = (critical) ? criticalHeartScale : defualtHeartScale;
                    if (j == 0) {
                        TouchEffect(touchPoint);
                    }
                    heartInfo[i].startPos = heartLabels[i].transform.position;
                    heartInfo[i].endPos = heartTarget.position;
                    // The heart's own control point is picked from four patterns: 4 above the
                    // start; x in 0..10 and up to 4 higher; x in -14..0 and up to 10 higher; or x
                    // in -14..-4 at the start's height.
                    int ctrlType = Random.Range(0, 4);
                    if (ctrlType == 0) {
                        heartInfo[i].ctrlPos = new Vector2(heartInfo[i].startPos.x, heartInfo[i].startPos.y + 4f);
                    } else if (ctrlType == 1) {
                        heartInfo[i].ctrlPos = new Vector2(Random.Range(0f, 10f), heartInfo[i].startPos.y + Random.Range(0f, 4f));
                    } else if (ctrlType == 2) {
                        heartInfo[i].ctrlPos = new Vector2(-Random.Range(0f, 14f), heartInfo[i].startPos.y + Random.Range(0f, 10f));
                    } else {
                        heartInfo[i].ctrlPos = new Vector2(-Random.Range(4f, 14f), heartInfo[i].startPos.y);
                    }
                    heartLabels[i].gameObject.SetActive(true);
                    heartLabels[i].sprite = (critical) ? heartSprite[1] : heartSprite[0];
                    heartLabels[i].color = (critical) ? heartColors[1] : heartColors[0];
                    heartLabels[i].color = AlphaLerp(heartLabels[i].color, 1f, 1f);
                    time[i] = 0f;
                    break;
                }
            }
            yield return new WaitForSeconds(Random.Range(0f, 0.05f));
        }
    }

    private void Update() {
        for (int i = 0; i < damageLabels.Length; i++) {
            if (damageLabels[i].gameObject.activeInHierarchy) {
                damageLabels[i].transform.position += Vector3.up * TimeManager.inst.deltaTime;
                // A label rises one unit per second while its alpha eases toward 0 by deltaTime×4
                // of the remaining gap. It is hidden once alpha drops below 0.06.
                damageLabels[i].alpha = Mathf.Lerp(damageLabels[i].alpha, 0f, TimeManager.inst.deltaTime * 4f);
                if (damageLabels[i].alpha < 0.06f) {
                    damageLabels[i].gameObject.SetActive(false);
                }
            }
        }

        for (int i = 0; i < heartLabels.Length; i++) {
            if (heartLabels[i].gameObject.activeInHierarchy) {
                // At 2/3 per second a heart finishes its curve in 1.5 seconds, shrinking by 1/3
                // per second, so the default scale goes from 2 to 1.5. It hides at t = 1, or when
                // its squared distance to the end point is under 0.05, about 0.22 units.
                time[i] = Mathf.Min(time[i] + TimeManager.inst.deltaTime * 2f / 3f, 1f);
                heartLabels[i].transform.position = GameUtils.CubicBezierPoint(heartInfo[i].startPos, heartInfo[i].endPos, heartInfo[i].ctrlPos, ctrl2, time[i]);
                heartLabels[i].transform.localScale -= new Vector3(TimeManager.inst.deltaTime, TimeManager.inst.deltaTime, TimeManager.inst.deltaTime) / 3f;
                if (time[i] >= 1f || ((Vector2)heartLabels[i].transform.position - heartInfo[i].endPos).sqrMagnitude < 0.05f) {
                    heartLabels[i].gameObject.SetActive(false);
                }
            }
        }
    }

    private void TouchEffect(Vector3 pos) {
    }

    private Color AlphaLerp(Color color, float alpha, float t) {
        return Color.Lerp(color, new Color(color.r, color.g, color.b, alpha), t);
    }

    private struct DamageViewerInfo {
        public Vector2 startPos;
        public Vector2 ctrlPos;
        public Vector2 endPos;
        public DamageViewerInfo(Vector2 _startPos, Vector2 _ctrlPos, Vector2 _endPos) {
            this.startPos = _startPos;
            this.ctrlPos = _ctrlPos;
            this.endPos = _endPos;
        }
    }
}
