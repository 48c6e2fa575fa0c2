using UnityEngine;

/// <summary>
/// A horizontal pager: the content holds itemCount pages, each as wide as this view.
/// </summary>
public class SnapScroller : MonoBehaviour
{
	[SerializeField]
	private RectTransform content;

	public int itemCount { get; set; }

	/// <summary>
	/// Stops at the page of the given index at once, clamped to the pages there are.
	/// </summary>
	public void StopSnapRect(int index)
	{
		index = Mathf.Clamp(index, 0, itemCount - 1);
		float width = ((RectTransform)transform).rect.width;
		content.anchoredPosition = new Vector2(-index * width, content.anchoredPosition.y);
	}
}
