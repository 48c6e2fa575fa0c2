/*
 * Animates a bomb interior. While any cat is active, the fuse fire flips between sprites 0 and 1
 * every 0.2 scaled seconds. A listener on the body sprite moves the fire to the spot that matches
 * each body frame. The fire is hidden on Place and Inactive and shown on Active, and cats are
 * placed at the interior's own position.
 */
using UnityEngine;

/// <summary>
/// 상자에 떨어지는 폭탄 인테리어씬 애니메이션
/// </summary>
public class BombInteriorAnimation : InteriorAnimation
{
    [SerializeField]
    private SpriteChanger body;

    [SerializeField]
    private SpriteChanger fire;

    private float deltaTime;

    private void Awake()
    {
        // Registered once, so every later body frame change repositions the fire.
        body.AddSpriteChangeListener(OnBodyChange);
    }

    public override void Place()
    {
        base.Place();
        fire.gameObject.SetActive(false);
    }

    /// <summary>
    /// 활성화시 애니메이션 설정
    /// </summary>
    public override void Active(int id, CatAnimation ani)
    {
        base.Active(id, ani);
        fire.gameObject.SetActive(true);
    }

    /// <summary>
    /// 비활성화시 애니메이션 설정
    /// </summary>
    public override void Inactive(int id, CatAnimation ani)
    {
        base.Inactive(id, ani);
        fire.gameObject.SetActive(false);
    }

    /// <summary>
    /// 위치값 보정
    /// </summary>
    public override Vector2 GetOffset(int id)
    {
        return transform.position;
    }

    /// <summary>
    /// 심지 애니메이션
    /// </summary>
    private void Update()
    {
        if (activeID.Count > 0)
        {
            // Time is scaled by animationTimeScale. Subtracting 0.2 instead of zeroing keeps the
            // leftover, so a 0.5 s frame flips once now and carries 0.3 into the next frame.
            deltaTime += TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;

            if (deltaTime > 0.2f)
            {
                deltaTime -= 0.2f;
                // Frame 1 goes to 0, and any other frame goes to 1.
                fire.Change(fire.index == 1 ? 0 : 1);
            }
        }
    }

    private void OnBodyChange(int index)
    {
        // Body frames 0 to 5 each have their own fuse position; any other index leaves the fire
        // where it was.
        switch (index)
        {
            // 기본
            case 0:
                fire.transform.localPosition = new Vector3(0.06999969f, -0.509f);
                break;

            // 기본 + 1
            case 1:
                fire.transform.localPosition = new Vector3(0.109f, -0.509f);
                break;

            // 기본 + 2
            case 2:
                fire.transform.localPosition = new Vector3(0.23f, -0.564f);
                break;

            // 기본 + 3
            case 3:
                fire.transform.localPosition = new Vector3(0.285f, -0.619f);
                break;

            // 기본 + 4
            case 4:
                fire.transform.localPosition = new Vector3(0.373f, -0.658f);
                break;

            // 기본 + 5
            case 5:
                fire.transform.localPosition = new Vector3(0.434f, -0.724f);
                break;
        }
    }
}
