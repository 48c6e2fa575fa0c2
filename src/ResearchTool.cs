/*
 * Singleton overlay that blocks other input while a stray cat is researched and routes touches to
 * it. Active sets the target cat, enables the default touch area and a chosen number of extra
 * areas, clears every listener and may show the item tools; Inactive hides all of it again. Each
 * ResearchTouchArea forwards its events here: a pointer-down touches the cat, subject to a
 * cooldown that Update counts down, and drag events only reach the registered listeners. Listeners
 * must be added after Active, because Active discards them.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

/// <summary>
/// 연구 때 가이드를 해주는 툴
/// </summary>
public class ResearchTool : MonoBehaviour
{
    public static ResearchTool inst { get; private set; }
    [SerializeField]
    private RectTransform _rectTransform;

    [SerializeField]
    private GameObject backgound;
    [SerializeField]
    private ResearchItemTool itemTools;

    /// <summary>
    /// Gathered once in Awake, including inactive children; index 0 is the default area and the
    /// rest are the extra areas.
    /// </summary>
    private ResearchTouchArea[] touchAreaList;
    /// <summary>
    /// delay is the cooldown time left, and reTouchDelay is the length each accepted touch restarts
    /// it with.
    /// </summary>
    private float delay;
    private float reTouchDelay;

    private UnityAction<PointerEventData, ResearchTouchArea> onPointerDown;
    private UnityAction<PointerEventData, ResearchTouchArea> onBeginDrag;
    private UnityAction<PointerEventData, ResearchTouchArea> onDrag;
    private UnityAction<PointerEventData, ResearchTouchArea> onEndDrag;

    public RectTransform rectTransform { get { return _rectTransform; } }
    private StrayCat cat;

    private void Awake()
    {
        inst = this;

        touchAreaList = GetComponentsInChildren<ResearchTouchArea>(true);

        Inactive();
    }

    private void Update()
    {
        // Without a cat the cooldown stops counting down.
        if (cat == null)
            return;

        if (delay > 0f)
        {
            delay -= TimeManager.inst.deltaTime;
        }
    }

    /// <summary>
    /// 길막
    /// </summary>
    public void Active(StrayCat cat, bool useDefautlTouchArea, int activeTouchCount = 0)
    {
        // Only logged; the loop below just enables the areas that exist.
        if ((activeTouchCount > touchAreaList.Length - 1))
        {
            Logger.LogError("기본터치 개수 부족이얌.", this);
        }

        this.cat = cat;
        delay = 0f;
        onPointerDown = null;
        onBeginDrag = null;
        onDrag = null;
        onEndDrag = null;

        touchAreaList[0].gameObject.SetActive(useDefautlTouchArea);
        for (int a = 1; a < touchAreaList.Length; a++)
        {
            // Extra area a is on when a does not exceed activeTouchCount, so a count of 2 enables
            // areas 1 and 2 and a count of 0 enables none.
            touchAreaList[a].gameObject.SetActive((activeTouchCount >= a));
            // Size, position, scale and raycast target are reset so changes made during an earlier
            // session do not carry over.
            touchAreaList[a].rectTransform.sizeDelta = new Vector2(100f, 100f);
            touchAreaList[a].rectTransform.anchoredPosition = Vector2.zero;
            touchAreaList[a].rectTransform.localScale = Vector3.one;
            touchAreaList[a].image.raycastTarget = true;
        }

        backgound.gameObject.SetActive(true);

        // For a boss outside the base camp the item tools stay hidden and reTouchDelay keeps the
        // value from an earlier call.
        if (AreaManager.inst.IsBaseCamp() == false && this.cat.grade == CatGrade.Boss)
            return;

        itemTools.gameObject.SetActive(true);
        itemTools.Init(this.cat);

        // More taps shorten the cooldown: a tapCount of 3 gives 1 / 4 = 0.25.
        reTouchDelay = 1f / (cat.tapCount + 1);
    }
    /// <summary>
    /// 길막끄기
    /// </summary>
    public void Inactive()
    {
        cat = null;
        for (int a = 0; a < touchAreaList.Length; a++)
        {
            // Moving each area to the end in list order keeps their relative order and puts them
            // after every other sibling.
            touchAreaList[a].rectTransform.SetAsLastSibling();
            touchAreaList[a].gameObject.SetActive(false);
        }

        backgound.gameObject.SetActive(false);
        itemTools.gameObject.SetActive(false);
    }

    public ResearchTouchArea GetTouch(int index)
    {
        // No bounds check: index must be within the touch area list.
        return touchAreaList[index];
    }

    public void AddPointerDownListener(UnityAction<PointerEventData, ResearchTouchArea> onPointerDown)
    {
        if (this.onPointerDown == null)
        {
            this.onPointerDown = onPointerDown;
        }
        else
        {
            this.onPointerDown += onPointerDown;
        }
    }

    public void AddBeginDragListener(UnityAction<PointerEventData, ResearchTouchArea> onBeginDrag)
    {
        if (this.onBeginDrag == null)
        {
            this.onBeginDrag = onBeginDrag;
        }
        else
        {
            this.onBeginDrag += onBeginDrag;
        }
    }

    public void AddDragListener(UnityAction<PointerEventData, ResearchTouchArea> onDrag)
    {
        if (this.onDrag == null)
        {
            this.onDrag = onDrag;
        }
        else
        {
            this.onDrag += onDrag;
        }
    }

    public void AddEndDragListener(UnityAction<PointerEventData, ResearchTouchArea> onEndDrag)
    {
        if (this.onEndDrag == null)
        {
            this.onEndDrag = onEndDrag;
        }
        else
        {
            this.onEndDrag += onEndDrag;
        }
    }

    public void PointerDown(PointerEventData eventData, ResearchTouchArea touchArea)
    {
        if (cat != null && delay <= 0f)
        {
            // The cooldown restarts before the cat is touched; a press during the cooldown neither
            // touches the cat nor reaches the listeners.
            delay = reTouchDelay;
            cat.TouchCat(touchArea.touchAreaID);
            
            if (onPointerDown != null)
            {
                onPointerDown(eventData, touchArea);
            }
        }
    }

    public void BeginDrag(PointerEventData eventData, ResearchTouchArea touchArea)
    {
        // Drag events have no cooldown and no cat check.
        if (onBeginDrag != null)
        {
            onBeginDrag(eventData, touchArea);
        }
    }

    public void Drag(PointerEventData eventData, ResearchTouchArea touchArea)
    {
        if (onDrag != null)
        {
            onDrag(eventData, touchArea);
        }
    }

    public void EndDrag(PointerEventData eventData, ResearchTouchArea touchArea)
    {
        if (onEndDrag != null)
        {
            onEndDrag(eventData, touchArea);
        }
    }
}
