/*
 * Shows a cat picture rising from a magic hat when a magic cat reaches its end frame. Active hides
 * the picture, subscribes to the MagicAnimation end frame and rebuilds the list of common cat
 * sprites whose unlock keys are unlocked. Each end frame event then starts a coroutine that picks
 * one sprite at random, raises it, holds it for two seconds and lowers it again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 마술모자 인테리어씬 애니메이션
/// </summary>
public class MagicInteriorAnimation : InteriorAnimation
{
    /// <summary>고양이 사진 중 하나를 보여줄 스프라이트 렌더러</summary>
    [SerializeField]
    private SpriteRenderer spriteRenderer;

    /// <summary>고양이가 스킬을 사용했음을 알리는 애니메이션</summary>
    private MagicAnimation magicAni;

    /// <summary>고양이 사진들</summary>
    private List<Sprite> catSprites = new List<Sprite>();

    private const float MOVE_TIME = 0.2f;   //이동시간(n초동안 올라감)

    /// <summary>
    /// 위치값 설정
    /// </summary>
    public override Vector2 GetOffset(int id)
    {
        return transform.position;
    }

    /// <summary>
    /// 활성화시 애니메이션 설정
    /// </summary>
    public override void Active(int id, CatAnimation catAni)
    {
        base.Active(id, catAni);
        // Hidden up front so a picture left from an earlier cat is not shown.
        spriteRenderer.gameObject.SetActive(false);

        if(catAni is MagicAnimation)
        {
            magicAni = catAni as MagicAnimation;
            magicAni.RegistEndFrameListener(OnAction);

            // Cleared first so repeated activations do not add duplicate sprites.
            catSprites.Clear();
            SpriteAtlas atlas = AtlasManager.GetGroup("SmallCatAtlasGroup").Find(CatGrade.Common.ToString());
            foreach(string key in IDatabase<CatDatabase>.inst.commonCats)   // 일반 고양이 키값 읽기
            {
                // Only cats whose unlock keys are all unlocked by the unlock database contribute a
                // picture.
                if(IDatabase<UnlockDatabase>.inst.IsUnlockKeys(IDatabase<CatDatabase>.inst.cats[key].unlockKeys))
                {
                    catSprites.Add(atlas.Find(key + "_Small02")); // 키값에 맞는 스몰캣 아틀라스 대입
                }
            }
        }
    }

    /// <summary>
    /// 비활성화시 애니메이션 설정
    /// </summary>
    public override void Inactive(int id, CatAnimation catAni)
    {
        base.Inactive(id, catAni);

        if(magicAni != null)
        {
            magicAni.RemoveEventAll();
        }
    }

    /// <summary>
    /// 마술모자
    /// </summary>
    private void OnAction()
    {
        StartCoroutine(AniUpdate());
    }

    private IEnumerator AniUpdate()
    {
        float deltaTime = 0f;
        Vector2 originPos = new Vector2(0.12f, -2f);
        Vector2 activePos = new Vector2(0.12f, -0.22f);

        // Integer Random.Range excludes the upper bound, so every index in the list can be chosen.
        spriteRenderer.sprite = catSprites[Random.Range(0, catSprites.Count)];
        spriteRenderer.gameObject.SetActive(true);

        while(deltaTime < MOVE_TIME)
        {
            // The Lerp fraction runs from 0 to 1 over MOVE_TIME; with 0.05 s frames, the picture
            // covers a quarter of the way per frame.
            spriteRenderer.transform.localPosition = Vector2.Lerp(originPos, activePos, deltaTime / MOVE_TIME);
            yield return null; //프레임 단위로 처리
            deltaTime += TimeManager.inst.deltaTime;
        }

        // Snapped to the end point because the loop exits before the fraction reaches exactly 1.
        spriteRenderer.transform.localPosition = activePos;
        // This pause uses Unity's WaitForSeconds rather than TimeManager time.
        yield return new WaitForSeconds(2);

        deltaTime = 0f;
        while(deltaTime < MOVE_TIME)
        {
            spriteRenderer.transform.localPosition = Vector2.Lerp(activePos, originPos, deltaTime / MOVE_TIME);
            yield return null; //프레임 단위로 처리
            deltaTime += TimeManager.inst.deltaTime;
        }

        spriteRenderer.gameObject.SetActive(false);
    }
}
