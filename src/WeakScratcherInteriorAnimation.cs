/*
 * Scratching post whose head reacts to the body's sprite frames. Each switch to frame 1 tilts the
 * post and lifts the head, and the second switch knocks the head off in a falling arc, after which
 * the count resets. While a cat whose animation implements IMoveableHead is on the post, the head
 * is pinned each frame to the point that animation reports. Inactive returns everything to rest.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

#pragma warning disable IDE1006

public class WeakScratcherInteriorAnimation : InteriorAnimation
{
    public interface IMoveableHead
    {
        Vector3 GetHeadPivot();
    }

    [SerializeField]
    private Transform head;

    [SerializeField]
    private SpriteChanger body;

    private IMoveableHead moveableHead;

    private Vector3 headOriginPos;

    /// <summary>
    /// Counts switches to frame 1 since the last reset; reaching 2 starts the fall.
    /// </summary>
    private int stack;

    private Coroutine fallHeadCoroutine;

    [SerializeField]
    private Vector3 headMovePos = new Vector3(-1.79F, 4.11F);

    [SerializeField]
    private float fallAngle = 180F;

    [Header("x는 등속, y는 가속")]
    [SerializeField]
    private Vector3 speed = new Vector3(-3F, 3.5F);

    [SerializeField]
    private float aniTime = 0.4F;

    private void Awake()
    {
        headOriginPos = head.transform.localPosition;

        body.AddSpriteChangeListener(OnSpriteChange);
    }

    public override void Active(int id, CatAnimation ani)
    {
        base.Active(id, ani);

        if (ani is IMoveableHead)
        {
            moveableHead = ani as IMoveableHead;

            if(ani is BatSetAnimation)
            {
                head.localScale = new Vector3(1.5F, 1.5F, 1.5F);
            }
        }
    }

    public override void Inactive(int id, CatAnimation ani)
    {
        base.Inactive(id, ani);

        stack = 0;

        head.localPosition = headOriginPos;
        head.localRotation = Quaternion.identity;
        head.localScale = Vector3.one;

        body.transform.localRotation = Quaternion.identity;

        moveableHead = null;
    }

    /// <summary>
    /// LateUpdate runs after the animations' Update, so the head follows the pivot for the current
    /// frame.
    /// </summary>
    private void LateUpdate()
    {
        if (moveableHead != null)
        {
            head.transform.position = moveableHead.GetHeadPivot();
        }
    }

    public override Vector2 GetOffset(int id)
    {
        return transform.position;
    }

    private void OnSpriteChange(int index)
    {
        if (index == 0)
        {
            body.transform.localRotation = Quaternion.identity;

            if (fallHeadCoroutine == null)
            {
                head.transform.localPosition = headOriginPos;
                head.transform.localRotation = Quaternion.identity;
            }
        }
        else if (index == 1)
        {
            body.transform.localRotation = Quaternion.Euler(0F, 0F, 10F);

            if (fallHeadCoroutine == null)
            {
                ++stack;

                if (stack >= 2)
                {
                    // StartCoroutine runs FallHead's first step at once. The lines below then
                    // overwrite that step, so the fall continues from headMovePos.
                    fallHeadCoroutine = StartCoroutine(FallHead());
                }

                head.transform.localPosition = headMovePos;
                head.transform.localRotation = Quaternion.Euler(0F, 0F, 10F);
            }
        }
    }

    /// <summary>
    /// Moves the head with a fixed x velocity of speed.x and pulls y down at 9.8 times speed.y per
    /// second squared. With the defaults, after 0.4 s the head has moved about 1.2 left and 2.7
    /// down and has turned to about 82 degrees. It stops early if it would drop below the body's
    /// local y.
    /// </summary>
    private IEnumerator FallHead()
    {
        float accumTime = 0F;

        Vector3 vel = new Vector3(speed.x, 0F, 0F);

        while (accumTime < aniTime)
        {
            float dt = TimeManager.inst.deltaTime * TimeManager.inst.animationTimeScale;
            accumTime += dt;

            Vector3 newPos = head.transform.localPosition;

            vel.y += dt * -9.8F * speed.y;

            newPos += vel * dt;

            if(newPos.y < body.transform.localPosition.y)
            {
                newPos.y = body.transform.localPosition.y;
                break;
            }
            else
            {
                head.transform.localPosition = newPos;
                head.transform.localRotation = Quaternion.Euler(0F, 0F, 10F + accumTime * fallAngle);
            }

            yield return null;
        }

        // WaitForSeconds counts Unity's scaled time, so dividing by the game's animation scale
        // keeps the 1 second pause in step with that scale.
        yield return new WaitForSeconds(1F / TimeManager.inst.animationTimeScale);

        stack = 0;

        fallHeadCoroutine = null;
    }
}
