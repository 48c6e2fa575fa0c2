using UnityEngine;
using System.Collections;

/// <summary>
/// 벽난로 인테리어씬 애니메이션
/// </summary>
public class ChristmasFireplaceInteriorAnimation : InteriorAnimation
{
    [SerializeField]
    private SpriteChanger fire;

    private void Start()
    {
        // Runs for the object's whole life, whether or not a cat is present.
        StartCoroutine(FireAnimation());
    }

    /// <summary>
    /// 위치값 설정
    /// </summary>
    public override Vector2 GetOffset(int id)
    {
        return transform.position;
    }

    /// <summary>
    /// 불이 타닥타닥 타는 거
    /// </summary>
    private IEnumerator FireAnimation()
    {
        while(true)
        {
            fire.Change(0);
            // WaitForSeconds follows Unity's time scale, not the game's animationTimeScale.
            yield return new WaitForSeconds(0.2f);
            fire.Change(1);
            yield return new WaitForSeconds(0.2f);
        }
    }
}
