/*
 * Drives a rare visiting cat through four stages: appearing, disappearing, buffing and ending.
 * Update sends each frame to the handler for the current State. SetState switches the stage,
 * raises the entry flag and zeroes aniElapsedTime, so each handler runs its one-time setup on its
 * first frame and times itself from that moment. A click during Appear records research progress
 * and moves to Buff, where the cat follows a spline built from its regen point until the stored
 * expiration ticks pass. FromRareCatData restores a saved cat straight into Buff, and End hands
 * removal to CatScheduleManager.
 */
using UnityEngine;

/// <summary>
/// 별이 고양이 처럼 포효하지 않는 애들임
/// </summary>
public abstract class RareCat : VisitCat
{
    public enum State
    {
        Appear = 0,             // 등장
        Disappear = 1,          // 사라짐
        Buff = 2,               // 버프
        End = 3,                // 종료
    }

    private const float SPEED = 3f;             // 고양잇과 동일한 이동속도
    private const float Y_RANGE = 2f;           // 위로 올라가며 사라지는 연출용 범위
    private const float END_TIME = 3f;          // 종료 애니메이션 시간

    [SerializeField]
    private SpriteRenderer spriteRenderer;

    [Header("파티클이 Null이 아니면 자동으로 재생해 줌")]
    [SerializeField]
    private ParticleSystem particle;

    /// <summary>
    /// Per-cat data created by the subclass at the end of Init; buffKind, remainElapsedTicks,
    /// expirationTicks and rank all read through it, so they need Init to have run first.
    /// </summary>
    private RareCatData data;
    private CatRegenPoint regenPoint;
    /// <summary>
    /// X position from the previous Buff frame, compared with the current one to choose which way
    /// the sprite faces.
    /// </summary>
    private float lastXPos;
    /// <summary>
    /// Raised by SetState and cleared on the stage's first frame (in Buff through ActiveBuff), so
    /// each stage's one-time setup runs once.
    /// </summary>
    protected bool entry;
    /// <summary>
    /// Set only by ActiveBuff; EndUpdate uses it to choose the slow float-away exit over the short
    /// 0.2 second one.
    /// </summary>
    protected bool entryBuff;
    protected float aniElapsedTime;
    private Spline spline;                              // 이동경로
    private float distance;                             // 이동거리
    protected long utcTicks;                            // 개별 틱을 받으면 프레임 밀림 현상이 있어 프레임당 체크
    protected long lastTicks;                           // 하루 지나는 시점 체크용 ( 균열축적 )
    protected Coroutine moveUpdate;                     // 이동 코루틴
    protected Coroutine rotateUpdate;                   // 회전 코루틴
    protected Coroutine scaleUpdate;                    // 스케일 조정 코루틴
    protected Coroutine alphaUpdate;                    // 알파 코루틴

    public RareCatDatabase.RareCatPropery property { get; private set; }     // 별이 고양이 속성
    public State state { get; private set; }            // 별이 상태
    public virtual Sprite buffSprite { get { return null; } }            // 버프 이미지
    public BuffKind buffKind
    {
        get { return data.buffKind; }
        protected set { data.buffKind = value; }
    }

    public long remainElapsedTicks
    {
        get { return data.remainElapsedTicks; }
        protected set { data.remainElapsedTicks = value; }
    }

    public long expirationTicks
    {
        get { return data.expirationTicks; }
    }

    protected virtual bool buffEnd
    {
        // For example, with an expiration of tick 1000 the buff ends on the first Buff frame whose
        // sampled utcTicks is 1000 or more.
        get { return data.expirationTicks <= utcTicks; }
    }

    protected int rank
    {
        get { return data.rank; }
    }

    protected abstract RareCatData NewRareCatData();    // 별이 고양이 데이터 생성


    protected virtual void Update()
    {
        switch (state)
        {
            case State.Appear:
                AppearUpdate();
                break;
            case State.Disappear:
                DisappearUpdate();
                break;
            case State.Buff:
                // Ticks are sampled before BuffUpdate and copied into lastTicks after it, so
                // inside BuffUpdate lastTicks still holds the previous frame's time.
                utcTicks = TimeManager.inst.utcNow.Ticks;
                BuffUpdate();
                lastTicks = utcTicks;
                break;
            case State.End:
                EndUpdate();
                break;
        }

        // Added after the handler runs, so a SetState inside the handler zeroes the clock and this
        // frame's delta is then counted toward the new stage.
        aniElapsedTime += TimeManager.inst.deltaTime;
    }

