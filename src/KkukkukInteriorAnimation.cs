using UnityEngine;

/// <summary>
/// 쿡쿡이 인테리어 애니메이션
/// </summary>
public class KkukkukInteriorAnimation : InteriorAnimation
{
    [SerializeField]
    protected SpriteChanger body;

    protected KkukkukAnimation kkukkuk;

    /// <summary>
    /// 활성화시 쿡쿡이 인테리어 객체 가져옴
    /// </summary>
    public override void Active(int id, CatAnimation catAni)
    {
        base.Active(id, catAni);

        if(catAni is KkukkukAnimation)
        {
            kkukkuk = catAni as KkukkukAnimation;
            // Subscribed here and removed in Inactive. Only the latest Kkukkuk cat is tracked.
            kkukkuk.handChanger.AddSpriteChangeListener(OnHandSpriteChange);
        }
    }

    /// <summary>
    /// 비활성화시 쿡쿡이 인테리어 객체 제거
    /// </summary>
    public override void Inactive(int id, CatAnimation catAni)
    {
        base.Inactive(id, catAni);

        if(kkukkuk != null)
        {
            kkukkuk.handChanger.RemoveSpriteChangeListener(OnHandSpriteChange);
            kkukkuk = null;
        }

        // Returns the body to frame 0 whenever any cat leaves.
        body.Change(0);
    }

    /// <summary>
    /// 인테리어를 리스너 통해 스프라이트 변경
    /// </summary>
    protected virtual void OnHandSpriteChange(int index)
    {
        // Maps hand frames 0 to 5 onto body frames. Other indices leave the body unchanged.
        switch(index)
        {
            // 힘 주는중
            case 0:
                body.Change(2);
                break;

            // 던지기 전까지
            case 1:
                body.Change(0);
                break;
            
            // 던짐
            case 2:
                body.Change(1);
                break;

            // 던지기 준비
            case 3:
                body.Change(2);
                break;
            
            // 던지기 준비 완료
            case 4:
                body.Change(0);
                break;
            
            // 던지기 준비 완료
            case 5:
                body.Change(1);
                break;
        }
    }

    /// <summary>
    /// 해당 인테리어의 위치 리턴
    /// </summary>
    public override Vector2 GetOffset(int id)
    {
        return transform.position;
    }
}
