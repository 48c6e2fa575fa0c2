/*
 * A singleton that queues short messages and shows them one at a time in a top or bottom panel.
 * Show appends an entry, skipping a nonzero instance ID already queued, and starts ToastUpdate.
 * ToastUpdate fades the head entry in, holds it, fades it out and removes it. Update starts the
 * next entry while any remain and, after enough idle time, queues a default tip. Timing runs 1.5
 * times faster while two or more toasts are queued.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Toast : MonoBehaviour
{
    [SerializeField] private CanvasGroup top;
    [SerializeField] private Text topText;
    [SerializeField] private CanvasGroup bottom;
    [SerializeField] private Text bottomText;

    private const float FADE_TIME = 0.4f;
    /// <summary>
    /// Scaled by toastTimeScale; at 1.5 this hold lasts about 2.67 s.
    /// </summary>
    private const float VIEW_TIME = 4f;


    public static Toast inst { get; private set; }

    /// <summary>
    /// 토스트의 종류(상단, 하단).
    /// </summary>
    public enum Type
    {
        top, bottom,
    }
    /// <summary>
    /// 토스크의 정보를 담는 구조체.
    /// </summary>
    private struct ToastInfo
    {
        public Type type;
        public string text;
        /// <summary>
        /// Zero marks an anonymous toast, which is never deduplicated.
        /// </summary>
        public int instanceID;

        public ToastInfo(Type type, string text, int instanceID)
        {
            this.type = type;
            this.text = text;
            this.instanceID = instanceID;
        }
    }

    private Coroutine toastUpdate = null;
    /// <summary>
    /// Used as a first-in, first-out queue. Index 0 is the toast on screen, and it stays in the
    /// list until its coroutine ends.
    /// </summary>
    private List<ToastInfo> stack = new List<ToastInfo>();

    #region for De- Buff Tip.
    private float viewDefaultTipTime;
    private TipDatabase tipDB;
    #endregion

    /// <summary>
    /// -1 so the first random pick is never rejected as a repeat.
    /// </summary>
    private int lastTipIndex;
    private float toastTimeScale = 1f;

    private void Awake()
    {
        inst = this;
        top.alpha = 0;
        bottom.alpha = 0;

        lastTipIndex = -1;
        toastTimeScale = 1f;
    }

    private void Start()
    {
        tipDB = TipDatabase.inst;
    }
    private void Update()
    {
        // The else branch runs when the queue is empty or a toast is already playing, so idle time
        // also accrues during display. Each Show resets it.
        if (stack.Count > 0 && toastUpdate == null)
        {
            toastUpdate = StartCoroutine(ToastUpdate());
        }
        else
        {
            if (GameManager.inst.gameState != GameManager.GameState.Research)
                viewDefaultTipTime += TimeManager.inst.deltaTime;

            if (viewDefaultTipTime > tipDB.property.defaultTipCycle)
            {
                if (AreaManager.inst.currentAreaInfo.key == Define.CATNIP)
                {
                    // Show resets viewDefaultTipTime, so a default tip appears at most once per
                    // cycle.
                    Show(Type.top, TipDatabase.inst.situationTip["Tip_CatnipFertilizer2"].randomText, 0);
                }
                else
                {
                    Show(Type.top, RandomDefaultTip(), 0);
                }
            }

        }

        // Once raised, the scale stays 1.5 until the queue is empty and no toast plays, so a toast
        // that started fast also finishes fast.
        if (stack.Count >= 2)
            toastTimeScale = 1.5f;
        else if (stack.Count == 0 && toastUpdate == null)
            toastTimeScale = 1f;
    }

    /// <summary>
    /// 토스트를 배열에 등록하는 함수.
    /// 등록한 순서대로 표시됨.
    /// </summary>
    /// <param name="type"> 표시할 타입.(상단, 하단)</param>
    /// <param name="text"> 표시할 메세지.</param>
    public void Show(Type type, string text, int instanceID = 0)
    {
        // StrayCat을 해금하면서 문제가 발생하여 STRAYCAT에 걸리면 return.
        if (GameManager.inst.gameState == GameManager.GameState.Research && CatScheduleManager.inst.cat.state == StrayCat.ResearchState.Research)
            return;

        // When instanceID is 0 the loop condition fails at once, so the scan is skipped.
        for (int i = 0; instanceID != 0 && i < stack.Count; i++)
        {
            if (stack[i].instanceID == instanceID)
                return;
        }

        stack.Add(new ToastInfo(type, text, instanceID));

        if (toastUpdate == null)
            toastUpdate = StartCoroutine(ToastUpdate());

        // Any new toast postpones the next default tip.
        viewDefaultTipTime = 0;

    }
    /// <summary>
    /// 토스트를 숨기는 함수.
    /// </summary>
    public void Hide()
    {
        // A stopped coroutine never reaches its RemoveAt, so the list is cleared here instead.
        if (toastUpdate != null)
        {
            StopCoroutine(toastUpdate);
            toastUpdate = null;
        }

        top.alpha = 0;
        bottom.alpha = 0;
        stack.Clear();
    }

    /// <summary>
    /// 리스트에 있는 디폴트 팁중 하나를 전달. 확률은 동일.
    /// </summary>
    /// <returns></returns>
    private string RandomDefaultTip()
    {
        int randomIndex = 0;
        // Makes up to 10 draws to avoid repeating the last tip. With a single tip, index 0 is
        // always returned.
        for (int i = 0; i < 10; i++)
        {
            randomIndex = Random.Range(0, tipDB.defaultTip.Length);
            if (randomIndex != lastTipIndex) break;
        }
        lastTipIndex = randomIndex;
        return tipDB.defaultTip[randomIndex].randomText;
    }

    private IEnumerator ToastUpdate()
    {
        CanvasGroup group = stack[0].type == Type.top ? top : bottom;
        Text label = stack[0].type == Type.top ? topText : bottomText;
        label.text = stack[0].text;
        group.alpha = 0;

        float deltaTime = 0;
        while (deltaTime < FADE_TIME)
        {
            yield return null;
            // For example, at scale 1 and 0.1 s per frame, alpha steps through 0.25, 0.5, 0.75 and
            // 1.
            deltaTime += TimeManager.inst.deltaTime * toastTimeScale;
            group.alpha = Mathf.Lerp(0f, 1f, deltaTime / FADE_TIME);
        }

        deltaTime = 0;
        group.alpha = 1;
        while (deltaTime < VIEW_TIME)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime * toastTimeScale;
        }

        deltaTime = 0;
        while (deltaTime < FADE_TIME)
        {
            yield return null;
            deltaTime += TimeManager.inst.deltaTime * toastTimeScale;
            group.alpha = Mathf.Lerp(1f, 0f, deltaTime / FADE_TIME);
        }
        group.alpha = 0;

        // Clearing the handle lets Update start the next queued toast on the following frame.
        toastUpdate = null;
        stack.RemoveAt(0);
    }
}
