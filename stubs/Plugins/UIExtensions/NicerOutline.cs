// Stand-in for Unity UI Extensions' NicerOutline (UnityEngine.UI.Extensions): a text outline effect; nothing
// is drawn, so it keeps its colour.
namespace UnityEngine.UI.Extensions
{
	public class NicerOutline : MonoBehaviour
	{
		public Color effectColor = new Color(0f, 0f, 0f, 0.5f);
	}
}
