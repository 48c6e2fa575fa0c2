/*
 * A pooled pickup worth some amount of one money kind. Each of the three public Init overloads
 * sets how it moves: CampPoint scatters and falls inside a local rectangle, Boss sits still at a
 * world point, and RareCat flies a precomputed parabola from start to target. All three overloads
 * go through the private Init, which stores the data, scales the sprite by size tier and takes the
 * next value of a sorting counter that every bundle shares. Update advances the chosen motion
 * until it stops. OnGet, and quitting with autoGet set, both lead to GetReward, which credits the
 * money, logs it, can spawn a fly-to-UI effect, runs the callback and returns the bundle to the
 * pool.
 */
using UnityEngine;
using UnityEngine.Events;

#pragma warning disable 0618
using Firebase.Analytics;
#pragma warning restore 0618

public class MoneyBundle : MonoBehaviour
{
    [System.Serializable]
    public struct MoneyData
    {
        public MoneyKind kind;
        public int sizeInfoIndex;
        public double value;

        public MoneyData(MoneyKind kind, int sizeInfoIndex, double value)
        {
            this.kind = kind;
            this.sizeInfoIndex = sizeInfoIndex;
            this.value = value;
        }
    }

    public enum AnimationKind { CampPoint, Boss, RareCat }

    /// <summary>
    /// Sprite scale per sizeInfoIndex. CalcFurData gives 10-unit bundles index 0, 5-unit bundles
    /// index 1 and 1-unit bundles index 2, so larger values draw larger.
    /// </summary>
    public static readonly Vector3[] SIZE_DATA = new Vector3[] {
        new Vector3(1f, 1f, 1f),
        new Vector3(0.8f, 0.8f, 0.8f),
        new Vector3(0.6f, 0.6f, 0.6f)
    };

    /// <summary>
    /// Shared by every bundle. Each Init takes the current value and then increments it, so newer
    /// bundles draw over older ones. When the value passes the range maximum it restarts at 0.
    /// </summary>
    static int sortingOrder = 0;

    /// <summary>
    /// Makes sure only the first Awake of any bundle seeds sortingOrder with the range minimum.
    /// Later bundles keep counting from the shared value.
    /// </summary>
    static bool initiailze = false;

    [SerializeField] private SpriteRenderer spriteRenderer;
    [SerializeField] private AnimationCurve curve;

    private AnimationKind animationKind;

    private bool animated;

    private MoneyData data;

    /// <summary>
    /// Per-second velocity. For CampPoint, x is the horizontal drift and y is a magnitude that the
    /// curve rescales each frame. For RareCat, Calculate fills in the launch velocity.
    /// </summary>
    private Vector3 vel;

    /// <summary>
    /// For CampPoint this is a random vertical magnitude from 10 to 20. For RareCat it is fixed at
    /// 0.4, and Calculate uses it to derive gravity.
    /// </summary>
    private float speed;

    [System.NonSerialized]
    public bool autoGet;
    
    UnityAction<MoneyBundle> onComplete;

    /// <summary>
    /// A random landing height for CampPoint. Once 0.1 s have passed, sinking below it ends the
    /// motion.
    /// </summary>
    private float destPosY;

    private float elapsedTime;

    // 포물선 운동할때 걸리는 시간.
    private float moveTime;

    /// <summary>
    /// Lower-left corner of the local-space rectangle that CampPoint bundles are kept inside.
    /// </summary>
    private Vector2 minRange;

    private Vector2 maxRange;

    public double value
    {
        get { return data.value; }
    }

    const float MAX_HEIGHT = 2f;   // 포물선 운동의 최대 높이

    Vector3 startPos;
    Vector3 targetPos;
    /// <summary>
    /// Parabola state that Calculate sets: g is gravity, dat is the flight time in seconds, and dh
    /// is the target height minus the start height.
    /// </summary>
    float g;
    float dat;
    float dh;
    
