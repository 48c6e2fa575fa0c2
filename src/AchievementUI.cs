/*
 * Builds the achievement list panel the first time it is shown: it takes one pooled row per
 * database key, sizes the layout to fit the rows and scrolls to the top. A vertical slider mirrors
 * the scroll position in both directions, and closing the panel clears the shared menu-open flag.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class AchievementUI : InfoPanel {
    [SerializeField]
    private ScrollRect scrollRect;
    [SerializeField]
    private Slider slider;

    [SerializeField]
    private RectTransform layoutRoot;

    private AchievementElement[] elements;

    private bool initialized;

    public override InfoUI.ViewState panelName {
        get {
            return InfoUI.ViewState.Achievement;
        }
    }

    public override void Init() {
        string[] keys = IDatabase<AchievementDatabase>.inst.keys;
        elements = new AchievementElement[keys.Length];

        for (int i = 0; i < elements.Length; i++) {
            var element = ObjectPoolManager.inst.GetObjectComponent<AchievementElement>("AchievementElement");
            element.transform.SetParent(layoutRoot, false);
            elements[i] = element;

            elements[i].Init(this, keys[i]);
        }

        // The layout height has to be set before the scroll position is reset, so that the
        // normalized position refers to the final content size.
        ModifyScrollSize();
        ResetScrollPosition();
        GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

        initialized = true;
    }

    private float layoutHei {
        get {
            return layoutRoot.sizeDelta.y;
        }
        set {
            layoutRoot.sizeDelta = new Vector2(layoutRoot.sizeDelta.x, value);
        }
    }


    public override void Active() {
        if (initialized == false) {
            Init();
        }
        gameObject.SetActive(true);
    }

    public override void Inactive() {
        Close();
    }

    public void OnClose() {
        Close();
    }

    private void ModifyScrollSize() {
        // Assumes every row has the first row's height, e.g. 8 rows of 120 give 960.
        layoutHei = layoutRoot.childCount > 0
            ? layoutRoot.GetChild(0).GetComponent<LayoutElement>().preferredHeight * layoutRoot.childCount
            : 0;
    }

    public void ResetScrollPosition() {
        StartCoroutine(ResetScrollPositionCoroutine());
    }

    private IEnumerator ResetScrollPositionCoroutine() {
        // Waits one frame and then sets the position to 1, the top, so that it applies after the
        // sizes set in this frame.
        yield return null;
        scrollRect.verticalNormalizedPosition = 1.0f;
    }

    private void Close() {
        UI.inst.OpenMenu = false;
        gameObject.SetActive(false);
    }

    private void LateUpdate() {
        // The values are inverted so that slider 0 matches the top of the list.
        slider.value = 1f - scrollRect.verticalNormalizedPosition;
    }

    public void OnScrollValueChanged() {
        scrollRect.verticalNormalizedPosition = 1f - slider.value;
    }
}