    /// <summary>
    /// 초기화
    /// </summary>
    public virtual void Init(CatDatabase.CatInfo info, CatRegenPoint startPoint)
    {
        // Appear is set first so the entry flag and clock start fresh; the regen point's move
        // points become the path and its start distance the position along it.
        SetState(State.Appear);
        catInfo = info;
        property = IDatabase<RareCatDatabase>.inst.info[catInfo.key];
        entryBuff = false;
        regenPoint = startPoint;
        spline = new Spline();
        spline.GenerateCurve(regenPoint.movePoints);
        distance = regenPoint.startDitance;
        spriteRenderer.sprite = AtlasManager.GetGroup("SmallCatAtlasGroup").Find(info.grade.ToString()).Find(info.key + "_Small02");
        spriteRenderer.flipX = regenPoint.flipX;
        transform.localPosition = Vector2.zero;
        transform.localRotation = Quaternion.identity;
        utcTicks = TimeManager.inst.utcNow.Ticks;
        lastTicks = utcTicks;
        // Data is created last, after catInfo and property are assigned, so NewRareCatData can
        // read them.
        data = NewRareCatData();
    }

    /// <summary>
    /// RareCatData로 변환하여 리턴
    /// </summary>
    public RareCatData ToRareCatData()
    {
        // Only a buffing cat returns its data; any other stage gives the default RareCatData.
        return state != State.Buff ? default(RareCatData) : data;
    }

    /// <summary>
    /// RareCatData로 초기화
    /// </summary>
    public virtual void FromRareCatData(RareCatData rareCatData, CatRegenPoint regenPoint)
    {
        // Init replaces data with fresh data, so the saved data is assigned after it. Setting
        // state directly and letting ActiveBuff clear entry skips BuffUpdate's glide, so the cat
        // starts moving along the path at once.
        Init(IDatabase<CatDatabase>.inst.cats[rareCatData.catName], regenPoint);
        data = rareCatData;
        state = State.Buff;
        ActiveBuff();
    }

    /// <summary>
    /// 버프시키기
    /// </summary>
    private void ActiveBuff()
    {
        entry = false;
        entryBuff = true;
        // Replaces the small sprite chosen in Init with the first sprite of the Buff group in the
        // cat's own atlas group.
        spriteRenderer.sprite = AtlasManager.GetGroup("Cat/" + catInfo.key + "AtlasGroup", false).Find("Buff").sprites[0];

        if (particle != null)
        {
            particle.Play();
        }
    }

    /// <summary>
    /// 별이 클릭시 이벤트
    /// </summary>
    public override void OnMouseEvent()
    {
        // Clicks count only while appearing; after SetState(Buff) the state does not return to
        // Appear until Init runs again.
        if (state != State.Appear)
        {
            return;
        }

        SoundManager.inst.Play2DSE("Sound/Level Up 2");

        QuestManager.inst.CheckQuestTarget("CAT_RESEARCH_ALL", 1);      // 도전 과제 체크
        QuestManager.inst.CheckQuestTarget("CAT_RESEARCH_" + catInfo.key, 1);   // 도전 과제 체크
        QuestManager.inst.CheckQuestTarget("CAT_RESEARCH_GRADE_" + catInfo.grade, 1);      // 도전 과제 체크
        IDatabase<UserDatabase>.inst.AccumCatResearchCount(catInfo.key, 1);     // 해당 고양이 도감 갯수 증가
        // Read after the count is raised, so a value of 1 means this click is the cat's first
        // research.
        bool firstResearch = IDatabase<UserDatabase>.inst.GetResearchCatCount(catInfo.key) == 1;      // 첫 도감인지
        FirebaseManager.LogEventResearchCatResult(true, false, firstResearch, catInfo.grade, catInfo.key);
        if (firstResearch)
        {
            IDatabase<AchievementDatabase>.inst.AccumAchievementGoalCount("CatRegistCount", 1);
        }

        IDatabase<AchievementDatabase>.inst.AccumAchievementGoalCount("RareResearch", 1);

        SetState(State.Buff);
        UserManager.inst.UpdateStatus();

    }

    protected void SetState(State state)
    {
        this.state = state;
        entry = true;
        aniElapsedTime = 0;
    }


    protected virtual bool AppearUpdate()
    {
        bool ret = entry;

        if (entry)
        {
            entry = false;
            // Tilts to 20 degrees, or -20 when the regen point is flipped, over 0.2 seconds.
            TweenRotation(regenPoint.flipX ? -20 : 20, 0.2f);
            if (particle != null)
            {
                particle.Stop();
            }
        }

        // If no click arrives within rareCatDisappearTime seconds of appearing, the cat leaves.
        if (IDatabase<RareCatDatabase>.inst.property.rareCatDisappearTime <= aniElapsedTime)
        {
            SetState(State.Disappear);
        }

        return ret;
    }

