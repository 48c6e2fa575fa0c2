// Stand-in for Unity's UnityEngine.EventSystems: UIBehaviour, EventSystem, the pointer event data and
// the handler interfaces. Nothing is drawn, so a raycast asks the UI rectangles themselves: every active
// Graphic with raycastTarget whose RectTransform holds the screen point, in a canvas that blocks raycasts.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void Start() { }
		protected virtual void OnDisable() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

	public class BaseEventData
	{
		/// <summary>
		/// The event system passed in is dropped in this stub, while Unity's BaseEventData keeps it
		/// for its currentInputModule and selectedObject.
		/// </summary>
		public BaseEventData(EventSystem eventSystem) { }
	}

	/// <summary>One pointer's state, as the host fills it for a press, drag or release.</summary>
	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 pressPosition { get; set; }
		public Camera pressEventCamera { get; set; }
	}

	public struct RaycastResult
	{
		public GameObject gameObject;
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> live = new List<EventSystem>();

		/// <summary>The first enabled event system, as in Unity.</summary>
		public static EventSystem current { get { return live.Count > 0 ? live[0] : null; } }

		[SerializeField] private int m_DragThreshold = 10;
		public int pixelDragThreshold { get { return m_DragThreshold; } set { m_DragThreshold = value; } }

		protected override void OnEnable() { live.Add(this); }
		protected override void OnDisable() { live.Remove(this); }

		/// <summary>The UI objects under eventData.position, topmost first.</summary>
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
			var hits = new List<(int[] depth, GameObject go)>();
			foreach (UI.Graphic g in FindObjectsOfType<UI.Graphic>())
			{
				if (!g.raycastTarget || !g.isActiveAndEnabled || !(g.transform is RectTransform rt)) continue;
				Canvas canvas = g.canvas;
				// Any canvas takes part here with no GraphicRaycaster on it, which Unity requires.
				// The walk up for CanvasGroups also does not stop at ignoreParentGroups, as
				// Unity's does.
				if (canvas == null || !BlocksRaycasts(g.transform)) continue;
				if (RectTransformUtility.RectangleContainsScreenPoint(rt, eventData.position, canvas.eventCamera))
					hits.Add((DrawOrder(g.transform), g.gameObject));
			}
			// Order comes only from sibling paths, across canvases too, unlike Unity, which sorts
			// first by camera depth and by canvas sorting layer and order.
			hits.Sort((a, b) => CompareDepth(b.depth, a.depth));
			foreach (var h in hits) raycastResults.Add(new RaycastResult { gameObject = h.go });
		}

		static bool BlocksRaycasts(Transform t)
		{
			for (; t != null; t = t.parent)
			{
				CanvasGroup group = t.GetComponent<CanvasGroup>();
				if (group != null && group.enabled && !group.blocksRaycasts) return false;
			}
			return true;
		}

		// Sibling indices from the root down: a later sibling, or a child, is drawn above.
		static int[] DrawOrder(Transform t)
		{
			var path = new List<int>();
			for (; t != null; t = t.parent) path.Insert(0, t.GetSiblingIndex());
			return path.ToArray();
		}

		static int CompareDepth(int[] a, int[] b)
		{
			for (int i = 0; i < a.Length && i < b.Length; i++)
				if (a[i] != b[i]) return a[i].CompareTo(b[i]);
			return a.Length.CompareTo(b.Length);
		}
	}

	public enum EventTriggerType { PointerDown = 2, PointerUp = 3, PointerClick = 4, Drag = 5, BeginDrag = 13, EndDrag = 14 }

	/// <summary>Calls the entries whose event type matches each pointer event it receives.</summary>
	public class EventTrigger : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerClickHandler,
		IBeginDragHandler, IDragHandler, IEndDragHandler
	{
		[System.Serializable]
		public class TriggerEvent : Events.UnityEvent<BaseEventData> { }

		[System.Serializable]
		public class Entry
		{
			public EventTriggerType eventID = EventTriggerType.PointerClick;
			public TriggerEvent callback = new TriggerEvent();
		}

		[SerializeField] private List<Entry> m_Delegates = new List<Entry>();
		public List<Entry> triggers { get { return m_Delegates; } set { m_Delegates = value; } }

		void Execute(EventTriggerType id, BaseEventData eventData)
		{
			foreach (Entry e in m_Delegates.ToArray())
				if (e.eventID == id) e.callback?.Invoke(eventData);
		}

		public virtual void OnPointerDown(PointerEventData eventData) { Execute(EventTriggerType.PointerDown, eventData); }
		public virtual void OnPointerUp(PointerEventData eventData) { Execute(EventTriggerType.PointerUp, eventData); }
		public virtual void OnPointerClick(PointerEventData eventData) { Execute(EventTriggerType.PointerClick, eventData); }
		public virtual void OnBeginDrag(PointerEventData eventData) { Execute(EventTriggerType.BeginDrag, eventData); }
		public virtual void OnDrag(PointerEventData eventData) { Execute(EventTriggerType.Drag, eventData); }
		public virtual void OnEndDrag(PointerEventData eventData) { Execute(EventTriggerType.EndDrag, eventData); }
	}
}
