/*
 * Singleton panel showing the researched cat's grade, name, level, HP, time limit and active snack
 * buffs. Init fills the fixed fields, then starts a coroutine that fades the panel in and
 * afterwards refreshes HP, the time bar and the buff icons every frame. Close stops that loop,
 * fades out and deactivates the object. Both fades and all refreshes read the cat stored by Init,
 * so Init must run before Close, RefreshHP or OnCancelResearch.
 */
using UnityEngine;
using UnityEngine.UI;
using Gpm.Ui;
using System.Collections.Generic;

public class StatusBar : MonoBehaviour
{
    public static StatusBar inst { get; private set; }

    [SerializeField]
    private CanvasGroup group;
    [SerializeField]
    private RectTransform buffRoot;
    [SerializeField]
    private GameObject patternScrollBg;
    [SerializeField]
    private GameObject patternScrollSnack;
    [SerializeField]
    private SpriteChanger gradeImage;
    [SerializeField]
    private Text nameLabel;
    [SerializeField]
    private Text levelLabel;
    [SerializeField]
    private Slider hpBar;
    [SerializeField]
    private Text hpLabel;
    [SerializeField]
    private Slider timeLimitBar;

    /// <summary>
    /// A snack's index in this array is also the index of its buff icon among buffRoot's children.
    /// </summary>
    private ItemDatabase.SnackInfo[] snacks;
    private StrayCat current;
    private double lastHP;
    private bool initialize;

    private UserDatabase userDB { get { return IDatabase<UserDatabase>.inst; } }

    private void Awake()
    {
        inst = this;

        // Every buff icon starts hidden; RefreshSnack shows those that are active.
        for (int a = 0; a < buffRoot.childCount; a++)
            buffRoot.GetChild(a).gameObject.SetActive(false);

        gameObject.SetActive(false);
        patternScrollBg.SetActive(false);
        patternScrollSnack.SetActive(false);
    }

    /// <summary>
    /// 기본 정보 갱신
    /// </summary>
    public void Init(StrayCat cat)
    {
        // Icons are assigned only on the first Init; later calls reuse them.
        if (initialize == false)
        {
            SpriteAtlas atlas = AtlasManager.Get("BuffIconAtlas");
            snacks = IDatabase<ItemDatabase>.inst.snack;
            for (int a = 0; a < snacks.Length; a++)
            {
                // Snacks without a matching child are skipped, and children beyond the snack count
                // are never touched.
                if (buffRoot.childCount > a)
                    buffRoot.GetChild(a).GetComponent<Image>().sprite = atlas.Find(snacks[a].key.ToString());
            }

            initialize = true;
        }

        gameObject.SetActive(true);
        patternScrollBg.SetActive(true);
        patternScrollSnack.SetActive(true);

        current = cat;
        gradeImage.Change((int)current.grade);
        nameLabel.text = current.catName;
        levelLabel.text = string.Format("Lv {0}", current.level);
        timeLimitBar.value = 0f;

        RefreshHP();
        RefreshSnack();
        // Stopping coroutines first keeps an earlier status loop or closing fade from running
        // alongside the new one.
        StopAllCoroutines();
        StartCoroutine(StatusUpdate());
    }

    /// <summary>
    /// 닫기
    /// </summary>
    public void Close()
    {
        StopAllCoroutines();
        StartCoroutine(CloseUpdate());
    }

    /// <summary>
    /// 연구 취소
    /// </summary>
    public void OnCancelResearch()
    {
        current.CancelResearch();
    }

    /// <summary>
    /// hp값 갱신
    /// </summary>
    public void RefreshHP()
    {
        // lastHP lets the status loop refresh only when HP changes.
        lastHP = current.currentHP;
        // The label shows HP removed so far over the total, rounded down: totalHP 1000 and
        // currentHP 250.4 give floor(749.6), shown as 749 over 1000.
        hpLabel.text = string.Format("{0} / {1}", GameUtils.NumberToUnitString(System.Math.Floor(current.totalHP - current.currentHP)), GameUtils.NumberToUnitString(System.Math.Floor(current.totalHP)));
        hpBar.value = 1f - current.hpRatio;
    }

    /// <summary>
    /// 과자 리프레쉬
    /// </summary>
    private void RefreshSnack()
    {
        long nowTicks = TimeManager.inst.utcNow.Ticks;
        for (int a = 0; a < snacks.Length; a++)
        {
            if (buffRoot.childCount > a)
            {
                // A snack is active or not at the current UTC tick count.
                var active = userDB.IsActiveSnack(snacks[a].key, nowTicks);

                //캣닢이면 건너뛰기
                if (snacks[a].key.Equals(SnackKind.Snack_Catnip))
                    continue;

                Transform child = buffRoot.GetChild(a);
                // SetActive is called only when the state differs.
                if (child.gameObject.activeInHierarchy != active)
                    child.gameObject.SetActive(active);

            }
        }
    }

    /// <summary>
    /// 갱신 관리
    /// </summary>
    private IEnumerator<object> StatusUpdate()
    {
        // During the fade-in the bar shows timeLimit itself; the loop afterwards shows 1 -
        // timeLimit.
        timeLimitBar.value = current.timeLimit;
        yield return StartCoroutine(SetAlphaUpdate(1f, 0.5f));

        // Runs once per frame until StopAllCoroutines in Init or Close ends it.
        while (true)
        {
            if (lastHP != current.currentHP)
                RefreshHP();

            timeLimitBar.value = 1f - current.timeLimit;
            RefreshSnack();
            yield return null;
        }
    }

    /// <summary>
    /// 종료 갱신
    /// </summary>
    private IEnumerator<object> CloseUpdate()
    {
        RefreshHP();
        patternScrollBg.SetActive(false);
        patternScrollSnack.SetActive(false);
        // The pattern backgrounds hide at once, and the panel is deactivated only after the fade
        // reaches zero.
        yield return StartCoroutine(SetAlphaUpdate(0f, 0f));
        gameObject.SetActive(false);
    }

    /// <summary>
    /// 알파 업데이트
    /// </summary>
    private IEnumerator<object> SetAlphaUpdate(float alpha, float alpha2)
    {
        float originAlpha = group.alpha;
        float deltaTime = 0f;
        // The fade lasts researchEntryTime; with 0.5 and a starting alpha of 0, the alpha is 0.5
        // after 0.25 seconds. With zero or less the loop is skipped and the alpha jumps to the
        // target.
        while (deltaTime < current.researchEntryTime)
        {
            // Yielding first means the first change happens one frame after the fade starts.
            yield return null;

            deltaTime += TimeManager.inst.deltaTime;
            group.alpha = Mathf.Lerp(originAlpha, alpha, deltaTime / current.researchEntryTime);
        }
        group.alpha = alpha;
    }
}
