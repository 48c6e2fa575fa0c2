/*
 * Extends the Kkukkuk interior with a ghost bottle. Each hand frame from a Kkukkuk cat sets a body
 * frame at once and schedules a follow-up frame after a 0.1 countdown. For pillow-sleep or bat-set
 * cats, the body instead alternates between frames 2 and 3 every 0.2 scaled seconds. Update picks
 * the mode from whichever animation reference is set.
 */
using UnityEngine;

/// <summary>
/// 유령 인테리어 애니메이션
/// </summary>
public class GhostBottleInteriorAnimation : KkukkukInteriorAnimation
{
    private PillowSleepAnimation pillowSleepAni;
    private BatSetAnimation batSetAnimation;
    private float aniDeltaTime;
    private int nextIndex;

    /// <summary>
    /// 활성화시 애니메이션 설정
    /// </summary>
    public override void Active(int id, CatAnimation catAni)
    {
        base.Active(id, catAni);

        if(catAni is PillowSleepAnimation)
        {
            pillowSleepAni = catAni as PillowSleepAnimation;
        }

        if(catAni is BatSetAnimation)
        {
            batSetAnimation = catAni as BatSetAnimation;
        }

        // Starting at zero makes Update apply nextIndex on the first frame when a Kkukkuk cat is
        // present.
        aniDeltaTime = 0f;
    }

    /// <summary>
    /// 비활성화시 애니메이션 설정
    /// </summary>
    public override void Inactive(int id, CatAnimation catAni)
    {
        base.Inactive(id, catAni);
        pillowSleepAni = null;
        batSetAnimation = null;
    }

    protected override void OnHandSpriteChange(int index)
    {
        // Hand frames 0 and 3 show a shifted pose followed by frame 5 or 3. Frames 1 and 4 show
        // frame 1 followed by the default 0, and frames 2 and 5 show 0.
        switch(index)
        {
            // 고양이 손위치 보정
            case 0:
                body.Change(4);
                nextIndex = 5;
                break;

            // 기본모습 + 눈 튕겨남
            case 1:
                body.Change(1);
                nextIndex = 0;
                break;

            // 기본모습
            case 2:
                body.Change(0);
                nextIndex = 0;
                break;

            // 고양이 손위치 보정
            case 3:
                body.Change(2);
                nextIndex = 3;
                break;

            // 기본모습 + 눈 튕겨남
            case 4:
                body.Change(1);
                nextIndex = 0;
                break;

            // 기본모습
            case 5:
                body.Change(0);
                nextIndex = 0;
                break;
        }

        // Each hand change restarts the 0.1 countdown before nextIndex is shown.
        aniDeltaTime = 0.1f;
    }

    private void Update()
    {
        if(activeID.Count > 0)
        {
            if(kkukkuk != null)
            {
                // Also scaled by the cat's animationSpeed. Once the timer is at or below zero,
                // nextIndex is applied every frame until the next hand change refills it.
                aniDeltaTime -= TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * kkukkuk.animationSpeed;
                if(aniDeltaTime <= 0)
                {
                    body.Change(nextIndex);
                }
            }
            else if(pillowSleepAni != null || batSetAnimation != null)
            {
                aniDeltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
                if(aniDeltaTime >= 0.2f)
                {
                    // Reset to zero instead of subtracting, so surplus time is dropped.
                    aniDeltaTime = 0f;
                    body.Change(body.index == 2 ? 3 : 2);
                }
            }
        }
    }
}
