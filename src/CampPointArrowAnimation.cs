/*
 * Bobs an arrow between local heights 2 and 3, switching direction every 0.4 seconds. The timer
 * and position are static, so the first instance to update each frame advances them and the rest
 * reuse the result. LateUpdate clears the flag for the next frame.
 */
using UnityEngine;

public class CampPointArrowAnimation : MonoBehaviour
{
    private const float MOVE_TIME = 0.4f;
    private static float deltaTime;
    private static bool updated;
    private static Vector3 calcPos;
    private readonly static Vector3 moveMin = new Vector3(0f, 2f, 0f);
    private readonly static Vector3 moveMax = new Vector3(0f, 3f, 0f);

    private float toggle = 1f;


    #region MonoBehaviour

    private void Update()
    {
        if (!updated)
        {
            deltaTime += TimeManager.inst.deltaTime;
            if (toggle > 0f)
                calcPos = Vector3.Lerp(moveMin, moveMax, deltaTime / MOVE_TIME);
            else
                calcPos = Vector3.Lerp(moveMax, moveMin, deltaTime / MOVE_TIME);
        }

        transform.localPosition = calcPos;

        if (!updated)
        {
            if (deltaTime > MOVE_TIME)
            {
                toggle = -toggle;
                // Subtracting keeps any time past the move length, so the next leg starts partway
                // in.
                deltaTime -= MOVE_TIME;
            }

            updated = true;
        }
    }

    private void LateUpdate()
    {
        updated = false;
    }

    #endregion MonoBehaviour
}
