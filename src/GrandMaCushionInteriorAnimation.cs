/*
 * Flips the arm sprite between frames 0 and 1 every 0.3 seconds of TimeManager delta time, whether
 * or not a cat is active, and places cats at the interior's position.
 */
using UnityEngine;

/// <summary>
/// 할머니 방석 애니메이션
/// </summary>
public class GrandMaCushionInteriorAnimation : InteriorAnimation
{
    [SerializeField]
    private SpriteChanger body;

    [SerializeField]
    private SpriteChanger arm;

    private float deltaTime;

    private void Update()
    {
        deltaTime += TimeManager.inst.deltaTime;

        if(deltaTime > 0.3f)
        {
            deltaTime -= 0.3f;
            arm.Change(arm.index == 1 ? 0 : 1);
        }
    }

    public override Vector2 GetOffset(int id)
    {
        return transform.position;
    }
}
