/*
 * Wooden house with two seats: seat 0 at the top window and seat 1 at the bottom curtains. A seat
 * taken by a cat not playing a BossIdleAnimation gets a random 3 to 6 second countdown. When the
 * countdown runs out, the matching coroutine opens and closes the window or curtains, then draws a
 * new countdown. isActiveAni gates each seat, so a countdown redrawn after the cat has left is
 * ignored.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable IDE1006

public class WoodenHouseInteriorAnimation : InteriorAnimation
{
    private const float OPEN_MIN = 3.3F;
    private const float OPEN_MAX = 1.06F;

    private static readonly RangeFloat aniRange = new RangeFloat(3F, 6F);

    [SerializeField]
    private Transform topTrans;

    [SerializeField]
    private Transform bottomTrans;

    [SerializeField]
    private SpriteChanger windowLeft;

    [SerializeField]
    private SpriteChanger windowRight;

    [SerializeField]
    private SpriteChanger curtainLeft;

    [SerializeField]
    private SpriteChanger curtainRight;

    private Coroutine topUpdate;
    private Coroutine bottomUpdate;

    /// <summary>
    /// Indexed by seat id, so ids must be 0 or 1.
    /// </summary>
    private float[] waitTime = new float[2];
    private bool[] isActiveAni = new bool[2];

    public override Vector2 GetOffset(int id)
    {
        if (id == 0)
        {
            return topTrans.position;
        }
        else
        {
            return bottomTrans.position;
        }
    }

    public override void Active(int id, CatAnimation catAni)
    {
        base.Active(id, catAni);

        if(!(catAni is BossIdleAnimation))
        {
            waitTime[id] = Random.Range(aniRange.min, aniRange.max);
            isActiveAni[id] = true;
        }
    }

    public override void Inactive(int id, CatAnimation catAni)
    {
        base.Inactive(id, catAni);

        waitTime[id] = -1F;
        isActiveAni[id] = false;
    }

    // Update is called once per frame
    private void Update()
    {
        if (activeID.Count <= 0)
        {
            return;
        }

        for(int i = 0; i < waitTime.Length; ++i)
        {
            if (!isActiveAni[i])
            {
                continue;
            }

            // While a coroutine runs, the wait stays at or below 0, and the null handle check
            // prevents a second start.
            if (waitTime[i] > 0F)
            {
                waitTime[i] -= TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
            }

            if (waitTime[i] <= 0F)
            {
                if(i == 0 && topUpdate == null)
                {
                    topUpdate = StartCoroutine(UpdateTopOpenDoor());
                }
                else if(i == 1 && bottomUpdate == null)
                {
                    bottomUpdate = StartCoroutine(UpdateBottomOpenDoor());
                }
            }
        }
    }

    private IEnumerator UpdateTopOpenDoor()
    {
        for (int i = 0; i < 8; ++i)
        {
            // The windows step outward: i = 0 gives 3.3 - 2.24 = 1.06 and i = 7 gives 3.3, in
            // steps of 0.32 every 0.1 s. The second loop runs the same values backwards.
            float xOffset = OPEN_MIN + (-0.32F * (7 - i));

            windowLeft.transform.localPosition = new Vector3(-xOffset, 0F, 0F);
            windowRight.transform.localPosition = new Vector3(xOffset, 0F, 0F);

            // These waits use Unity's scaled time, not the game's animation time scale.
            yield return new WaitForSeconds(0.1F);
        }

        yield return new WaitForSeconds(3F);

        for (int i = 0; i < 8; ++i)
        {
            float xOffset = OPEN_MIN + (-0.32F * i);

            windowLeft.transform.localPosition = new Vector3(-xOffset, 0F, 0F);
            windowRight.transform.localPosition = new Vector3(xOffset, 0F, 0F);

            yield return new WaitForSeconds(0.1F);
        }

        // Clearing the handle before drawing the next wait lets Update start the next cycle.
        topUpdate = null;
        waitTime[0] = Random.Range(aniRange.min, aniRange.max);
    }

    private IEnumerator UpdateBottomOpenDoor()
    {
        for(int i = 0; i < 8; ++i)
        {
            // Shows curtain frames 0 to 7, holds for 3 seconds, then runs from 7 back to 0.
            curtainLeft.Change(i);
            curtainRight.Change(i);

            yield return new WaitForSeconds(0.1F);
        }

        yield return new WaitForSeconds(3F);

        for (int i = 7; i >= 0; --i)
        {
            curtainLeft.Change(i);
            curtainRight.Change(i);

            yield return new WaitForSeconds(0.1F);
        }

        bottomUpdate = null;
        waitTime[1] = Random.Range(aniRange.min, aniRange.max);
    }
}
