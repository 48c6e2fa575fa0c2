/*
 * Fades a UI Graphic back and forth between color1 and color2, each leg taking duration seconds.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Graphic))]
public class UIColorPingPong : MonoBehaviour
{
    private Graphic g { get; set; }

    public Color color1 = new Color(1, 1, 1, 0);
    public Color color2 = Color.white;
    public float duration = 1f;
    private float accumTime;

    void Awake()
    {
        g  = GetComponent<Graphic>();
    }

    void Update()
    {
        accumTime += Time.deltaTime;

        // Swaps the colors after each finished leg so the lerp always runs from color1 to color2;
        // the loop handles frames longer than duration.
        while (accumTime >= duration)
        {
            accumTime -= duration;
            var temp = color1;
            color1 = color2;
            color2 = temp;
        }

        var t = Mathf.Clamp01(accumTime / duration);
        g.color = Color.Lerp(color1, color2, t);
    }
}
