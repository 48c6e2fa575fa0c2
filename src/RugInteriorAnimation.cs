/*
 * Rug with two seats. It swaps its body sprite when the cat in seat 1 plays a sleep, meatloafing
 * or floundering animation, and resets the body and head sprites when that cat leaves.
 */
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable IDE1006

public class RugInteriorAnimation : InteriorAnimation
{
    [SerializeField]
    private Interior interior;

    [SerializeField]
    private Transform leftRoot;

    [SerializeField]
    private Transform rightRoot;

    private SpriteChanger body;
    private SpriteChanger head;

    /// <summary>
    /// Unity editor callback that fills interior from this object when the component is added or
    /// reset.
    /// </summary>
    private void Reset()
    {
        interior = GetComponent<Interior>();
    }

    /// <summary>
    /// Pieces are looked up by name, so the rug's Interior must have pieces named body and head.
    /// </summary>
    private void Awake()
    {
        body = interior.FindPiece("body");
        head = interior.FindPiece("head");
    }

    public override Vector2 GetOffset(int id)
    {
        // Seat 0 sits at leftRoot; every other id uses rightRoot.
        if(id == 0)
        {
            return leftRoot.position;
        }
        else
        {
            return rightRoot.position;
        }
    }

    public override void Active(int id, CatAnimation catAni)
    {
        base.Active(id, catAni);

        if (id == 1)
        {
            if (catAni is SleepAnimation || catAni is MeatloafingAnimation || catAni is FlounderingAnimation)
            {
                body.Change(1);
            }
        }
    }

    public override void Inactive(int id, CatAnimation catAni)
    {
        base.Inactive(id, catAni);

        if (id == 1)
        {
            if (catAni is SleepAnimation || catAni is MeatloafingAnimation || catAni is FlounderingAnimation)
            {
                body.Change(0);
                head.Change(0);
            }
        }
    }
}
