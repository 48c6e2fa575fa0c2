// Stand-in for Unity UI Extensions' VRInputModule (UnityEngine.UI.Extensions): a world-space cursor drives the
// UI. Submitting on an object presses its Button; entering and leaving have no visible effect here.
namespace UnityEngine.UI.Extensions
{
	public class VRInputModule : MonoBehaviour
	{
		public static Vector3 cursorPosition;

		public static void PointerEnter(GameObject obj) { }
		public static void PointerExit(GameObject obj) { }

		public static void PointerSubmit(GameObject obj)
		{
			Button button = obj.GetComponent<Button>();
			if (button != null && button.enabled && button.interactable)
				button.onClick.Invoke();
		}
	}
}