    /// <summary>
    /// Greedy split into 10, 5 and 1 pieces. For example, 27 gives two 10s (7 left), then one 5 (2
    /// left), then two 1s, so five bundles. A value below 1 gives an empty list.
    /// </summary>
    public static System.Collections.Generic.List<MoneyData> CalcFurData(int value)
    {
        System.Collections.Generic.List<MoneyData> moneyDataList = new System.Collections.Generic.List<MoneyData>();

        if (value >= 10)
        {
            int bundleCnt = value / 10;
            for (int i = 0; i < bundleCnt; i++)
            {
                moneyDataList.Add(new MoneyData(MoneyKind.fur, 0, 10));
            }
            value -= (10 * bundleCnt);
        }
        if (value >= 5)
        {
            int bundleCnt = value / 5;
            for (int i = 0; i < bundleCnt; i++)
            {
                moneyDataList.Add(new MoneyData(MoneyKind.fur, 1, 5));
            }
            value -= (5 * bundleCnt);
        }
        for (int i = 0; i < value; i++)
        {
            moneyDataList.Add(new MoneyData(MoneyKind.fur, 2, 1));
        }

        return moneyDataList;
    }

    void Awake()
    {
        if (!initiailze)
        {
            initiailze = true;
            sortingOrder = GameProperty.FLOCCUS_SORTING_ORDER_RANGE.min;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (animated)
        {
            elapsedTime += TimeManager.inst.deltaTime;
            if(animationKind == AnimationKind.CampPoint)
            {
                // t is the fraction of moveTime that has passed. Subtracting 0.5 from the curve
                // value gives a signed vertical speed: the bundle rises where the curve is above
                // 0.5 and falls where it is below.
                float t = elapsedTime / moveTime;
                Vector3 nextPos = transform.localPosition + new Vector3(vel.x, (curve.Evaluate(t) - 0.5f) * vel.y, vel.z) * TimeManager.inst.deltaTime;

                // Leaving either side or dropping below the floor clamps the position back into
                // the rectangle and stops the motion on that same frame.
                if (nextPos.x < minRange.x || nextPos.x > maxRange.x || nextPos.y < minRange.y)
                {
                    nextPos.x = Mathf.Clamp(nextPos.x, minRange.x, maxRange.x);
                    nextPos.y = Mathf.Clamp(nextPos.y, minRange.y, maxRange.y);

                    animated = false;
                }

                transform.localPosition = nextPos;

                // This short grace period lets a bundle launched below destPosY rise first, before
                // the landing test can stop it at once.
                if (elapsedTime > 0.1f)
                {
                    if (destPosY > transform.localPosition.y)
                    {
                        // 목표 지점에 다다랐을 경우
                        animated = false;
                    }
                }
            }
            else if(animationKind == AnimationKind.RareCat)
            {
                // RareCat position comes from the closed-form path and not by stepping.
                // NextPosition also clears animated once the flight time has passed.
                transform.position = NextPosition();
            }
            else
            {
                // Boss bundles never reach this point, because their Init leaves animated false.
                Logger.LogError("알수 없는 Ani. " + animationKind);
            }
        }
    }

    /// <summary>
    /// When animated, the bundle launches from localPos with a random drift of -10 to 10, a speed
    /// of 10 to 20 and a moveTime of 0.3 to 0.8 s. When not animated, it is placed at a random
    /// point inside the rectangle and stays there.
    /// </summary>
    public void Init(MoneyData data, bool autoGet, Vector2 localPos, Vector2 minRange, Vector2 maxRange, bool animated, UnityAction<MoneyBundle> onComplete = null)
    {
        Init(data, autoGet, onComplete);

        animationKind = AnimationKind.CampPoint;

        this.minRange = minRange;

        this.maxRange = maxRange;

        this.animated = animated;

        if (this.animated)
        {
            destPosY = Random.Range(this.minRange.y, this.maxRange.y);
            moveTime = Random.Range(0.3f, 0.8f);
            speed = Random.Range(10.0f, 20.0f);
            vel = new Vector3(Random.Range(-10f, 10f), speed, 0f);

            transform.localPosition = localPos;
        }
        else
        {
            transform.localPosition = new Vector3(Random.Range(this.minRange.x, this.maxRange.x), Random.Range(this.minRange.y, this.maxRange.y));
        }
    }

    public void Init(MoneyData data, bool autoGet, Vector2 worldPos, UnityAction<MoneyBundle> onComplete = null)
    {
        Init(data, autoGet, onComplete);
        animationKind = AnimationKind.Boss;
        animated = false;
        // A Boss bundle stays at this world position until it is collected.
        transform.position = worldPos;
    }

    public void Init(MoneyData data, bool autoGet, Vector3 startPos, Vector3 targetPos, UnityAction<MoneyBundle> onComplete = null)
    {
        Init(data, autoGet, onComplete);
        animationKind = AnimationKind.RareCat;
        animated = true;
        this.startPos = startPos;
        this.targetPos = targetPos;
        transform.position = startPos;
        // speed must be set before Calculate runs, because Calculate derives g from it.
        speed = 0.4f;
        Calculate();
    }

    /// <summary>
    /// Resets the per-use state, since pooled bundles are reused. elapsedTime must start at zero
    /// for both CampPoint and RareCat timing.
    /// </summary>
    private void Init(MoneyData data, bool autoGet, UnityAction<MoneyBundle> onComplete)
    {
        this.data = data;
        this.autoGet = autoGet;
        elapsedTime = 0f;

        this.onComplete = onComplete;

        spriteRenderer.transform.localScale = SIZE_DATA[data.sizeInfoIndex];
        spriteRenderer.sortingOrder = sortingOrder++;
        spriteRenderer.sprite = AtlasManager.Get(ItemKind.Money).Find(this.data.kind.ToString());

        if (sortingOrder > GameProperty.FLOCCUS_SORTING_ORDER_RANGE.max)
            sortingOrder = 0;
    }

    public void OnGet()
    {
        GetReward(true);
    }

    /// <summary>
    /// An autoGet bundle still on the field when the app quits is credited without animation, so
    /// its money is not lost.
    /// </summary>
    private void OnApplicationQuit()
    {
        if (autoGet)
        {
            GetReward(false);
        }
    }

    /// <summary>
    /// Credits the money and logs it first, then plays the optional effect, then invokes the
    /// callback. The return to the pool comes last, so the callback still sees this bundle in its
    /// current state.
    /// </summary>
    public void GetReward(bool animated)
    {
        IDatabase<UserDatabase>.inst.AccumMoney(data.kind, value);

        FirebaseManager.LogEventGetObject(ItemKind.Money, data.kind.ToString(), value, ItemGetPath.itemDrop,
            new Parameter("drop_kind", animationKind.ToString()));

        if (animated)
        {
            Vector3 start = transform.position;
            Vector3 target = UI.inst.GetRewardTargetPosition(ItemKind.Money, data.kind.ToString());
            // A random middle point: x between -10 and 10, and y within 4 above or below the
            // start. It is passed to ItemMoveAnimation together with the start and the UI target.
            Vector3 halfPos = new Vector2(
                Random.Range(-10f, 10f),
                start.y + Random.Range(-4f, 4f));

            ObjectPoolManager.inst.GetObjectComponent<ItemMoveAnimation>("ItemMoveAnimation").Init(spriteRenderer.sprite, start, target, halfPos, false);

            SoundManager.inst.Play2DSE("Sound/Pickup&Clicks25 - Mono");
        }

        if (onComplete != null)
            onComplete(this);

        ObjectPoolManager.inst.Return(this);
    }

    /// <summary>
    /// With speed 0.4: g = 4 / 0.16 = 25 and vel.y = sqrt(2·25·2) = 10. The apex is then 100 / 50 =
    /// 2 = MAX_HEIGHT, reached at 0.4 s. dat solves g·t² − 2·vel.y·t + 2·dh = 0 and takes the
    /// later, descending root; for dh = 0 that is 40 / 50 = 0.8 s. vel.x then covers the horizontal
    /// gap in dat. The target must be no more than MAX_HEIGHT above the start, or the square root
    /// gets a negative argument.
    /// </summary>
    private void Calculate()
    {
        dh = targetPos.y - startPos.y;
        g = MAX_HEIGHT * 2 / (speed * speed);
        vel.y = Mathf.Sqrt(2 * g * MAX_HEIGHT);
        float a = g;
        float b = -2 * vel.y;
        float c = 2 * dh;
        dat = (-b + Mathf.Sqrt(b * b - 4 * a * c)) / (2 * a);
        vel.x = -(startPos.x - targetPos.x) / dat;
    }

    private Vector3 NextPosition()
    {
        // This holds t at no more than dat, so once the flight time has passed the last position
        // is exactly the target point.
        float t = Mathf.Clamp(elapsedTime, elapsedTime, dat);
        float newX = startPos.x + vel.x * t;
        float newY = startPos.y + vel.y * t - 0.5f * g * t * t;
        
        if (elapsedTime > dat)
        {
            animated = false;
        }
        return new Vector3(newX, newY, 0f);
    }
}
