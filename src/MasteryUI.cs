/*
 * Shows one row per mastery kind in a scrolling list, built from pooled elements on first
 * activation and refreshed each time the panel is shown. Active runs Init once, guarded by
 * initialized, then enables the panel and calls Refresh, which hides a row unless its level-0
 * unlock keys are met and its current level is not 0. A slider mirrors the vertical scroll in both
 * directions: LateUpdate copies the scroll position into the slider each frame, and
 * OnScrollValueChanged writes the slider back, both inverted so that slider 0 means the top.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MasteryUI : InfoPanel
{
    [SerializeField] private RectTransform layoutRoot;
    [SerializeField] private ScrollRect scrollRect;

    [SerializeField] private Slider slider;

    /// <summary>
    /// Filled in enum order by Init, so index i holds the row for MasteryKind i; Refresh walks this
    /// list to show or hide rows.
    /// </summary>
    private List<MasteryElement> elements = new List<MasteryElement>();

    /// <summary>
    /// Set only at the end of Init; Active checks it so the pooled rows are created once rather
    /// than on every opening.
    /// </summary>
    private bool initialized = false;

    public override InfoUI.ViewState panelName => InfoUI.ViewState.Mastery;

    public override void Init()
    {
        SpriteAtlas atlas = AtlasManager.Get("MasteryAtlas", false);

        // One pooled element is made per MasteryKind value below Cnt, so Cnt must stay the
        // last enum member and each kind's name must match a sprite name in the atlas.
        for (int i = 0; i < (int)MasteryKind.Cnt; i++)
        {
            MasteryElement element = ObjectPoolManager.inst.GetObjectComponent<MasteryElement>("MasteryElement");
            element.transform.SetParent(layoutRoot, false);
            element.Init((MasteryKind)i, atlas.Find(((MasteryKind)i).ToString()));
            elements.Add(element);
        }
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        initialized = true;
    }
    
    public override void Active()
    {
        if (!initialized) Init();

        gameObject.SetActive(true);
        
        Refresh();
    }
    
    public override void Inactive()
    {
        gameObject.SetActive(false);
    }

    public InfoUI.ViewState GetPanelName()
    {
        return InfoUI.ViewState.Mastery;
    }

    public void OnView()
    {
        SoundManager.inst.Play2DSE("Sound/Pop02");

        Active();
    }

    public void OnClose()
    {
        SoundManager.inst.Play2DSE("Sound/PetLeavingEgg02");
        
        UI.inst.OpenMenu = false;

        gameObject.SetActive(false);
    }

    public void Refresh()
    {
        MasteryDatabase database = IDatabase<MasteryDatabase>.inst;
        for (int i = 0; i < elements.Count; i++)
        {
            // A row is shown only when both hold: the unlock keys from the kind's level-0 entry
            // are satisfied, and its current level is not 0. Failing either check hides it and
            // skips its Refresh.
            if (!IDatabase<UnlockDatabase>.inst.IsUnlockKeys(database.GetMasteryInfo(elements[i].key, 0).unlockKeys) || IDatabase<MasteryDatabase>.inst.GetCurrentLevel(elements[i].key) == 0)
            {
                elements[i].gameObject.SetActive(false);
            }
            else
            {
                elements[i].gameObject.SetActive(true);
                elements[i].Refresh();
            }
        }
    }

    private void LateUpdate()
    {
        // Scroll position 1.0 is the top, so a view at the top sets the slider to 0 and a view
        // halfway down leaves it at 0.5.
        slider.value = 1.0f - scrollRect.verticalNormalizedPosition;
    }

    public void OnScrollValueChanged()
    {
        // Inverse of the LateUpdate mapping: dragging the slider to 0.25 sets the scroll to 0.75,
        // a quarter of the way down from the top.
        scrollRect.verticalNormalizedPosition = 1.0f - slider.value;
    }
}
