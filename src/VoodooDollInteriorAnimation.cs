/*
 * Extends the base animation. While the cat with key Special_Pirate uses it, the body is shifted
 * by a fixed offset and turned -90 degrees, and both are restored when that cat leaves.
 */
using UnityEngine;

#pragma warning disable IDE1006

public class VoodooDollInteriorAnimation : KkukkukInteriorAnimation
{
    private Vector3 originPos;

    private readonly Vector3 offset = new Vector3(-1.24F, 1.48F, 0F);

    /// <summary>
    /// Captures the resting position that the offset is added to and that Inactive returns to.
    /// </summary>
    private void Awake()
    {
        originPos = body.transform.localPosition;
    }

    public override void Active(int id, CatAnimation catAni)
    {
        base.Active(id, catAni);

        if (catAni.catKey == "Special_Pirate")
        {
            body.transform.localPosition = originPos + offset;
            body.transform.localRotation = Quaternion.Euler(0F, 0F, -90F);
        }
    }

    public override void Inactive(int id, CatAnimation catAni)
    {
        base.Inactive(id, catAni);

        if (catAni.catKey == "Special_Pirate")
        {
            body.transform.localPosition = originPos;
            body.transform.localRotation = Quaternion.identity;
        }
    }
}
