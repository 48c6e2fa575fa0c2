/*
 * Shows the cat collection book, one pooled entry per cat key, filtered to a single grade chosen
 * through a toggle group. Init builds the toggles and entries once, and Active runs it lazily
 * before it re-applies the current grade. Change is the single place that decides which entries
 * are visible, and it resets the scroll. The previous and next lookups walk the same entry order,
 * which lets the detail viewer step between researched cats of the visible grade. LateUpdate and
 * OnScrollValueChanged keep the slider and the scroll view mirrored in opposite directions.
 */
using VelvoMex;
using System;
using UnityEngine;
using UnityEngine.UI;

public class BookUI : InfoPanel
{
    [SerializeField] private ScrollRect scrollRect;
    [SerializeField] private Slider slider;
    [SerializeField] private RectTransform layout;
    [SerializeField] private BookDetailViewer detailViewer;
    [SerializeField] private ToggleGroup toggleGroup;

    private BookElement[] elements;
    private Toggle[] toggles;
    /// <summary>
    /// Parallel to toggles: the grade each toggle stands for, parsed from its GameObject name.
    /// </summary>
    private CatGrade[] toggleState;
    /// <summary>
    /// Grade currently shown. Before any toggle event it holds the enum's default value.
    /// </summary>
    private CatGrade viewState;

    private bool initialized = false;

    private bool toggleEvent = true;

    public override InfoUI.ViewState panelName { get { return InfoUI.ViewState.Book; } }

    public override void Init()
    {
        toggles = toggleGroup.GetComponentsInChildren<Toggle>(true);
        toggleState = new CatGrade[toggles.Length];
        for (int i = 0; i < toggles.Length; ++i)
        {
            // Each toggle's GameObject name must exactly match a CatGrade member, or Enum.Parse
            // throws and Init stops partway.
            toggleState[i] = (CatGrade)Enum.Parse(typeof(CatGrade), toggles[i].gameObject.name);
            toggleGroup.RegisterToggle(toggles[i]);
        }

        // One entry per cat key, in catKeys order. That order is what the previous and next
        // lookups traverse.
        elements = new BookElement[IDatabase<CatDatabase>.inst.catKeys.Length];
        for (int i = 0; i < elements.Length; ++i)
        {
            elements[i] = ObjectPoolManager.inst.GetObjectComponent<BookElement>("BookElement");
            elements[i].transform.SetParent(layout, false);
            elements[i].Init(IDatabase<CatDatabase>.inst.catKeys[i]);
        }

        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        initialized = true;
    }

    public override void Active()
    {
        if (!initialized)
            Init();
        gameObject.SetActive(true);

        // The detail viewer is closed on every open, and the last chosen grade is shown again.
        detailViewer.gameObject.SetActive(false);
        Change(viewState);
    }

    public override void Inactive()
    {
        gameObject.SetActive(false);
    }


    public void OnChange(Toggle toggle)
    {
        // A toggle group also fires for the toggle being switched off. Only the toggle turning on
        // triggers the sound and the change.
        if (!toggleEvent || toggle.isOn == false)
            return;

        SoundManager.inst.Play2DSE("Sound/DropScroll09 - Mono");

        Change((CatGrade)Enum.Parse(typeof(CatGrade), toggle.gameObject.name));
    }

    private void Change(CatGrade grade)
    {
        viewState = grade;
        for (int i = 0; i < elements.Length; ++i)
        {
            if (IsView(elements[i].info.grade))
            {
                // Cats flagged as hidden stay invisible until the user has researched at least one
                // of them, even when their grade is selected.
                if (elements[i].info.hide > 0 && IDatabase<UserDatabase>.inst.GetResearchCatCount(elements[i].info.key) <= 0)
                {
                    elements[i].gameObject.SetActive(false);
                    continue;
                }

                elements[i].gameObject.SetActive(true);
                elements[i].Refresh();
            }
            else
                elements[i].gameObject.SetActive(false);
        }

        // A vertical normalized position of 1 is the top of the list, which matches a slider value
        // of 0.
        GetComponentInChildren<ScrollRect>().verticalNormalizedPosition = 1;
        slider.value = 0;
    }

    public void ViewDetail(string key)
    {
        detailViewer.gameObject.SetActive(true);
        detailViewer.Init(key);
    }

    /// <summary>
    /// Finds currKey, then scans backward for the nearest entry that has a research level above 0
    /// and belongs to the shown grade. Returns null if currKey is not present or no such earlier
    /// entry exists.
    /// </summary>
    public string GetBeforeCatKeys(string currKey)
    {
        for (int i = elements.Length - 1; i >= 0; --i)
        {
            if (elements[i].info.key == currKey)
            {
                for (int j = i - 1; j >= 0; --j)
                {
                    if (elements[j].researchCatLevel <= 0)
                        continue;

                    if (IsView(elements[j].info.grade))
                        return elements[j].info.key;
                }
                break;
            }
        }
        return null;
    }

    /// <summary>
    /// Mirror of GetBeforeCatKeys that scans forward from currKey.
    /// </summary>
    public string GetNextCatKeys(string currKey)
    {
        for (int i = 0; i < elements.Length; ++i)
        {
            if (elements[i].info.key == currKey)
            {
                for (int j = i + 1; j < elements.Length; ++j)
                {
                    if (elements[j].researchCatLevel <= 0)
                        continue;

                    if (IsView(elements[j].info.grade))
                        return elements[j].info.key;
                }
                break;
            }
        }
        return null;
    }

    private bool IsView(CatGrade grade)
    {
        if (viewState == grade)
            return true;

        return false;
    }

    private void LateUpdate()
    {
        // Runs every frame so the slider tracks manual scrolling, inverted: a scroll position of
        // 0.25 gives a slider value of 0.75.
        slider.value = 1 - scrollRect.verticalNormalizedPosition;
    }

    public void OnScrollValueChanged()
    {
        // Slider callback that writes the inverse back into the scroll view. It pairs with
        // LateUpdate, so each control drives the other.
        scrollRect.verticalNormalizedPosition = 1 - slider.value;
    }
}
