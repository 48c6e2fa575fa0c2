/*
 * Animates a table flipped by an overturn cat. Active subscribes to the cat's body sprite changes.
 * Body frame 1 starts a coroutine that swaps table and food to their flipped frames and slides
 * them together from MOVE_START to MOVE_END. Body frame 0 restores their frames and the table
 * position captured in Awake. Food is shown only for overturn cats and made visible again on
 * Inactive.
 */
using UnityEngine;
using System.Collections;

// 식탁 엎기 인테리어씬 애니메이션
public class OverturnInteriorAnimation : InteriorAnimation
{
    public const float TIME = 1.2f;

    [SerializeField]
    private SpriteChanger table;

    [SerializeField]
    private SpriteChanger food;

    private Vector3 originPos;

    private readonly Vector3 MOVE_START = new Vector3(1.1f, -3.94f); //140p 캡쳐본 기준
    private readonly Vector3 MOVE_END = new Vector3(2.7f, -1.4f);

    private OverturnAnimation overturn;

    private Coroutine aniUpdate;


    private void Awake()
    {
        originPos = table.transform.localPosition;
    }

    public override void Active(int id, CatAnimation ani)
    {
        base.Active(id, ani);

        if(ani is OverturnAnimation)
        {
            overturn = ani as OverturnAnimation;
            overturn.bodyChanger.AddSpriteChangeListener(OnBodyChange);
            food.visible = true;
        }
        else
        {
            food.visible = false;
        }

    }

    public override void Inactive(int id, CatAnimation ani)
    {
        base.Inactive(id, ani);

        // Stopped before overturn is cleared, because the coroutine reads overturn.animationSpeed
        // every frame.
        if(aniUpdate != null)
        {
            StopCoroutine(aniUpdate);
            aniUpdate = null;
        }

        if(overturn != null)
        {
            overturn.bodyChanger.RemoveSpriteChangeListener(OnBodyChange);
            overturn = null;
        }

        food.visible = true;
    }

    public override Vector2 GetOffset(int id)
    {
        // 고양이 애니메이션 위치 보정
        return transform.position;
    }

    private void OnBodyChange(int index)
    {
        // Frame 0 resets only when a throw was started.
        if(index == 0)
        {
            if(aniUpdate != null)
            {
                aniUpdate = null;
                EndAnimation();
            }
        }
        else if(index == 1)
        {
        // A throw only starts while an overturn cat is subscribed.
        if(overturn != null)
        {
            aniUpdate = StartCoroutine(Throw());
        }
        }
    }

    private IEnumerator Throw()
    {
        table.Change(1);
        food.Change(1);
        table.transform.localPosition = MOVE_START;
        // Food follows the table's position at every step.
        food.transform.localPosition = table.transform.localPosition;

        float deltaTime = 0f;
        while(deltaTime < TIME)
        {
            yield return null;
            // Also multiplied by the cat's animationSpeed so the throw keeps pace with the cat.
            deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * overturn.animationSpeed;
            // The slide completes in 0.6 units of scaled time while the loop runs to TIME 1.2, and
            // Lerp clamps, so the table rests at MOVE_END for the remainder. At speed 2 and scale
            // 1, it arrives after 0.3 s.
            table.transform.localPosition = Vector3.Lerp(MOVE_START, MOVE_END, deltaTime / 0.6f);
            food.transform.localPosition = table.transform.localPosition;
        }

        table.transform.localPosition = MOVE_END;
        food.transform.localPosition = table.transform.localPosition;
    }

    private void EndAnimation()
    {
        table.Change(0);
        food.Change(0);
        table.transform.localPosition = originPos;
        food.transform.localPosition = originPos;
    }
}
