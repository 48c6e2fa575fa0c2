/*
 * A tooltip panel that Init places at a screen point, sizes and fills with text; the next left
 * click after it opens destroys it. For canvases not in overlay mode, the point is converted
 * through the canvas camera.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class Tooltip : MonoBehaviour
{
    public int id;
    public Text value;

    public void Init(int id, Vector2 worldPos, Vector2 size, string tooltip)
    {
        var canvas = GetComponentInParent<Canvas>();
        var trans = GetComponent<RectTransform>();
        var pos = Vector2.zero;

        if (canvas.renderMode == RenderMode.ScreenSpaceOverlay)
        {
            pos = worldPos;
        }
        else
        {
            // The screen point becomes canvas-local, then world space, for camera and world
            // canvases.
            RectTransformUtility.ScreenPointToLocalPointInRectangle((RectTransform)canvas.transform, worldPos, canvas.worldCamera, out pos);
            pos = canvas.transform.TransformPoint(pos);
        }

        trans.position = pos;
        // Keeps x and y but zeroes the z of the anchored position.
        trans.anchoredPosition3D = trans.anchoredPosition;
        // With a centred pivot, this shift puts the top-left corner at the point.
        trans.anchoredPosition += new Vector2(size.x / 2, -size.y / 2);
        trans.sizeDelta = size;

        SetText(tooltip);
        StartCoroutine(CheckDestroy());

        this.id = id;
    }

    public void SetText(string text)
    {
        value.text = text;
    }

    public void Destroy()
    {
        Destroy(gameObject);
    }
    private IEnumerator CheckDestroy()
    {
        while (true)
        {
            // The frame is yielded first, so the click that opened the tooltip cannot close it.
            yield return null;

            if (Input.GetMouseButtonDown(0))
            {
                Destroy();
            }
        }
    }

}
