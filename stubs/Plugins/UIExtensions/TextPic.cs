// Stand-in for Unity UI Extensions' TextPic (UnityEngine.UI.Extensions): a Text with inline pictures and
// links. With no laid-out text there is no link under a click, so onHrefClick is never raised.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI.Extensions
{
	public class TextPic : Text
	{
		[Serializable]
		public class HrefClickEvent : UnityEvent<string> { }

		public HrefClickEvent onHrefClick = new HrefClickEvent();
	}
}
