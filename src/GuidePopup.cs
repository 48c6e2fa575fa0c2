/*
 * Shows a paged guide popup. Init loads a guide's data and atlas, turns on as many page frames and
 * index dots as the guide has pages, fills each frame's picture and text, and starts at page 0.
 * The arrow touches and SetButtonSprite move the selection through Select, which clamps the page
 * into range and updates the arrows and the highlighted dot. Guides are marked as opened both when
 * shown and when a removed quest names a guide.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VelvoMex;

public class GuidePopup : MonoBehaviour, ILayerUI
{
    [SerializeField]
    private Sprite selectSprite;

    [SerializeField]
    private RectTransform indexer;

    [SerializeField]
    private RectTransform group;

    [SerializeField]
    private Image leftArrow;

    [SerializeField]
    private Image rightArrow;

    private GuideDatabase.GuideData data;

    private SpriteAtlas atlas;

	private Image[] indexes;

    private Transform[] frames;

    private int selectIndex;

    public static GuidePopup inst { get; private set; }

    /// <summary>
    /// Set from Init's argument and cleared on close and on disable, so it stays true only while
    /// the popup is open.
    /// </summary>
    public bool stoppedCatSchedule { get; private set; }

    private SnapScroller snapScroller;

    void Awake()
    {
        inst = this;
        snapScroller = GetComponentInChildren<SnapScroller>();
        // Index dots and frames are fixed pools taken from children. A guide's page count must not
        // exceed either pool, because the fill loop in Init indexes frames by page.
        indexes = new Image[indexer.childCount];
        for (int i = 0; i < indexer.childCount; i++)
        {
            indexes[i] = indexer.GetChild(i).GetComponent<Image>();
            indexes[i].gameObject.SetActive(false);
        }

        frames = new Transform[group.childCount];
        for (int i = 0; i < group.childCount; i++)
        {
            frames[i] = group.GetChild(i).transform;
            frames[i].gameObject.SetActive(false);
        }

        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        gameObject.SetActive(false);
        // The listener is registered in Awake and runs even while hidden.
        IDatabase<QuestDatabase>.inst.AddQuestChangeListener(OnQuestChange);
    }

    void OnQuestChange(QuestDatabase.EventType type, string key)
    {
        // Only quest removals count. A quest whose guide key is empty names no guide and is
        // ignored.
        if (type == QuestDatabase.EventType.Remove)
        {
            string guideKey = IDatabase<QuestDatabase>.inst.GetInfo(key).guide;
            if (!string.IsNullOrEmpty(guideKey))
            {
                IDatabase<GuideDatabase>.inst.OpenedGuide(guideKey);
            }
        }
    }

    void OnDisable()
    {
        stoppedCatSchedule = false;
    }

    public void Init(string key, bool stopCatSchedule)
    {
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/Correct Double Ding");
        this.stoppedCatSchedule = stopCatSchedule;
        this.data = IDatabase<GuideDatabase>.inst.info[key];
        this.atlas = AtlasManager.Get("Guide/" + key, false);
        for (int i = 0; i < indexes.Length; i++)
        {
            // With data.count 3 and five dots, dots 0 to 2 are shown and 3 to 4 are hidden. Frames
            // follow the same rule.
            indexes[i].gameObject.SetActive(i < data.count);
        }

        for (int i = 0; i < frames.Length; i++)
        {
            frames[i].gameObject.SetActive(i < data.count);
        }

        for (int i = 0; i < data.count; i++)
        {
            frames[i].Find("Image").GetComponent<Image>().sprite = atlas.Find(data.sprites[i]);
            frames[i].Find("Explain").GetComponent<Text>().text = IDatabase<GuideDatabase>.inst.GetExplainText(data.key, i);
        }

        // The snap scroller is told the page count, and the group is moved back to the start so
        // page 0 is what shows.
        snapScroller.itemCount = data.count;
        selectIndex = 0;
        group.anchoredPosition = Vector2.zero;
        Select(0);

        // Unlock checks for the guide's keys run, and the guide is marked opened, before the popup
        // becomes visible.
        IDatabase<UnlockDatabase>.inst.TryProcessUnlock(data.checkKeys);
        IDatabase<GuideDatabase>.inst.OpenedGuide(key);
        gameObject.SetActive(true);
    }

    public void OnLeftTouch()
    {
        // The index may step out of range here. Select clamps it and writes the clamped value back
        // to selectIndex.
        selectIndex--;
        snapScroller.StopSnapRect(selectIndex);
        Select(selectIndex);
    }

    public void OnRightTouch()
    {
        selectIndex++;
        snapScroller.StopSnapRect(selectIndex);
        Select(selectIndex);
    }

    void Select(int index)
    {
        // With 4 pages, an index of 5 becomes 3 and -1 becomes 0. The left arrow hides on page 0
        // and the right arrow on page 3. With 1 page, both arrows hide.
        index = Mathf.Clamp(index, 0, data.count - 1);
        selectIndex = index;
        leftArrow.enabled = index != 0;
        rightArrow.enabled = index != data.count - 1;
        for (int i = 0; i < data.count; i++)
        {
            // A null overrideSprite makes the dot draw its own sprite again. Only the selected dot
            // shows selectSprite.
            indexes[i].overrideSprite = (index == i) ? selectSprite : null;
        }
    }

    public void SetButtonSprite(int index)
    {
        Select(index);

        index = Mathf.Clamp(index, 0, data.count - 1);
        for (int i = 0; i < data.count; i++)
        {
            indexes[i].overrideSprite = (index == i) ? selectSprite : null;
        }
    }

    public void OnClose()
    {
        GuideDatabase database = IDatabase<GuideDatabase>.inst;
        // The registered guide is cleared only when it is the one this popup shows.
        if (database.IsRegistGuide(data.key))
        {
            database.RemoveGuide();
        }

        stoppedCatSchedule = false;
        gameObject.SetActive(false);
        MonobehaviourSingleton<SoundManager>.inst.Play2DSE("Sound/PetLeavingEgg02");
    }

    /// <summary>
    /// Hiding the layer does nothing here, so the popup stays open.
    /// </summary>
    public void OnHideLayer()
    {
    }
}
