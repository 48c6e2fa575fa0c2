/*
 * Bobs each configured background object up and down on a sine wave and keeps an optional linked
 * camp point glued to it. Awake captures each target's starting local position and its world
 * offset to the camp point. Update then advances a per-entry phase by scaled game time, sets the
 * target's local Y from that phase, and moves the camp point to follow.
 */
using UnityEngine;

public class BaseCamp2Animation : MonoBehaviour
{
    [System.Serializable]
    public struct BackgroundMoveAnimationInfo
    {
        public GameObject target;
        public GameObject campPoint;
        public float minY;
        public float maxY;
        public float speed;
    }

    [SerializeField] private BackgroundMoveAnimationInfo[] ani;

    private float[] currTime;

    private Vector3[] originPos;
    private Vector3[] targetOffset;

    private void Awake()
    {
        // The three arrays run parallel to ani, one slot per entry, so ani must not change length
        // after Awake.
        currTime = new float[ani.Length];
        originPos = new Vector3[ani.Length];
        targetOffset = new Vector3[ani.Length];

        for (int i = 0; i < ani.Length; ++i)
        {
            originPos[i] = ani[i].target.transform.localPosition;

            // The offset is measured in world space before any bobbing, so the camp point keeps
            // this exact gap from the target.
            if (ani[i].campPoint != null)
                targetOffset[i] = ani[i].campPoint.transform.position - ani[i].target.transform.position;
        }

    }

    private void Update()
    {

        for (int i = 0; i < ani.Length; ++i)
        {
            // Phase grows by speed × deltaTime × 10 × animationTimeScale; with speed 0.5,
            // deltaTime 0.02 and scale 1, it gains 0.1 radians per frame.
            currTime[i] += (ani[i].speed * TimeManager.inst.deltaTime * 10 * TimeManager.inst.animationTimeScale);

            // maxY is the amplitude around the original Y. With maxY 3, the target swings between
            // originY - 3 and originY + 3.
            float currY = originPos[i].y + Mathf.Sin(currTime[i]) * ani[i].maxY;

            // X keeps its current value, but local Z is forced to 0 on every frame.
            ani[i].target.transform.localPosition = new Vector3(ani[i].target.transform.localPosition.x, currY, 0);

            if (ani[i].campPoint != null)
                ani[i].campPoint.transform.position = ani[i].target.transform.position + targetOffset[i];
        }

    }
}
