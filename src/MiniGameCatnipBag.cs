/*
 * Each late frame this object eases toward target2 while any CatnipPoint UI item animation is
 * running, and toward target1 otherwise.
 */
using UnityEngine;

public class MiniGameCatnipBag : MonoBehaviour
{
    public RectTransform target1;
    public RectTransform target2;
    float smoothing = 4f;

    RectTransform currTarget { get; set; }
    void LateUpdate()
    {
        currTarget = (CatnipPoint.uiItemAniCnt > 0 ? target2 : target1);

        transform.position = Vector3.Lerp(transform.position, currTarget.position, TimeManager.inst.deltaTime * smoothing);
    }
}
