/*
 * Shows a debug label over each camp point with the timing and reward values of the cat placed
 * there. Start creates one label per point, inactive points included, and positions it once from
 * the point's world position. Update then rewrites those texts every frame while the area is the
 * base camp.
 */
using UnityEngine;
using UnityEngine.UI;

public class DebugFunnyCatViewer : MonoBehaviour
{
    [SerializeField] private Text textPrefab;
    private CampPoint[] points;
    private Text[] pointsText;

    void Start()
    {
        points = CampManager.inst.GetComponentsInChildren<CampPoint>(true);

        pointsText = new Text[points.Length];

        for (int i=0; i<points.Length; ++i)
        {
            pointsText[i] = GameObject.Instantiate<Text>(textPrefab);
            pointsText[i].transform.SetParent(transform, false);
            // The position is computed only here, so the labels do not follow points that move
            // later.
            pointsText[i].transform.position = GameUtils.WorldToUIPosition(points[i].transform.position, transform as RectTransform, MeowCamera.cam);
        }
    }

    void Update()
    {
        bool isBaseCamp = AreaManager.inst.IsBaseCamp();
        for(int i=0; i<points.Length; ++i)
        {
            if(!points[i].emptyCat)
            {
                if(isBaseCamp)
                {
                    FunnyCat cat = points[i].placeCat;
                    // Tick values are multiplied by 0.0000001 to show seconds, so an aniTicks of
                    // 30,000,000 prints as T:3.
                    pointsText[i].text = string.Format("T:{0:0},E:{1:0},R:{2:0},F:{3}",
                        cat.data.aniTicks * 0.0000001f,
                        FunnyCat.CalcElapsedTicks(TimeManager.inst.utcNow.Ticks, cat.data.startTicks) * 0.0000001f,
                        cat.data.remainTicks * 0.0000001f,
                        cat.data.totalRewardFloccus
                        );
                }
                else
                {
                    pointsText[i].text = string.Empty;
                }
            }
        }
    }
}
