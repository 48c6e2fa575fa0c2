/*
 * Touch region that forwards its pointer-down and drag events, together with itself, to the
 * serialized ResearchTool, which decides what they do. Its ID is the sibling index read in Awake,
 * and this is the value the tool passes to the cat.
 */
using Gpm.Ui;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ResearchTouchArea : MonoBehaviour,
    IPointerDownHandler, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    [SerializeField]
    private ResearchTool tool;

    [SerializeField]
    private Image _image;
    [SerializeField]
    private RectTransform _rectTransform;

    public Image image { get { return _image; } }
    public RectTransform rectTransform { get { return _rectTransform; } }
    public int touchAreaID { get; private set; }

    private void Awake()
    {
        // Read once, so moving the object in the hierarchy later does not change its ID.
        touchAreaID = transform.GetSiblingIndex();
    }

    /// <summary>
    /// Virtual so that a subclass can change pointer-down handling.
    /// </summary>
    public virtual void OnPointerDown(PointerEventData eventData)
    {
        tool.PointerDown(eventData, this);
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        tool.BeginDrag(eventData, this);
    }

    public void OnDrag(PointerEventData eventData)
    {
        tool.Drag(eventData, this);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        tool.EndDrag(eventData, this);
    }
}
