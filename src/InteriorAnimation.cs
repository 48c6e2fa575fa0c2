using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 인게임 인테리어 애니메이션 클래스
/// </summary>
[DisallowMultipleComponent]
public abstract class InteriorAnimation : MonoBehaviour
{
    /// <summary>
    /// 고양이에 맞는 위치값을 구한다
    /// id: 고양이 번호
    /// </summary>
    public abstract Vector2 GetOffset(int id);

    /// <summary>
    /// 활성화후 나갈수 있는지
    /// </summary>
    public virtual bool canGoOut
    {
        // By default a cat may leave after activation. Subclasses can override this.
        get { return true; }
    }

    /// <summary>
    /// 활성중인 고양이 아이디
    /// </summary>
    protected List<int> activeID = new List<int>();

    /// <summary>
    /// 애니메이션 활성
    /// </summary>
    public virtual void Place()
    {
    }

    /// <summary>
    /// 활성화시 애니메이션 설정
    /// </summary>
    public virtual void Active(int id, CatAnimation ani)
    {
        // Ids are added without a duplicate check, and Remove drops one occurrence. activeID.Count
        // is how subclasses tell whether any cat remains.
        activeID.Add(id);
    }
    
    /// <summary>
    /// 비활성화시 애니메이션 설정
    /// </summary>
    public virtual void Inactive(int id, CatAnimation ani)
    {
        activeID.Remove(id);
    }

    /// <summary>
    /// 고양이에 맞는 회전값을 구한다
    /// id: 고양이 번호
    /// </summary>
    public virtual float GetAngle(int id)
    {
        // No extra rotation by default. Overrides add their own angle to this.
        return 0f;
    }
}
