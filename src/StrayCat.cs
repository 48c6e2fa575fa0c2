/*
 * Runs one visiting cat through a per-frame state machine: Appear, then either Research (after a
 * click) or Disappear, then ResearchFail or ResearchSuccess, then End, where it returns itself to
 * the object pool. Update calls the handler for the current state and then advances elapsedTime;
 * SetState resets that clock and raises the entry flag, so each handler does its one-time setup on
 * its first frame in a state and then watches timers or HP to pick the next state. During
 * Research, TouchCat records accepted touches in clickData and lowers currentHP; reaching zero HP
 * succeeds and running out of time fails. ResearchSuccess computes the rewards and End pays them,
 * while the Tween helpers move, rotate, scale and fade the cat through one coroutine per channel.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Firebase.Analytics;
using VelvoMex;

public class StrayCat : VisitCat
{
    /// <summary>
    /// Set in Init from AreaManager.IsBaseCamp. It decides the starting position and scale, whether
    /// auto research is allowed, which reward bonuses apply and where the cat goes after success.
    /// </summary>
    public enum ResearchMode
    {
        BaseCamp,
        Area,
    }

    /// <summary>
    /// Update runs exactly one handler per frame for the current value. Each handler returns the
    /// entry flag as it was when called, so it reports whether that frame was the state's first.
    /// </summary>
    public enum ResearchState
    {
        Appear,
        Disappear,
        Research,
        ResearchFail,
        ResearchSuccess,
        End,
    }

    /// <summary>
    /// One accepted touch. touchSuccess is true when the touch dealt at least full damage (ratio
    /// &gt;= 1). clickTime is the touch time plus one second, after which ResearchUpdate may drop
    /// the entry from the window.
    /// </summary>
    public struct TouchInfo
    {
        public bool touchSuccess;
        public float clickTime;

        public TouchInfo(bool touchSuccess, float clickTime)
        {
            this.touchSuccess = touchSuccess;
            this.clickTime = clickTime;
        }
    }

    /// <summary>
    /// Uniform local scale given to the pooled shadow when Init attaches it to the cat.
    /// </summary>
    protected const float DEFAULT_SHADOW_SCALE = 1.3f;

    /// <summary>
    /// Static, so it is shared by every stray cat. Non-cancelled BaseCamp failures add one and any
    /// success resets it to 0. A value above 1 picks the rank-down toast over the plain failure
    /// toast.
    /// </summary>
    public static int researchFailCount = 0;

    [SerializeField]
    protected Transform body = null;
    [SerializeField]
    protected Rigidbody2D rigid2D = null;
    [SerializeField]
    protected SpriteChanger spriteChanger = null;
    [SerializeField]
    protected ResearchTouchAnimation touchAni = null;

    /// <summary>
    /// Window of recent accepted touches. TouchCat refuses a touch while Count has reached
    /// tapCount, and ResearchUpdate removes the oldest entry once it expires, which frees a slot.
    /// </summary>
    protected List<TouchInfo> clickData = new List<TouchInfo>();
    /// <summary>
    /// Taken from the object pool in Init when useDefaultShadow is true. It is faded in during
    /// research, hidden on fail or success, and handed back to the pool in EndUpdate.
    /// </summary>
    protected SpriteRenderer shadow = null;
    /// <summary>
    /// Looked up in Init and passed again to the ResearchResult popup in EndUpdate.
    /// </summary>
    Sprite mainSprite = null;
    ResearchMode mode = ResearchMode.BaseCamp;

    /// <summary>
    /// Raised as the last step of the ResearchSuccess entry. EndUpdate pays rewards and counts
    /// achievements only when it is true.
    /// </summary>
    protected bool researchSuccess = false;
    /// <summary>
    /// Set in DisappearUpdate when an untouched cat qualifies for auto research. It skips the UI
    /// lock, the seat toasts and the big result popup, and it scales the next schedule reset.
    /// </summary>
    protected bool autoResearchSuccess = false;
    protected bool usedSnack = false;
    /// <summary>
    /// Chance per successful touch of a critical hit, compared against Random.Range(0, 1).
    /// </summary>
    protected float criticalProbability = 0f;
    /// <summary>
    /// Damage multiplier for a critical hit. It is the mastery ratio plus 1, so a ratio of 0.5
    /// gives ×1.5.
    /// </summary>
    protected float criticalMag = 0f;

    /// <summary>
    /// World point where the small ExpMoneyViewer appears when the full result popup is not shown.
    /// It is chosen during the ResearchSuccess entry.
    /// </summary>
    protected Vector2 expMoneyViewerPos = default(Vector2);
    /// <summary>
    /// Length of the touch phase after researchEntryTime. InitStatus sets it.
    /// </summary>
    protected float researchTime = 0f;
    /// <summary>
    /// Computed and rounded in ResearchSuccessUpdate and credited in EndUpdate.
    /// </summary>
    private double rewardMoney = 0;
    private double rewardExp = 0;

    /// <summary>
    /// True right after SetState. Each state handler clears it on its first call and runs that
    /// state's setup in the same call.
    /// </summary>
    protected bool entry = false;

    /// <summary>
    /// Set only through CancelResearch. It makes Appear leave and Research fail, and in Disappear
    /// and ResearchFail it blocks auto research and the failure toast.
    /// </summary>
    private bool cancel = false;

    /// <summary>
    /// Where the cat stood when Appear began. If the cat leaves without research, Disappear tweens
    /// it back there.
    /// </summary>
    private Vector2 originStartPos;

    /// <summary>
    /// One handle per tween channel. Starting a new tween on a channel first stops the coroutine
    /// stored here, so two tweens never fight over the same property.
    /// </summary>
    protected Coroutine moveUpdate = null;
    protected Coroutine rotateUpdate = null;
    protected Coroutine scaleUpdate = null;
    protected Coroutine alphaUpdate = null;

    public static bool autoHunting = false;

    public string catName => catInfo.name;
    public CatGrade grade => catInfo.grade;
    public int level { get; private set; }
    public ResearchState state { get; private set; }
    protected double defaultHP { get; private set; }
    public virtual double totalHP { get; protected set; }
    public virtual double currentHP { get; set; }
    public int clickCount => clickData.Count;
    /// <summary>
    /// Counts only the touches still inside the clickData window that dealt full damage.
    /// </summary>
    public int touchSuccessCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < clickData.Count; i++)
            {
                if (clickData[i].touchSuccess)
                {
                    count++;
                }
            }
            return count;
        }
    }
    public int tapCount { get; private set; }
    /// <summary>
    /// SetState resets it to 0, and Update adds the scaled TimeManager delta after the handler
    /// runs. A handler therefore sees the time up to the previous frame.
    /// </summary>
    public float elapsedTime { get; protected set; }

    /// <summary>
    /// The virtual members below are per-subclass tuning hooks. The values shown are the defaults.
    /// </summary>
    protected virtual float elapsedTimeScale => 1f;
    protected virtual bool useDefaultShadow => true;
    protected virtual Vector3 appearOffset => new Vector3(-3f, 0f, 0f);
    protected virtual Vector3 shadowPos => transform.position + new Vector3(0.5f, -2.8f, 0f);
    protected virtual float researchEntryBodyScale => 1.2f;
    protected virtual bool isEntryResearchSuccess => true;
    public virtual float researchEntryTime => 1f;
    public virtual float researchFailTime => 2f;
    public virtual float researchSuccessToEndStateTime => 1f;
    /// <summary>
    /// Touches count only in Research and only once the entry tween time has passed. With the
    /// default researchEntryTime of 1, taps during the first second of research are ignored.
    /// </summary>
    protected virtual bool isTouchable => state == ResearchState.Research && elapsedTime >= researchEntryTime;
    protected virtual bool isDefaultTouchAnimated => true;
    protected virtual float dmgRatio => 1f;
    protected virtual bool isPlayResearchEntryAni => true;
    protected virtual string bgmName => "Sound/Mr Hip Jazz Cat";

    /// <summary>
    /// Returns 0 when either value is 0, which avoids dividing by zero. For example, 30 of 120 HP
    /// gives 0.25.
    /// </summary>
    public float hpRatio
    {
        get
        {
            if (currentHP == 0f || totalHP == 0f)
            {
                return 0f;
            }
            return (float)(currentHP / totalHP);
        }
    }
    /// <summary>
    /// Fraction of research time left, held at 0 during the entry phase. With entry 1 s and
    /// researchTime 10 s, an elapsedTime of 6 gives 1 - 5/10 = 0.5.
    /// </summary>
    public virtual float timeLimit
    {
        get
        {
            if (elapsedTime < researchEntryTime)
            {
                return 0f;
            }
            return 1f - ((elapsedTime - researchEntryTime) / researchTime);
        }
    }
    /// <summary>
    /// Share of the tap cap used by touches still in the window. For example, 3 entries with
    /// tapCount 6 give 0.5. It is 0 when there are no entries or tapCount is 0.
    /// </summary>
    public float cpsRatio
    {
        get
        {
            if (clickData.Count == 0 || tapCount == 0)
            {
                return 0f;
            }
            return (float)clickData.Count / (float)tapCount;
        }
    }

    /// <summary>
    /// A non-boss cat met away from the base camp. It uses the single large hit zone set up in
    /// ActivateResearchTool.
    /// </summary>
    bool isAreaNormalCat => mode == ResearchMode.Area && catInfo.grade != CatGrade.Boss;

    /// <summary>
    /// Unity editor callback when the component is added or reset. It fills the serialized
    /// references from the same GameObject.
    /// </summary>
    private void Reset()
    {
        rigid2D = GetComponent<Rigidbody2D>();
        touchAni = GetComponent<ResearchTouchAnimation>();
    }

    /// <summary>
    /// Runs the current state's handler first, then advances the clock. A SetState call inside the
    /// handler therefore starts the new state with this frame's delta already counted, and the new
    /// handler first runs on the next frame.
    /// </summary>
    protected virtual void Update()
    {
        switch (state)
        {
            case ResearchState.Appear:
                AppearUpdate();
                break;
            case ResearchState.Disappear:
                DisappearUpdate();
                break;
            case ResearchState.Research:
                ResearchUpdate();
                break;
            case ResearchState.ResearchFail:
                ResearchFailUpdate();
                break;
            case ResearchState.ResearchSuccess:
                ResearchSuccessUpdate();
                break;
            case ResearchState.End:
                EndUpdate();
                break;
        }
        elapsedTime += TimeManager.inst.deltaTime * elapsedTimeScale;
    }

    /// <summary>
    /// Must run before the cat is used. It starts Appear with cleared flags and rewards and sets
    /// touchAni.animationTime to -1. clickData and HP are filled later by InitStatus when research
    /// begins.
    /// </summary>
    public virtual void Init(CatDatabase.CatInfo info, int level, double hp)
    {
        SetState(ResearchState.Appear);
        mode = AreaManager.inst.IsBaseCamp() ? ResearchMode.BaseCamp : ResearchMode.Area;
        spriteChanger.alpha = 1f;
        researchSuccess = false;
        autoResearchSuccess = false;

        rewardMoney = 0d;
        rewardExp = 0d;

        cancel = false;
        catInfo = info;
        this.level = level;
        defaultHP = hp;
        touchAni.animationTime = -1f;

        // The sprite is found in the atlas named after the grade, under the key "<catKey>_Big02".
        var group = AtlasManager.GetGroup("BigCatAtlasGroup", true);
        var atlas = group.Find(catInfo.grade.ToString());
        mainSprite = atlas.Find(catInfo.key + "_Big02");
        spriteChanger.spriteRenderer.sprite = mainSprite;
        spriteChanger.alpha = 1;

        // The shadow starts fully transparent. ResearchUpdate fades it to 0.5 alpha over the entry
        // time.
        if (useDefaultShadow)
        {
            shadow = ObjectPoolManager.inst.GetObjectComponent<SpriteRenderer>("Shadow");
            shadow.transform.SetParent(transform, false);
            shadow.transform.position = shadowPos;
            shadow.transform.localScale = Vector3.one * DEFAULT_SHADOW_SCALE;
            shadow.color = new Color(shadow.color.r, shadow.color.g, shadow.color.b, 0f);
        }


        // At the base camp the cat is placed at the right screen edge, vertically centred. It is
        // then pushed right by half the sprite width so it starts just off screen.
        if (mode == ResearchMode.BaseCamp)
        {
            var pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2));
            pos.x += spriteChanger.spriteRenderer.bounds.extents.x;
            pos.z = 0f;
            transform.position = pos;
            transform.localScale = Vector2.one;
            spriteChanger.spriteRenderer.sortingLayerName = "Upper";
        }
        else
        {
            spriteChanger.spriteRenderer.sortingLayerName = "Default";
            transform.localPosition = new Vector3(1, 0, 0);
            transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
        }
    }

    /// <summary>
    /// Returns true only when the touch is accepted. That needs isTouchable, elapsedTime strictly
    /// past the entry time, and a free slot in the clickData window. Damage is CalcDamage × ratio,
    /// rounded to 3 decimals, and a critical then multiplies it without rounding again. For
    /// example, 12.3456 × 1 rounds to 12.346, and a ×1.5 critical gives 18.519.
    /// </summary>
    public virtual bool TouchCat(int touchAreaIndex)
    {
        if (!isTouchable) return false;

        if (elapsedTime > researchEntryTime && clickData.Count < tapCount)
        {
            var ratio = dmgRatio;
            var playAni = isDefaultTouchAnimated;
            // For area normal cats, index 1 is the hit zone: it deals full damage and plays the
            // animation. Any other index uses CalcNoHitDamageRatio with no animation, and it
            // counts as a miss when that ratio is below 1.
            if (isAreaNormalCat)
            {
                ratio = touchAreaIndex == 1 ? 1f : (float)UserManager.inst.CalcNoHitDamageRatio();
                playAni = touchAreaIndex == 1;
            }
            var dmg = System.Math.Round(UserManager.inst.CalcDamage() * ratio, 3);
            var isSuccess = ratio >= 1f;
            // A critical is possible only on a successful touch.
            var critical = UnityEngine.Random.Range(0f, 1f) < criticalProbability && isSuccess;
            if (critical) { dmg *= criticalMag; }
            // The entry expires one second after the touch and then frees a slot for another
            // accepted tap.
            clickData.Add(new TouchInfo(isSuccess, TimeManager.inst.time + 1f));
            AccumHP(dmg);
            DamageViewer.inst.ViewDamage(dmg, currentHP, isSuccess, critical);
            if (isSuccess) SoundManager.inst.Play2DSE("Sound/Attack");
            else SoundManager.inst.Play2DSE("Sound/Miss");

            // The touch animation is skipped once HP is 0, so the success transition is not
            // overlaid by it.
            if (playAni && currentHP > 0)
            {
                touchAni.animationTime = 0.4f;
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// Only raises the flag. The current state's handler reacts on its next frame.
    /// </summary>
    public void CancelResearch()
    {
        cancel = true;
    }

    /// <summary>
    /// A click starts research only while the cat is appearing. Clicks in any other state are
    /// ignored.
    /// </summary>
    public override void OnMouseEvent()
    {
        if (state == ResearchState.Appear) MouseEvent();
    }

    /// <summary>
    /// Entering Research starts the research setup on the next frame. The schedule's remainingTime
    /// is set to -1 and any open toast is hidden.
    /// </summary>
    protected virtual void MouseEvent()
    {
        SetState(ResearchState.Research);
        CatScheduleManager.inst.remainingTime = -1f;
        spriteChanger.spriteRenderer.sortingLayerName = "Upper";

        Toast.inst.Hide();
    }

    /// <summary>
    /// Area normal cats get one touch area, index 1, centred and sized 800×1330, which matches the
    /// index TouchCat treats as a hit. Other cats pass the caller's settings straight through.
    /// </summary>
    protected virtual void ActivateResearchTool(bool useDefaultTouchArea, int activeTouchCount)
    {
        if (isAreaNormalCat)
        {
            ResearchTool.inst.Active(this, true, 1);
            var touch = ResearchTool.inst.GetTouch(1);
            touch.rectTransform.anchoredPosition = Vector2.zero;
            touch.rectTransform.sizeDelta = new Vector2(800, 1330);
        }
        else
        {
            ResearchTool.inst.Active(this, useDefaultTouchArea, activeTouchCount);
        }
    }

    /// <summary>
    /// Every transition goes through here, so every state starts with elapsedTime at 0 and runs its
    /// entry setup on its first handler call.
    /// </summary>
    protected virtual void SetState(ResearchState state)
    {
        this.state = state;
        entry = true;
        elapsedTime = 0;
    }

    /// <summary>
    /// HP comes from CalcHPDown rounded to 3 decimals, and totalHP and currentHP both start at that
    /// value. The touch window is emptied and capped at GameDatabase's tapCount. Critical chance
    /// and multiplier follow the current Critical mastery level.
    /// </summary>
    protected virtual void InitStatus(double defaultHP, float defaultResearchTime)
    {
        var hp = System.Math.Round(UserManager.inst.CalcHPDown(defaultHP), 3);
        totalHP = hp;
        currentHP = hp;
        researchTime = UserManager.inst.CalcResearchTime(defaultResearchTime);

        clickData.Clear();
        tapCount = IDatabase<GameDatabase>.inst.property.tapCount;
        var masteryLevel = IDatabase<MasteryDatabase>.inst.GetCurrentLevel(MasteryKind.Critical);
        criticalProbability = Calculator.MasteryCritical.CriticalProbability(masteryLevel);
        criticalMag = Calculator.MasteryCritical.CriticalDamageRatio(masteryLevel) + 1f;

        var now = TimeManager.inst.utcNow.Ticks;
        // Walks every SnackKind before Cnt. It stops at the first active snack, and usedSnack ends
        // true if any snack is active.
        for (var snack = SnackKind.Snack_Dmg; snack < SnackKind.Cnt; snack++)
        {
            usedSnack = IDatabase<UserDatabase>.inst.IsActiveSnack(snack, now);
            if (usedSnack) break;
        }
    }

    /// <summary>
    /// Checks the conditions in order and returns false at the first one that fails. tooltip
    /// controls whether a toast explains the failure. The values are recomputed from the databases
    /// instead of InitStatus fields, so the check works for a cat that was never touched.
    /// </summary>
    public bool IsPossibleAutoResearchSuccess(bool tooltip)
    {
        if (!IDatabase<UnlockDatabase>.inst.IsUnlockKey("Auto_Research")) return false;

        // Auto research is never granted outside the base camp.
        if (mode == ResearchMode.Area) return false;

        var level = IDatabase<MasteryDatabase>.inst.GetCurrentLevel(MasteryKind.AutoHunt);

        if (!Calculator.MasteryAutoHunt.IsAutoHunt(catInfo.grade, level))
        {
            // The grade toast appears only when the AutoHunt mastery has at least one level.
            if (level > 0 && tooltip)
            {
                Toast.inst.Show(Toast.Type.top, IDatabase<TipDatabase>.inst.situationTip["Tip_AutoResearchGrade"].randomText, GetInstanceID());
            }
            return false;
        }

        // The cat must have been researched manually at least once before.
        if (IDatabase<UserDatabase>.inst.GetResearchCatCount(catInfo.key) <= 0)
        {
            if (tooltip)
            {
                Toast.inst.Show(Toast.Type.top, IDatabase<TipDatabase>.inst.situationTip["Tip_AutoResearch"].randomText, GetInstanceID());
            }
            return false;
        }

        var researchTime = UserManager.inst.CalcResearchTime(IDatabase<CatDatabase>.inst.property.defaultResearchTime);

        var defaultHP = System.Math.Round(UserManager.inst.CalcHPDown(this.defaultHP), 3);
        // Estimated damage over a full research: autoTapCount × researchTime × CalcDamage. For
        // example, 5 × 10 × 3 = 150 against 160 HP fails, and against 150 HP it passes.
        var possibleHP = IDatabase<GameDatabase>.inst.property.autoTapCount * researchTime * UserManager.inst.CalcDamage();

        if (possibleHP < defaultHP)
        {
            if (tooltip)
            {
                Toast.inst.Show(Toast.Type.top, IDatabase<TipDatabase>.inst.situationTip["Tip_AutoResearchFail"].randomText, GetInstanceID());
            }
            return false;
        }

        return true;
    }

    /// <summary>
    /// Subtracts damage and clamps at zero. For example, 5 HP hit for 7 leaves 0, not -2.
    /// </summary>
    public virtual void AccumHP(double acc)
    {
        if (currentHP >= acc)
        {
            currentHP -= acc;
        }
        else
        {
            currentHP = 0;
        }
    }

    /// <summary>
    /// Entry slides the cat into view tilted 20°. After that, every frame sets visibility and
    /// checks whether the cat should leave.
    /// </summary>
    protected virtual bool AppearUpdate()
    {
        var ret = entry;
        if (entry)
        {
            entry = false;

            if (mode == ResearchMode.BaseCamp)
            {
                // Records the off-screen spot set in Init, so Disappear can slide the cat back to
                // it.
                originStartPos = transform.position;

                var pos = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width, Screen.height / 2));
                pos.x += 1;
                pos.z = 0f;
                TweenSlerpPosition(pos, 0.2f);
                transform.localRotation = Quaternion.Euler(0f, 0f, 20f);
            }
            else if (mode == ResearchMode.Area)
            {
                transform.localPosition = new Vector3(1, 0, 0);
                transform.localScale = new Vector3(0.35f, 0.35f, 0.35f);
                transform.localRotation = Quaternion.Euler(0f, 0f, 20f);
                TweenPosition(transform.position + appearOffset, 0.2f);
                // This is recorded after the tween starts, but MoveUpdate yields before its first
                // step, so the position is still the pre-tween one.
                originStartPos = transform.position;
            }
            SoundManager.inst.Play2DSE(SoundSourcePaths.RESEARCH_APPEAR, volume : 0.1f);
        }

        // The sprite alpha is set again each frame, so the cat is hidden while editing, in the
        // Area game state or in the Placed UI state, and shown again otherwise.
        if (GameManager.inst.editState == GameManager.EditState.Edit ||
            GameManager.inst.gameState == GameManager.GameState.Area ||
            UI.inst.uiState == HidableUI.UIState.Placed)
        {
            spriteChanger.alpha = 0;
        }
        else
        {
            spriteChanger.alpha = 1;
        }
        // The cat leaves after catReturnTime seconds untouched, or as soon as it is cancelled.
        if (cancel || IDatabase<CatDatabase>.inst.property.catReturnTime <= elapsedTime)
        {
            SetState(ResearchState.Disappear);
        }

        return ret;
    }

    /// <summary>
    /// Entry decides between auto research and a plain exit, showing the failure toasts when auto
    /// research is refused. A plain exit waits 0.2 s, matching the slide back, before End. Auto
    /// research waits 0.3 s before ResearchSuccess.
    /// </summary>
    protected virtual bool DisappearUpdate()
    {
        var ret = entry;
        if (entry)
        {
            entry = false;
            if (!cancel && IsPossibleAutoResearchSuccess(true))
            {
                autoResearchSuccess = true;
            }
            if (!autoResearchSuccess)
            {
                TweenSlerpPosition(originStartPos, 0.2f);
            }
        }

        if (autoResearchSuccess)
        {
            if (0.3f < elapsedTime)
            {
                SetState(ResearchState.ResearchSuccess);
            }
        }
        else if (0.2f < elapsedTime)
        {
            SetState(ResearchState.End);
        }

        return ret;
    }

    /// <summary>
    /// Entry runs the research setup. InitStatus must come before DamageViewer.Init because it sets
    /// the currentHP passed there. Each later frame tracks the shadow, expires touches and checks
    /// for timeout or zero HP.
    /// </summary>
    protected virtual bool ResearchUpdate()
    {
        var ret = entry;
        if (entry)
        {
            entry = false;

            if (isPlayResearchEntryAni)
            {
                // Moves to one unit below the camera, straightens up and grows over
                // researchEntryTime, the same span during which touches are refused.
                TweenSlerpPosition(Camera.main.transform.position + Vector3.down, researchEntryTime);
                TweenRotation(0, 0.5f);
                TweenScale(researchEntryBodyScale, researchEntryTime);
            }

            UI.inst.SetState(HidableUI.UIState.Research);
            UserManager.inst.UpdateStatus();
            InitStatus(defaultHP, IDatabase<CatDatabase>.inst.property.defaultResearchTime);
            if (useDefaultShadow)
            {
                StartCoroutine(AlphaUpdate(shadow, 0.5f, researchEntryTime));
            }

            StatusBar.inst.Init(this);
            ActivateResearchTool(true, 0);
            DamageViewer.inst.Init(currentHP);

            GameManager.inst.gameState = GameManager.GameState.Research;
            SoundManager.inst.CrossFadeBGM(bgmName, true, 0.5f, 0);
        }
        // The shadow is repositioned every frame so it follows the body during the tweens.
        if(useDefaultShadow)
        {
            shadow.transform.position = shadowPos;
        }

        // Drops at most one expired entry per frame. Entries are appended in time order, so index
        // 0 is always the oldest.
        if (clickData.Count > 0)
        {
            if (clickData[0].clickTime < Time.time)
            {
                clickData.RemoveAt(0);
            }
        }

        // Times out after entry time plus researchTime, for example 1 + 10 = 11 s. If HP also
        // reaches zero on that frame, the success check below runs second and its SetState wins.
        if (elapsedTime >= researchTime + researchEntryTime || cancel)
        {
            StatusBar.inst.Close();
            UI.inst.SetState(HidableUI.UIState.Normal);
            ResearchTool.inst.Inactive();
            SetState(ResearchState.ResearchFail);
        }
        // Subclasses can set isEntryResearchSuccess to false to keep a zero-HP cat from succeeding
        // here.
        if (currentHP <= 0d && isEntryResearchSuccess)
        {
            StatusBar.inst.Close();
            UI.inst.SetState(HidableUI.UIState.Normal);
            ResearchTool.inst.Inactive();
            SetState(ResearchState.ResearchSuccess);
        }

        return ret;
    }

    /// <summary>
    /// Entry logs the failure through FirebaseManager, switches music back to the area's track and
    /// sends the cat shrinking and fading toward the ticket position over 1 s. After
    /// researchFailTime the state moves to End.
    /// </summary>
    protected virtual bool ResearchFailUpdate()
    {
        var ret = entry;
        if (entry)
        {
            entry = false;
            DamageViewer.inst.Stop();

            FirebaseManager.LogEventResearchCatResult(false, false, IDatabase<UserDatabase>.inst.GetResearchCatCount(catInfo.key) <= 0, grade, catInfo.key, level);
            string bgmName = null;

            // Area kinds not listed leave bgmName null unless the area has an override, and a
            // non-empty override always replaces the kind's track.
            switch (AreaManager.inst.currentAreaInfo.kind)
            {
                case AreaKind.BaseCamp:
                    bgmName = "Sound/Nature_Forest";
                    break;
                case AreaKind.BossArea:
                    bgmName = "Sound/Cave";
                    break;
                case AreaKind.EventArea:
                    bgmName = "Sound/royal waltz - loop";
                    break;
                case AreaKind.MiniGame:
                    bgmName = "Sound/wacky-races-loop01";
                    break;
            }
            if (!string.IsNullOrEmpty(AreaManager.inst.currentAreaInfo.overrideBGM))
            {
                bgmName = "Sound/" + AreaManager.inst.currentAreaInfo.overrideBGM;
            }

            SoundManager.inst.CrossFadeBGM(bgmName, true, 1, 0);
            SoundManager.inst.Play2DSE(SoundSourcePaths.RESEARCH_FAIL, volume : 0.1f);

            TweenAlpha(0, 1);
            TweenSlerpPosition(CampManager.inst.ticketPos, 1f);
            TweenScale(0, 1);

            if (useDefaultShadow)
            {
                // With a time of 0 the fade loop is skipped and the shadow is hidden at once.
                StartCoroutine(AlphaUpdate(shadow, 0f, 0f));
            }

            // Cancelled research and area failures leave the fail streak and toasts untouched.
            if (!cancel && mode == ResearchMode.BaseCamp)
            {
                researchFailCount++;
                if (researchFailCount > 1)
                {
                    Toast.inst.Show(Toast.Type.top, IDatabase<TipDatabase>.inst.situationTip["Tip_RankDown"].randomText, GetInstanceID());
                }
                else
                {
                    Toast.inst.Show(Toast.Type.top, IDatabase<TipDatabase>.inst.situationTip["Tip_ResearchFail"].randomText, GetInstanceID());
                }
            }
        }

        if (elapsedTime > researchFailTime)
        {
            SetState(ResearchState.End);
        }

        return ret;
    }

    /// <summary>
    /// Entry computes the rewards, plays the exit and finally marks success. The state ends after
    /// researchSuccessToEndStateTime, and the UI lock for manual success lasts 0.1 s longer than
    /// that.
    /// </summary>
    protected virtual bool ResearchSuccessUpdate()
    {
        var ret = entry;
        if (entry)
        {
            entry = false;
            if (!autoResearchSuccess)
            {
                UI.inst.LockUI(researchSuccessToEndStateTime + 0.1f);
            }
            DamageViewer.inst.Stop();
            researchFailCount = 0;

            string bgmName = null;

            switch (AreaManager.inst.currentAreaInfo.kind)
            {
                case AreaKind.BaseCamp:
                    bgmName = "Sound/Nature_Forest";
                    break;
                case AreaKind.BossArea:
                    bgmName = "Sound/Cave";
                    break;
                case AreaKind.EventArea:
                    bgmName = "Sound/royal waltz - loop";
                    break;
                case AreaKind.MiniGame:
                    bgmName = "Sound/wacky-races-loop01";
                    break;
            }
            if (!string.IsNullOrEmpty(AreaManager.inst.currentAreaInfo.overrideBGM))
            {
                bgmName = "Sound/" + AreaManager.inst.currentAreaInfo.overrideBGM;
            }

            SoundManager.inst.CrossFadeBGM(bgmName, true, 1, 0);

            // Base values come from grade and level and then pass through the user bonuses. Camp
            // success multiplies them by the rare-cat buffs. Area success multiplies both by 1 +
            // the incense value while the incense is active. For example, 100 exp with value 0.5
            // becomes 150, and both results are rounded to whole numbers.
            rewardExp = Calculator.SuccessResearchExp(catInfo.grade, level);
            rewardExp = UserManager.inst.CalcExpBonus(rewardExp);
            rewardMoney = Calculator.SuccessResearchMoney(catInfo.grade, level);
            rewardMoney = UserManager.inst.CalcMoneyBonus(rewardMoney);
            if (mode == ResearchMode.BaseCamp)
            {
                rewardExp *= CampManager.inst.GetRareCatBuffBonus(BuffKind.ExpUp, Calculator.CalculateType.MultiplyAdd);
                rewardMoney *= CampManager.inst.GetRareCatBuffBonus(BuffKind.CoinUp, Calculator.CalculateType.MultiplyAdd);
            }
            else
            {
                // CompareTo is 0 or positive when the expiry tick is at or after now, meaning the
                // incense is still active.
                int expireCheck = IDatabase<UserDatabase>.inst.GetGoodsExpirationTicks(ItemNames.IncenseBurner).CompareTo(TimeManager.inst.utcNow.Ticks);
                if (expireCheck >= 0)
                {
                    var bonus = 1 + IDatabase<ItemDatabase>.inst.GetGoodsInfo(ItemNames.IncenseBurner).value;
                    rewardExp *= bonus;
                    rewardMoney *= bonus;
                }
            }
            rewardExp = System.Math.Round(rewardExp);
            rewardMoney = System.Math.Round(rewardMoney);

            if (mode == ResearchMode.BaseCamp)
            {
                // Stops every running coroutine on this cat, including older tweens and the shadow
                // fade, before the exit tweens start. Those tweens finish 0.1 s before the state
                // ends.
                StopAllCoroutines();
                TweenRotation(0, researchSuccessToEndStateTime * 0.5f);
                TweenScale(0.1f, researchSuccessToEndStateTime - 0.1f);
                TweenAlpha(0, researchSuccessToEndStateTime - 0.1f);

                var point = CampManager.inst.GetUseablePoint(catInfo.key, out CampPoint.Result result);
                if (point != null)
                {
                    var nowUtc = TimeManager.inst.utcNow;
                    long animationTime = 0;

                    var isTutorial = QuestManager.inst.IsActiveQuest("Main_Tutorial01")
                        || QuestManager.inst.IsActiveQuest("Main_Tutorial02")
                        || QuestManager.inst.IsActiveQuest("Main_Tutorial03");

                    if (isTutorial)
                    {
                        // Tutorial quests use a fixed 30 s. Otherwise the time comes from grade
                        // and camp level, and it is stored in ticks.
                        animationTime = TimeSpan.TicksPerSecond * 30;
                    }
                    else
                    {
                        animationTime = (long)(Calculator.AnimationTime(catInfo.grade, AreaManager.inst.campLevel) * TimeSpan.TicksPerSecond);
                    }

                    // Totem bonuses add up to one percentage that stretches the time. For example,
                    // 60 s with a 0.25 total gives 75 s.
                    var animationTotems = CampManager.inst.GetUsedTotems(TotemKind.AnimationTimeUp);
                    double totemPercent = 0;
                    for (var i = 0; i < animationTotems.Count; ++i)
                    {
                        totemPercent += Calculator.TotemFloatBonus(IDatabase<ItemDatabase>.inst.GetTotemInfo(animationTotems[i].key), IDatabase<UserDatabase>.inst.GetTotemCount(animationTotems[i].key));
                    }
                    animationTime += (long)(animationTime * totemPercent);

                    // The cat is placed on the free camp point and the camp is saved. The cat then
                    // tweens to the placed cat's animation position.
                    point.PlaceCat(new FunnyCatData(catInfo.key, AreaManager.inst.campLevel, 0f, 0, nowUtc.Ticks, animationTime, 0, 0, 0, totemPercent), true);
                    CampManager.inst.SaveData();
                    expMoneyViewerPos = point.transform.position;
                    TweenPosition(point.placeCat.aniPos, researchSuccessToEndStateTime - 0.1f);
                }
                else
                {
                    // With no free point, the cat heads to the ticket position. Only manual
                    // research explains why, with a toast chosen by the result.
                    expMoneyViewerPos = CampManager.inst.ticketPos + new Vector2(0, -1);
                    TweenPosition(CampManager.inst.ticketPos, researchSuccessToEndStateTime - 0.1f);
                    if (!autoResearchSuccess)
                    {
                        switch (result)
                        {
                            case CampPoint.Result.HaveFur:
                                Toast.inst.Show(Toast.Type.top, IDatabase<TipDatabase>.inst.situationTip["Tip_InteriorClear"].randomText, GetInstanceID());
                                break;
                            case CampPoint.Result.NoSeat:
                                Toast.inst.Show(Toast.Type.top, IDatabase<TipDatabase>.inst.situationTip["Tip_InteriorFull"].randomText, GetInstanceID());
                                break;
                            case CampPoint.Result.NoSeatWithSpecialCat:
                                Toast.inst.Show(Toast.Type.top, IDatabase<TipDatabase>.inst.situationTip["Tip_SpecialCat"].randomText, GetInstanceID());
                                break;
                        }
                    }
                }
            }
            else
            {
                // In areas the reward text appears near the boss respawn point.
                expMoneyViewerPos = AreaManager.inst.bossRegenPoint.transform.position + new Vector3(-2, -1.45f);
            }
            
            touchAni.Stop();
            if (useDefaultShadow)
            {
                StartCoroutine(AlphaUpdate(shadow, 0f, 0f));
            }

            // Set last so EndUpdate pays only after the whole success setup has run.
            researchSuccess = true;
        }
        if (elapsedTime >= researchSuccessToEndStateTime)
        {
            SetState(ResearchState.End);
        }

        return ret;
    }

    /// <summary>
    /// Entry pays rewards, shows the result, grants event items, advances achievements and quests,
    /// and reschedules the next cat. Every call then returns the shadow and the cat to the pool, so
    /// a reused cat needs Init again.
    /// </summary>
    protected virtual bool EndUpdate()
    {
        var ret = entry;
        if (entry)
        {
            entry = false;

            if (researchSuccess)
            {
                var userDatabase = IDatabase<UserDatabase>.inst;
                var achievementDatabase = IDatabase<AchievementDatabase>.inst;

                // Captured before AccumExp so the number of levels gained can be counted
                // afterwards.
                var lastLevel = IDatabase<UserDatabase>.inst.GetUserLevel();

                // Exp is doubled while the user level is below earlyBounsExpLv, so 40 exp is
                // credited as 80. rewardExp itself, as shown in the popups, stays at 40.
                userDatabase.AccumExp(rewardExp * (IDatabase<UserDatabase>.inst.GetUserLevel() < IDatabase<GameDatabase>.inst.property.earlyBounsExpLv ? 2 : 1));
                userDatabase.AccumMoney(MoneyKind.coin, rewardMoney);
                userDatabase.AccumCatResearchCount(catInfo.key);
                FirebaseManager.LogEventGetObject(ItemKind.Money, MoneyKind.coin.ToString(), rewardMoney, ItemGetPath.catResearchSuccess);
                // Read after AccumCatResearchCount, so a count of 1 means this was the first
                // research of the cat.
                var firstResearch = userDatabase.GetResearchCatCount(catInfo.key) == 1;
                FirebaseManager.LogEventResearchCatResult(true, autoResearchSuccess, firstResearch, grade, catInfo.key, level);

                // Auto research never gets the big popup. Area bosses and first research always
                // get it. Everything else follows GameOption.hideCatPopup.
                bool useEffect = true;
                if (autoResearchSuccess)
                {
                    useEffect = false;
                }
                else if (mode == ResearchMode.Area && grade == CatGrade.Boss)
                {
                    useEffect = true;
                }
                else if (firstResearch)
                {
                    useEffect = true;
                }
                else
                {
                    useEffect = !GameOption.hideCatPopup;
                }
                if (useEffect)
                {
                    // The level-up popups are queued from the callback handed to ResearchResult,
                    // one per level gained.
                    ResearchResult.inst.Init(catInfo.grade, catInfo.name, mainSprite, firstResearch, level, catInfo.explain, 1, rewardExp, rewardMoney, () =>
                    {
                        var updateCount = IDatabase<UserDatabase>.inst.GetUserLevel() - lastLevel;
                        for (var i = 0; i < updateCount; ++i)
                        {
                            LevelupPopup.inst.AddChainPopup();
                        }
                    });
                }
                else
                {
                    // On this path the small viewer shows the rewards, the auto-research quest
                    // targets are checked and the level-up popups are queued right away.
                    var popup = ObjectPoolManager.inst.GetObjectComponent<ExpMoneyViewer>("ExpMoneyViewer");
                    popup.Init(expMoneyViewerPos, rewardExp, rewardMoney);

                    QuestManager.inst.CheckQuestTarget($"AUTO_RESEARCH_{catInfo.grade}");
                    QuestManager.inst.CheckQuestTarget($"AUTO_RESEARCH_ALL");

                    var updateCount = IDatabase<UserDatabase>.inst.GetUserLevel() - lastLevel;
                    for (var i = 0; i < updateCount; ++i)
                    {
                        LevelupPopup.inst.AddChainPopup();
                    }
                }

                if (IDatabase<GameDatabase>.inst.useEvent)
                {
                    var eventMoneyKind = IDatabase<GameDatabase>.inst.GetEventMoneyKind();
                    var eventMoneyKindName = eventMoneyKind.ToString();
                    int rewardCount = 0;
                    int maxCount = 5;
                    // Starting chance is 0.4 scaled by Calculator.EventScale of eventProgress
                    // minus the amount held of the next MoneyKind value.
                    float getChance = 0.4f * Calculator.EventScale((float)RemoteRecordManager.inst.eventProgress - (float)IDatabase<UserDatabase>.inst.GetMoney(eventMoneyKind + 1));
                    if (grade == CatGrade.Boss && mode == ResearchMode.Area)
                    {
                        maxCount = 10;
                    }

                    // Each draw that beats the chance adds one item and multiplies the chance by
                    // 0.9. The count is capped at 5, or 10 for area bosses. With 0.4 the odds are
                    // 40% for at least one and 14.4% for at least two.
                    while (rewardCount < maxCount)
                    {
                        if (UnityEngine.Random.Range(0f, 1f) > getChance)
                        {
                            break;
                        }
                        rewardCount++;
                        getChance *= 0.9f;
                    }

                    if (rewardCount > 0)
                    {
                        // The same count is added to the event kind and to the next MoneyKind
                        // value.
                        IDatabase<UserDatabase>.inst.AccumMoney(eventMoneyKind, rewardCount);
                        IDatabase<UserDatabase>.inst.AccumMoney(eventMoneyKind + 1, rewardCount);

                        var fromPos = MeowCamera.camPosition;
                        var toPos = UI.inst.GetRewardTargetPosition(ItemKind.Money, eventMoneyKindName);
                        var sprite = AtlasManager.Get(ItemKind.Money).Find(eventMoneyKindName);

                        rewardCount = Math.Min(rewardCount, 10);

                        for (int i = 0; i < rewardCount; i++)
                        {
                            // Icons start at random points around the camera height and fly to the
                            // UI target for the event currency.
                            var pos = new Vector2(UnityEngine.Random.Range(-10f, 10f), fromPos.y + UnityEngine.Random.Range(-4f, 4f));
                            var itemIcon = ObjectPoolManager.inst.GetObjectComponent<ItemMoveAnimation>("ItemMoveAnimation");
                            itemIcon.Init(sprite, fromPos, toPos, pos);
                        }
                    }
                }

                // Achievements: a registration only on first research, plus one overall count and
                // one per grade.
                if (firstResearch)
                {
                    achievementDatabase.AccumAchievementGoalCount("CatRegistCount");
                }
                achievementDatabase.AccumAchievementGoalCount("AllResearch");
                switch (catInfo.grade)
                {
                    case CatGrade.Common:
                        achievementDatabase.AccumAchievementGoalCount("CommonResearch");
                        break;
                    case CatGrade.Uncommon:
                        achievementDatabase.AccumAchievementGoalCount("UncommonResearch");
                        break;
                    case CatGrade.Rare:
                        achievementDatabase.AccumAchievementGoalCount("RareResearch");
                        break;
                    case CatGrade.Special:
                        achievementDatabase.AccumAchievementGoalCount("SpecialResearch");
                        break;
                    case CatGrade.Boss:
                        achievementDatabase.AccumAchievementGoalCount("BossResearch");
                        break;
                }

                if (usedSnack)
                {
                    QuestManager.inst.CheckQuestTarget("SNACK_USE_AND_RESEARCH");
                }

                QuestManager.inst.CheckQuestTarget("CAT_RESEARCH_ALL");
                QuestManager.inst.CheckQuestTarget("CAT_RESEARCH_" + catInfo.key);
                QuestManager.inst.CheckQuestTarget("CAT_RESEARCH_GRADE_" + catInfo.grade);

                // Area research also checks targets keyed by the area key, alone and combined with
                // the cat key.
                if (mode == ResearchMode.Area)
                {
                    QuestManager.inst.CheckQuestTarget(string.Format("CAT_{0}_RESEARCH_ALL", AreaManager.inst.currentAreaInfo.key));
                    QuestManager.inst.CheckQuestTarget(string.Format("CAT_{0}_RESEARCH_{1}", AreaManager.inst.currentAreaInfo.key, catInfo.key));
                }
            }

            // Area game state is kept. Any other state returns to Normal.
            if (GameManager.inst.gameState != GameManager.GameState.Area)
            {
                GameManager.inst.gameState = GameManager.GameState.Normal;
            }

            // Auto research scales the next appearance by the AutoHunt mastery ratio, and all
            // other cases use 1.
            CatScheduleManager.inst.ResetSchedule(autoResearchSuccess ? Calculator.MasteryAutoHunt.AppearTimeRatio(IDatabase<MasteryDatabase>.inst.GetCurrentLevel(MasteryKind.AutoHunt)) : 1);
        }

        // Nulling the field after returning the shadow keeps a later call from returning it twice.
        if (shadow != null)
        {
            ObjectPoolManager.inst.Return(shadow);
            shadow = null;
        }

        ObjectPoolManager.inst.Return(this);

        return ret;
    }

    /// <summary>
    /// Both position tweens share moveUpdate and run MoveUpdate, so either one replaces a move
    /// still in progress.
    /// </summary>
    protected void TweenSlerpPosition(Vector2 pos, float time)
    {
        if (moveUpdate != null)
        {
            StopCoroutine(moveUpdate);
        }
        moveUpdate = StartCoroutine(MoveUpdate(pos, time));
    }

    protected void TweenPosition(Vector2 pos, float time)
    {
        if (moveUpdate != null)
        {
            StopCoroutine(moveUpdate);
        }
        moveUpdate = StartCoroutine(MoveUpdate(pos, time));
    }

    /// <summary>
    /// Rotates only around z, toward the given angle in degrees.
    /// </summary>
    protected void TweenRotation(float rot, float time)
    {
        if (rotateUpdate != null)
        {
            StopCoroutine(rotateUpdate);
        }
        rotateUpdate = StartCoroutine(RotateUpdate(rot, time));
    }

    /// <summary>
    /// Tweens a uniform scale. A target of 0 shrinks the cat out of sight.
    /// </summary>
    protected void TweenScale(float scale, float time)
    {
        if (scaleUpdate != null)
        {
            StopCoroutine(scaleUpdate);
        }
        scaleUpdate = StartCoroutine(ScaleUpdate(scale, time));
    }

    /// <summary>
    /// Fades the body through spriteChanger.alpha. The shadow overload below is started directly
    /// and has no stored handle.
    /// </summary>
    protected void TweenAlpha(float alpha, float time)
    {
        if (alphaUpdate != null)
        {
            StopCoroutine(alphaUpdate);
        }
        alphaUpdate = StartCoroutine(AlphaUpdate(alpha, time));
    }

    IEnumerator MoveSlerpUpdate(Vector2 pos, float time)
    {
        var originPos = transform.position;
        var deltaTime = 0f;
        while (deltaTime < time)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            transform.position = Vector3.Slerp(originPos, pos, deltaTime / time);
        }
        transform.position = pos;
    }

    /// <summary>
    /// Yields before the first step, so movement begins next frame. Progress is the summed
    /// TimeManager delta over time, and Lerp clamps it, so a frame past the end lands on the
    /// target. For example, time 0.2 with 0.05 s frames gives 0.25, 0.5, 0.75 and 1. A time of 0
    /// skips the loop and snaps at once.
    /// </summary>
    IEnumerator MoveUpdate(Vector2 pos, float time)
    {
        var originPos = transform.position;
        var deltaTime = 0f;
        while (deltaTime < time)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            transform.position = Vector3.Lerp(originPos, pos, deltaTime / time);
        }
        transform.position = pos;
    }

    /// <summary>
    /// Slerps from the current local rotation to the z angle and snaps to it exactly at the end.
    /// </summary>
    IEnumerator RotateUpdate(float rot, float time)
    {
        var originRot = transform.localRotation;
        var deltaTime = 0f;
        while (deltaTime < time)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            transform.localRotation = Quaternion.Slerp(originRot, Quaternion.Euler(0f, 0f, rot), deltaTime / time);
        }
        transform.localRotation = Quaternion.Euler(0f, 0f, rot);
    }

    /// <summary>
    /// Starts from the x component only, so a non-uniform scale becomes uniform on the first step.
    /// </summary>
    IEnumerator ScaleUpdate(float scale, float time)
    {
        var originScale = transform.localScale.x;
        var deltaTime = 0f;
        while (deltaTime < time)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            var s = Mathf.Lerp(originScale, scale, deltaTime / time);
            transform.localScale = new Vector3(s, s, s);
        }
        transform.localScale = new Vector3(scale, scale, scale);
    }

    /// <summary>
    /// Same timing as MoveUpdate, applied to the body alpha through spriteChanger.
    /// </summary>
    IEnumerator AlphaUpdate(float alpha, float time)
    {
        var originAlpha = spriteChanger.alpha;
        var deltaTime = 0f;
        while (deltaTime < time)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            spriteChanger.alpha = Mathf.Lerp(originAlpha, alpha, deltaTime / time);
        }
        spriteChanger.alpha = alpha;
    }

    /// <summary>
    /// Color is a struct, so the changed copy is written back to target.color on every step and
    /// once more at the end.
    /// </summary>
    protected IEnumerator AlphaUpdate(SpriteRenderer target, float alpha, float time)
    {
        var color = target.color;
        var originAlpha = color.a;
        var deltaTime = 0f;
        while (deltaTime < time)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime;
            color.a = Mathf.Lerp(originAlpha, alpha, deltaTime / time);
            target.color = color;
        }
        color.a = alpha;
        target.color = color;
    }
}
