/*
 * Switches a lamp with the Kkukkuk cat's hand. Hand frame 0 sets body and light to frame 1, hand
 * frame 3 sets them back to 0, and other frames change nothing. Active subscribes to hand changes
 * only for Kkukkuk cats; Inactive unsubscribes and turns the lamp off.
 */
using UnityEngine;

/// <summary>
/// 램프 인테리어씬 애니메이션
/// </summary>
public class LampInteriorAnimation : InteriorAnimation
{
    [SerializeField]
    private SpriteChanger body;

    [SerializeField]
    private SpriteChanger lightImage;

    private KkukkukAnimation kkukkuk;

    public override void Active(int id, CatAnimation catAni)
    {
        base.Active(id, catAni);

        if(catAni is KkukkukAnimation)
        {
            kkukkuk = catAni as KkukkukAnimation;
            kkukkuk.handChanger.AddSpriteChangeListener(OnHandSpriteChange);
        }
    }

    public override void Inactive(int id, CatAnimation catAni)
    {
        base.Inactive(id, catAni);

        // Null when the cat was not a Kkukkuk, so there is nothing to unsubscribe.
        if(kkukkuk != null)
        {
            kkukkuk.handChanger.RemoveSpriteChangeListener(OnHandSpriteChange);
            kkukkuk = null;
        }

        body.Change(0);
        lightImage.Change(0);
    }

    private void OnHandSpriteChange(int index)
    {
        if(index == 0)
        {
            body.Change(1);
            lightImage.Change(1);
        }
        else if(index == 3)
        {
            body.Change(0);
            lightImage.Change(0);
        }
    }

    public override Vector2 GetOffset(int id)
    {
        // 고양이 애니메이션 위치 보정
        return transform.position;
    }
}
