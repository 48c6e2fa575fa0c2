/*
 * Converts one RectTransform's position into an anchoredPosition in another's space, going through
 * screen space with a null camera, as for overlay canvases.
 */
using UnityEngine;

namespace UnityEngine.UI.Extensions
{
	public static class RectTransformExtension
	{
		public static Vector2 switchToRectTransform(this RectTransform from, RectTransform to)
		{
            Vector2 localPoint;
            // Distance from the pivot to the rect's own origin; with width 100, pivot 0.5 and xMin
            // -50 the x part is 0.
            Vector2 fromPivotDerivedOffset = new Vector2(from.rect.width * from.pivot.x + from.rect.xMin, from.rect.height * from.pivot.y + from.rect.yMin);
            Vector2 screenP = RectTransformUtility.WorldToScreenPoint(null, from.position);
            screenP += fromPivotDerivedOffset;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(to, screenP, null, out localPoint);
            Vector2 pivotDerivedOffset = new Vector2(to.rect.width * to.pivot.x + to.rect.xMin, to.rect.height * to.pivot.y + to.rect.yMin);
            // Removing the target's pivot offset makes the result relative to its anchors.
            return to.anchoredPosition + localPoint - pivotDerivedOffset;
		}
	}

}
