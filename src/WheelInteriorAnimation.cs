/*
 * Rolls a wheel body side to side within plus or minus range at a fixed speed, pausing at each
 * end, and spins it by how far it moved. Motion runs only while the wheel is occupied, and
 * Inactive puts the body back at its start, unrotated.
 */
using UnityEngine;

#pragma warning disable IDE1006

public class WheelInteriorAnimation : InteriorAnimation
{
    [SerializeField]
    private Transform body;

    [SerializeField]
    private Transform point;

    private float delayTime;

    private Vector3 originPos;

    [SerializeField]
    private float range = 2F;

    [SerializeField]
    private float speed = 2F;

    [SerializeField]
    private float delay = 1F;

    [SerializeField]
    private float bounds = 2.29F;

    /// <summary>
    /// +1 moves right and -1 moves left; it flips at each bound.
    /// </summary>
    private int toggle = 1;

    private void Awake()
    {
        originPos = body.localPosition;
    }

    public override void Inactive(int id, CatAnimation ani)
    {
        base.Inactive(id, ani);

        delayTime = 0F;
        toggle = 1;

        body.localPosition = originPos;
        body.transform.localRotation = Quaternion.identity;
    }

    public override Vector2 GetOffset(int id)
    {
        return point.transform.position;
    }

    /// <summary>
    /// Uses only point's world z rotation, without adding the base angle.
    /// </summary>
    public override float GetAngle(int id)
    {
        return point.transform.rotation.eulerAngles.z;
    }

    private void Update()
    {
        if (activeID.Count > 0)
        {
            if (delayTime > 0F)
            {
                delayTime -= TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
                return;
            }

            Vector3 oldPos = body.localPosition;

            Vector3 newPos = body.transform.localPosition + new Vector3(toggle * speed * TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale, 0F);

            // Crossing a bound clamps the body there, reverses direction and starts the pause.
            if(newPos.x < -range)
            {
                newPos.x = -range;
                toggle = 1;
                delayTime = delay;
            }
            else if(newPos.x > range)
            {
                newPos.x = range;
                toggle = -1;
                delayTime = delay;
            }

            body.transform.localPosition = newPos;
            
            float moveSpeed = TimeManager.inst.deltaTime > 0F ? (body.transform.localPosition.x - oldPos.x) / TimeManager.inst.deltaTime : 0F;
            // Speed divided by bounds, times 1.57, gives degrees per frame. At speed 2 and bounds
            // 2.29 that is about 1.37 degrees, subtracted so rightward travel turns clockwise.
            float angle = moveSpeed / bounds * 1.57F;

            body.transform.localRotation = Quaternion.Euler(0F, 0F, body.transform.localRotation.eulerAngles.z - angle);
        }
    }
}
