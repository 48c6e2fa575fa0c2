// Stand-in for Unity's Canvas, CanvasGroup, CanvasScaler and RectTransformUtility: the UI roots and the
// conversions between screen points and UI rectangles. An overlay canvas has no camera: its world units
// are screen pixels, as in Unity.
namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	public sealed class Canvas : Behaviour
	{
		[SerializeField] private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
		private Camera m_Camera;

		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }

		/// <summary>A root overlay canvas covers the screen: its rectangle is the screen, in pixels.</summary>
		void OnEnable()
		{
			if (m_RenderMode != RenderMode.ScreenSpaceOverlay || rootCanvas != this) return;
			var rt = (RectTransform)transform;
			rt.anchorMin = rt.anchorMax = rt.pivot = new Vector2(0.5f, 0.5f);
			rt.sizeDelta = new Vector2(Screen.width, Screen.height);
			rt.localScale = Vector3.one;
			rt.position = new Vector3(Screen.width / 2f, Screen.height / 2f, 0f);
		}

		/// <summary>The outermost canvas above this one; nested canvases take its render mode.</summary>
		internal Canvas rootCanvas
		{
			get
			{
				Canvas up = transform.parent != null ? transform.parent.GetComponentInParent<Canvas>() : null;
				return up != null ? up.rootCanvas : this;
			}
		}

		/// <summary>The camera that maps this canvas to the screen: none for an overlay.</summary>
		internal Camera eventCamera
		{
			get
			{
				Canvas root = rootCanvas;
				return root.renderMode == RenderMode.ScreenSpaceOverlay ? null : root.worldCamera;
			}
		}
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField] private float m_Alpha = 1f;
		[SerializeField] private bool m_Interactable = true;
		[SerializeField] private bool m_BlocksRaycasts = true;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
	}

	public static class RectTransformUtility
	{
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
		}

		/// <summary>Where the screen point's ray meets the rectangle's plane; false when it misses the plane.</summary>
		public static bool ScreenPointToWorldPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector3 worldPoint)
		{
			worldPoint = screenPoint;
			if (cam == null) return true;
			Ray ray = cam.ScreenPointToRay(screenPoint);
			Vector3 normal = rect.forward;
			float along = Vector3.Dot(ray.direction, normal);
			if (Mathf.Approximately(along, 0f)) return false;
			float distance = Vector3.Dot(rect.position - ray.origin, normal) / along;
			if (distance < 0f) return false;
			worldPoint = ray.origin + ray.direction * distance;
			return true;
		}

		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			if (!ScreenPointToWorldPointInRectangle(rect, screenPoint, cam, out Vector3 world)) return false;
			localPoint = rect.InverseTransformPoint(world);
			return true;
		}

		public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam)
		{
			return ScreenPointToLocalPointInRectangle(rect, screenPoint, cam, out Vector2 local) && rect.rect.Contains(local);
		}
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : EventSystems.UIBehaviour
	{
		[SerializeField] private Vector2 m_ReferenceResolution = new Vector2(800, 600);

		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
	}
}
