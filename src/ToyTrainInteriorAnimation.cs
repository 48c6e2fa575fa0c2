/*
 * Runs a toy train back and forth while a cat rides it. The train eases in when boarded and out
 * when empty, spins its wheels by how far it moved, and flips to face its heading. Place must run
 * before Update, because it sets the route ends and the starting progress.
 */
using UnityEngine;

#pragma warning disable IDE1006

public class ToyTrainInteriorAnimation : InteriorAnimation
{
    private const float MOVE_TIME = 5F;

    [SerializeField]
    private Transform body;

    [SerializeField]
    private Transform train;

    [SerializeField]
    private Transform[] wheels;

    [SerializeField]
    private Transform pos1;

    [SerializeField]
    private Transform pos2;

    private Vector3 originPos;

    private Vector3 startPos;
    private Vector3 endPos;

    private float deltaTime;

    private float moveScale;

    /// <summary>
    /// Riders may leave only while progress is between 1 and 2.6 seconds of the 5 second run, which
    /// is 20% to 52% of the way along.
    /// </summary>
    public override bool canGoOut
    {
        get
        { 
            return 1F < deltaTime && deltaTime < 2.6F;
        }
    }

    public override Vector2 GetOffset(int id)
    {
        return id == 0 ? pos1.position : pos2.position;
    }

    /// <summary>
    /// The route starts half a viewport width left of the view's left edge and ends at that x
    /// mirrored about world x 0. The train begins halfway along.
    /// </summary>
    public override void Place()
    {
        base.Place();

        body.position = new Vector3(MeowCamera.cam.ViewportToWorldPoint(new Vector3(0.5F, 0F)).x, transform.position.y);
        startPos = new Vector3(MeowCamera.cam.ViewportToWorldPoint(new Vector3(-0.5F, 0F)).x, transform.position.y);
        endPos = startPos;
        endPos.x = -endPos.x;

        deltaTime = MOVE_TIME / 2F;

        train.transform.position = Vector3.Lerp(startPos, endPos, deltaTime / MOVE_TIME);
        train.transform.localScale = new Vector3(endPos.x - startPos.x > 0F ? 1F : -1F, 1F, 1F);
    }

    private void Update()
    {
        if (activeID.Count > 0)
        {
            // Speed ramps up over 1 second when the train is ridden and down over about 0.67
            // seconds when it is empty; at 0 the train stays where it is.
            moveScale = Mathf.Clamp01(moveScale + TimeManager.inst.deltaTime * 1F);
        }
        else
        {
            moveScale = Mathf.Clamp01(moveScale - TimeManager.inst.deltaTime * 1.5F);
        }

        if (moveScale <= 0F)
        {
            // apply deltaTime not called.
            return;
        }

        deltaTime += (TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale) * moveScale;

        Vector3 oldPos = train.transform.position;
        train.transform.position = Vector3.Lerp(startPos, endPos, deltaTime / MOVE_TIME);

        // World speed per second divided by 0.7 gives the degrees the wheels turn this frame, and
        // every wheel copies wheel 0's new angle.
        float moveSpeed = TimeManager.inst.deltaTime > 0F ? ((train.position - oldPos) / TimeManager.inst.deltaTime).magnitude : 0F;
        float angle = moveSpeed / 0.7F;

        if (wheels.Length > 0)
        {
            angle = wheels[0].localRotation.eulerAngles.z - angle;

            for (int i = 0; i < wheels.Length; ++i)
                wheels[i].localRotation = Quaternion.Euler(0F, 0F, angle);
        }

        // Running on to 5.05 holds the train at the end for a moment, because Lerp clamps t above
        // 1. Then the ends swap and it runs back.
        if (deltaTime >= MOVE_TIME + (MOVE_TIME * 0.01F))
        {
            Vector3 temp = startPos;
            startPos = endPos;
            endPos = temp;

            deltaTime = 0F;

            train.transform.localScale = new Vector3(endPos.x - startPos.x > 0F ? 1F : -1F, 1F, 1F);
        }
    }
}
