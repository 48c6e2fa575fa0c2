using UnityEngine;
using UnityEngine.UI;

public class ResoultionChecker : MonoBehaviour
{
    [SerializeField]
    private Canvas canvas;

    [SerializeField]
    private RectTransform uiRoot;

    [SerializeField]
    private Image letterBoxTop;

    [SerializeField]
    private Image letterBoxBottom;


    private void Awake()
    {
        // Must run before other UI reads the reference resolution.
        UI.referenceResoultion = canvas.GetComponent<CanvasScaler>().referenceResolution;

        //옛날 폰에서는 엄청 길쭉한 북면북 해상도 때문에 이미지가 잘리는 버그가 있음
        // 따라서 UI해상도 2:3 고정시키고 그래도 엄청 길쭉하면 레터박스 적용시켜서 짜름
        if (UI.fixUIResolution)
        {
            uiRoot.anchorMin = new Vector2(0.5f, 0.5f);
            uiRoot.anchorMax = new Vector2(0.5f, 0.5f);
            // Fixed 1440x2560 centred root; the letterboxes cover the rest on taller screens.
            uiRoot.sizeDelta = new Vector2(1440f, 2560f);

            if (letterBoxTop != null)
            {
                letterBoxTop.gameObject.SetActive(true);
                letterBoxBottom.gameObject.SetActive(true);
            }
        }
    }
}
