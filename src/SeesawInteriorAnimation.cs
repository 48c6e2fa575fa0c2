/*
 * Tilts a seesaw board between -13 and +13 degrees depending on which of its two seats are taken.
 * One occupant pulls the board to that side and holds it. Two occupants make it rock from end to
 * end with a 0.8 second pause at each end. With no occupant it stays where it last stopped.
 */
using UnityEngine;

#pragma warning disable IDE1006

public class SeesawInteriorAnimation : InteriorAnimation
{
    private const float DELAY = 0.8F;
    private const float ANIMATION_TIME = 1F;
    private const float ROTATION_RANGE = 13F;

    private Coroutine animationUpdate;
    private float deltaTime;
    private float delay;
    /// <summary>
    /// Direction of travel, +1 or -1, which drives deltaTime toward the matching end.
    /// </summary>
    private int toggle = 1;

    [SerializeField]
    private Transform body;

    [SerializeField]
    private Transform left;

    [SerializeField]
    private Transform right;

    // Start is called before the first frame update
    private void Start()
    {
        if (activeID.Count == 0)
        {
            deltaTime = 1F;
            body.localRotation = Quaternion.Euler(0F, 0F, -ROTATION_RANGE);
        }
        else if (activeID.Count == 1)
        {
            if(activeID[0] == 0)
            {
                deltaTime = 1F;
                body.localRotation = Quaternion.Euler(0F, 0F, -ROTATION_RANGE);
            }
            else
            {
                deltaTime = -1F;
                body.localRotation = Quaternion.Euler(0F, 0F, ROTATION_RANGE);
            }
        }
    }

    private void Update()
    {
        // Holds the pause that follows each swing when both seats are taken.
        if(delay > 0F)
        {
            delay -= TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
            return;
        }

        deltaTime = Mathf.Clamp(deltaTime + TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale * toggle, -ANIMATION_TIME, ANIMATION_TIME);

        // Maps deltaTime from -1..1 to 0..1 along the current direction, and the cube eases the
        // swing. With toggle 1, deltaTime 0 gives value 0.5 and (0.125*2-1)*13 = -9.75 degrees,
        // while deltaTime 1 gives +13.
        float value = (toggle * (deltaTime / ANIMATION_TIME / 2F)) + 0.5F;

        if (value > 1F)
            value = 1F;
        
        body.localRotation = Quaternion.Euler(0F, 0F, ((value * value * value * 2F) - 1F) * toggle * ROTATION_RANGE);

        if (activeID.Count == 0)
        {
            
        }
        else if(activeID.Count == 1)
        {
            if (activeID[0] == 0)
            {
                toggle = 1;
            }
            else
            {
                toggle = -1;
            }
        }
        else
        {
            if (deltaTime >= ANIMATION_TIME || deltaTime <= -ANIMATION_TIME)
            {
                toggle = -toggle;
                delay = DELAY;
            }
        }
    }

    public override Vector2 GetOffset(int id)
    {
        // Seat 0 is the left seat; any other id is the right seat.
        return id == 0 ? (Vector2)left.position : (Vector2)right.position;
    }

    public override float GetAngle(int id)
    {
        // eulerAngles.z lies in 0..360, so a -13 degree tilt is added as 347.
        return base.GetAngle(id) + body.localRotation.eulerAngles.z;
    }
}
