/*
 * Play starts a coroutine that, after waitTime seconds (0.25 by default), sets processing on the
 * TargetVehicle component of the same object.
 */
using System.Collections;
using UnityEngine;
using VelvoMex;

public class OpeningCharacterAnimation : MonoBehaviour
{
    public int dir = 1;
    public float rotTime1 = 0.2f;
    public float rotTime2 = 0.5f;
    public float rotMax = 20.0f;

    public float waitTime = 0.25f;

    public void Play()
    {
        StartCoroutine(PlayCoroutine());
    }

    private IEnumerator PlayCoroutine()
    {
        yield return new WaitForSeconds(waitTime);
        GetComponent<TargetVehicle>().processing = true;
    }
}
