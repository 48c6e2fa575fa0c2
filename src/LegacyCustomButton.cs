/*
 * Button whose colour tint goes to every Graphic under its targetGraphic's parent, not just
 * targetGraphic.
 */
using UnityEngine;
using UnityEngine.UI;

public class LegacyCustomButton : Button {
    Graphic[] m_graphics = null;
    protected Graphic[] Graphics
    {
        get
        {
            if (m_graphics == null)
            {
                // Collected once on first use, including inactive children; graphics added later
                // are not included.
                m_graphics = this.targetGraphic.transform.parent.GetComponentsInChildren<Graphic>(true);
            }
            return m_graphics;
        }
    }

    protected override void DoStateTransition(SelectionState state, bool instant)
    {
        Color tintColor;
        switch (state)
        {
            case SelectionState.Normal:
                tintColor = colors.normalColor;
                break;
            case SelectionState.Highlighted:
                tintColor = colors.highlightedColor;
                break;
            case SelectionState.Pressed:
                tintColor = colors.pressedColor;
                break;
            case SelectionState.Disabled:
                tintColor = colors.disabledColor;
                break;
            default:
                // Any state not listed above tints black.
                tintColor = Color.black;
                break;
        }

        if (gameObject.activeInHierarchy)
        {
            switch (transition)
            {
                case Transition.ColorTint:
                    ColorTween(tintColor * colors.colorMultiplier, instant);
                    break;
                default:
                    // While active, any transition other than ColorTint throws.
                    throw new System.NotSupportedException();
            }
        }
    }

    void ColorTween(Color targetColor, bool instant)
    {
        if (targetGraphic == null)
        {
            return;
        }
        // 이 부분을 for 문으로 처리를 해서 graphic 컴포넌트 쪽에 broadcast 처리를 해야한다.
        foreach (Graphic g in Graphics)
            g.CrossFadeColor(targetColor, instant ? 0f : colors.fadeDuration, true, true);
    }
}
