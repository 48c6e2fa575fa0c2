/*
 * Drives a cap interior in two modes. For cats implementing IMoveableCap, LateUpdate pins the cap
 * each frame to the pivot the cat animation supplies, and cats sit at the interior's position. For
 * a StandAnimation keyed Ppaekkom, Update cycles the cap through idle, rise and lower states every
 * 2 scaled seconds, each move taking 0.5 s, and cats sit at capPivot. Active and Inactive restore
 * the cap to the position captured in Awake.
 */
using UnityEngine;

/// <summary>
/// 빼꼼 뚜껑 인테리어씬 애니메이션
/// </summary>
public class MoveCapInteriorAnimation : ActivateInteriorAnimation
{
    private enum PpaekkomState
    {
        None,
        MoveUp,
        MoveDown,
    }

    /// <summary>
    /// Implemented by cat animations that move the cap themselves; the returned point becomes the
    /// cap's world position.
    /// </summary>
    public interface IMoveableCap
    {
        Vector3 GetCapPivot();
    }

    private const float NONE_TIME = 4f; //아무것도 아님
    private const float MOVE_TIME = 0.5f;   //이동시간
    private const float MOVE_DOWN_ENTRY_TIME = 2f;

    [SerializeField]
    private Transform cap;

    [SerializeField]
    private Transform capPivot;

    [SerializeField]
    private float moveUpDist = 1f;

    private StandAnimation ppaekkom;

    private IMoveableCap moveableCap;

    private Vector2 capOriginPos;
    private PpaekkomState aniState;
    private float aniTime;

    protected override void Awake()
    {
        base.Awake();
        // Captured once so every activation can put the cap back at its starting spot.
        capOriginPos = cap.transform.localPosition;
    }

    public override void Active(int id, CatAnimation catAni)
    {
        base.Active(id, catAni);

        cap.localPosition = capOriginPos;

        // A cat that supplies its own cap pivot takes priority over the Ppaekkom key check.
        if(catAni is IMoveableCap)
        {
            moveableCap = catAni as IMoveableCap;
        }
        else if(catAni.animationKey == "Ppaekkom")
        {
            // The cast yields null if a Ppaekkom animation is not a StandAnimation, which leaves
            // Update idle.
            ppaekkom = catAni as StandAnimation;
            aniTime = 0f;
            aniState = PpaekkomState.None;
        }
    }
    
    public override void Inactive(int id, CatAnimation catAni)
    {
        base.Inactive(id, catAni);

        cap.localPosition = capOriginPos;
        ppaekkom = null;
        moveableCap = null;
    }
    
    private void Update()
    {
        if(ppaekkom != null)
        {
            aniTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;

            // Each state lasts MOVE_DOWN_ENTRY_TIME of 2 scaled seconds before moving to the next
            // state, in the order None, MoveUp, MoveDown, None.
            switch(aniState)
            {
                case PpaekkomState.None:
                    if(aniTime > MOVE_DOWN_ENTRY_TIME)
                    {
                        aniTime = 0;
                        aniState = PpaekkomState.MoveUp;
                    }
                    break;

                case PpaekkomState.MoveUp:
                    // The rise finishes after MOVE_TIME of 0.5 s; for example, at 0.25 s the cap
                    // is halfway. Lerp clamps, so the cap then stays up until the 2 s mark.
                    cap.localPosition = Vector2.Lerp(capOriginPos, capOriginPos + new Vector2(0, moveUpDist), aniTime / MOVE_TIME);

                    if(aniTime > MOVE_DOWN_ENTRY_TIME)
                    {
                        aniTime = 0;
                        aniState = PpaekkomState.MoveDown;
                    }
                    break;

                case PpaekkomState.MoveDown:
                    cap.localPosition = Vector2.Lerp(capOriginPos + new Vector2(0, moveUpDist), capOriginPos, aniTime / MOVE_TIME);

                    if(aniTime > MOVE_DOWN_ENTRY_TIME)
                    {
                        aniTime = 0;
                        aniState = PpaekkomState.None;
                    }
                    break;
            }
        }
    }

    /// <summary>
    /// LateUpdate runs after the frame's Update calls, so the cap follows the pivot after the cat
    /// animation has moved it.
    /// </summary>
    private void LateUpdate()
    {
        if(moveableCap != null)
        {
            cap.transform.position = moveableCap.GetCapPivot();
        }
    }

    public override Vector2 GetOffset(int id)
    {
        if(moveableCap != null) // 코코의 경우
        {
            return transform.position;
        }
        else
        {
            return capPivot.position;
        }
    }
}
