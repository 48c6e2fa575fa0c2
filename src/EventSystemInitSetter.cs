/*
 * Sets the EventSystem's pixel drag threshold from a distance in centimetres, using the screen
 * DPI.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class EventSystemInitSetter : MonoBehaviour
{
    private const float inchToCm = 2.54f;

    [SerializeField]
    private EventSystem eventSystem;

    [SerializeField]
    private float dragThresholdCM = 0.5f;

    private void Reset()
    {
        eventSystem = GetComponent<EventSystem>();
    }

    private void Awake()
    {
        // Example: 0.5 cm at 320 dpi gives 0.5 * 320 / 2.54 = 62.99, truncated to 62 pixels.
        eventSystem.pixelDragThreshold = (int)(dragThresholdCM * Screen.dpi / inchToCm);
    }
}