    protected virtual bool DisappearUpdate()
    {
        bool ret = entry;

        if (entry)
        {
            entry = false;
            TweenRotation(0, 0.2f);
            // Logs an unclicked result; the third argument is true when this cat has never been
            // researched.
            FirebaseManager.LogEventResearchCatResult(false, false, IDatabase<UserDatabase>.inst.GetResearchCatCount(catInfo.key) <= 0, catInfo.grade, catInfo.key);
        }

        // Leaves time for the 0.2 second rotation back to zero before End.
        if (0.2f < aniElapsedTime)
        {
            SetState(State.End);
        }

        return ret;
    }

    protected virtual bool BuffUpdate()
    {
        bool ret = entry;

        if (entry)
        {
            ActiveBuff();
            // The glide runs from the current position to the point at the current path distance
            // and lasts that span divided by SPEED; for example, 6 units takes 2 seconds.
            Vector3 pos = GameUtils.CalcLocalPosition(spline, distance);
            TweenPosition(pos, (pos - transform.position).magnitude / SPEED);
            TweenRotation(0, 0.2f);
        }

        // Path following waits until the glide coroutine clears moveUpdate, so the two never write
        // the position in the same frame.
        if (moveUpdate == null)
        {
            // Advances SPEED units per second, scaled by animationTimeScale, and wraps to the
            // start of the spline once its total length is reached.
            distance += SPEED * TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
            if (distance >= spline.TotalLength) { distance = 0; }
            transform.position = GameUtils.CalcLocalPosition(spline, distance);
            // flipX is true while the cat moves right compared with last frame.
            spriteRenderer.flipX = lastXPos < transform.position.x ? true : false;

        }

        // Recorded on every Buff frame, including during the glide, so the first path frame
        // compares against a real previous position.
        lastXPos = transform.position.x;

        if (buffEnd)
        {
            SetState(State.End);
        }

        return ret;
    }

    protected virtual bool EndUpdate()
    {
        bool ret = entry;

        if (entry)
        {
            entry = false;
            if (particle != null)
            {
                particle.Stop();
            }
        }

        // A buffed cat rises at 3 units per second and is removed after END_TIME seconds; a cat
        // that was never buffed is removed after 0.2 seconds.
        if (entryBuff)
        {
            transform.position += new Vector3(0, 3f, 0) * Time.deltaTime;

            if (END_TIME <= aniElapsedTime)
            {
                CatScheduleManager.inst.DisappearRareCat();
            }
        }
        else
        {
            if (0.2f <= aniElapsedTime)
            {
                CatScheduleManager.inst.DisappearRareCat();
            }
        }

        return ret;
    }

    public virtual void ReadyToMoveCamp()
    {

    }

    /// <summary>
    /// Each Tween method stops any running coroutine of its own kind first, so the newest tween
    /// wins and the stored handle refers to the live one.
    /// </summary>
    protected void TweenPosition(Vector2 pos, float time)
    {
        if (moveUpdate != null)
        {
            StopCoroutine(moveUpdate);
        }

        moveUpdate = StartCoroutine(MoveUpdate(pos, time));
    }

    protected void TweenRotation(float rot, float time)
    {
        if (rotateUpdate != null)
        {
            StopCoroutine(rotateUpdate);
        }

        rotateUpdate = StartCoroutine(RotateUpdate(rot, time));
    }

    protected void TweenScale(float scale, float time)
    {
        if (scaleUpdate != null)
        {
            StopCoroutine(scaleUpdate);
        }

        scaleUpdate = StartCoroutine(ScaleUpdate(scale, time));
    }

    private System.Collections.IEnumerator MoveUpdate(Vector2 pos, float time)
    {
        Vector3 originPos = transform.position;
        float deltaTime = 0;

        while (deltaTime < time)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            transform.position = Vector3.Slerp(originPos, pos, deltaTime / time);
        }

        transform.position = pos;

        // Clearing the handle is what lets BuffUpdate resume moving along the path.
        moveUpdate = null;
    }

    private System.Collections.IEnumerator RotateUpdate(float rot, float time)
    {
        Quaternion originRot = transform.localRotation;
        float deltaTime = 0;

        while (deltaTime < time)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            transform.localRotation = Quaternion.Slerp(originRot, Quaternion.Euler(0, 0, rot), deltaTime / time);
        }

        transform.localRotation = Quaternion.Euler(0, 0, rot);

        rotateUpdate = null;
    }

    private System.Collections.IEnumerator ScaleUpdate(float scale, float time)
    {
        // Reads only the x component of the current scale and applies the result to all three
        // axes.
        float originScale = transform.localScale.x;
        float deltaTime = 0;

        while (deltaTime < time)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            float s = Mathf.Lerp(originScale, scale, deltaTime / time);
            transform.localScale = new Vector3(s, s, s);
        }

        transform.localScale = new Vector3(scale, scale, scale);

        scaleUpdate = null;
    }
}
