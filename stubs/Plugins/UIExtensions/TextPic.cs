// Stand-in for Unity UI Extensions' TextPic (UnityEngine.UI.Extensions): a Text with inline pictures and
// links (<a href=NAME>shown text</a>). Nothing lays the text out, so its shown characters are taken as spread
// evenly along one line across the rect: a click on a link's characters raises onHrefClick with its NAME.
using System;
using System.Text.RegularExpressions;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI.Extensions
{
	public class TextPic : Text, IPointerClickHandler
	{
		[Serializable]
		public class HrefClickEvent : UnityEvent<string> { }

		public HrefClickEvent onHrefClick = new HrefClickEvent();

		static readonly Regex link = new Regex("<a href=([^>]+)>(.*?)</a>", RegexOptions.Singleline), tag = new Regex("<[^>]*>");

		public void OnPointerClick(PointerEventData e)
		{
			string shown = tag.Replace(text, "");
			if (shown.Length == 0 || !RectTransformUtility.ScreenPointToLocalPointInRectangle(rectTransform, e.position, e.pressEventCamera, out Vector2 p)) return;
			Rect r = rectTransform.rect;
			int at = r.width > 0 ? Mathf.Clamp((int)((p.x - r.xMin) / r.width * shown.Length), 0, shown.Length - 1) : 0;
			int start = 0, after = 0;
			foreach (Match m in link.Matches(text))
			{
				start += tag.Replace(text.Substring(after, m.Index - after), "").Length;
				int length = tag.Replace(m.Groups[2].Value, "").Length;
				if (at >= start && at < start + length) { onHrefClick.Invoke(m.Groups[1].Value); return; }
				start += length;
				after = m.Index + m.Length;
			}
		}
	}
}
