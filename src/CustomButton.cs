/*
 * Button that tints every graphic under its target graphic, not only the target, and forwards
 * clicks to a replaceable onCustomClick delegate. The graphics are collected once, on first use,
 * so children added later are not tinted.
 */
using UnityEngine;
using UnityEngine.UI;

public class CustomButton : Button {

    private Graphic[] m_graphics;
    protected Graphic[] Graphics
    {
        get
        {
            if (m_graphics == null) {
                // Inactive children are included, so graphics that are shown later still get
                // tinted.
                m_graphics = targetGraphic.GetComponentsInChildren<Graphic>(true);
            }
            return m_graphics;
        }
    }

    public UnityEngine.Events.UnityAction onCustomClick;

    protected override void Awake()
    {
        // The listener reads onCustomClick at click time, so the delegate can be swapped after
        // Awake without registering again.
        onClick.AddListener(() => {
            if (onCustomClick != null) {
                onCustomClick();
            }
        });
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Color tintColor = Color.black;

        switch (state) {
            case SelectionState.Normal:
                tintColor = this.colors.normalColor;
                break;

            case SelectionState.Highlighted:
                tintColor = this.colors.highlightedColor;
                break;

            case SelectionState.Pressed:
                tintColor = this.colors.pressedColor;
                break;

            case SelectionState.Disabled:
                tintColor = this.colors.disabledColor;
                break;
            default:
                tintColor = Color.black;
                break;
        }

        if (!gameObject.activeInHierarchy) {
            return;
        }
        // Only color tint is handled. Any other transition mode throws NotSupportedException once
        // a state change reaches here on an active object.
        switch (transition) {
            case Transition.ColorTint:
                ColorTween(tintColor * colors.colorMultiplier, instant);
                break;
            default:
                throw new System.NotSupportedException();
        }
    }

    private void ColorTween(Color targetColor, bool instant)
    {
        if (targetGraphic == null) {
            return;
        }
        foreach (Graphic element in Graphics) {
            element.CrossFadeColor(targetColor, (!instant) ? this.colors.fadeDuration : 0f, true, true);
        }
    }
}
