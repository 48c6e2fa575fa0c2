/*
 * Drives a Christmas tree interior with three cat slots: tree, wire and gift box. A looping
 * coroutine blinks the lights and wire every 0.2 scaled seconds. lightIndex picks which pair of
 * light frames is used: 0/1 when idle and 2/3 while a cat is active. Active and Inactive swap the
 * body and box frames by slot occupancy and shift body, lights and ass to x -2 while in use. Once
 * the last cat leaves, they return to x -1.19 and their idle frames.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 크리스마스 트리 인테리어씬 애니메이션
/// </summary>
public class ChristmasTreeInteriorAnimation : InteriorAnimation
{
    private const int TREE_INDEX = 0;
    private const int WIRE_INDEX = 1;
    private const int BOX_INDEX = 2;
    /// <summary>0: 나무, 1: 전선, 2: 선물상자</summary>
    [HeaderAttribute("0: 나무, 1: 전선, 2: 선물상자")]
    [SerializeField]
    private Transform[] pos;
    [SerializeField]
    private SpriteChanger body;
    [SerializeField]
    private SpriteChanger christmasLight;
    [SerializeField]
    private SpriteChanger ass;
    [SerializeField]
    private SpriteChanger box;
    [SerializeField]
    private SpriteChanger wire;
    private Vector3 originPos;
    private int lightIndex;

    /// <summary>
    /// 위치값 설정
    /// </summary>
    public override Vector2 GetOffset(int id)
    {
        return pos[id].position;
    }

    public override void Place()
    {
        base.Place();
        // Reinitialises the wire with its own sprite list and hides it until a cat becomes active.
        wire.Init(wire.sprites);
        wire.gameObject.SetActive(false);
    }

    private void Start()
    {
        StartCoroutine(LightAnimation());
    }

    /// <summary>
    /// 활성화시 애니메이션 설정
    /// </summary>
    public override void Active(int id, CatAnimation ani)
    {
        base.Active(id, ani);
        lightIndex = 2;
        // Body frame 2 when the tree slot is taken, otherwise 1. This is recomputed on every
        // Active and Inactive because slots fill and empty independently.
        body.Change(activeID.Contains(TREE_INDEX) ? 2 : 1);
        body.transform.localPosition = new Vector3(-2, 0, 0);
        christmasLight.Change(2);
        christmasLight.transform.localPosition = new Vector3(-2, 0, 0);
        ass.Change(1);
        ass.transform.localPosition = new Vector3(-2, 0, 0);
        box.Change(activeID.Contains(BOX_INDEX) ? 1 : 0);
        wire.gameObject.SetActive(true);
    }

    /// <summary>
    /// 비활성화시 애니메이션 설정
    /// </summary>
    public override void Inactive(int id, CatAnimation ani)
    {
        base.Inactive(id, ani);

        body.Change(activeID.Contains(TREE_INDEX) ? 2 : 1);
        box.Change(activeID.Contains(BOX_INDEX) ? 1 : 0);

        // The whole scene resets only when the last cat leaves; otherwise the frames set above
        // reflect the remaining slots.
        if(activeID.Count <= 0)
        {
            lightIndex = 0;
            body.Change(0);
            body.transform.localPosition = new Vector3(-1.19f, 0, 0);
            christmasLight.Change(0);
            christmasLight.transform.localPosition = new Vector3(-1.19f, 0, 0);
            ass.Change(0);
            ass.transform.localPosition = new Vector3(-1.19f, 0, 0);
            box.Change(0);
            wire.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 전등 점멸 애니메이션
    /// </summary>
    private IEnumerator LightAnimation()
    {
        while(true)
        {
            christmasLight.Change(lightIndex);
            wire.Change(0);
            // The wait is recomputed each half cycle, so a change to animationTimeScale applies
            // from the next blink; at scale 2 each half lasts 0.1 s.
            yield return new WaitForSeconds(0.2f / TimeManager.inst.animationTimeScale);

            christmasLight.Change(lightIndex + 1);
            wire.Change(1);
            yield return new WaitForSeconds(0.2f / TimeManager.inst.animationTimeScale);
        }
    }
}
