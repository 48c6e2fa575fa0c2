/*
 * Spins a wheel interior and places up to three cat slots on it. While any cat is active, the
 * wheel turns 30 degrees per scaled second. Active and Inactive record, per slot, whether the cat
 * is a boss idle animation. GetOffset and GetAngle read that flag to shift and flip boss cats in
 * slots 0 and 1.
 */
using UnityEngine;

/// <summary>
/// 고양이 휠 인테리어씬 애니메이션
/// </summary>
public class CatWheelAnimation : InteriorAnimation
{
    private const float WHEEL_SPEED = 30.0f;

    /// <summary>바퀴</summary>
    [SerializeField]
    private Transform wheel;

    /// <summary>0: 1번고양이, 1: 2번고양이, 2: 단독고양이 위치</summary>
    [SerializeField]
    private Transform[] pos;

    /// <summary>위치별 보스고양이 여부</summary>
    private bool[] bossAni;

    /// <summary>보스고양이가 있을때 보정값</summary>
    [SerializeField]
    private float positionOffset = 0.87f;

    private void Awake()
    {
        // Sized from pos, so each slot id indexes both arrays.
        bossAni = new bool[pos.Length];
    }

    private void Update()
    {
        if(activeID.Count > 0)
        {
            // Example: at z 350, with 30 degrees per second and a 0.5 s scaled frame, z becomes
            // 365 and wraps to 5.
            float zAngle = wheel.eulerAngles.z + WHEEL_SPEED * TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
            if(zAngle > 360f)
            {
                zAngle -= 360f;
            }
            wheel.rotation = Quaternion.Euler(0, 0, zAngle);
        }
    }

    /// <summary>
    /// 활성화시 애니메이션 설정
    /// </summary>
    public override void Active(int id, CatAnimation ani)
    {
        base.Active(id, ani);
        bossAni[id] = ani is BossIdleAnimation;
    }

    /// <summary>
    /// 비활성화시 애니메이션 설정
    /// </summary>
    public override void Inactive(int id, CatAnimation ani)
    {
        base.Inactive(id, ani);
        bossAni[id] = false;
    }

    /// <summary>
    /// 위치값 보정
    /// </summary>
    public override Vector2 GetOffset(int id)
    {
        Vector3 offset = Vector3.zero;

        // Boss cats in slots 0 and 1 are pushed against the slot's up direction by positionOffset
        // times the horizontal world scale, for example 0.87 units at scale 1.
        if(bossAni[id])
        {
            if(id == 0)
            {
                offset = -pos[id].up * positionOffset * transform.lossyScale.x;
            }
            else if(id == 1)
            {
                offset = -pos[id].up * positionOffset * transform.lossyScale.x;
            }
        }

        return pos[id].position + offset;
    }

    /// <summary>
    /// 회전값 보정
    /// </summary>
    public override float GetAngle(int id)
    {
        float cAngle = 0.0f;
        // Boss cats outside the solo slot 2 are turned 180 degrees on top of the base angle and
        // the slot rotation.
        if(bossAni[id] && id != 2)
        {
            cAngle = 180f;
        }
        return base.GetAngle(id) + pos[id].rotation.eulerAngles.z + cAngle;
    }
}
