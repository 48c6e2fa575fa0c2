/*
 * Animates a garlic board for the Kkukkuk cat. Active hooks the cat's hand sprite changes. Hand
 * frames 0 and 3 start a short coroutine that swaps the garlic frame and tilts the board by plus
 * or minus 3 degrees for 0.2 of the cat's animation time. Garlic is hidden for other cats and made
 * visible again on Inactive.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 마늘 인테리어씬 애니메이션
/// </summary>
public class GarlicInteriorAnimation : InteriorAnimation
{
    [SerializeField]
    private Transform board;

    [SerializeField]
    private SpriteChanger garlic;

    private KkukkukAnimation kkukkuk;
    private Coroutine aniUpdate;

    public override void Active(int id, CatAnimation catAni)
    {
        base.Active(id, catAni);

        if(catAni is KkukkukAnimation)
        {
            kkukkuk = catAni as KkukkukAnimation;
            // The listener is removed in Inactive, which uses the kept reference to unsubscribe.
            kkukkuk.handChanger.AddSpriteChangeListener(OnHandSpriteChange);
            garlic.visible = true;
        }
        else
        {
            garlic.visible = false;
        }
    }

    public override void Inactive(int id, CatAnimation catAni)
    {
        base.Inactive(id, catAni);

        if(kkukkuk != null)
        {
            kkukkuk.handChanger.RemoveSpriteChangeListener(OnHandSpriteChange);
            kkukkuk = null;
        }

        garlic.visible = true;
        board.localRotation = Quaternion.identity;
        garlic.Change(0);
    }

    public override Vector2 GetOffset(int id)
    {
        // 고양이 애니메이션 위치 보정
        return transform.position;
    }

    private void OnHandSpriteChange(int index)
    {
        if(index == 0 || index == 3)
        {
            // A new press cuts the previous one short and resets the board first, so tilts never
            // stack.
            if(aniUpdate != null)
            {
                StopCoroutine(aniUpdate);
                EndAnimation();
            }

            aniUpdate = StartCoroutine(Deulsseok(index));
        }
    }

    private IEnumerator Deulsseok(int index)
    {
        garlic.Change(1);
        board.localRotation = Quaternion.Euler(0, 0, index == 0 ? 3f : -3f);

        // Waits in the cat's animation time, so it follows that cat's speed rather than real
        // seconds.
        yield return new WaitForAnimationTime(kkukkuk, 0.2f);
        EndAnimation();
    }

    private void EndAnimation()
    {
        garlic.Change(0);
        board.localRotation = Quaternion.identity;
    }
}
